/*
 * Represents one entry of the top camp menu, tied to a CampType. Init records the type and the
 * menu window, registers the select, press and lock handlers, and sets the label and icon from the
 * type. Setup then restores the selection and lock state, and a press opens the window for that
 * type through UiCampManager. The owning window's mainChoices field is shared state that Setup
 * hands over from the previously selected entry to this one.
 */
namespace Elvezo
{
    using UnityEngine;
    using UnityEngine.UI;


    public class UiCampMenuChoices : UiCampChoices
    {

        #region FIELD

        [SerializeField]
        private CampType type;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Image imgIcon;
        [SerializeField]
        private Animator cursorAnime;

        #endregion


        #region DEFINE

        #endregion


        #region PROPERTY

        #endregion


        #region Method


        /// <summary>
        /// The type passed in overwrites the serialized type field, so the inspector value does not
        /// survive Init.
        /// </summary>
        public void Init(UiCampMenuWindow mainWindow, CampType _type)
        {
			// 滞在メニュータイプを保存
            this.type = _type;

			// 対象のメインウィンドウを保存
            this.campMenuWindow = mainWindow;
            this.mainUiBase = mainWindow;

			// ボタンの基本動作の登録
            this.AddOnSelect(this.SelectLogic);
            this.AddOnPress(this.PressLogic);
            this.AddOnLock(this.LockLogic);

			// Construct text
            if (this.text != null)
            {
                this.text.text = this.type.ToJapanese();
            }

			// Construct image
            if (imgIcon)
            {
                imgIcon.sprite = UiCommon.GetSprite(this.type.ToTextureName());
            }

            this.Initialize();
        }

        public void Setup()
        {
            // && binds tighter than ||, so this entry is selected either when there is no previous
            // camp type and it is choice number 1, or when its type matches the previous camp
            // type. It then takes mainChoices over from the entry that held it and deselects that
            // entry.
            if (UiCampManager.PastCampType == CampType.Not && this.choicesNumber == 1 || this.type == UiCampManager.PastCampType)
            {
                campMenuWindow.mainChoices.IsSelect = false;
                campMenuWindow.mainChoices = this;
                this.IsSelect = true;
            }
            else
            {
                this.IsSelect = false;
            }

			// 滞在メニューの「セーブ」にならロックを掛ける
            if (type == CampType.Save)
            {
                // The Save entry is locked whenever Common.IsEnableSave returns false; every other
                // entry is always unlocked.
                IsLock = !Common.IsEnableSave();
            }
            else
            {
                IsLock = false;
            }

            // Applies the cursor and the message bar for the state just set, without sound.
            this.SelectLogic(this.IsSelect, false);

        }

        /// <summary>
        /// Selecting shows the ANIME_NAME_CURSOR03 cursor, plays SE 2 when sound is requested and
        /// sends the type's message to the message bar; deselecting only hides the cursor.
        /// </summary>
        void SelectLogic(bool flag, bool isPlaySe)
        {
			// ボタンが押された場合

            if ( flag == true )
            {
                if ( this.cursorAnime != null)
                {
					// ボタンにカーソルを引く
                    cursorAnime.gameObject.SetActive(true);
                    cursorAnime.enabled = true;
                    cursorAnime.Play(ANIME_NAME_CURSOR03);
                }

				// ボタン。サウンド効果の再生
                if (isPlaySe)
                {
                    UiCampManager.PlayCampSE(2);
                }

				// 選択肢に関するメッセージを再生
                UiCampManager.SetMessageBar(this.type.ToMessage(),this.type);
            }
            else
            {
					// Remove cursor from button
                if (this.cursorAnime != null)
                {
                    cursorAnime.gameObject.SetActive(false);
                }
            }

        }

        void PressLogic(bool isPlaySe)
        {
            // Presses are ignored while the camp menu is not showing or is fading.
            if ( UiCampManager.IsShowing == false || UiCampManager.IsFade == true)
            {
                return;
            }

            if (GuiManager.IsShowingConfigHelp == true)
            {
                //コンフィグのヘルプが出てる間はおせない。
                return;
            }

            // ボタンが押された場合

            if (this.cursorAnime != null)	
            {
				// Pressed Animation
                cursorAnime.gameObject.SetActive(true);
                cursorAnime.Play(ANIME_NAME_CURSOR04);
                // The Decide effect sits inside the cursor check, so an entry without a cursor
                // animator only plays the sound and opens its window.
                GuiManager.PlayEffect(UiEffect.Decide, this.rectTransform, default(Vector2));
            }

            if (isPlaySe)
            {
                UiCampManager.PlayCampSE(3);
            }

            Debug.Log("CampTopMenu【 " + this.type.ToJapanese() + " 】が押されました");

            //滞在メニューのウィンドウをセットする。
            UiCampManager.OpenWindow(type);
        }

        /// <summary>
        /// ロック時の描画
        /// </summary>
        /// <param name="_isLock"></param>
        /// <param name="_isPressSe"></param>
        private void LockLogic(bool _isLock, bool _isPressSe)
        {
            // Locked entries turn gray and unlocked ones white; SE 4 plays only when the caller
            // sets _isPressSe.
            if (_isLock)
            {
                if (imgIcon)
                {
                    this.imgIcon.color = UiCommon.color_Gray02;
                }
                if(text)
                {
                    text.color = UiCommon.color_Gray02;
                }
            }
            else
            {
                if (imgIcon)
                {
                    this.imgIcon.color = UiCommon.color_White;
                }
                if(text)
                {
                    text.color = UiCommon.color_White;
                }
            }
            if ( _isPressSe )
            {
                UiCampManager.PlayCampSE(4);
            }
        }

        #endregion
    }

}
