/*
 * A debug panel that shows an event progression value as six decimal digit labels, lets each digit
 * be stepped up or down, and writes the rebuilt number back. Show reads the overall progression
 * when the id is empty, or that sub-quest's progression otherwise. The same currentId later
 * decides which setter OnSubmitBtnPressed calls, so Show must run before submit. Between calls,
 * the digit labels are the only place the edited value is held.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiDebugSetProgressPage : UiBaseMonoBehaviour
    {
        ///----------------------------
        ///
        /// inspector assign
        ///
        ///----------------------------

        [SerializeField] private Selectable defaultSelect;


        [SerializeField] private Text txt100000;
        [SerializeField] private Text txt10000;
        [SerializeField] private Text txt1000;
        [SerializeField] private Text txt100;
        [SerializeField] private Text txt10;
        [SerializeField] private Text txt1;


        /// <summary>
        ///  現在選択中のアイディ
        /// </summary>
        private string currentId = string.Empty;


        public void Show(string _id)
        {
            // Kept so that submit writes back to the same target that Show read from.
            currentId = _id;
            SetActive(true);

            int v = 0;
            // 全体進行度取得
            if (currentId == string.Empty)
            {
                v = EventManager.EventProgression;
            }
            else // サブクエストの進行度を取得
            {
                v =  EventManager.GetSubQuestProgression(currentId);
            }


            // Splits the value into place-value digits. For example, 123456 shows "1" here and
            // leaves 23456 for the next label. A value of 1000000 or more puts every extra leading
            // digit into this label, e.g. "12" for 1234567.
            txt100000.text = (v/100000).ToString();
            // Subtracts the part just shown, so v keeps only the remainder below 100000.
            v -= v / 100000 * 100000;

            txt10000.text = (v / 10000).ToString();
            v -= v / 10000 * 10000;

            txt1000.text = (v / 1000).ToString();
            v -= v / 1000 * 1000;
            
            txt100.text = (v / 100).ToString();
            v -= v / 100 * 100;
            
            txt10.text = (v / 10).ToString();
            v -= v / 10 * 10;

            txt1.text = (v).ToString();


            // Runs after SetActive(true), because Unity cannot start a coroutine on an inactive
            // GameObject.
            StartCoroutine(SelectDefaultCoroutine());
        }

        private IEnumerator SelectDefaultCoroutine()
        {
            // Defers the selection until the end of the current frame instead of doing it inside
            // Show.
            yield return new WaitForEndOfFrame();
            defaultSelect.Select();
        }


        public void OnSubmitBtnPressed()
        {
            // Rebuilds the number from the six labels by place value; for example, labels
            // 0,0,1,2,0,5 give 1205.
            int v = 0;
            v += Common.IntTryParse(txt100000.text) * 100000;
            v += Common.IntTryParse(txt10000.text) * 10000;
            v += Common.IntTryParse(txt1000.text) * 1000;
            v += Common.IntTryParse(txt100.text) * 100;
            v += Common.IntTryParse(txt10.text) * 10;
            v += Common.IntTryParse(txt1.text);

            // 全体進行度
            if (currentId == string.Empty)
            {
                EventManager.SetProgression(v);
                Debug.Log("進行度を" + v.ToString() + "に変更しました。");
            }
            // サブクエスト進行度
            else
            {
                EventManager.SetSubQuestProgression(currentId,v);
                Debug.Log("サブクエスト【 " + currentId + " 】の進行度を" + v.ToString() + "に変更しました。");
            }
        }


        /// <summary>
        /// digit is a place value such as 1000, not a position index; ValueChange maps it to its
        /// label.
        /// </summary>
        public void OnUpBtnPressed(int digit)
        {
            ValueChange(digit, true);
        }
        public void OnDownBtnPressed(int digit)
        {
            ValueChange(digit, false);
        }

        /// <summary>
        /// 値を変更する
        /// </summary>
        /// <param name="isUp">Up操作ならtrue、Down操作ならfalse</param>
        private void ValueChange(int digit,bool isUp)
        {
            // Stays null for any digit other than the six place values, so such calls change
            // nothing.
            Text targetText = null;
            int v = 0;

            switch (digit)
            {
                case 100000:
                    targetText = txt100000;
                    break;
                case 10000:
                    targetText = txt10000;

                    break;
                case 1000:
                    targetText = txt1000;
                    break;
                case 100:
                    targetText = txt100;
                    break;
                case 10:
                    targetText = txt10;
                    break;
                case 1:
                    targetText = txt1;
                    break;
                default:
                    break;
            }

            if (targetText != null)
            {
                v = Common.IntTryParse(targetText.text);
                // Steps the digit by one and passes the result with bounds 0 and 9 to
                // Common.RepeatInt before writing it back.
                v = Common.RepeatInt(isUp ? v + 1 : v - 1, 0, 9);
                targetText.text = v.ToString();
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
