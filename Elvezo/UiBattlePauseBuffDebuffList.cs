/*
 * Writes one page of buff/debuff names into a fixed set of text slots, one name per slot.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace Elvezo
{
    public class UiBattlePauseBuffDebuffList : UiBattlePauseBaseMonoBehaviour
    {
        [SerializeField]
        private Text[] textArr;

        public void SetBuffDebuffText(List<string> nameList, int page)
        {
            // The first name on the page is the page number times the per-page maximum. For
            // example, with a maximum of 10 and page 1, the slots show names 10, 11 and so on.
            // Slots past the end of the list, or every slot when the list is null or empty, are
            // set to null.
            int i = page * BattleCommon.GetBuffDebuffNumMax();

            for (int j = 0; j < textArr.Length; j++)
            {
                if (!nameList.IsNullOrEmpty() && i < nameList.Count)
                {
                    textArr[j].text = nameList[i];
                }
                else
                {
                    textArr[j].text = null;
                }

                i++;
            }
        }
    }
}
