/*
 * Shows one character slot in the camp menus and handles its cursor, selection and press
 * behaviour. One of the Init overloads binds the slot to its owning window and registers
 * SelectLogic and PressLogic as the select and press handlers, then the shared Init resets
 * animators and icons. SetParameter fills the face, level, HP, MP, experience, name, attribute,
 * party icon, debuff icons and accessory from a CharacterParameter. SetupOutMember instead turns
 * the slot into a text-only placeholder. The stored parameter and the out-member flag decide
 * IsEnable, and so where SetupPosition places the slot, while IsFixed together with the member
 * state decides whether the slot can be pressed.
 */
namespace Elvezo
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;


    public class UiCampCharaChoices : UiCampChoices
    {

        #region FIELD

        #region [SerializeField]

        [SerializeField]
        private GameObject mainObject;
        [SerializeField]
        private Image faceImage;
        [SerializeField]
        private Image attImage;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text lvText;
        [SerializeField]
        private Text lv;
        [SerializeField]
        private Image expImage;
        [SerializeField]
        private Text exp;
        [SerializeField]
        private Text hpText;
        [SerializeField]
        private Text hp;
        [SerializeField]
        private Text mpText;
        [SerializeField]
        private Text mp;
        [SerializeField]
        private Image ptIcon;
        [SerializeField]
        private Image bg;
        [SerializeField]
        private Animator cursorAnime;

        [SerializeField]
        private Text btloutText;
        [SerializeField]
        private Text acceName;
        [SerializeField]
        private Image acceIcon;

        /// <summary>
        /// Slots 0, 1 and 2 show the confusion, slip and paralysis debuffs in that order;
        /// SetParameterCoroutine toggles each one by index and skips any null entry.
        /// </summary>
        [SerializeField]
        private Image[] stateIcons = new Image[3];

        #endregion


        /// <summary>
        /// Set only through SetupNotSelect; when true, PressLogic plays SE 4 and returns before any
        /// swap or effect.
        /// </summary>
        private bool _isNotSelect;
        /// <summary>
        /// True while the slot is a placeholder for a member outside battle with no character;
        /// SetupOutMember sets it, every SetParameter run clears it, and IsEnable counts such a
        /// slot as enabled.
        /// </summary>
        private bool _isOutMember;
        private bool _isPtIcon = true;

        /// <summary>
        /// Set by SetupSelect so that SelectLogic keeps the ui_camite_cur_02 cursor visible after
        /// focus moves to another slot.
        /// </summary>
        private bool isOrganizeSelect;

        /// <summary>
        /// Character currently shown; null for an empty slot or an out-member slot, for which ID,
        /// memberState and ChackCharacter give 0, NOTIN and false.
        /// </summary>
        private CharacterParameter parameter;

        /// <summary>
        /// Filled by SetParameterCoroutine from the character's index in
        /// ParameterManager.FieldMember; only the three battle roles make ptIcon visible.
        /// </summary>
        private PartyRole role = PartyRole.Not;
        #endregion


        #region DEFINE



        /// <summary>
        /// Values 0 to 2 line up with indices of ParameterManager.FieldMember, because
        /// SetParameterCoroutine casts the matching index straight to this enum.
        /// </summary>
        public enum PartyRole : int
        {
            BattleMenber01,  //戦闘1人目
            BattleMenber02,  //戦闘2人目
            BattleMenber03,  //戦闘3人目
            PartyMenber,
            Not,
        }

        #endregion


        #region PROPERTY


        public bool IsPtIcon
        {
            set
            {
                this._isPtIcon = value;
            }
        }

        public int ID
        {
            get
            {
                // キャラクタが居ない場合は0を返却
                if (this.parameter != null)
                {
                    return this.parameter.charaStatus.baseStatus.id;
                }
                return 0;
            }
        }

        public MemberState memberState
        {
            get
            {
                if (parameter != null)
                {
                    return this.parameter.charaStatus.memberState;
                }
                return MemberState.NOTIN;
            }
        }

		/// <summary>
		/// True for a slot with a character or an out-member placeholder; SetupPosition uses it to
		/// pick the slot's x position when placing it in.
		/// </summary>
		public bool IsEnable
		{
			get
			{
				return parameter != null || this._isOutMember;
			}
		}

		public bool IsNotSelect
		{
			get
			{
				return this._isNotSelect;
			}
		}

        public bool IsOutMember
        {
            get
            {
                return this._isOutMember;
            }
        }

        /// <summary>
        /// True for the organize and materia windows and false for the resident window; while true,
        /// SetupNotSelect makes any slot whose memberState is NOTIN unpressable, empty slots
        /// included.
        /// </summary>
        public bool IsFixed { get; set; }

        #endregion

        #region Method


        /// <summary>
        /// キャンプ滞在メニューのキーホルダーで使うINIT。
        /// </summary>
        public void Init(UiCampResidentWindow mainWin)
        {
            this.campResidentWindow = mainWin;
            this.mainUiBase = mainWin;

            this.IsFixed = false;
            this.AddOnSelect(this.SelectLogic);
            this.AddOnPress(this.PressLogic);
            this.Init();
        }

        /// <summary>
        /// キャンプ編成メニューのキーホルダーで使うINIT。
        /// </summary>
        public void Init(UiCampOrganizeWindow mainWin)
        {
            this.campOrganizeWindow = mainWin;
            this.mainUiBase = mainWin;

            this.IsFixed = true;
            this.AddOnSelect(this.SelectLogic);
            this.AddOnPress(this.PressLogic);
            this.Init();
        }

        /// <summary>
        /// Unlike the resident overload, this one does not set campResidentWindow, and PressLogic
        /// needs that reference before it will try a character swap.
        /// </summary>
        public void Init(UiCampMateriaWindow mainWin)
        {
            this.mainUiBase = mainWin;

            this.IsFixed = true;
            this.AddOnSelect(this.SelectLogic);
            this.AddOnPress(this.PressLogic);
            this.Init();
        }

        public void Init()
        {
            // The animator starts disabled so the slot holds its pose until InAnime, OutAnime or
            // ResetInAnime enable it; the cursor stays hidden until SelectLogic or SetupSelect
            // shows it.
            if (this.animator != null)
            {
                animator.enabled = false;
            }
            if (this.cursorAnime != null)
            {
                this.cursorAnime.gameObject.SetActive(false);
            }
            if (ptIcon)
            {
                this.ptIcon.sprite = UiCommon.GetSprite("ui_icon_bm");
            }

            if (acceIcon)
            {
                this.acceIcon.sprite = UiCommon.GetSprite("ui_icon_houki_01");
            }


            base.Initialize();
        }

        /// <summary>
        /// Looks the character up by ID and passes the result, which may be null, to the parameter
        /// overload.
        /// </summary>
        public void SetParameter(int charaId)
        {
            var param = ParameterManager.GetCharacterParameter(charaId);
            this.SetParameter(param);
        }

        /// <summary>
        /// 価値入れようデータない時はしない。ID判別して、コンポーネントに擦り付けます。
        /// </summary>
        public void SetParameter(CharacterParameter param)
        {
            // All the work happens in SetParameterCoroutine, whose body has no yield return, only
            // an early yield break.
            GameManager.StartIE(SetParameterCoroutine(param));
        }

        private IEnumerator SetParameterCoroutine(CharacterParameter param)
        {
            // The out-member flag and role are reset first, so a new parameter, or null, never
            // inherits state from the slot's previous use.
            this._isOutMember = false;
            this.role = PartyRole.Not;
            // The parameter is stored before SetupNotSelect runs, so under IsFixed the NOTIN check
            // reads the new character's memberState; a null parameter counts as NOTIN and leaves a
            // fixed slot unpressable.
            this.parameter = param;
            this.SetupNotSelect(false);

            // With no character the method stops here: earlier texts and images stay as they were,
            // and the SetActive(true) at the end is never reached.
            if (this.parameter == null)
                yield break;

            int charaId = this.parameter.charaStatus.baseStatus.id;

            // パーティメンバに含まれるか確認
            for (int i = 0; i < ParameterManager.FieldMember.Length; i++)
            {
                // The loop does not break, so if the ID appeared more than once the last matching
                // index would decide the role.
                if (ParameterManager.FieldMember[i] == charaId)
                {
                    this.role = (PartyRole)i;
                }
            }
            // A character found in no slot ends up as PartyMenber, so a shown character never
            // keeps the Not role.
            if (this.role == PartyRole.Not)
            {
                this.role = PartyRole.PartyMenber;
            }

            // mainObject and btloutText are restored here because SetupOutMember hides the first
            // and writes into the second.
            if (this.mainObject != null)
            {
                this.mainObject.SetActive(true);
            }
            if (this.btloutText != null)
            {
                this.btloutText.text = string.Empty;
            }

            /// ===============================================================
            ///  一致したら、テクスチャとか文字列
            /// ===============================================================
            if (this.faceImage != null)
            {
               //フェイス
               UiCommon.SetSprite(UiImageType.Camp, this.parameter.CharaId, ref this.faceImage);
            }


            // Receives each UI message looked up below through GetUIMessageData's out parameter.
            string _str = string.Empty;
            if (this.lvText != null && this.lv != null)
            {
                //Lvテキスト //現在は固定で表示
                ParameterManager.GetUIMessageData("MENU01", out _str);
                this.lvText.text = _str;
                this.lv.text = this.parameter.charaStatus.baseStatus.lv.ToString();
            }

            if (this.hpText != null && this.hp != null && this.bg != null)
            {
                //HPテキスト //現在は固定
                ParameterManager.GetUIMessageData("MENU02", out _str);
                this.hpText.text = _str;
                //現在HP
                this.hp.text = (this.parameter.Hp + "/" + this.parameter.MaxHp);
                //色管理 初期は青
                float rate = ((float)this.parameter.Hp / (float)this.parameter.MaxHp);
                // Bands: 0.5 and above is normal, 0.25 up to below 0.5 is warning, and anything
                // lower is danger; for example 30/100 gives 0.3 and the warning colour. A float
                // 0/0 gives NaN, which fails both tests and lands in danger. The slot background
                // takes the HP colour as well.
                if (rate >= 0.5f)
                {
                    this.hp.color = UiCommon.color_character_normal;
                    this.bg.color = UiCommon.color_character_normal;
                }
                else if (rate < 0.5f && rate >= 0.25f)
                {
                    this.hp.color = UiCommon.color_character_warning;
                    this.bg.color = UiCommon.color_character_warning;
                }
                else
                {
                    this.hp.color = UiCommon.color_character_danger;
                    this.bg.color = UiCommon.color_character_danger;
                }
            }

            if (this.mpText != null && this.mp != null)
            {
                //MPテキスト //現在は固定
                ParameterManager.GetUIMessageData("MENU03", out _str);
                this.mpText.text = _str;
                //現在MP
                this.mp.text = (this.parameter.Mp + "/" + this.parameter.MaxMp);
                //色管理 初期は青
                float rate = ((float)this.parameter.Mp / (float)this.parameter.MaxMp);
                if (rate >= 0.5f)
                {
                    this.mp.color = UiCommon.color_character_normal;
                }
                else if (rate < 0.5f && rate >= 0.25f)
                {
                    this.mp.color = UiCommon.color_character_warning;
                }
                else
                {
                    this.mp.color = UiCommon.color_character_danger;
                }
            }

            if (this.expImage != null && this.exp != null)
            {
                //最大Lvの時
                if (this.parameter.charaStatus.baseStatus.lv >= 99)
                {
                    // At level 99 or above the bar is full and the text shows MAX instead of a
                    // remaining amount.
                    this.exp.text = "MAX";
                    this.expImage.fillAmount = 1f;
                }
                else
                {
                    // Example: exp 120 with needExp 200 fills 0.6 of the bar, and the text shows
                    // 80 still needed.
                    this.expImage.fillAmount = ((float)parameter.charaStatus.exp / (float)parameter.charaStatus.baseStatus.needExp);
                    int needExp = parameter.charaStatus.baseStatus.needExp - parameter.charaStatus.exp;
                    this.exp.text = (needExp).ToString("0"); //四捨五入
                }
            }

            //名前
            if (this.nameText != null)
            {
                this.nameText.text = this.parameter.Name;
            }

            if (this.attImage != null)
            {
                this.attImage.gameObject.SetActive(true);
                UiCommon.SetSprite(UiImageType.Attribute, this.parameter.CharaId, ref this.attImage);
            }

            if (this.ptIcon != null)
            {
                // In the Organize camp type the party icon is always hidden; elsewhere it shows
                // only for the three battle roles.
                if (UiCampManager.CurrentCampType != CampType.Organize)
                {
                    switch (this.role)
                    {
                        case PartyRole.BattleMenber01:
                        case PartyRole.BattleMenber02:
                        case PartyRole.BattleMenber03:
                            this.ptIcon.gameObject.SetActive(true);
                            break;
                        default:
                            this.ptIcon.gameObject.SetActive(false);
                            break;
                    }
                }
                else
                {
                    this.ptIcon.gameObject.SetActive(false);
                }
            }

            //状態変化
            if (this.stateIcons[0] != null)
            {
                this.stateIcons[0].gameObject.SetActive(this.parameter.IsDebuff(DEBUFF_TYPE.CONFUSION));
            }
            if (this.stateIcons[1] != null)
            {
                this.stateIcons[1].gameObject.SetActive(this.parameter.IsDebuff(DEBUFF_TYPE.SLIP));
            }
            if (this.stateIcons[2] != null)
            {
                this.stateIcons[2].gameObject.SetActive(this.parameter.IsDebuff(DEBUFF_TYPE.PARALYSIS));
            }


            if(this.acceName != null)
            {
                //アクセサリーの情報をセットする。
                ItemData _item;
                // The equipped accessory is looked up by its unique item ID; when no item comes
                // back, the EQUIP37 UI message is shown in its place.
                ItemManager.GetItemDataFromUniqueId(parameter.EquipAccessoryUniqueItemID, out _item);

                if (_item != null)
                {
                    this.acceName.text = _item.param.name;
                }
                else
                {
                    string _tempStr = string.Empty;
                    ParameterManager.GetUIMessageData("EQUIP37", out _tempStr);
                    this.acceName.text = _tempStr;
                }
            }

            // The slot becomes visible only after every field above has been filled.
            SetActive(true);
        }

        /// <summary>
        /// Re-runs SetParameter with the stored character so the slot redraws after its data
        /// changed; on an out-member slot the parameter is null, so this clears the out-member flag
        /// and stops before drawing.
        /// </summary>
        public void ResetParameter()
        {
            this.SetParameter(this.parameter);
        }


        /// <summary>
        /// 参照しているオブジェクトのキャラSidと一致するかを返却。
        /// </summary>
        public bool ChackCharacter(int characterId)
        {
            // An empty or out-member slot never matches, even when the argument is 0.
            if (this.parameter != null && this.parameter.charaStatus.baseStatus.id == characterId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロール開始入場アニメ。
        /// </summary>
        public IEnumerator InAnime()
        {
            // The clip is rewound to its first frame before it plays, so a slot that was already
            // shown starts again from the start pose.
            yield return GameManager.StartIE(this.ResetInAnime());

            animator.enabled = true;
            yield return GameManager.StartIE(OtherExtention.UiPlay(animator, "ui_char_in"));
            // Disabling the Animator afterwards stops it from updating, so the end pose stays and
            // positions set later by SetupPosition are not overwritten.
            animator.enabled = false;
        }


        /// <summary>
        /// スクロール開始入場アニメのリセット。
        /// </summary>
        public IEnumerator ResetInAnime()
        {
            animator.enabled = true;
            // Play at normalized time 0 only takes effect on the Animator's next update, so the
            // method waits to the end of the frame before disabling; this leaves the first frame
            // of ui_char_in applied.
            this.animator.Play("ui_char_in",0,0);
            yield return new WaitForEndOfFrame();
            animator.enabled = false;
        }
        /// <summary>
        /// キャラ情報をじょじょに消して行くときのアニメ。
        /// UiScrollLayout.cs
        /// </summary>
        public IEnumerator OutAnime()
        {
            animator.enabled = true;

            // One frame passes with the Animator enabled before ui_char_out is played through
            // UiPlay.
            yield return new WaitForEndOfFrame();

            yield return GameManager.StartIE(OtherExtention.UiPlay(animator, "ui_char_out"));

            animator.enabled = false;
        }

        /// <summary>
        /// チョイスの位置を指定してセットアップする。
        /// </summary>
        /// <param name="_isIn">イン かアウトか。</param>
        public void SetupPosition(bool _isIn)
        {
            // Both branches disable the animator first, so the anchored x set here is not driven
            // by an animation; y is always kept. When not placed in, every slot goes to x 1476.
            // When placed in, enabled slots also go to 1476, while slots with IsEnable false go
            // straight to 440.
            if (_isIn == false)
            {
                animator.enabled = false;
                this.rectTransform.SetAnchoredPosition(1476f, this.rectTransform.anchoredPosition.y);
            }
            else
            {
                animator.enabled = false;
                if (IsEnable)
                {
                    this.rectTransform.SetAnchoredPosition(1476f, this.rectTransform.anchoredPosition.y);
                }
                else
                {
                    this.rectTransform.SetAnchoredPosition(440f, this.rectTransform.anchoredPosition.y);
                }
            }
        }

        /// <summary>
        /// 戦闘不参加としてセットアップする，
        /// </summary>
        public void SetupOutMember(string str)
        {
            // The placeholder has no character, so ID returns 0 and PressLogic passes 0 to
            // OnPressCharacter for it.
            this._isOutMember = true;
            this.parameter = null;
            if (this.mainObject != null)
            {
                this.mainObject.SetActive(false);
            }
            if (this.btloutText != null)
            {
                if (this.btloutText.gameObject.activeSelf != true)
                {
                    this.btloutText.gameObject.SetActive(true);
                }
                this.btloutText.text = str;
            }
            // The background goes back to the normal colour because an earlier SetParameter may
            // have tinted it by HP.
            if (this.bg != null)
            {
                this.bg.color = UiCommon.color_character_normal;
            }

            // Passes the current IsSelect back through OnSelect with sound off, so the cursor
            // matches the slot's new state.
            this.OnSelect(IsSelect, false);
        }

        /// <summary>
        /// 編成から入室した時のセットアップ
        /// </summary>
        /// <param name="_isSelect"></param>
        public void SetupSelect(bool _isSelect)
        {
            // Only slots that have both a name text and an out-member text react; any other slot
            // returns unchanged.
            if (nameText == null || btloutText == null)
            {
                return;
            }
            if (_isSelect)
            {
                isOrganizeSelect = true;
                if (cursorAnime != null)
                {
                    cursorAnime.gameObject.SetActive(true);
                    cursorAnime.enabled = true;
                    cursorAnime.Play("ui_camite_cur_02");
                }
            }
            else
            {
                isOrganizeSelect = false;
                if (cursorAnime != null)
                {
                    cursorAnime.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 押せない状態のメンバー
        /// </summary>
        /// <param name="_isSelect"></param>
        public void SetupNotSelect(bool _isSelect)
        {
            // With IsFixed set, a slot whose memberState is NOTIN is forced unpressable whatever
            // the argument; for example, SetupNotSelect(false) on an empty fixed slot still gives
            // true and alpha 0.5.
            if (IsFixed)
            {
                if (this.memberState == MemberState.NOTIN)
                {
                    _isSelect = true;
                }
            }
            //押せない状態
            this._isNotSelect = _isSelect;
            //押せない系のスクロールバーだけ見えない。
            this.SetAlpha(this._isNotSelect ? 0.5f : 1f);

        }

		/// <summary>
		/// Does nothing when the slot has no CanvasGroup.
		/// </summary>
		public void SetAlpha(float _value)
		{
            if (this.CanvasGroup == null)
            {
                return;
            }

            this.CanvasGroup.alpha = _value;
		}

		/// <summary>
		/// Registered with AddOnSelect by every Init overload except the parameterless one, and it
		/// stores the new IsSelect first. The cursor clip starts at normalized time 1.0, the end of
		/// ANIME_NAME_CURSOR01, so it shows the final frame instead of playing through.
		/// </summary>
		void SelectLogic(bool flag, bool isPlaySe)
		{
			IsSelect = flag;
			if (flag)
			{
                if (cursorAnime != null)
                {
                    cursorAnime.gameObject.SetActive(true);
                    cursorAnime.enabled = true;
                    cursorAnime.Play(ANIME_NAME_CURSOR01, 0 , 1.0f);
                }

				//決定SE。
				if (isPlaySe)
				{
					UiCampManager.PlayCampSE(2);
				}
			}
			else
			{
                //決定で選択され続けるシステム
                if (cursorAnime != null)
                {
                    // A slot marked by SetupSelect keeps the ui_camite_cur_02 cursor after losing
                    // focus; any other slot hides its cursor.
                    if (!isOrganizeSelect)
                    {
                        cursorAnime.gameObject.SetActive(false);
                    }
                    else
                    {
                        cursorAnime.gameObject.SetActive(true);
                        cursorAnime.enabled = true;
                        cursorAnime.Play("ui_camite_cur_02");
                    }
                }
			}
		}

		void PressLogic(bool isPlaySe)
		{
			// Input is dropped while either the camp or the shop window is fading, and no sound is
			// played.
			if (UiCampManager.IsFade || UiShopManager.IsFade)
			{
				//Windowがフェードしてるときは入力を受けつけない。
				return;
			}

			// An unpressable slot plays SE 4 when sound is requested and stops before any swap or
			// effect.
			if (this._isNotSelect == true)
			{
				//押せない状態なら何も起こらない。
				if (isPlaySe)
				{
					UiCampManager.PlayCampSE(4);
				}
				return;
			}

			// Only a resident window in SelectType.One mode routes the press to OnPressCharacter.
			// A character is sent by its ID and an out-member slot as 0, and a false return
			// cancels the press with no effect. An empty slot that is not an out-member, and every
			// other window or mode, go straight to the cursor and effect below.
			if (this.campResidentWindow != null && this.campResidentWindow.GetSelectType == UiCampResidentWindow.SelectType.One)
			{
				if (this.parameter != null)
				{
					//キャラが居るなら
					if (this.campResidentWindow.OnPressCharacter(this.parameter.charaStatus.baseStatus.id) == false)
					{
						//キャラ交換をしない
						return;
					}
					else
					{
						//キャラ交換をして、見た目も入れ替える。
						this.ResetParameter();
					}
				}
				else if (this._isOutMember)
				{
					//戦闘不参加なら
					if (this.campResidentWindow.OnPressCharacter(0) == false)
					{
						//入れ替えない
						return;
					}
					//入れ替える
				}

			}

            // The press animation is ANIME_NAME_CURSOR01 started at its end, just as in
            // SelectLogic.
            if (cursorAnime != null)
            {
                cursorAnime.enabled = true;
                cursorAnime.Play(ANIME_NAME_CURSOR01, 0, 1.0f);
            }

            // Item and Skill camp types use the Character effect and SE 1025; every other type
            // uses the Decide effect and SE 3.
            switch (UiCampManager.CurrentCampType)
            {
                case CampType.Item:     //アイテムから入って帰る時
                case CampType.Skill:    //技能から入って帰る時
                    GuiManager.PlayEffect(UiEffect.Character, this.rectTransform, default(Vector2));
                    //アイテムメニューを決定
                    if (isPlaySe)
                    {
                        UiCampManager.PlayCampSE(1025);
                    }
                    break;
                default:
                    GuiManager.PlayEffect(UiEffect.Decide, this.rectTransform, default(Vector2));
                    //決定SE。
                    if (isPlaySe)
                    {
                        UiCampManager.PlayCampSE(3);
                    }
                    break;
            }
		}

        #endregion
    }

}
