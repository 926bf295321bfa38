/*
 * Shows up to three party members who pay for a skill, each with a face sprite and the amount they
 * spend, and tints each amount when that member cannot afford it. SetResources takes the skill,
 * fills or clears the three slots and caches each slot's character id and value, so sprites and
 * texts are only rewritten when they change. ResourceCheck recomputes affordability from the
 * stored skill on every Update and at the end of SetResources. SetActive and its coroutine open
 * and close the panel, optionally through the animator, and isClosing marks a close animation that
 * is still playing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public class UiBattleNeedResources : UiBaseMonoBehaviour
    {
        /// <summary>
        /// Text color for an amount the character cannot pay right now; the normal color is taken
        /// from textRes1 at runtime.
        /// </summary>
        private static readonly Color TEXT_COLOR_NOT_ENOUGH = new Color32(255, 92, 0, 255);

        [SerializeField] private Image imgFace1;
        [SerializeField] private Image imgFace2;
        [SerializeField] private Image imgFace3;
        [SerializeField] private Text textRes1;
        [SerializeField] private Text textRes2;
        [SerializeField] private Text textRes3;

        /// <summary>
        /// Skill last passed to SetResources; ResourceCheck reads its used character ids, resource
        /// types and spend values every frame.
        /// </summary>
        private SkillData skillData;
        /// <summary>
        /// Per-slot cached character id and spend value; -1 means the slot is empty, and a mismatch
        /// with the new skill triggers a sprite or text rewrite.
        /// </summary>
        private int charaId1 = -1;
        private int charaId2 = -1;
        private int charaId3 = -1;
        private int resVal1 = -1;
        private int resVal2 = -1;
        private int resVal3 = -1;
        /// <summary>
        /// Captured once from textRes1 on the first ResourceCheck and used as the affordable color
        /// for all three texts.
        /// </summary>
        private Color? orgColorRes = null;
        /// <summary>
        /// True only while the close animation plays, so a request to show during that time is not
        /// skipped as already visible.
        /// </summary>
        private bool isClosing = false;

        //
        // Mono Override
        //
        void Update()
        {
            ResourceCheck();
        }

        //
        // Public
        //
        public void SetActive(bool val, bool enableAnimation)
        {
            // && binds tighter than ||, so this skips showing a visible panel that is not closing,
            // or hiding an inactive one. Example: val true, panel active and isClosing true gets
            // past the check, so reopening cancels the pending close.
            if (val && gameObject.activeSelf && !isClosing || !val && !gameObject.activeSelf)
            {
                return;
            }

            if (enableAnimation)
            {
                if (val)
                {
                    // The object is activated before StartCoroutine because Unity cannot start a
                    // coroutine on an inactive GameObject.
                    gameObject.SetActive(true);
                }

                // Stopping the running coroutine keeps an earlier close from deactivating the
                // panel after it has been reopened.
                StopAllCoroutines();
                isClosing = false;
                StartCoroutine(SetActiveCoroutine(val));
            }
            else
            {
                StopAllCoroutines();
                gameObject.SetActive(val);
                isClosing = false;
            }
        }

        public void SetResources(ref SkillData skillData)
        {
            this.skillData = skillData;

            BattleCharacter target = null;

            // Each slot is resolved on its own; an id of 0 or less, or an id with no battle
            // character, clears the slot.
            if (skillData.usedCharaId1 > 0)
            {
                target = BattleManager.GetBattleChara(skillData.usedCharaId1);
            }

            if (target != null)
            {
                // The sprite is set only when the slot's character changed or an earlier clear hid
                // the image.
                if (charaId1 != skillData.usedCharaId1 || !imgFace1.enabled)
                {
                    charaId1 = skillData.usedCharaId1;
                    imgFace1.enabled = true;
                    UiCommon.SetSprite(UiImageType.Dot, target.charaParam.CharaId, ref imgFace1);
                }

                int val1 = BattleCommon.GetSpendValueAtBattle(target, skillData.ch1_SpendValue1, ref skillData, true);
                if (resVal1 != val1 || textRes1.text == null)
                {
                    resVal1 = val1;
                    textRes1.text = resVal1.ToString();
                }
            }
            else
            {
                // Clearing resets both caches to -1, so the next character placed in this slot
                // passes the change checks.
                imgFace1.sprite = null;
                imgFace1.enabled = false;
                textRes1.text = null;
                charaId1 = -1;
                resVal1 = -1;
            }

            target = null;

            if (skillData.usedCharaId2 > 0)
            {
                target = BattleManager.GetBattleChara(skillData.usedCharaId2);
            }

            if (target != null)
            {
                if (charaId2 != skillData.usedCharaId2 || !imgFace2.enabled)
                {
                    charaId2 = skillData.usedCharaId2;
                    imgFace2.enabled = true;
                    UiCommon.SetSprite(UiImageType.Dot, target.charaParam.CharaId, ref imgFace2);
                }

                int val2 = BattleCommon.GetSpendValueAtBattle(target, skillData.ch2_SpendValue1, ref skillData, true);
                if (resVal2 != val2 || textRes2.text == null)
                {
                    resVal2 = val2;
                    textRes2.text = resVal2.ToString();
                }
            }
            else
            {
                imgFace2.sprite = null;
                imgFace2.enabled = false;
                textRes2.text = null;
                charaId2 = -1;
                resVal2 = -1;
            }

            target = null;

            if (skillData.usedCharaId3 > 0)
            {
                target = BattleManager.GetBattleChara(skillData.usedCharaId3);
            }

            if (target != null)
            {
                if (charaId3 != skillData.usedCharaId3 || !imgFace3.enabled)
                {
                    charaId3 = skillData.usedCharaId3;
                    imgFace3.enabled = true;
                    UiCommon.SetSprite(UiImageType.Dot, target.charaParam.CharaId, ref imgFace3);
                }

                int val3 = BattleCommon.GetSpendValueAtBattle(target, skillData.ch3_SpendValue1, ref skillData, true);
                if (resVal3 != val3 || textRes3.text == null)
                {
                    resVal3 = val3;
                    textRes3.text = resVal3.ToString();
                }
            }
            else
            {
                imgFace3.sprite = null;
                imgFace3.enabled = false;
                textRes3.text = null;
                charaId3 = -1;
                resVal3 = -1;
            }

            // Applies the colors at once instead of waiting for the next Update.
            ResourceCheck();
        }

        //
        // Private
        //
        private IEnumerator SetActiveCoroutine(bool val)
        {
            if (val)
            {
                animator.Play("ui_btl_0004_01_01");
            }
            else
            {
                animator.Play("ui_btl_0004_01_02");
                isClosing = true;
                // The panel is deactivated only after the close state ends; a later SetActive call
                // stops this coroutine before that point.
                yield return StartCoroutine(animator.WaitForEndOfStateCoroutine());
                isClosing = false;
                gameObject.SetActive(false);
            }
        }

        private void ResourceCheck()
        {
            if (orgColorRes == null)
            {
                orgColorRes = textRes1.color;
            }

            if (skillData.usedCharaId1 > 0)
            {
                var target = BattleManager.GetBattleChara(skillData.usedCharaId1);
                // The slot's resource type and recomputed spend value pick the color; a slot whose
                // id is 0 or less keeps the color it last had.
                textRes1.color = BattleCommon.CheckResourceChara(skillData.ch1_SpendRes1, BattleCommon.GetSpendValueAtBattle(target, skillData.ch1_SpendValue1, ref skillData, true), target) ? orgColorRes.Value : TEXT_COLOR_NOT_ENOUGH;
            }
            if (skillData.usedCharaId2 > 0)
            {
                var target = BattleManager.GetBattleChara(skillData.usedCharaId2);
                textRes2.color = BattleCommon.CheckResourceChara(skillData.ch2_SpendRes1, BattleCommon.GetSpendValueAtBattle(target, skillData.ch2_SpendValue1, ref skillData, true), target) ? orgColorRes.Value : TEXT_COLOR_NOT_ENOUGH;
            }
            if (skillData.usedCharaId3 > 0)
            {
                var target = BattleManager.GetBattleChara(skillData.usedCharaId3);
                textRes3.color = BattleCommon.CheckResourceChara(skillData.ch3_SpendRes1, BattleCommon.GetSpendValueAtBattle(target, skillData.ch3_SpendValue1, ref skillData, true), target) ? orgColorRes.Value : TEXT_COLOR_NOT_ENOUGH;
            }
        }
    }
}
