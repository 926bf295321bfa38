/*
 * Shows one row of a battle scroll list as a skill, an owned item, an obtained item or an element,
 * depending on which Set method configured it last. listType records that kind and decides what
 * Update refreshes and what GetDescription returns. Update polls every frame. Skill rows turn gray
 * when the skill is unusable and, while selected, send the skill's cost to the battle window.
 * Owned-item rows refresh their count and gray out the escape skill in event or boss battles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    [RequireComponent(typeof(Selectable))]
    public class UiBattleScrollItem : UiBaseMonoBehaviour
    {
        [SerializeField]
        private UiBattleScrollList battleScrollList;

        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textNum;

        /// <summary>
        /// Failed lookups set this to NONE, so Update changes nothing and GetDescription returns
        /// null.
        /// </summary>
        private UiBattleScrollList.LIST_TYPE listType;
        private int nowItemNum;
        private ItemData itemData;
        private SkillData skillData;
        private ELEMENT element;
        private BattleCharacter skillUser;
        /// <summary>
        /// Captured from the name text on the first Update, so it holds whatever color the text has
        /// at that moment, including a result color set by SetItem.
        /// </summary>
        private Color? orgColorName;
        private bool selected;

        private void Update()
        {
            if (!this.orgColorName.HasValue)
            {
                this.orgColorName = this.textName.color;
            }

            if (this.listType == UiBattleScrollList.LIST_TYPE.SKILL)
            {
                // This is evaluated every frame, so the gray state follows IsAvailableSkill
                // without another SetSkill call.
                if (BattleCommon.IsAvailableSkill(skillUser, skillData.id, false))
                {
                    this.textName.color = this.orgColorName.Value;
                }
                else
                {
                    this.textName.color = UiCommon.color_Gray;
                }

                if (this.selected)
                {
                    GuiManager.BattleWindow.ShowNeedRes(ref this.skillData);
                }
            }
            else if (this.listType == UiBattleScrollList.LIST_TYPE.ITEM)
            {
                // Only owned-item rows are refreshed here. The text is rewritten only when the
                // count changes.
                int haveItemNum = ItemManager.GetHaveItemNum(itemData.param.id);
                if (this.nowItemNum != haveItemNum)
                {
                    this.nowItemNum = haveItemNum;
                    this.textNum.text = this.nowItemNum.ToString();
                }
                // skillData here is the item's skill, loaded in SetItem from
                // itemData.param.skillId.
                if (skillData.IsEscapeSkill && (BattleManager.IsEventBattle || BattleManager.IsBossBattle))
                {
                    this.textName.color = UiCommon.color_Gray;
                }
                else
                {
                    this.textName.color = this.orgColorName.Value;
                }
            }
        }

        public void SetSelect(bool selected)
        {
            this.selected = selected;

            if (selected)
            {
                // Deselecting only clears the flag and does not move focus away.
                this.selectable.Select();
            }
        }

        public void SetItem(int itemId, bool isHave, bool isResult = false)
        {
            if (!ParameterManager.GetItemData(itemId, out this.itemData))
            {
                this.textName.text = null;
                this.textNum.text = null;
                this.listType = UiBattleScrollList.LIST_TYPE.NONE;
                return;
            }
            // The result of this lookup is not checked.
            ParameterManager.GetSkillData(itemData.param.skillId, out this.skillData);

            this.textName.text = UiCommon.FONT_ITEM + this.itemData.param.name;

            // isHave picks the count source: owned inventory (ITEM, kept up to date by Update) or
            // BattleManager's count (GET_ITEM, set once).
            if (isHave)
            {
                this.nowItemNum = ItemManager.GetHaveItemNum(itemId);
                this.listType = UiBattleScrollList.LIST_TYPE.ITEM;
            }
            else
            {
                this.nowItemNum = BattleManager.GetItemNum(itemId);
                this.listType = UiBattleScrollList.LIST_TYPE.GET_ITEM;
            }
            this.textNum.text = this.nowItemNum.ToString();

            if (isResult)
            {
                this.textNum.text = UiCommon.FONT_MULTIPLICATION + this.textNum.text;
                int results = ItemManager.GetHaveItemNum(itemId);
                // For example, gaining 5 while holding 95 gives 100 >= 99, so both texts turn red.
                // Gaining 5 while holding 90 gives 95, so both stay white.
                if (this.nowItemNum + results >= 99)
                {
                    this.textName.color = UiCommon.color_Red;
                    this.textNum.color = UiCommon.color_Red;
                }
                else
                {
                    this.textName.color = UiCommon.color_White;
                    this.textNum.color = UiCommon.color_White;
                }
            }
        }

        public void SetSkill(int skillId, int charaId)
        {
            if (!ParameterManager.GetSkillData(skillId, out this.skillData))
            {
                this.textName.text = null;
                this.textNum.text = null;
                this.listType = UiBattleScrollList.LIST_TYPE.NONE;
                return;
            }

            string skillType = null;
            // The prefix depends on the skill: a coop skill with usedCharaId3 > 0 gets the
            // three-person prefix, any other coop skill gets the two-person prefix, and any other
            // skill gets the solo prefix.
            if (this.skillData.IsCoop)
            {
                if (this.skillData.usedCharaId3 > 0)
                {
                    skillType = UiCommon.FONT_SKILL_THREE;
                }
                else
                {
                    skillType = UiCommon.FONT_SKILL_TWO;
                }
            }
            else
            {
                skillType = UiCommon.FONT_SKILL_SOLO;
            }

            var caster = BattleManager.GetBattleChara(charaId);
            var pararm = caster.charaParam;
            // The displayed name comes from the caster's parameters for this skill ID, not from
            // skillData.
            string skillName = pararm.GetMateriaNameFromSkillId(skillId);

            this.textName.text = skillType + skillName;
            this.textNum.text = null;
            this.listType = UiBattleScrollList.LIST_TYPE.SKILL;
            // skillUser is what Update passes to IsAvailableSkill for the gray check.
            this.skillUser = BattleManager.GetBattleChara(charaId);
        }

        public void SetElement(ELEMENT element)
        {
            this.element = element;
            string elementStr = null;
            // Each known element shows a looked-up UI message. Any other value falls back to the
            // enum's name.
            switch (element)
            {
                case ELEMENT.NORMAL:
                    ParameterManager.GetUIMessageData("MENU25", out elementStr);
                    break;
                case ELEMENT.FIRE:
                    ParameterManager.GetUIMessageData("MENU20", out elementStr);
                    break;
                case ELEMENT.WATER:
                    ParameterManager.GetUIMessageData("MENU21", out elementStr);
                    break;
                case ELEMENT.HOLY:
                    ParameterManager.GetUIMessageData("MENU22", out elementStr);
                    break;
                case ELEMENT.DARK:
                    ParameterManager.GetUIMessageData("MENU23", out elementStr);
                    break;
                case ELEMENT.CHRONO:
                    ParameterManager.GetUIMessageData("MENU24", out elementStr);
                    break;
                default:
                    elementStr = element.ToString();
                    break;
            }

            this.textName.text = elementStr;
            this.textNum.text = null;
            this.listType = UiBattleScrollList.LIST_TYPE.ELEMENT;
        }

        public bool GetSkillData(out SkillData skilldata)
        {
            // The skill is fetched again by its cached ID rather than returning the cached field.
            return ParameterManager.GetSkillData(this.skillData.id, out skilldata);
        }

        public bool GetItemData(out ItemData itemData)
        {
            return ParameterManager.GetItemData(this.itemData.param.id, out itemData);
        }

        public ELEMENT GetElement()
        {
            return this.element;
        }

        public string GetDescription()
        {
            // ELEMENT, GET_ITEM and NONE rows return null.
            switch (this.listType)
            {
                case UiBattleScrollList.LIST_TYPE.SKILL:
                    {
                        return skillData.description;
                    }
                case UiBattleScrollList.LIST_TYPE.ITEM:
                    {
                        return itemData.param.description;
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
