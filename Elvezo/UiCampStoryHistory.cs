/*
 * Fills the camp story history panel. Init gives each category row an icon and a message label and
 * clears the per-slot effect flags. UpdateHistory writes the saved service counts and completion
 * rates into the text slots. DeleteEffect removes the completion effects that were spawned. Init
 * must run before UpdateHistory or DeleteEffect, because the flag arrays are allocated there. Each
 * effect slot gets at most one effect until DeleteEffect clears its flag, so repeated
 * UpdateHistory calls do not stack effects on the same rect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiCampStoryHistory : UiCampChoices
    {
        /// <summary>
        /// Fixed slots written by UpdateHistory: indices 0 to 8, where 4 and 5 hold the two rates
        /// and the others hold counts.
        /// </summary>
        [SerializeField]
        private Text[] text_history;
        [SerializeField]
        private RectTransform[] eff_history;

        [SerializeField]
        private Image[] icon_story;
        [SerializeField]
        private Text[] text_story;
        [SerializeField]
        private Text[] number_story;
        [SerializeField]
        private RectTransform[] eff_story;

        /// <summary>
        /// One flag per effect rect. It is set once a completion effect has been placed there and
        /// cleared by DeleteEffect.
        /// </summary>
        private bool[] eff_history_flags;
        private bool[] eff_story_flags;

        public void Init(UiCampStoryWindow mainWin)
        {
            campStoryWindow = mainWin;
            mainUiBase = mainWin;

            for (int i = 0; i < text_story.Length; i++)
            {
                // Story rows start at enum value 2, so row 0 shows (UiStoryCategory)2 and row 1
                // shows value 3; UpdateHistory uses the same offset. Passing null gives the
                // generic Weapon icon.
                UiStoryCategory category = (UiStoryCategory)(i + 2);
                // アイコン初期化
                if (icon_story[i])
                    icon_story[i].sprite = UiCommon.GetSprite(category.ToIconTextureName(null));
                // テキスト初期化
                if (text_story[i])
                    text_story[i].text = category.ToJapanese();
            }

            eff_history_flags = new bool[eff_history.Length];

            for (int i = 0; i < eff_history_flags.Length; i++)
            {
                eff_history_flags[i] = false;
            }

            eff_story_flags = new bool[eff_story.Length];

            for (int i = 0; i < eff_story_flags.Length; i++)
            {
                eff_story_flags[i] = false;
            }

            Initialize();
        }

        public void UpdateHistory()
        {
            string baisenn = string.Empty;
            // The fetched text is appended to each count, except slot 1, which shows the bare
            // number.
            ParameterManager.GetUIMessageData( "NOTE14", out baisenn );

            // 記録
            uint[] army = SaveDataManager.Military_GetMilitaryServiceData();

            text_history[0].text = army[0] + baisenn;           // 討伐したモンスターの総数
            text_history[1].text = army[1].ToString();          // 討伐回数
            text_history[2].text = army[2] + baisenn;           // 倒した中ボスの数
            text_history[3].text = army[3] + baisenn;           // 倒したボスの数
            text_history[6].text = army[4] + baisenn;           // 獲得したガルルドルの総数
            text_history[7].text = army[5] + baisenn;           // 開封した宝箱の数
            text_history[8].text = army[6] + baisenn;           // 割ったつぼの数

            // 達成度

            ParameterManager.GetUIMessageData( "NOTE13", out baisenn );

            float percentA = SaveDataManager.CalcMonsterDropItemCompleteRate();
            text_history[4].text = percentA + baisenn;  // レアドロップ
            // The effect fires only when the rate is at least 100 and this slot has not fired yet.
            if (! eff_history_flags[0] && percentA >= 100)
            {
                CreateEffect(eff_history[0]);
                eff_history_flags[0] = true;
            }

            float percentB = SaveDataManager.GetOpenItemBoxRate();
            text_history[5].text = percentB + baisenn;  // 宝箱開封率
            if (!eff_history_flags[1] && percentB >= 100)
            {
                CreateEffect(eff_history[1]);
                eff_history_flags[1] = true;
            }

            for (int i = 0; i < number_story.Length; i++)
            {
                // Flooring means a rate of 99.7 shows as "99" and triggers no effect. The same i
                // indexes eff_story_flags and eff_story, so those arrays need at least as many
                // entries as number_story.
                float percent = Mathf.Floor(campStoryWindow.GetAchievementRate((UiStoryCategory)(i + 2)));
                number_story[i].text = percent.ToString("0") + baisenn;
                if (!eff_story_flags[i] && percent >= 100)
                {
                    CreateEffect(eff_story[i]);
                    eff_story_flags[i] = true;
                }
            }
        }

        private void CreateEffect(RectTransform _rect)
        {
            EffectUnit obj  = EffectManager.PlayEffectNoLoad("eff_ui_0003_02_01", Vector3.zero, null, false);
            if (obj != null)
            {
                // Parenting to the slot rect and zeroing the local position places the effect at
                // the rect's origin.
                obj.transform.SetParent(_rect);
                obj.transform.localPosition = Vector3.zero;

                obj.ReuseFlag = true;
            }
        }


        public void DeleteEffect()
        {
            for (int i = 0; i < eff_history.Length; i++)
            {
                if (eff_history_flags[i])
                {
                    eff_history_flags[i] = false;
                    // Every child of a flagged rect is destroyed, not only the effect added by
                    // CreateEffect.
                    foreach (Transform child in eff_history[i])
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
            for (int i = 0; i < eff_story.Length; i++)
            {
                if (eff_story_flags[i])
                {
                    eff_story_flags[i] = false;
                    foreach (Transform child in eff_story[i])
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
    }
}
