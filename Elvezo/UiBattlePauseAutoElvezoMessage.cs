/*
 * Fills the battle pause panel that describes the current AutoElvezoSystemData: its name, its
 * description and, only when removeType equals REMOVE_TYPE_TIME, the time left before removal,
 * written as a whole part and a hundredths part followed by the UI message looked up under
 * "BTL49".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattlePauseAutoElvezoMessage : UiBattlePauseBaseMonoBehaviour
    {
        private const int REMOVE_TYPE_TIME = 2;

        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtDescription;
        [SerializeField]
        private Text txtTime;

        private string secStr;

        private void Awake()
        {
        }

        public void SetText(AutoElvezoSystemData autoElvezoSysData)
        {
            txtName.text = autoElvezoSysData.name;
            txtDescription.text = autoElvezoSysData.description;

            // Any other removeType clears the time text.
            if (autoElvezoSysData.removeType == REMOVE_TYPE_TIME)
            {
                // The time left is clamped at zero, so an entry past its removeTime shows zero
                // instead of a negative value.
                float timeCount = autoElvezoSysData.removeTime - autoElvezoSysData.timeCount;
                if (timeCount < 0)
                {
                    timeCount = 0.0f;
                }

                int frame = Mathf.FloorToInt(timeCount);
                // The whole part and the hundredths are split here. For example, 7.5 left gives
                // frame 7 and sec 50, and both go to Common.FormatZeroPadding with width 2 before
                // being joined with a dot.
                int sec = Mathf.FloorToInt((timeCount - frame) * (float)100);

                ParameterManager.GetUIMessageData("BTL49", out secStr);

                txtTime.text = Common.FormatZeroPadding(frame, 2) + "." +
                                Common.FormatZeroPadding(sec, 2) + " " + secStr;
            }
            else
            {
                txtTime.text = null;
            }
        }
    }
}
