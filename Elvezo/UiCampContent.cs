/*
 * Drives one selectable row in the camp, shop, codex, save/load and battle-result list screens. An
 * `Init` overload, or `tempInit`, binds the row to its parent window, registers `SelectLogic` and
 * `PressLogic` with the inherited choice logic, and selects row 0 at once. A `Set*` method then
 * fills the row's labels and icons from master, inventory or codex data and decides
 * `_isContentSelect`, the flag that says whether a press may go through. On selection the row
 * sends its data to the parent window's detail pane, chosen by `type`; on press it either runs the
 * rejection path or hands off to that window. `Update` times the "new" badge while the row stays
 * selected, then clears the row's new flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Elvezo;

namespace Elvezo
{
	/// <summary>
	/// Uses members it does not declare, taken from `UiCampChoices` or further up: the per-screen
	/// window fields, `mainUiBase`, `choicesNumber`, `IsSelect`, `rectTransform`, the
	/// `AddOnSelect`/`AddOnPress`/`OnSelect` hooks and the
	/// `ANIME_NAME_CURSOR01`/`ANIME_NAME_CURSOR02` clip names.
	/// </summary>
	public class UiCampContent : UiCampChoices
	{
		//=====================================================================
		//! インスペクター
		//=====================================================================

		[SerializeField]
		Animator cursorAnime = null;

		/// <summary>
		/// `SelectLogic` shows this compact cursor instead of `cursorAnime` when the owning
		/// controller reports `isSmallCursor`; on deselect both cursors are hidden.
		/// </summary>
		[SerializeField]
		Animator cursorAnime_small = null;

		[SerializeField]
		Image contentIcon = null;
		[SerializeField]
		Text contentName = null;
		[SerializeField]
		Text contentNum = null;
		[SerializeField]
		GameObject contentNewIcon = null;
		[SerializeField]
		Animator errorAnime = null;

		/// <summary>
		/// Parallel slot arrays. `SetContentColor` and the hide loop in `SetSkill` index `dotTexts`
		/// by `dotImages` positions, so both arrays must be the same length.
		/// </summary>
		[SerializeField]
		Image[] dotImages = null;
		[SerializeField]
		Text[] dotTexts = null;

		[SerializeField]
		Image contentBg = null;
		[SerializeField]
		Text contentText = null;
		[SerializeField]
		GameObject contentStar = null;
		[SerializeField]
		Text contentStarText = null;

		/// <summary>
		/// Selects the behaviour of `SelectLogic`, `PressLogic`, `Reload` and the codex branch in
		/// `Update`. The shop-buy and shop-sell `Init` overloads, `SetShopBuyItem`,
		/// `SetShopSellItem` and `SetUpgradeItem` overwrite it; every other screen depends on the
		/// value set in the inspector.
		/// </summary>
		[SerializeField]
		CampType type = CampType.Not;

		[SerializeField]
		Text textG = null;
		[SerializeField]
		Text textSize = null;
		[SerializeField]
		Text textSubtitle = null;
		[SerializeField]
		Text textTimeStamp = null;

		/// <summary>
		/// Two-state buttons on a battle-result sublimation row. The entry at `buttonIndex` gets
		/// the "on" sprite and all others get "off"; index 1 is what `GetButtonEnable` reports.
		/// </summary>
		[SerializeField]
		Image[] button_cursor = null;


		//=====================================================================
		//! プロパティ
		//=====================================================================

		public short uniqueId { get; private set; }

		/// <summary>
		/// Holds the master data from the last successful `Set*` call. `Reset` sets it to null, and
		/// so does an empty materia slot.
		/// </summary>
		public ItemData CurrentItemData
		{
			get { return currentItemData; }
		}
		public SkillData skillData
		{
			get { return currentSkillData; }
		}

		public bool IsContentSelect
		{
			get { return _isContentSelect; }
		}

		public UiCampContentController MainContentController
		{
			get; set;
		}

		/// <summary>
		/// Defaults to true and is recomputed by each `Set*` method. When false, `PressLogic` runs
		/// the rejection path, and `SetContentColor` drops the row to half alpha on the screens
		/// that call it.
		/// </summary>
		bool _isContentSelect = true;
		/// <summary>
		/// True when the second result button, index 1, is highlighted.
		/// </summary>
		public bool GetButtonEnable
		{
			get { return buttonIndex == 1; }
		}

		//=====================================================================
		//! プライベートメンバ
		//=====================================================================
		ItemData		currentItemData = null;
		/// <summary>
		/// Assigned only by `SetSkill`; the skill window reads it on select and on press.
		/// </summary>
		SkillData		currentSkillData;

		/// <summary>
		/// Index of the highlighted entry in `button_cursor`. `MoveButton` wraps it within the
		/// array, and `SetResult` resets it to 1 when a different gem arrives.
		/// </summary>
		int				buttonIndex = 0;
		int				currentItemId = 0;

		/// <summary>
		/// Next free dot slot while `SetSkill` runs. `SetDotIcon` advances it only for characters
		/// it actually draws, so the slots in use always run from index 0 upward.
		/// </summary>
		int				dotIndex = 0;

		ITEM_TYPE		_itemType;

		/// <summary>
		/// The inventory record behind the row, which may be null. `Update` clears its `isNew` once
		/// the badge timer runs out, and the sell window receives it on select.
		/// </summary>
		HaveItemInfo	currentItenInfo = null;

		/// <summary>
		/// Arms the badge timer. `SelectLogic` sets it on select, and `Update` adds frame time to
		/// `tempCount` until the threshold is reached. Deselecting disarms it and sets the count
		/// back to zero.
		/// </summary>
		bool			isUpdateNewIcon = false;
		float			tempCount = 0f;

		/// <summary>
		/// Slot position, equipped unique id and slot kind recorded by `SetMateria`. `SelectLogic`
		/// and `PressLogic` pass them back to the materia window.
		/// </summary>
		int materiaIndex = 0;
		int materiaUniqueId = 0;
		SLOT_TYPE materiaSlotType = SLOT_TYPE.SLOT_TYPE_NONE;

		/// <summary>
		/// The exchange recipe last shown. `SetShopSpecialItem` passes it by ref to
		/// `Common.IsExchange`, and the special shop receives it on select.
		/// </summary>
		ExchangeItemData exchangeItem;

		/// <summary>
		/// Set only by `tempInit`. When present, it receives sublimation choices from `MoveButton`
		/// and `SelectLogic`.
		/// </summary>
		UiResultWindow resultWindow = null;
		/// <summary>
		/// Created up front so that the first `SetResult` can compare `uniqueItemId` without a null
		/// check.
		/// </summary>
		BattleResultData.SublimationData currentSublimationData = new BattleResultData.SublimationData();

		int currentUniqueId = -1;
		/// <summary>
		/// Codex key stored by `SetStorySmallContent` and read later by `Update_BraveStoryIsNew`.
		/// Location entries use the string id; every other category uses the int id.
		/// </summary>
		UiStoryCategory braveStoryCategory = UiStoryCategory.Person;
		int braveStoryLargeId = 0;
		int braveStorySmallIndex = 0;
		int braveStoryCommonId = 0;
		string braveStoryCommonId_str;

		/// <summary>
		/// Rejection reasons from `SetShopBuyItem` that `PressLogic` reports: the stock or
		/// inventory limit is reached, or the money is not enough.
		/// </summary>
		bool isMaxItem = false;
		bool isNotMonny = false;

		//=====================================================================
		//! Unity関係
		//=====================================================================
		protected override void Update()
		{
			// Runs the inherited per-frame choice logic before the badge timer.
			base.Update();

			if( isUpdateNewIcon )
			{
				// The timer advances only while the row is armed. The frame on which `tempCount`
				// reaches `UiCommon.NewIconShowTime` does the whole clear-up once, then disarms.
				tempCount += Time.deltaTime;
				if( tempCount >= UiCommon.NewIconShowTime )
				{
					if( contentNewIcon != null )
						contentNewIcon.SetActive(false);

					// Clears the flag on the inventory record itself, so later rows built from it
					// show no badge.
					if( currentItenInfo != null )
						currentItenInfo.isNew = false;

					tempCount = 0f;
					isUpdateNewIcon = false;

					// Only codex rows clear the codex flags, using the codex fields last stored.
					if( type == CampType.Story_S )
						Update_BraveStoryIsNew();
				}
			}
		}

		//=====================================================================
		//! public
		//=====================================================================
		public void Init( UiCampWeaponWindow mainWin )
		{
			// Each overload stores the parent window in its own inherited field, and
			// `SelectLogic`/`PressLogic` later pick that field by `type`. `Init02` then does the
			// shared setup.
			campWeaponWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiCampAccessoriesWindow mainWin )
		{
			campAccessoriesWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiCampItemWindow mainWin )
		{
			campItemWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiCampSkillWindow mainWin )
		{
			campSkillWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiCampMateriaWindow mainWin )
		{
			campMateriaWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiShopBuyWindow mainWin )
		{
			// The shop overloads force `type` here, because `SelectLogic` and `PressLogic` route
			// through `type` rather than through whichever window field is set.
			type = CampType.Shop_Buy;
			shopBuyWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiShopSellWindow mainWin )
		{
			type = CampType.Shop_Sell;
			shopSellWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiShopSpecialWindow mainWin )
		{
			shopSpecialWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiCampStoryWindow mainWin )
		{
			campStoryWindow = mainWin;
			Init02( mainWin );
		}

		public void Init( UiSaveLoadWindow mainWin )
		{
			saveLoadWindow = mainWin;
			Init02( mainWin );
		}

		private void Init02( UiBaseWindow _mainWin )
		{
			// `mainUiBase` is the generic window reference for the inherited choice code;
			// `tempInit` does not assign it.
			mainUiBase = _mainWin;

			// Starts with the badge and the error animation hidden or disabled. `Set*` methods
			// turn the badge back on from data, and `PlayError` turns the animator on only while
			// it plays.
			if( contentNewIcon != null )
				contentNewIcon.SetActive(false);

			if( errorAnime )
				errorAnime.enabled = false;

			// Registers the handlers before `OnSelect` so the initial selection below already runs
			// `SelectLogic`.
			AddOnSelect(SelectLogic);
			AddOnPress(PressLogic);

			// Only row 0 starts selected, and it plays no sound. Its `SelectLogic` sends its
			// current data to the parent window straight away, so a row filled by `Set*` after
			// `Init` reports whatever data it held at that moment, which may be null.
			OnSelect(choicesNumber == 0, false);
			
			Initialize();
		}

		/// <summary>
		/// Same setup as `Init02`, but for a battle-result row: it binds `resultWindow` and leaves
		/// `mainUiBase` unassigned.
		/// </summary>
		public void tempInit( UiResultWindow _resultWindow )
		{
			resultWindow = _resultWindow;

			if( contentNewIcon != null )
				contentNewIcon.SetActive(false);

			if( errorAnime )
				errorAnime.enabled = false;

			AddOnSelect(SelectLogic);
			AddOnPress(PressLogic);

			OnSelect(choicesNumber == 0, false);

			Initialize();
		}

		public void SetWeapon( short _itemId, int _currentUniqueId )
		{
			// Both lookups must succeed; if either fails, the method returns and the labels keep
			// whatever the previous fill left there.
			currentItenInfo = ItemManager.GetItemInfo(_itemId);
			if( currentItenInfo == null )
				return;

			if( !ParameterManager.GetItemData(_itemId, out currentItemData) )
				return;

			// `_currentUniqueId` is the unique id of the piece already equipped by the character
			// on screen; the checks below compare it with this row's piece.
			_isContentSelect = true;

			uniqueId = currentItenInfo.uniqueId;

			if (contentName != null)
			{
				contentName.text = currentItemData.param.name;
				contentName.color = UiCommon.color_White;
			}
			if (contentNum != null)
			{
				contentNum.text = string.Empty;
			}
			// The icon stays hidden unless an accessory is worn by another character, in which
			// case it shows that character's dot.
			if (contentIcon)
				contentIcon.enabled = false;

			switch (type)
			{
				case CampType.Weapon:
					// The weapon already equipped is shown in green and cannot be chosen again.
					if (_currentUniqueId == currentItenInfo.uniqueId)
					{
						contentName.color = UiCommon.color_Green;
						_isContentSelect = false;
					}
					else
					{
						contentName.color = UiCommon.color_White;
						_isContentSelect = true;
					}

					// Each character id from 1 to 7 gets its own font-glyph prefix before the
					// name. Any other id, or a missing controller or character, leaves the plain
					// name from above.
					if (MainContentController != null &&
						MainContentController.character != null)
					{
						switch (MainContentController.character.CharaId)
						{
							case 1:
								contentName.text = UiCommon.FONT_WEP_PLAYER + currentItemData.param.name;
								break;
							case 2:
								contentName.text = UiCommon.FONT_WEP_ELVEZO + currentItemData.param.name;
								break;
							case 3:
								contentName.text = UiCommon.FONT_WEP_TSUKUSHI + currentItemData.param.name;
								break;
							case 4:
								contentName.text = UiCommon.FONT_WEP_YOMI + currentItemData.param.name;
								break;
							case 5:
								contentName.text = UiCommon.FONT_WEP_KISHIL + currentItemData.param.name;
								break;
							case 6:
								contentName.text = UiCommon.FONT_WEP_SION + currentItemData.param.name;
								break;
							case 7:
								contentName.text = UiCommon.FONT_WEP_GRIMREAPER + currentItemData.param.name;
								break;
						}
					}
					break;
				case CampType.Accessories:

					// The prefix goes on before the colour checks, so every accessory row gets it,
					// equipped or not.
					if (contentName != null)
					{
						contentName.text = UiCommon.FONT_PLATE + contentName.text;
					}
					// Worn by the current character: green, with the equipped message key in the
					// count slot, and not selectable.
					if (_currentUniqueId == uniqueId)
					{
						if (contentName != null)
						{
							contentName.color = UiCommon.color_Green;
						}

						if (contentNum != null)
						{
							string message;
							ParameterManager.GetUIMessageData("EQUIP30", out message);
							contentNum.text = message;
							contentNum.color = UiCommon.color_White;
						}

						_isContentSelect = false;
					}
					else
					{
						// Otherwise, the first character wearing this exact unique id turns the
						// row gray, shows that character's dot icon and blocks it; the `break`
						// stops at that first match.
						for (int i=0;i< ParameterManager.CharacterParameter.Count;i++)
						{
							if(uniqueId == ParameterManager.CharacterParameter[i].EquipAccessoryUniqueItemID)
							{
								if (contentName != null)
								{
									contentName.color = UiCommon.color_Gray;
								}

								if (contentNum != null)
								{
									string message;
									ParameterManager.GetUIMessageData("EQUIP30", out message);
									contentNum.text = message;
									contentNum.color = UiCommon.color_Gray;
								}

								if (contentIcon)
								{
									contentIcon.enabled = true;
									UiCommon.SetSprite(UiImageType.Dot, ParameterManager.CharacterParameter[i].CharaId, ref contentIcon);
								}

								_isContentSelect = false;
								break;
							}
						}
					}

					break;
			}

			// `currentItenInfo` cannot be null here because of the early return at the top, so the
			// badge simply mirrors its `isNew` flag.
			if( contentNewIcon )
				contentNewIcon.SetActive(currentItenInfo.isNew);
		}

		public void SetSkill( CharacterParameter param, int skillId, short uniqueItemId )
		{
			// On a failed lookup the row keeps its earlier contents and `_isContentSelect` is not
			// touched.
			if( !ParameterManager.GetSkillData(skillId, out currentSkillData) )
				return;

			if (contentName != null)
			{
				string _masterNumber = string.Empty;

				// The prefix counts the characters the skill needs. A third required skill
				// overrides a second, and if neither is set the solo glyph is used.
				if ( currentSkillData.needSkillId2 != 0)
					_masterNumber = UiCommon.FONT_SKILL_TWO;

				if (currentSkillData.needSkillId3 != 0)
					_masterNumber = UiCommon.FONT_SKILL_THREE;

				if (_masterNumber == string.Empty)
					_masterNumber = UiCommon.FONT_SKILL_SOLO;

				// A non-zero `uniqueItemId` shows the name of that inventory item in place of the
				// skill name, when the item can be found.
				if( 0 != uniqueItemId )
				{
					HaveItemInfo haveItem = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
					if( haveItem != null )
						contentName.text = _masterNumber + haveItem.GetItemName();
					else
						contentName.text = _masterNumber + currentSkillData.name;
				}
				else
				{
					contentName.text = _masterNumber + currentSkillData.name;
				}
				
			}

			// Resets the dot cursor and selectability before the cost checks, which can only clear
			// the flag.
			dotIndex = 0;

			_isContentSelect = true;

			// Every cost is checked against this one character's MP, whichever character the dot
			// belongs to.
			int _charaMp = param.charaStatus.fluStatus.mp;

			// Slots are filled from the third user back to the first, skipping ids of 0 or less.
			// Example: `usedCharaId3`=0, `usedCharaId2`=4, `usedCharaId1`=2 puts character 4 in
			// slot 0 and character 2 in slot 1, leaving `dotIndex` at 2.
			SetDotIcon(currentSkillData.usedCharaId3, currentSkillData.ch3_SpendValue1, _charaMp);
			SetDotIcon(currentSkillData.usedCharaId2, currentSkillData.ch2_SpendValue1, _charaMp);
			SetDotIcon(currentSkillData.usedCharaId1, currentSkillData.ch1_SpendValue1, _charaMp);

			// Hides every slot the fill did not reach, from the last index down to `dotIndex`; in
			// the example above, slots 2 and up.
			for ( int i=dotImages.Length - 1; i>= dotIndex; i--)
			{
				dotImages[i].gameObject.SetActive(false);
				dotTexts[i].gameObject.SetActive(false);
			}

			// Only skills usable anywhere or on the field stay selectable; battle-only skills and
			// any unknown place value are blocked.
			switch ((SkillData.PLACE)currentSkillData.usedPlace)
			{
				case SkillData.PLACE.ALL:
				case SkillData.PLACE.FIELD:
					break;
				case SkillData.PLACE.BATTLE:
					_isContentSelect = false;
					break;
				default:
					_isContentSelect = false;
					break;
			}

			// Applies the final flag as alpha, after the MP and place checks.
			SetContentColor();
		}

		public void SetMateria( int _index, int _uniqueId, SLOT_TYPE _type, CharacterParameter param )
		{
			// Recorded before any early return, so a press on an empty slot still reports the slot
			// position and kind.
			materiaIndex = _index;
			materiaUniqueId = _uniqueId;
			materiaSlotType = _type;

			// Zero or negative means an empty slot. It shows the slot kind's prompt message and
			// its "_01" gem sprite on a gray background, then returns without a name.
			if ( _uniqueId <= 0)
			{
				currentItemData = null;

				string txt = string.Empty;

				switch ( materiaSlotType )
				{
					case SLOT_TYPE.SLOT_TYPE_COMMAND:
						ParameterManager.GetUIMessageData("EQUIP51", out txt);
						UiCommon.SetSprite("ui_icon_gem_c_01", ref contentIcon);
						break;
					case SLOT_TYPE.SLOT_TYPE_PASSIVE:
						ParameterManager.GetUIMessageData("EQUIP52", out txt);
						UiCommon.SetSprite("ui_icon_gem_p_01", ref contentIcon);
						break;
					case SLOT_TYPE.SLOT_TYPE_MULTI:
						ParameterManager.GetUIMessageData("EQUIP53", out txt);
						UiCommon.SetSprite("ui_icon_gem_m_01", ref contentIcon);
						break;
					// A slot of no kind returns before any label is touched, after
					// `currentItemData` has already been set to null.
					case SLOT_TYPE.SLOT_TYPE_NONE:
						return;
				}
				
				if ( contentText != null )
				{
					contentText.text = txt;
				}

				if (contentName != null)
				{
					contentName.text = string.Empty;
				}

				if (contentStar != null)
				{
					contentStar.SetActive(false);
				}

				if ( contentBg != null )
				{
					contentBg.color = UiCommon.color_Gray;
				}

				return;
			}
			else
			{
				// A filled slot switches the background back to white, because the row may have
				// shown an empty slot earlier.
				if (contentBg != null)
				{
					contentBg.color = UiCommon.color_White;
				}
			}


			// Looked up by unique id so the star count reflects this instance's sublimation
			// values.
			HaveItemInfo haveItem = ItemManager.GetItemInfoFromUniqueId((short)_uniqueId);

			// Adds one star glyph per non-zero entry in `values`. Example: values {3, 0, 5} give
			// two glyphs and show the star group; all zeros hide it.
			if( contentStarText != null )
			{
				contentStarText.text = string.Empty;

				int _starCount = 0;

				for( int i=0; i<haveItem.values.Length; i++ )
				{
					if( haveItem.values[i] != 0 )
						_starCount ++;

					if( haveItem.values[i] != 0 )
						contentStarText.text += UiCommon.FONT_SUBLIMATION;
				}

				if( contentStar != null )
				{
					if( _starCount == 0 )
						contentStar.SetActive(false);
					else
						contentStar.SetActive(true);
				}

				// Star text is white on the materia screen and black elsewhere; with no stars the
				// colour is left as it was.
				if( _starCount > 0 )
				{
					if( CampType.Materia == type )
						contentStarText.color = UiCommon.color_White;
					else
						contentStarText.color = UiCommon.color_Black;
				}
			}

			// If the master data cannot be found, the method stops with the stars set and the name
			// unchanged.
			if ( !ItemManager.GetItemDataFromUniqueId((short)_uniqueId, out currentItemData) )
				return;
			
			if (contentName != null)
			{
				contentName.text = haveItem.GetItemName();
				contentName.color = UiCommon.color_Black;
			}

			if (contentText != null)
			{
				contentText.text = string.Empty;
			}

			// The sprite follows the slot's kind, using the "_02" filled variant.
			switch ( materiaSlotType )
			{
				case SLOT_TYPE.SLOT_TYPE_COMMAND:
					UiCommon.SetSprite("ui_icon_gem_c_02", ref contentIcon);
					break;
				case SLOT_TYPE.SLOT_TYPE_PASSIVE:
					UiCommon.SetSprite("ui_icon_gem_p_02", ref contentIcon);
					break;
				case SLOT_TYPE.SLOT_TYPE_MULTI:
					UiCommon.SetSprite("ui_icon_gem_m_02", ref contentIcon);
					break;
				case SLOT_TYPE.SLOT_TYPE_NONE:
					break;
			}

			// The name prefix follows the gem's own kind, which can differ from the slot's kind.
			switch (currentItemData.param.slotType)
			{
				case SLOT_TYPE.SLOT_TYPE_COMMAND:
					contentName.text = UiCommon.FONT_MATERIA_COMMAND + contentName.text;
					break;
				case SLOT_TYPE.SLOT_TYPE_PASSIVE:
					contentName.text = UiCommon.FONT_MATERIA_PASSIVE + contentName.text;
					break;
				case SLOT_TYPE.SLOT_TYPE_MULTI:
					contentName.text = UiCommon.FONT_MATERIA_MULTI + contentName.text;
					break;
				case SLOT_TYPE.SLOT_TYPE_NONE:
					break;
			}

			// From here on, only the materia screen with a known character can block a filled gem.
			_isContentSelect = true;
			
			if( CampType.Materia == type )
				if( param != null )
				{
					if (contentName != null)
					{
						contentName.color = UiCommon.color_White;
					}

					// Scans every character's slots and stops at the first conflict. Slots whose
					// item data cannot be found, empty ones included, are skipped.
					for ( int i=0; i<ParameterManager.CharacterParameter.Count; i++ )
					{
						CharacterParameter param2 = ParameterManager.CharacterParameter[i];

						if( param2 == null )
							continue;

						for ( int k=0; k<param2.Materia.materiaSlot.Length; k++ )
						{
							ItemData itemData;
							if( !ItemManager.GetItemDataFromUniqueId(param2.Materia.materiaSlot[k].uniqueItemID, out itemData) )
								continue;
							
							// For the character being edited, the slot currently selected in the
							// materia window blocks only when it holds this exact gem, meaning the
							// same unique id and the same item id.
							if( param2.CharaId == param.CharaId )
							{
								if( k == campMateriaWindow.CurrentSelectIndex )
								{
									if( param2.Materia.materiaSlot[k].uniqueItemID == _uniqueId
									&& itemData.param.id == currentItemData.param.id )
									{
										_isContentSelect = false;

										if (contentName != null)
										{
											contentName.color = UiCommon.color_Gray;
										}
									}
								}
								else
								{
									// In that character's other slots, either the same unique id
									// or the same item id blocks, so one character cannot hold two
									// of the same gem type.
									if( param2.Materia.materiaSlot[k].uniqueItemID == _uniqueId
									||	itemData.param.id == currentItemData.param.id )
									{
										_isContentSelect = false;

										if (contentName != null)
										{
											contentName.color = UiCommon.color_Gray;
										}
									}
								}
							}
							else
							{
								// Another character's slot blocks only when it holds this exact
								// instance.
								if( param2.Materia.materiaSlot[k].uniqueItemID == _uniqueId
									&& itemData.param.id == currentItemData.param.id )
								{
									_isContentSelect = false;

									if (contentName != null)
									{
										contentName.color = UiCommon.color_Gray;
									}
								}
							}
							
							if( !_isContentSelect )
								break;
						}

						if( !_isContentSelect )
							break;
					}

					// The level requirement is checked only when no slot conflict was found.
					// Example: `needLevel` 20 against a level-15 character turns the row gray and
					// blocks it.
					if ( _isContentSelect )
						if ( currentItemData.param.needLevel > param.charaStatus.baseStatus.lv )
						{
							_isContentSelect = false;

							if (contentName != null)
							{
								contentName.color = UiCommon.color_Gray;
							}
						}
				}
		}

		public void SetItem( int _itemId, ITEM_TYPE _type )
		{
			// Stores the type and id so that `Reload` can rebuild the row after the inventory
			// changes.
			_itemType = _type;

			if ( !ParameterManager.GetItemData(_itemId, out currentItemData) )
				return;

			currentItenInfo = ItemManager.GetItemInfo(_itemId);

			currentItemId = _itemId;

			if (contentName != null)
			{
				contentName.text = UiCommon.GetItemFontIcon(CurrentItemData) + CurrentItemData.param.name;
			}

			if (contentIcon)
			{
				contentIcon.sprite = UiCommon.GetSprite("ui_icon_item_01");
			}
			
			int _haveNum = ItemManager.GetHaveItemNum(_itemId);
			
			if (contentNum != null)
			{
				contentNum.text = _haveNum.ToString();
			}

			_isContentSelect = true;
			
			// Blocks items that are usable in battle but not on the field. An item usable in
			// neither place passes this particular check.
			if( !ItemManager.EnableUseField(ref currentItemData) && ItemManager.EnableUseBattle(ref currentItemData) )
				_isContentSelect = false;
			
			// A count of zero blocks the row.
			if( _isContentSelect )
				_isContentSelect = (_haveNum > 0);

			// Items that count as staying items are selectable only where `Common.IsEnableSave`
			// allows it.
			if( _isContentSelect && currentItenInfo != null && currentItenInfo.IsStayingItem() )
				_isContentSelect = Common.IsEnableSave();

			SetContentColor();

			// Looked up again after the colour pass; a null record returns here and leaves the
			// badge as it was.
			currentItenInfo = ItemManager.GetItemInfo(_itemId);
			if( currentItenInfo == null )
				return;

			
			if( contentNewIcon != null )
				contentNewIcon.SetActive(currentItenInfo.isNew);
		}

		public void SetShopBuyItem( int _itemId )
		{
			type = CampType.Shop_Buy;

			// The `out` argument replaces this fresh object whatever the lookup returns.
			currentItemData = new ItemData();

			if ( !ParameterManager.GetItemData(_itemId, out currentItemData) )
			{
				return;
			}

			currentItemId = _itemId;

			if (contentName != null)
			{
				contentName.text = UiCommon.GetItemFontIcon(currentItemData) + CurrentItemData.param.name;
				contentName.color = UiCommon.color_White;
			}

			_isContentSelect = true;

			// Holding 99 or more of the item, or having no free inventory entry, blocks the
			// purchase.
			if (99 <= ItemManager.GetHaveItemNum(_itemId))
				_isContentSelect = false;
			
			if (SaveDataManager.GetFreeItemList().Count <= 0)
				_isContentSelect = false;

			// `isMaxItem` records that the row was blocked by stock or space.
			isMaxItem = !_isContentSelect;

			// The money check runs only when stock and space pass, so otherwise `isNotMonny` keeps
			// the value it had before.
			if( _isContentSelect )
			{
				_isContentSelect = Common.CheckEnoughMoney((uint)CurrentItemData.param.buyPrice);

				isNotMonny = !_isContentSelect;
			}

			if (contentNum != null)
			{
				contentNum.text = CurrentItemData.param.buyPrice.ToString();
			}

			// The price text is red whenever the money is short, even when the row is already
			// blocked for stock.
			if ( Common.CheckEnoughMoney((uint)CurrentItemData.param.buyPrice))
			{
				if (contentNum != null)
				{
					contentNum.color = UiCommon.color_White;
				}
			}
			else
			{
				if (contentNum != null)
				{
					contentNum.color = UiCommon.color_Red;
				}
			}
			// Materia-stone rows hide the icon, the currency label and the price, and show the
			// star group instead. Types not listed here leave visibility as it was.
			switch ( currentItemData.type )
			{
				case ITEM_TYPE.CONSUM:
				case ITEM_TYPE.MATERIAL:
				case ITEM_TYPE.WEAPON:
				case ITEM_TYPE.ACCESSORY:
				case ITEM_TYPE.COOKING:
					if( contentIcon != null)
						contentIcon.gameObject.SetActive(true);
					if( textG != null)
						textG.gameObject.SetActive(true);

					if ( contentStar != null )
						contentStar.SetActive(false);
					if ( contentNum != null )
						contentNum.gameObject.SetActive(true);
					break;
				case ITEM_TYPE.DUMMYSTONE:
					if( contentIcon != null)
						contentIcon.gameObject.SetActive(false);
					if( textG != null)
						textG.gameObject.SetActive(false);

					if ( contentStar != null )
						contentStar.SetActive(true);
					if ( contentNum != null )
						contentNum.gameObject.SetActive(false);
					break;
			}


			// Material and materia-stone types keep whichever sprite the icon already had.
			if ( contentIcon )
			{
				switch (currentItemData.type)
				{
					case ITEM_TYPE.CONSUM:
					case ITEM_TYPE.INTENSIFY:
					case ITEM_TYPE.COOKING:
						contentIcon.sprite = UiCommon.GetSprite("ui_icon_item_01");
						break;
					case ITEM_TYPE.WEAPON:
						contentIcon.sprite = UiCommon.GetSprite("ui_icon_equip_01");
						
						break;
					case ITEM_TYPE.ACCESSORY:
						contentIcon.sprite = UiCommon.GetSprite("ui_icon_houki_01");
						break;
				}
			}
			

			// A weapon already owned by the character who can equip it is blocked, grayed, and has
			// its currency label hidden. The enum maps to the same character ids 1–7 used in
			// `SetWeapon`; an unmatched value leaves 0.
			if ( _isContentSelect )
				if ( CurrentItemData.type == ITEM_TYPE.WEAPON )
				{
					int charaId = 0;

					switch (currentItemData.param.equipCharacter)
					{
						case ItemParameter.EQUIP_CHARACTER.PLAYER:
							charaId = 1;
							break;
						case ItemParameter.EQUIP_CHARACTER.ELVEZO:
							charaId = 2;
							break;
						case ItemParameter.EQUIP_CHARACTER.TSUKUSHI:
							charaId = 3;
							break;
						case ItemParameter.EQUIP_CHARACTER.YOMI:
							charaId = 4;
							break;
						case ItemParameter.EQUIP_CHARACTER.KISHIL:
							charaId = 5;
							break;
						case ItemParameter.EQUIP_CHARACTER.SION:
							charaId = 6;
							break;
						case ItemParameter.EQUIP_CHARACTER.GRIMREAPER:
							charaId = 7;
							break;
					}

					// Compares master item ids, so owning any copy of this weapon blocks the
					// purchase.
					List<HaveItemInfo> weaponList = ItemManager.HaveWeapon(charaId);

					for ( int i=0; i<weaponList.Count; i++ )
						if ( weaponList[i].itemId == currentItemId )
						{
							_isContentSelect = false;

							if (contentName != null)
							{
								contentName.color = UiCommon.color_Gray;
							}

							if( textG != null)
								textG.gameObject.SetActive(false);
							if (contentNum != null)
							{
								contentNum.text = "所持todo";
							}
							break;
						}

				}
		}

		public void SetShopSellItem( int _itemId, int _uniqueId )
		{
			// The colours are reset first because rows are reused and an earlier fill may have
			// left them gray or green.
			type = CampType.Shop_Sell;

			if ( !ParameterManager.GetItemData(_itemId, out currentItemData) )
				return;

			currentItenInfo = ItemManager.GetItemInfoFromUniqueId((short)_uniqueId);

			currentItemId = _itemId;

			if( contentName != null )
				contentName.color = UiCommon.color_White;
			if( contentNum != null )
				contentNum.color = UiCommon.color_White;

			if (contentName != null)
			{
				// Starts empty, so weapon and accessory types end up with no name from this
				// switch.
				contentName.text = string.Empty;

				switch (currentItemData.type)
				{
					case ITEM_TYPE.CONSUM:
					case ITEM_TYPE.COOKING:
						contentName.text = UiCommon.GetItemFontIcon(currentItemData) + CurrentItemData.param.name;
						break;
					case ITEM_TYPE.MATERIAL:
						contentName.text = UiCommon.GetItemFontIcon(currentItemData) + CurrentItemData.param.name;

						// Material name colour by id band. Example: 2550 is green, while 2500 and
						// 2601 are white; ids below 2001 keep the white set above.
						if ( (currentItemId >= 2001 && currentItemId <= 2500) ||
							(currentItemId >= 2601) )
							contentName.color = UiCommon.color_White;
						else if( currentItemId >= 2501 && currentItemId <= 2600 )
							contentName.color = UiCommon.color_Green02;

						break;
					// Stones get the command or passive glyph and then the instance name when an
					// inventory record exists, otherwise the master name. Multi-slot stones get no
					// glyph.
					case ITEM_TYPE.DUMMYSTONE:
						switch (currentItemData.param.slotType)
						{
							case SLOT_TYPE.SLOT_TYPE_COMMAND:
								contentName.text = UiCommon.FONT_MATERIA_COMMAND;
								break;
							case SLOT_TYPE.SLOT_TYPE_PASSIVE:
								contentName.text = UiCommon.FONT_MATERIA_PASSIVE;
								break;
						}

						if ( currentItenInfo != null )
							contentName.text += currentItenInfo.GetItemName();
						else
							contentName.text += CurrentItemData.param.name;

						break;
				}
			}
			if (contentNum != null)
			{
				contentNum.text = CurrentItemData.param.sellPrice.ToString();
			}

			switch ( currentItemData.type )
			{
				case ITEM_TYPE.CONSUM:
				case ITEM_TYPE.MATERIAL:
				case ITEM_TYPE.WEAPON:
				case ITEM_TYPE.ACCESSORY:
				case ITEM_TYPE.COOKING:
					if( contentIcon != null)
						contentIcon.gameObject.SetActive(true);
					if( textG != null)
						textG.gameObject.SetActive(true);

					if ( contentStar != null )
						contentStar.SetActive(false);
					if ( contentNum != null )
						contentNum.gameObject.SetActive(true);
					break;
				case ITEM_TYPE.DUMMYSTONE:
					if( contentIcon != null)
						contentIcon.gameObject.SetActive(false);
					if( textG != null)
						textG.gameObject.SetActive(false);

					if ( contentStar != null )
						contentStar.SetActive(true);
					if ( contentNum != null )
						contentNum.gameObject.SetActive(false);
					break;
			}

			_isContentSelect = true;

			// A sell price of -1 or lower marks an item that cannot be sold; a message key
			// replaces the price and the currency label is hidden.
			if( currentItemData.param.sellPrice <= -1 )
			{
				_isContentSelect = false;
				if( textG != null)
					textG.gameObject.SetActive(false);

				if (contentNum != null)
				{
					string message;
					ParameterManager.GetUIMessageData("SHOP23", out message);
					contentNum.text = message;
				}
			}

			// An accessory is sellable only if at least one copy is not being worn. Example:
			// holding 1 while one character wears that unique id gives 1 <= 1, so the row is
			// blocked; holding 2 leaves it sellable.
			if ( _isContentSelect )
				if( currentItemData.type == ITEM_TYPE.ACCESSORY )
				{
					byte charaCount = 0;

					for ( int i=0; i<ParameterManager.CharacterParameter.Count; i++ )
					{
						CharacterParameter Charactor = ParameterManager.CharacterParameter[i];

						if( Charactor.EquipAccessoryUniqueItemID == _uniqueId )
							charaCount ++;
					}

					ushort haveCount = ItemManager.GetHaveItemNum(_itemId);

					if( haveCount <= charaCount )
					{
						_isContentSelect = false;
						if( textG != null)
							textG.gameObject.SetActive(false);
					}
				}

			if( contentStarText != null )
			{
				contentStarText.text = string.Empty;

				// Stars are rebuilt only for materia stones that have an inventory record; other
				// rows keep the empty text.
				if( CurrentItemData.type == ITEM_TYPE.DUMMYSTONE )
					if( currentItenInfo != null )
					{
						int _starCount = 0;

						for( int i=0; i<currentItenInfo.values.Length; i++ )
						{
							if( currentItenInfo.values[i] != 0 )
								_starCount ++;

							if( currentItenInfo.values[i] != 0 )
								contentStarText.text += UiCommon.FONT_SUBLIMATION;
						}

						if( contentStar != null )
						{
							if( _starCount == 0 )
								contentStar.SetActive(false);
							else
								contentStar.SetActive(true);
						}
					}
			}

			// Any block grays both the name and the price; no alpha change is applied on this
			// screen.
			if( !_isContentSelect )
			{
				if( contentName != null )
					contentName.color = UiCommon.color_Gray;

				if( contentNum != null )
					contentNum.color = UiCommon.color_Gray;
			}
		}

		public void SetShopSpecialItem( ExchangeItemData _exchange )
		{
			exchangeItem = _exchange;

			if( !ParameterManager.GetItemData(exchangeItem.sellItemId, out currentItemData) )
				return;

			// Selectability comes entirely from `Common.IsExchange` for the shop that is currently
			// open.
			_isContentSelect = Common.IsExchange(UiShopManager.currentShopId, ref exchangeItem);

			if (contentName != null)
			{
				contentName.text = currentItemData.param.name;
				contentName.color = UiCommon.color_White;

				if( !_isContentSelect )
					contentName.color = UiCommon.color_Gray;
			}

			if (contentText)
			{
				// Shows how many exchanges the held materials allow: the smallest whole quotient
				// of held over needed, capped at 99. Example: needing 3 with 10 held and 2 with 5
				// held gives min(3, 2) = 2; no materials leaves 99.
				int count = 99;

				for ( int i=0,max=_exchange.needMaterialIdList.Count; i<max; i++)
				{
					short necessityCount = _exchange.needMaterialNumList[i];
					uint haveCount = Common.GetSellCount(UiShopManager.currentShopId, _exchange.needMaterialIdList[i]);

					if( count > (short)(haveCount / necessityCount) )
						count = (short)(haveCount / necessityCount);
				}

				contentText.text = count.ToString();

				if( !_isContentSelect )
					contentText.color = UiCommon.color_Gray;
				else
					contentText.color = UiCommon.color_White;
			}

			// Gem items get their slot sprite and glyph prefix; any other slot type returns,
			// leaving the plain name and the current icon.
			switch ( currentItemData.param.slotType )
			{
				case SLOT_TYPE.SLOT_TYPE_COMMAND:
					UiCommon.SetSprite("ui_icon_gem_c_01", ref contentIcon);
					contentName.text = UiCommon.FONT_MATERIA_COMMAND + currentItemData.param.name;
					break;
				case SLOT_TYPE.SLOT_TYPE_PASSIVE:
					UiCommon.SetSprite("ui_icon_gem_p_01", ref contentIcon);
					contentName.text = UiCommon.FONT_MATERIA_PASSIVE + currentItemData.param.name;
					break;
				case SLOT_TYPE.SLOT_TYPE_MULTI:
					UiCommon.SetSprite("ui_icon_gem_m_01", ref contentIcon);
					contentName.text = UiCommon.FONT_MATERIA_MULTI + currentItemData.param.name;
					break;
				default:
					return;
			}
		}

		public void SetUpgradeItem( ItemData _itemData )
		{
			// Sets `type` so that `Reload` knows to rebuild this row through `SetUpgradeItem`.
			type = CampType.UpgradeWapon;

			currentItemData = _itemData;

			// A null item keeps `currentItemData` null and fills both labels with a placeholder.
			if( _itemData == null )
			{
				if( contentName )
					contentName.text = "none";
				if( contentNum )
					contentNum.text = "none";

				return;
			}

			if (contentName)
				contentName.text = UiCommon.GetItemFontIcon(_itemData) + _itemData.param.name;

			if (contentNum)
				contentNum.text = ItemManager.GetHaveItemNum(_itemData.param.id).ToString();
		}

		public void SetStoryLargeContent( UiStoryCategory _category, int _largeIndex, bool isCursor = true )
		{
			// Negative indices mean there is no entry, and the row is left untouched.
			if( _largeIndex <= -1 )
				return;

			CharacterParameter chara = null;

			// Only the weapon category needs a character: its large id selects whose weapon icon
			// `ToIconTextureName` returns. Other categories pass null.
			switch( _category )
			{
				case UiStoryCategory.Weapon:
					{
						int characterId = campStoryWindow.GetLargeId(_category, _largeIndex);

						chara = ParameterManager.GetCharacterParameter(characterId);
					}
					break;
			}

			if (contentIcon)
				contentIcon.sprite = UiCommon.GetSprite(_category.ToIconTextureName(chara));

			if (contentName)
				contentName.text = (campStoryWindow.GetCategoryMessageData(_category, _largeIndex));

			// A row drawn without a cursor also never shows the badge, because `isCursor` is ANDed
			// into it below.
			if( !isCursor )
			{
				if( cursorAnime )
					cursorAnime.gameObject.SetActive(false);
			}

			if( contentNewIcon )
				contentNewIcon.SetActive(campStoryWindow.GetLargeContentIsNew(_category, _largeIndex) && isCursor);
		}

		public void SetStorySmallContent( UiStoryCategory _category, int _largeIndex, int _smallIndex, bool isCursor = true )
		{
			if( _largeIndex <= -1 || _smallIndex <= -1 )
				return;

			CharacterParameter chara = null;

			switch( _category )
			{
				case UiStoryCategory.Weapon:
					{
						// Here the weapon category takes the character as large index + 1 instead
						// of asking `GetLargeId`.
						int characterId = _largeIndex + 1;

						chara = ParameterManager.GetCharacterParameter(characterId);
					}
					break;
			}

			if (contentIcon)
				contentIcon.sprite = UiCommon.GetSprite(_category.ToIconTextureName(chara));

			if( !isCursor )
			{
				if( cursorAnime )
					cursorAnime.gameObject.SetActive(false);
			}

			// Hides every dot image; the co-op materia branch redraws only the ones it needs.
			for( int i=0; i<dotImages.Length; i++ )
			{
				if( dotImages[i] )
					dotImages[i].enabled = false;
			}

			PlayerCharacter playerChara = null;
			NPCCharacter	npcChara = null;
			EnemyCharacter	enemyChara = null;

			int largeId = campStoryWindow.GetLargeId(_category, _largeIndex);
			ItemData itemData = null;

			// The category, large id and small index are stored before the switch changes
			// anything, so `Update_BraveStoryIsNew` later clears exactly this entry.
			braveStoryCategory = _category;
			braveStoryLargeId = largeId;
			braveStorySmallIndex = _smallIndex;

			// Holds the same value as `largeId`; it is passed as the id argument of
			// `GetMessageData`, next to the raw index.
			int largeIndex = campStoryWindow.GetLargeId(_category, _largeIndex);
			// The first entry is used as the display name for keywords and memos, and as an
			// override for monster names when it is non-empty.
			List<string> itemNameData = campStoryWindow.GetMessageData(_category, largeIndex, _largeIndex, _smallIndex, 0);

			switch (_category)
			{
				case UiStoryCategory.Person:
					{
						BraveStoryPersonData data = campStoryWindow.GetSmallContent_Person(largeId, _smallIndex);

						// Large id 1 takes the name from character parameters, or from player
						// characters as a fallback; large id 2 takes it from NPC data. Other ids
						// leave the name unchanged.
						switch (largeId)
						{
							case 1:
								CharacterParameter charaParam = ParameterManager.GetCharacterParameter(data.characterId);
								if (charaParam != null)
								{
									if (contentName)
										contentName.text = charaParam.Name;
								}
								else if( ParameterManager.GetPlayerCharacter(data.characterId, out playerChara) )
								{
									if (contentName)
										contentName.text = playerChara.name;
								}
								break;
							case 2:
								if( ParameterManager.GetNPCCharacter(data.characterId, out npcChara) )
								{
									if (contentName)
										contentName.text = npcChara.name;
								}
								break;
						}

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewPerson(largeId, _smallIndex));


						braveStoryCommonId = data.characterId;
					}
					break;
				case UiStoryCategory.Monster:
					{
						BraveStoryMonsterData data = campStoryWindow.GetSmallContent_Monster(largeId, _smallIndex);

						if ( itemNameData[0].IsNullOrEmpty() )
						{
							if (ParameterManager.GetEnemyCharacter(data.characterId, out enemyChara))
							{
								if (contentName)
									contentName.text = enemyChara.name;
							}
						}
						else
						{
							if (contentName)
								contentName.text = itemNameData[0];
						}

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewMonster(largeId, _smallIndex));

						braveStoryCommonId = data.characterId;
					}
					break;
				case UiStoryCategory.Weapon:
					{
						itemData = campStoryWindow.GetSmallContent_Weapon(largeId, _smallIndex);

						if( itemData != null )
							if (contentName)
								contentName.text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewWeapon(largeId, _smallIndex));

						braveStoryCommonId = itemData.param.id;
					}
					break;
				case UiStoryCategory.Accessories:
					{
						// Accessory entries are always looked up under large id 1.
						// `braveStoryLargeId` was stored before this assignment, so
						// `Update_BraveStoryIsNew` passes the original large id.
						largeId = 1;

						itemData = campStoryWindow.GetSmallContent_Accessory(largeId, _smallIndex);

						if( itemData != null )
							if (contentName)
								contentName.text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewAccessory(largeId, _smallIndex));

						braveStoryCommonId = itemData.param.id;
					}
					break;
				case UiStoryCategory.Materia:
					{
						for( int i=0; i<dotImages.Length; i++ )
						{
							dotImages[i].enabled = false;
						}

						// Materia groups 9 to 12 are co-op skills, sublimations and the two
						// Elvezo systems; every other group id is a gem item.
						// Update_BraveStoryIsNew clears the save flags with the same mapping.
						switch( largeId )
						{
							case 9:
								{
									SkillData skill = campStoryWindow.GetSmallContent_Materia_Coop(_smallIndex);

									if (contentName)
										contentName.text = skill.name;

									// Dots are filled from slot 2 downward, third user first,
									// skipping ids of 0. Example: ids (1: 2, 2: 5, 3: 0) put
									// character 5 in slot 2 and character 2 in slot 1.
									int index = 2;

									if( skill.usedCharaId3 != 0 )
									{
										UiCommon.SetSprite(UiImageType.Dot, skill.usedCharaId3, ref dotImages[index]);
										index --;
									}

									if( skill.usedCharaId2 != 0 )
									{
										UiCommon.SetSprite(UiImageType.Dot, skill.usedCharaId2, ref dotImages[index]);
										index --;
									}

									if( skill.usedCharaId1 != 0 )
									{
										UiCommon.SetSprite(UiImageType.Dot, skill.usedCharaId1, ref dotImages[index]);
										index --;
									}

									braveStoryCommonId = skill.id;
								}
								break;
							case 10:
								{
									SublimationData data = campStoryWindow.GetSmallContent_Materia_Sublimation(_smallIndex);

									if (contentName)
										contentName.text = data.name;

									braveStoryCommonId = data.id;
								}
								break;
							case 11:
								{
									ElvezoSystemData data = campStoryWindow.GetSmallContent_Materia_Elvezo(_smallIndex);

									if (contentName)
										contentName.text = data.name;

									braveStoryCommonId = data.id;
								}
								break;
							case 12:
								{
									AutoElvezoSystemData data = campStoryWindow.GetSmallContent_Materia_ElvezoSingularity(_smallIndex);

									if (contentName)
										contentName.text = data.name;

									braveStoryCommonId = data.id;
								}
								break;
							default:
								itemData = campStoryWindow.GetSmallContent_Materia(largeId, _smallIndex);
								if( itemData != null )
								{
									if (contentName)
										contentName.text = itemData.param.name;
									braveStoryCommonId = itemData.param.id;
								}
								break;
						}

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewMateria(largeId, _smallIndex));
					}
					break;
				case UiStoryCategory.Item:
					{
						itemData = campStoryWindow.GetSmallContent_Item(largeId, _smallIndex);

						if( itemData != null )
							if (contentName)
								contentName.text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewItem(largeId, _smallIndex));

						braveStoryCommonId = itemData.param.id;
					}
					break;
				case UiStoryCategory.Shop:
					{
						itemData = campStoryWindow.GetSmallContent_Shop_Item(largeId, _smallIndex);

						if( itemData != null )
							if (contentName)
								contentName.text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewShop(largeId, _smallIndex));

						braveStoryCommonId = itemData.param.id;
					}
					break;
				case UiStoryCategory.Location:
					{
						// The string `floorId` is kept as the key; the name is the floor's map
						// name, or the raw id when no floor data is found.
						BraveStoryGeographyData data = campStoryWindow.GetSmallContent_Location(largeId, _smallIndex);

						if( data != null )
							if (contentName)
							{
								FloorDataInfo info = null;
								if( ParameterManager.GetFloorData(data.floorId, out info) )
								{
									contentName.text = info.mapName;
								}
								else
									contentName.text = data.floorId.ToString();
							}

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewLocation(largeId, _smallIndex));

						braveStoryCommonId_str = data.floorId;
					}
					break;
				case UiStoryCategory.Keyword:
					{
						BraveStoryMemoData data = campStoryWindow.GetSmallContent_Keyword(largeId, _smallIndex);

						if (contentName)
							contentName.text = itemNameData[0];

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewKeyword(largeId, _smallIndex));

						// Keyword entries take their id from `GetSmallId` rather than from the
						// data record.
						braveStoryCommonId = campStoryWindow.GetSmallId( _category, largeIndex, _smallIndex );
					}
					break;
				case UiStoryCategory.Memo:
					{
						BraveStoryNoteData data = campStoryWindow.GetSmallContent_Memo(largeId, _smallIndex);

						if (contentName)
							contentName.text = itemNameData[0];

						if (contentNewIcon)
							contentNewIcon.SetActive(campStoryWindow.GetIsNewMemo(largeId, _smallIndex));

						braveStoryCommonId = data.id;
					}
					break;
			}
		}

		void Update_BraveStoryIsNew()
		{
			// Each category clears both the saved flag, keyed by the stored common id, and the
			// story window's cached flag, keyed by large id and small index, so the list and the
			// save agree.
			switch ( braveStoryCategory )
			{
				case UiStoryCategory.Person:
					SaveDataManager.SetNewPerson(braveStoryCommonId, false);
					campStoryWindow.SetIsNewPerson(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Monster:
					SaveDataManager.SetNewEnoucntMonster(braveStoryCommonId, false);
					campStoryWindow.SetIsNewMonster(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Weapon:
					SaveDataManager.SetNewBraveStoryItem(braveStoryCommonId, false);
					campStoryWindow.SetIsNewWeapon(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Accessories:
					SaveDataManager.SetNewBraveStoryItem(braveStoryCommonId, false);
					campStoryWindow.SetIsNewAccessory(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				// Uses the same large-id split as `SetStorySmallContent`: 9 co-op, 10 sublimation,
				// 11 and 12 share one setter, and every other group is keyed by item id.
				case UiStoryCategory.Materia:
					{
						switch( braveStoryLargeId )
						{
							case 9:
								SaveDataManager.SetNewCoop(braveStoryCommonId, false);
								break;
							case 10:
								SaveDataManager.SetNewSublimation(braveStoryCommonId, false);
								break;
							case 11:
							case 12:
								SaveDataManager.SetNewElvezoSystem(braveStoryCommonId, false);
								break;
							default:
								SaveDataManager.SetNewBraveStoryItem(braveStoryCommonId, false);
								break;
						}
						campStoryWindow.SetIsNewMateria(braveStoryLargeId, braveStorySmallIndex, false);
					}
					break;
				case UiStoryCategory.Item:
					SaveDataManager.SetNewBraveStoryItem(braveStoryCommonId, false);
					campStoryWindow.SetIsNewItem(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Shop:
					SaveDataManager.SetNewShop(braveStoryCommonId, false);
					campStoryWindow.SetIsNewShop(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Location:
					SaveDataManager.SetNewArrivedGeography(braveStoryCommonId_str, false);
					campStoryWindow.SetIsNewLocation(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Keyword:
					SaveDataManager.SetNewMemo(braveStoryCommonId, false);
					campStoryWindow.SetIsNewKeyword(braveStoryLargeId, braveStorySmallIndex, false);
					break;
				case UiStoryCategory.Memo:
					SaveDataManager.SetNewNote(braveStoryCommonId, false);
					campStoryWindow.SetIsNewMemo(braveStoryLargeId, braveStorySmallIndex, false);
					break;
			}
		}

		public void SetResult( BattleResultData.SublimationData _sublimation )
		{
			// Compared before the overwrite, so a repeat of the same gem keeps the button the
			// player chose.
			bool isSameResult = currentSublimationData.uniqueItemId == _sublimation.uniqueItemId;

			currentSublimationData = _sublimation;

			currentItemData = null;
			if( !ItemManager.GetItemDataFromUniqueId(_sublimation.uniqueItemId, out currentItemData) )
				return;

			currentItenInfo = ItemManager.GetItemInfoFromUniqueId(_sublimation.uniqueItemId);

			// Command results use `list[0]` as a sublimation id. Other results use it as a child
			// gem's unique id and show that child's sublimation name. Labels change only when the
			// gem's own slot type matches.
			if ( _sublimation.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
			{
				if ( currentItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
				{
					SublimationData sublimationData = null;
					// A missing sublimation or child record returns before the button reset below.
					if ( !ParameterManager.GetSublimationData(_sublimation.list[0], out sublimationData) )
						return;

					if(contentName)
						contentName.text = UiCommon.FONT_MATERIA_COMMAND + currentItenInfo.GetItemName();
					if(contentText)
						contentText.text = sublimationData.name;
					if(contentNum)
						contentNum.text = string.Empty;
				}
			}
			else
			{
				ItemData childItem;
				
				if ( !ItemManager.GetItemDataFromUniqueId((short)_sublimation.list[0], out childItem) )
					return;

				if ( currentItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_PASSIVE)
				{
					if (contentName)
						contentName.text = UiCommon.FONT_MATERIA_PASSIVE + currentItenInfo.GetItemName();
					if (contentText)
						contentText.text = childItem.param.sublimationName;
					if (contentNum)
						contentNum.text = string.Empty;
				}
			}

			// A different gem resets the choice to button 1: every button is set off, then index 1
			// on.
			if( !isSameResult )
			{
				buttonIndex = 1;

				for( int i=0; i<button_cursor.Length; i++ )
				{
					button_cursor[i].sprite = UiCommon.GetSprite("ui_win_off");
					
					if ( i == buttonIndex )
					{
					 	button_cursor[buttonIndex].sprite = UiCommon.GetSprite("ui_win_on");
					}
				}
			}
		}

		public void MoveButton( UiChoices.MoveDirection _direction )
		{
			// Rows without result buttons ignore movement.
			if( button_cursor.Length <= 0 )
				return;

			int preButtonIndex = buttonIndex;

			// Only left and right move the choice; other directions return before any change.
			switch( _direction )
			{
				case UiChoices.MoveDirection.RIGHT:
					buttonIndex ++;
					break;
				case UiChoices.MoveDirection.LEFT:
					buttonIndex --;
					break;
				default:
					return;
			}

			// Wraps at both ends. Example: with 2 buttons, RIGHT from 1 goes to 0 and LEFT from 0
			// goes to 1.
			if( buttonIndex >= button_cursor.Length )
				buttonIndex = 0;

			if( buttonIndex < 0 )
				buttonIndex = button_cursor.Length - 1;

			// The result window gets the new choice before the sprites are swapped; `buttonIndex
			// == 1` is the flag it receives.
			if( resultWindow )
				resultWindow.OnSublimationSelect(currentItemData, currentSublimationData, choicesNumber, buttonIndex==1);

			button_cursor[preButtonIndex].sprite = UiCommon.GetSprite("ui_win_off");
			button_cursor[buttonIndex].sprite = UiCommon.GetSprite("ui_win_on");

			UiCampManager.PlayCampSE(2);
		}

		public void ResetSublimationData()
		{
			// A zero id makes the next `SetResult` treat its gem as new and reset the buttons,
			// unless that gem's id is also zero.
			currentSublimationData.uniqueItemId = 0;
		}

		public void SetSaveLoad( UiSaveLoadWindow.DataInfo info )
		{
			// Every one of these text references must be assigned in the inspector; none is
			// null-checked.
			contentName.text = info.GetTitleText();
			contentNum.text = info.GetNoText();
			textSize.text = info.GetSizeText();
			textSubtitle.text = info.GetSubtitleText();
			textTimeStamp.text = info.GetTimeStampText();
		}

		public void Reload()
		{
			// Rebuilds from the stored id or data after the inventory changes. Only item and
			// upgrade rows react; other types are left as they are.
			switch( type )
			{
				case CampType.Item:
					SetItem(currentItemId, _itemType);
					break;
				case CampType.UpgradeWapon:
					SetUpgradeItem(currentItemData);
					break;
			}
		}

		public void Reset()
		{
			// Drops only the item data; labels and flags stay as they were.
			currentItemData = null;
		}

		void SetDotIcon( int charaId, int needMp, int currentMp )
		{
			// Out-of-range or unassigned slots are skipped without advancing `dotIndex`.
			if( dotIndex < 0 || dotIndex >= dotImages.Length || dotIndex >= dotTexts.Length )
				return;

			if( dotImages[dotIndex] == null || dotTexts[dotIndex] == null )
				return;

			// A character id of 0 or less means no user for that position, and no slot is used.
			if( charaId <= 0 )
				return;

			dotImages[dotIndex].gameObject.SetActive(true);
			dotTexts[dotIndex].gameObject.SetActive(true);
			UiCommon.SetSprite(UiImageType.Dot, charaId, ref dotImages[dotIndex]);
			dotTexts[dotIndex].text = needMp.ToString();
			dotTexts[dotIndex].color = UiCommon.color_White;

			// A cost above the MP passed in turns that cost red and blocks the row; the remaining
			// slots are still drawn.
			if( needMp > currentMp )
			{
				_isContentSelect = false;
				dotTexts[dotIndex].color = UiCommon.color_Red;
			}
			
			dotIndex ++;
		}

		void SetContentColor()
		{
			Color color = new Color();

			float alpha = 1f;

			// Blocked rows go to half alpha and selectable rows to full alpha. Only alpha changes,
			// so the RGB set by the callers stays.
			if( !_isContentSelect )
				alpha = 0.5f;

			if (contentName != null)
			{
				color = contentName.color;
				color.a = alpha;
				contentName.color = color;
			}

			if (contentNum != null)
			{
				color = contentNum.color;
				color.a = alpha;
				contentNum.color = color;
			}

			// Also covers hidden slots, so a dot shown later already has the right alpha.
			if( dotImages != null && dotImages.Length > 0 )
			{
				for( int i=0; i<dotImages.Length; i++ )
				{
					color = dotImages[i].color;
					color.a = alpha;
					dotImages[i].color = color;

					color = dotTexts[i].color;
					color.a = alpha;
					dotTexts[i].color = color;
				}
			}
		}

		void SelectLogic(bool flag, bool isPlaySe)
		{
			IsSelect = flag;

			// When selected, the row shows the chosen cursor, sends its data to the parent window
			// for its detail view, and plays sound 2 when asked.
			if (IsSelect)
			{
				if( MainContentController != null && MainContentController.isSmallCursor )
				{
					if( cursorAnime_small != null )
					{
						cursorAnime_small.gameObject.SetActive(true);
						cursorAnime_small.Play(ANIME_NAME_CURSOR01);
					}
				}
				else
				{
					if( cursorAnime != null )
					{
						cursorAnime.gameObject.SetActive(true);
						cursorAnime.Play(ANIME_NAME_CURSOR01);
					}
				}

				switch (type)
				{
					case CampType.Weapon:
						if( campWeaponWindow != null )
						{
							if( currentItemData != null )
							campWeaponWindow.SetWeaponAbout( uniqueId, currentItemData.param.model );

							// Weapon, accessory and item rows arm the badge timer only when the
							// record is still new, and start the count from zero.
							if( currentItenInfo != null )
							{
								if( currentItenInfo.isNew )
								{
									isUpdateNewIcon = true;
									tempCount = 0f;
								}
							}
						}
						break;
					case CampType.Accessories:
						if( campAccessoriesWindow != null )
						{
							if( currentItemData != null )
								campAccessoriesWindow.SetAcceAbout(currentItemData.param.id, uniqueId);

							if( currentItenInfo != null )
							{
								if( currentItenInfo.isNew )
								{
									isUpdateNewIcon = true;
									tempCount = 0f;
								}
							}
						}
						break;
					case CampType.Item:
						if( campItemWindow != null )
						{
							campItemWindow.SetItemAbout( currentItemData );
						}

						if( currentItenInfo != null )
						{
							if( currentItenInfo.isNew )
							{
								isUpdateNewIcon = true;
								tempCount = 0f;
							}
						}
						break;
					case CampType.Skill:
						if( campSkillWindow != null )
						{
							campSkillWindow.SetSkillAbout(currentSkillData);
						}
						break;
					case CampType.Shop_Buy:
						if( shopBuyWindow != null )
						{
							shopBuyWindow.SetItemAbout( currentItemData );
						}
						break;
					case CampType.Shop_Sell:
						if( shopSellWindow != null )
						{
							shopSellWindow.SetItemAbout( currentItemData, currentItenInfo );
						}
						break;
					case CampType.Materia:
					case CampType.Materia_mine:
					case CampType.Materia_acce:
						if( campMateriaWindow != null )
						{
							campMateriaWindow.OnSelectMateria(type, currentItemData, materiaUniqueId, materiaIndex);
						}
						break;
					case CampType.Shop_Special:
						if( shopSpecialWindow != null )
						{
							shopSpecialWindow.OnSelectContent( exchangeItem );
						}
						break;
					case CampType.Story_L:
						if( campStoryWindow && MainContentController )
						{
							campStoryWindow.OnSelectLargeContent(MainContentController.CurrentContentNo);
						}
						break;
					case CampType.Story_S:
						if( campStoryWindow && MainContentController )
						{
							campStoryWindow.OnSelectSmallContent(MainContentController.CurrentContentNo);
						}

						// Codex rows arm unconditionally, so `Update` clears their flags after the
						// delay even when no badge is visible.
						isUpdateNewIcon = true;
						break;

					case CampType.UpgradeWapon:
						if( campWeaponWindow )
						{
							campWeaponWindow.OnSelectUpgradeItem(currentItemData);
						}
						break;

					case CampType.ResultSublimation:
						if( resultWindow )
						{
							resultWindow.OnSublimationSelect(currentItemData, currentSublimationData, choicesNumber, buttonIndex==1);
						}	
						break;
				}

				if(isPlaySe)
					UiCampManager.PlayCampSE(2);
			}
			else
			{
				// Deselecting cancels a pending badge clear, so a badge disappears only after the
				// row stays selected for the full time.
				isUpdateNewIcon = false;
				tempCount = 0f;

				if (cursorAnime_small != null)
					cursorAnime_small.gameObject.SetActive(false);

				if (cursorAnime != null)
					cursorAnime.gameObject.SetActive(false);
			}
		}

		void PressLogic(bool isPlaySe)
		{
			// Presses are ignored while a camp or shop fade runs, or while the owning controller
			// is disabled.
			if(UiCampManager.IsFade || UiShopManager.IsFade)
				return;

			if( MainContentController != null && !MainContentController.IsEnable )
				return;

			if( !_isContentSelect )
			{
				// While the special shop is in any state other than selectMaterial, a blocked row stays
				// silent.
				if( CampType.Shop_Special == type )
					if (shopSpecialWindow != null)
						if( UiShopSpecialWindow.ShopSpecialState.selectMaterial != shopSpecialWindow.SpecialState )
							return;

				// The buy window is told about stock or space blocks; a money block plays the
				// error animation. Both can be set from earlier fills, and the rejection sound 4
				// plays either way.
				if (isMaxItem)
				{
					if (shopBuyWindow)
						shopBuyWindow.NotPressContent();
				}

				if (isNotMonny)
				{
					GameManager.StartIE(PlayError());
				}

				if(isPlaySe)
					UiCampManager.PlayCampSE(4);

				return;
			}

			// Sets `IsCCSelect` for one frame; `CCSelectCoroutine` clears it after the next frame.
			if( MainContentController != null )
			{
				MainContentController.IsCCSelect = true;

				GameManager.StartIE(CCSelectCoroutine());
			}

			// Routes the accepted press by `type`. A `return` skips the closing sound 3, and
			// `isPlaySe = false` swaps it for the branch's own sound.
			switch (type)
			{
				case CampType.Weapon:
				case CampType.Accessories:
					if( campWeaponWindow != null )
					{
						campWeaponWindow.OnPressContent( currentItenInfo );
					}
					if ( campAccessoriesWindow != null )
					{
						campAccessoriesWindow.PressContent(currentItenInfo);
					}
					// Plays its own system sound and suppresses the closing one. Both windows are
					// called if both fields are bound.
					PlayEffect();
					SoundManager.PlaySEWithSheet("SE_SYSTEM", 205, AudioPlayerCri.seCategory.seCategoryMain);
					isPlaySe=false;
					break;
				case CampType.Item:
					// Item and skill presses work only while the resident window's select type is
					// `Not`.
					if(!UiCampManager.ChackSelectType( UiCampResidentWindow.SelectType.Not ) )
						return;

					// Material and event items do nothing on press, and cooking items skip the
					// press cursor.
					if( currentItemData != null )
					if( currentItemData.type == ITEM_TYPE.MATERIAL
					 || currentItemData.type == ITEM_TYPE.EVENT )
						return;

					if (cursorAnime != null && !currentItemData.IsCooking )
					{
						cursorAnime.gameObject.SetActive(true);
						cursorAnime.Play(ANIME_NAME_CURSOR02);
					}
					PlayEffect();
					campItemWindow.PressContent(currentItemData);
					break;
				case CampType.Skill:
					if( 	!UiCampManager.ChackSelectType( UiCampResidentWindow.SelectType.Not ) )
						return;
						
					if (cursorAnime != null)
					{
						cursorAnime.gameObject.SetActive(true);
						cursorAnime.Play(ANIME_NAME_CURSOR02);
					}
					PlayEffect();
					campSkillWindow.PressContent(currentSkillData);
					break;
				case CampType.Materia:
					if( campMateriaWindow != null )
					{
						// Passes the gem's own slot type. A failed press plays sound 4 and
						// returns; success plays a system sound in place of sound 3.
						if(!campMateriaWindow.PressContent(materiaIndex, materiaUniqueId, currentItemData.param.slotType))
						{
							UiCampManager.PlayCampSE(4);
							return;
						}
						else
							SoundManager.PlaySEWithSheet("SE_SYSTEM", 204, AudioPlayerCri.seCategory.seCategoryMain);
						isPlaySe=false;
					}
					break;
				case CampType.Materia_mine:
				case CampType.Materia_acce:
					if( campMateriaWindow != null )
					{
						// Mine and accessory materia lists pass the stored slot kind and keep the
						// closing sound 3 on success.
						if(!campMateriaWindow.PressContent(materiaIndex, materiaUniqueId, materiaSlotType))
						{
							UiCampManager.PlayCampSE(4);
							return;
						}
					}
					break;
				case CampType.Shop_Buy:
					if (cursorAnime != null)
					{
						cursorAnime.gameObject.SetActive(true);
						cursorAnime.Play(ANIME_NAME_CURSOR02);
					}
					PlayEffect();
					if( shopBuyWindow != null )
					{
						shopBuyWindow.PressContent();
					}
					break;
				case CampType.Shop_Sell:
					if (cursorAnime != null)
					{
						cursorAnime.gameObject.SetActive(true);
						cursorAnime.Play(ANIME_NAME_CURSOR02);
					}
					PlayEffect();
					if( shopSellWindow != null )
					{
						shopSellWindow.PressContent();
					}
					break;
				case CampType.Shop_Special:
					if( shopSpecialWindow != null )
					{
						// The special shop accepts presses only while choosing or confirming
						// materials; a failed press returns silently.
						if( shopSpecialWindow.SpecialState != UiShopSpecialWindow.ShopSpecialState.selectMaterial 
						  &&shopSpecialWindow.SpecialState != UiShopSpecialWindow.ShopSpecialState.confirmationMaterial )
							return;

						if( shopSpecialWindow.OnPressContent() )
						{
							PlayEffect();
						}
						else
						{
							return;
						}
					}
					break;
				case CampType.Story_L:
					PlayEffect();
					if( campStoryWindow && MainContentController )
					{
						campStoryWindow.OnPressLargeContent(MainContentController.CurrentContentNo);
					}
					break;
				// Codex detail and upgrade rows take no press action.
				case CampType.Story_S:
					return;

				case CampType.UpgradeWapon:
					return;
				// Forwards the controller's current row number and returns without the closing
				// sound.
				case CampType.SaveLoad:
					saveLoadWindow.OnSelect(MainContentController.CurrentContentNo);
					return;
			}

			if(isPlaySe)
				UiCampManager.PlayCampSE(3);	
		}

		private IEnumerator CCSelectCoroutine()
		{
			// Waits one frame so the flag stays set for the frame of the press.
			yield return 0;

			if( MainContentController != null )
			{
				MainContentController.IsCCSelect = false;
			}
		}

		void PlayEffect()
		{
			// Offsets the effect half the row height downward from the pivot. Example: a height of
			// 60 gives y = -30.
			Vector2 position = new Vector2(0f, rectTransform.sizeDelta.y/2f * -1);

			GuiManager.PlayEffect(UiEffect.Decide, rectTransform, position);
		}

		private IEnumerator PlayError()
		{
			// Does nothing without an animator. Otherwise it shows and enables the animator only
			// for the length of the clip, then hides it again.
			if( !errorAnime )
				yield break;

			errorAnime.gameObject.SetActive(true);

 			errorAnime.enabled = true;

			yield return GameManager.StartIE(errorAnime.UiPlay("ui_error_limit"));

			errorAnime.enabled = false;

			errorAnime.gameObject.SetActive(false);
		}

		public void temp( bool _isSelect )
		{
			if( cursorAnime != null )
			{
				cursorAnime.gameObject.SetActive(true);
				// Turning the animator off and on again restarts it before the chosen cursor clip
				// plays.
				cursorAnime.enabled = false;
				cursorAnime.enabled = true;
				if( _isSelect )
					cursorAnime.Play(ANIME_NAME_CURSOR01);
				else
					cursorAnime.Play(ANIME_NAME_CURSOR02);
			}
		}
	}
}
