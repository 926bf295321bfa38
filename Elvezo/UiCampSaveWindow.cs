/*
 * Calls Common.Save from the open hook registered with the true flag, and the other three hooks do
 * nothing. The window loads no resources, so it marks itself created at once and then runs the
 * base initialization.
 */
using System.Collections;

namespace Elvezo
{
    public class UiCampSaveWindow : UiCampWindow
    {

        /// <summary>
        /// There is no createdUi guard here, so each call registers the hooks again.
        /// </summary>
        public override IEnumerator InitializeCoroutine()
        {
            // Openの設定
            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);

            // Closeの設定
            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            createdUiObj = null;
            createdUi = true;

            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Open１回目
        /// </summary>
        private void OpenFront()
        {
            // セーブ
            Common.Save();
        }

        /// <summary>
        /// Open２回目以降
        /// </summary>
        private void OpenBehind()
        {
        }

        /// <summary>
        /// Close１回目
        /// </summary>
        private void CloseFront()
        {
        }

        /// <summary>
        /// Close２回目以降
        /// </summary>
        private void CloseBehind()
        {
        }
    }
}
