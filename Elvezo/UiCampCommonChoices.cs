/*
 * Runs a common camp or shop row, such as the money or location display. Init takes the owning
 * window, disables the icon and arrow animators and sets the icon by CampCommonType, and SetText
 * and SetIcon fill in the content. Reset sends an optional set of sort labels back to its first
 * entry. tempIndex is state that MoveShowSort keeps between calls to track which sort label is
 * highlighted green.
 */
namespace Elvezo
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class UiCampCommonChoices : UiCampChoices
    {
        #region FIELD

        /// <summary>
        /// チョイスの種類
        /// </summary>
        [SerializeField]
        private CampCommonType type;
        [SerializeField]
        private Animator iconAnime;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Animator[] arrowAnimes;
        [SerializeField]
        private Text[] sortTexts;
        [SerializeField]
        private Image iconImage02;  //全選択などの切り替え用
        private int tempIndex;      //現在参照しているindex

        #endregion


        #region DEFINE

        #endregion


        #region PROPERTY

        #endregion

        #region Method


        public void Init(UiCampWindow mainWin)
        {
            this.mainUiBase = mainWin;
            this.Init();
        }

        public void Init(UiShopWindow mainWin)
        {
            this.mainUiBase = mainWin;
            this.Init();
        }

        public void Init()
        {
            if (this.iconAnime != null)
            {
                this.iconAnime.enabled = false;
            }
            // Arrow animators start disabled and are enabled only while PlayArrowAnime runs.
            for (int i = 0; i < this.arrowAnimes.Length; i++)
            {
                if (this.arrowAnimes[i] != null)
                {
                    this.arrowAnimes[i].enabled = false;
                }
            }


            // Only Money and Location get a fixed icon here; other types keep whatever sprite the
            // image already has.
            switch (type)
            {
                case CampCommonType.Money:
                    if (this.iconImage != null)
                    {
                        this.iconImage.sprite = UiCommon.GetSprite("ui_icon_money");
                    }
                    break;
                case CampCommonType.Location:
                    if (this.iconImage != null)
                    {
                        this.iconImage.sprite = UiCommon.GetSprite("ui_icon_location_02");
                    }
                    break;
            }

            base.Initialize();
        }

        public void Reset()
        {
            this.MoveShowSort(false);
        }

        public void SetText(string str)
        {
            if (this.text != null)
            {
                this.text.text = str;
                // Money values get a G suffix, so SetText("150") shows 150G.
                if (type == CampCommonType.Money)
                {
                    this.text.text += "G";
                }
            }
        }

        public void SetIcon(string textureName)
        {
            if (iconImage)
            {
                UiCommon.SetSprite(textureName, ref iconImage);
            }
            if (iconImage02)
            {
                UiCommon.SetSprite(textureName, ref iconImage02);
            }
        }

        /// <summary>
        ///  (jpn) アイテム、一覧の時のやり方
        /// </summary>
        private void MoveShowSort(bool isAnime = true)
        {
            // With no sort labels or no arrows nothing changes, so rows without a sort selector
            // are left alone.
            if (this.sortTexts.Length <= 0 || this.arrowAnimes.Length <= 0)
            {
                return;
            }
            //現在参照中テキストカラー変更
            if (this.sortTexts.Length > this.tempIndex)
            {
                this.sortTexts[this.tempIndex].color = UiCommon.color_White;
            }

            //現在参照中矢印アニメ
            if (isAnime && this.arrowAnimes.Length > this.tempIndex)
            {
                GameManager.StartIE(this.PlayArrowAnime(this.tempIndex));
            }

            // Without animation the index is pushed past the end so that the increment below wraps
            // it to 0: with 3 labels, 3 + 1 = 4, which is at least 3, so it becomes 0. Reset
            // relies on this.
            if (!isAnime)
            {
                this.tempIndex = this.sortTexts.Length;
            }

            // Otherwise the highlight moves forward by one and wraps; with 3 labels, index 2 plays
            // its arrow and then moves to 0.
            this.tempIndex += 1;
            if (this.tempIndex >= this.sortTexts.Length)
            {
                this.tempIndex = 0;
            }
            //現在参照中テキストカラー変更
            this.sortTexts[this.tempIndex].color = UiCommon.color_Green;
        }

        /// <summary>
        /// Enables the arrow animator only for the length of ui_camite_but_01 and disables it again
        /// afterwards.
        /// </summary>
        private IEnumerator PlayArrowAnime(int index)
        {
            this.arrowAnimes[index].enabled = true;
            yield return GameManager.StartIE(OtherExtention.UiPlay(this.arrowAnimes[index], "ui_camite_but_01"));
            this.arrowAnimes[index].enabled = false;
        }


        #endregion
    }

}
