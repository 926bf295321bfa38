/*
 * Shows the page indicator as "now/max". For example, SetPageText(2, 3) gives "2/3", and the
 * caller passes a one-based current page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattlePauseChangePage : UiBattlePauseBaseMonoBehaviour
    {
        [SerializeField]
        private Text txtPage;

        public void SetPageText(int nowPage, int maxPage)
        {
            txtPage.text = nowPage.ToString() + "/" + maxPage.ToString();
        }
    }
}
