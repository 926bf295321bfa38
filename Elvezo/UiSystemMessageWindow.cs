/*
 * Marks the window as created through a coroutine that waits one frame, clears createdUiObj and
 * sets the base class's createdUi flag. InitializeCoroutine starts it only when the flag is unset
 * and yields a frame at a time until it is set.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
    public class UiSystemMessageWindow : UiBaseMonoBehaviour
    {
        UiMessageBalloon uiSystemBalloon;
        UiSelectBalloon uiCommonSelectBalloon;
        UiSystemSelectBallon uiSystemSelectBalloon;
        UiCommonBalloon uiQuestionBalloon;

        public IEnumerator InitializeCoroutine()
        {

            if (!createdUi)
            {
                GameManager.StartIE(CreateUiCoroutine());
            }

            while (!createdUi)
            {
                yield return 0;
            }
        }

        IEnumerator CreateUiCoroutine()
        {
            yield return 0;

            createdUiObj = null;
            createdUi = true;
        }

    }
}
