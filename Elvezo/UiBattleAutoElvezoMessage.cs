/*
 * Shows one auto-elvezo message at a time. Show hands ShowCoroutine to GameManager.StartIE, and
 * the coroutine waits while the showing flag is set, then fills the name, description and optional
 * time texts. It then activates the panel, plays an effect, waits three seconds, plays the hide
 * animation and deactivates. Hide deactivates the panel at once and clears showing, which releases
 * any coroutine that is waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    /// <summary>
    /// 自動刹那メッセージ表示
    /// </summary>
    public class UiBattleAutoElvezoMessage : UiBaseMonoBehaviour
    {
        private const string ANIM_SHOW = "ui_btl_0008_in";
        private const string ANIM_HIDE = "ui_btl_0008_out";

        [SerializeField] private Text txtName;
        [SerializeField] private Text txtDescription;
        [SerializeField] private Text txtTime;
        [SerializeField] private RectTransform effParent;

        private string secStr;

        public bool showing { get; private set; }

        private void Awake()
        {
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show(AutoElvezoSystemData autoElvezoSysData)
        {
            if (autoElvezoSysData == null)
            {
                return;
            }

            GameManager.StartIE(ShowCoroutine(autoElvezoSysData));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            this.showing = false;
        }

        private IEnumerator ShowCoroutine(AutoElvezoSystemData autoElvezoSysData)
        {
            // Polls once per frame while another message holds showing; setting the flag to true
            // right after the loop makes later Show calls wait their turn.
            while (this.showing)
            {
                yield return 0;
            }
            this.showing = true;

            this.txtName.text = autoElvezoSysData.name;
            this.txtDescription.text = autoElvezoSysData.description;
            if (autoElvezoSysData.removeType == 2)
            {
                var sec = Mathf.FloorToInt(autoElvezoSysData.removeTime);
                // These are hundredths of a second: removeTime 12.345 gives sec 12 and floor(34.5)
                // = 34, which is shown as 12.34.
                var miliSec = Mathf.FloorToInt((autoElvezoSysData.removeTime - sec) * 100);
                ParameterManager.GetUIMessageData("BTL49", out this.secStr);
                // English puts a space before the unit text from BTL49, while other languages
                // attach it directly.
                if (Common.GetLanguage() == LANGUAGE.EN)
                {
                    this.txtTime.text = Common.FormatZeroPadding(sec, 2) + "." + Common.FormatZeroPadding(miliSec, 2) + " " + this.secStr;
                }
                else
                {
                    this.txtTime.text = Common.FormatZeroPadding(sec, 2) + "." + Common.FormatZeroPadding(miliSec, 2) + this.secStr;
                }
            }
            else
            {
                this.txtTime.text = null;
            }

            gameObject.SetActive(true);

            GuiManager.PlayEffect(UiEffect.AutoElvezo, effParent, Vector2.zero);

            // Unity cannot start a coroutine on an inactive object, so both waits are skipped when
            // the panel is not active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                yield return StartCoroutine(BattleManager.WaitTimeCoroutine(3f));
            }

            animator.Play(ANIM_HIDE);
            // Gives the Animator a frame to enter ANIM_HIDE before the wait for that state to end
            // begins.
            yield return new WaitForEndOfFrame();

            if (gameObject.activeInHierarchy)
            {
                yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(animator, ANIM_HIDE));
            }

            this.gameObject.SetActive(false);
            this.showing = false;
        }
    }
}
