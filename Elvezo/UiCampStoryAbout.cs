/*
 * Fills the detail pane of a camp story browser for the category and entry selected in the owning
 * story window. Person, monster and weapon entries share one 3D preview, while materia, accessory,
 * item, shop, location, keyword and memo entries fill text and sub-panels. Init must run first,
 * because it stores the window that every other step reads and prepares the child panels and input
 * icons. OnSelectSmallContent writes the texts and, for the three preview categories, arms a
 * delayed model load that Update_Model turns into the CreateModel coroutine. Update_Model and
 * Update_Controll accumulate Time.deltaTime, so they expect one call per frame; Setup_Object
 * decides which panels are visible and how many pages exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{

	/// <summary>
	/// Shares campStoryWindow and mainUiBase with its base class; both are set in Init, and every
	/// method that reaches the window relies on that.
	/// </summary>
	public class UiCampStoryAbout : UiCampChoices
	{

		/// <summary>
		/// Per-category panel roots. Slot 1 holds the model preview, slots 2 and 3 are the second
		/// pages of monster and weapon, slot 8 is the location view and slot 9 the keyword and memo
		/// text; other categories use slot (int)category - 1.
		/// </summary>
		[SerializeField]
		private GameObject[] parentObjects = new GameObject[10];

		//--------------------------------------------------
		//	オブジェクト下:
		//--------------------------------------------------
		[SerializeField]
		private UiCampStoryOther storyOther;

		//--------------------------------------------------
		//	表示の初期化:人:
		//--------------------------------------------------
		[SerializeField]
		private Image person_icon;

		[SerializeField]
		private Text person_name;

		[SerializeField]
		private Text person_about;

		/// <summary>
		/// Used only together with person_about: if either is missing, person, monster and weapon
		/// descriptions are left as they were.
		/// </summary>
		[SerializeField]
		private HyphenationJpn person_hyphenation;


		//--------------------------------------------------
		//	表示の初期化:人:
		//--------------------------------------------------
		[SerializeField]
		private GameObject person_model;

		/// <summary>
		/// Text block of the first weapon page; OnPressTriangle hides it on page 2, and
		/// Setup_Object shows it again for monster and weapon.
		/// </summary>
		[SerializeField]
		private GameObject person_aboutObject;


		//--------------------------------------------------
		//	表示の初期化:モンスター:
		//--------------------------------------------------
		[SerializeField]
		private Text[] monster_texts;


		//--------------------------------------------------
		//	表示の初期化:武器:
		//--------------------------------------------------
		[SerializeField]
		private Text[] weapon_states;


		//--------------------------------------------------
		//	表示の初期化:アクセサリ:
		//--------------------------------------------------
		[SerializeField]
		private UiCampWeaponCommon acce_about;
		/// <summary>
		/// Each accessory panel is optional; the accessory branch checks each one for null before
		/// writing to it.
		/// </summary>
		[SerializeField]
		private UiShopAccessoriesCommon acce_state;
		[SerializeField]
		private Text acce_name;
		[SerializeField]
		private Text acce_detial;


		//--------------------------------------------------
		//	表示の初期化:マテリア:
		//--------------------------------------------------
		[SerializeField]
		private GameObject materia_aboutObject;
		/// <summary>
		/// Filled by Setup(itemData, 0) for materia ids outside 9 to 12; Init and
		/// tempMateriaObject01 initialize it with the window.
		/// </summary>
		[SerializeField]
		private UiCampMateriaAbout materia_about;
		[SerializeField]
		private GameObject materia_sublimationObject;
		/// <summary>
		/// Filled by Setup2 and shown in place of the detail panel on the second materia page.
		/// </summary>
		[SerializeField]
		private UiCampMateriaAbout materia_sublimation;
		[SerializeField]
		private GameObject materia_detailObject;
		[SerializeField]
		private Text materia_detail;
		/// <summary>
		/// When null, materia details are shown without hyphenation.
		/// </summary>
		[SerializeField]
		private HyphenationJpn materia_detail_hyphenation;

		//--------------------------------------------------
		//	表示の初期化:マテリア_特殊:
		//--------------------------------------------------
		//	協力マテリア:
		//--------------------------------------------------
		[SerializeField]
		private GameObject materia_coopObject;
		[SerializeField]
		private Text materia_coopName;
		/// <summary>
		/// The coop arrays are indexed 0 to 2, one slot for each of usedCharaId1 to usedCharaId3 of
		/// the skill, so each array needs at least three elements.
		/// </summary>
		[SerializeField]
		private Image[] materia_coopCharacter;
		[SerializeField]
		private Text[] materia_coopUseMp;
		[SerializeField]
		private Text materia_coopAbout;
		[SerializeField]
		private Text materia_coopDetail;
		[SerializeField]
		private HyphenationJpn materia_coopDetail_hyphenation;
		[SerializeField]
		private Image[] materia_coopNeedCharacter;
		[SerializeField]
		private Text[] materia_coopNeedSkillName;
		//--------------------------------------------------
		//	セツナマテリア:
		//--------------------------------------------------
		[SerializeField]
		private GameObject materia_elvezoObject;
		[SerializeField]
		private Text materia_elvezoTitle;
		[SerializeField]
		private Text materia_elvezoAbout;
		[SerializeField]
		private HyphenationJpn materia_elvezoAbout_hyphenation;


		//--------------------------------------------------
		//	表示の初期化:アイテム:
		//--------------------------------------------------
		[SerializeField]
		private UiCampWeaponCommon item_about;
		[SerializeField]
		private Text item_name;
		[SerializeField]
		private Text item_detail;


		//--------------------------------------------------
		//	表示の初期化:ショップ:
		//--------------------------------------------------
		[SerializeField]
		private UiCampMateriaAbout shop_about;
		/// <summary>
		/// Receives the item's param id through SetMateriaNum.
		/// </summary>
		[SerializeField]
		private UiCampMateriaCommon shop_num;
		[SerializeField]
		private UiCampMateriaMaterial shop_material;


		//--------------------------------------------------
		//	表示の初期化:地域:
		//--------------------------------------------------
		[SerializeField]
		private GameObject location_bg;

		/// <summary>
		/// Item list of a location, shown while a large location entry is selected; location_Object
		/// holds the single-entry view, and the two are shown alternately.
		/// </summary>
		[SerializeField]
		private GameObject location_item_Object;

		/// <summary>
		/// Shows the number of got items over the number of all items, counted across every page.
		/// </summary>
		[SerializeField]
		private Text location_item_count;

		/// <summary>
		/// One serialized slot of the location item list. Init tolerates a missing icon or check
		/// mark, but SetActive, SetText and SetCheckMark use their references directly, so each
		/// slot needs them assigned in the inspector.
		/// </summary>
		[System.Serializable]
		private struct location_item
		{
			public Image icon;
			public GameObject gameObject;
			public Text text;
			public Image chackMark;

			/// <summary>
			/// Called once per slot from the class's Init; it gives every slot the same item icon
			/// and check mark sprites.
			/// </summary>
			public void Init()
			{
				if (icon != null)
				{
					icon.sprite = UiCommon.GetSprite("ui_icon_item_01");
				}
				if (chackMark != null)
				{
					chackMark.sprite = UiCommon.GetSprite("ui_parts_checkmark");
				}
			}

			public void SetActive(bool _active)
			{
				this.gameObject.SetActive(_active);
			}

			public void SetText(string _str)
			{
				this.text.text = _str;
			}

			public void SetCheckMark(bool _active)
			{
				this.chackMark.gameObject.SetActive(_active);
			}
		}

		/// <summary>
		/// The array length is the page size of the item list: page n shows items (n-1)*Length up
		/// to n*Length-1.
		/// </summary>
		[SerializeField]
		private location_item[] location_item_Objects;

		[SerializeField]
		private GameObject location_Object;

		[SerializeField]
		private Image location_image;

		[SerializeField]
		private Text location_title;

		[SerializeField]
		private Text location_about;

		/// <summary>
		/// When null, location texts are shown without hyphenation. The other optional
		/// HyphenationJpn fields follow the same rule, except person_hyphenation.
		/// </summary>
		[SerializeField]
		private HyphenationJpn location_about_hyphenation;

		//--------------------------------------------------
		//	表示の初期化:基本知識:
		//--------------------------------------------------
		[SerializeField]
		private Text basic_title;

		[SerializeField]
		private Text basic_about;

		[SerializeField]
		private HyphenationJpn basic_about_hyphenation;

		//--------------------------------------------------
		//	インプット:
		//--------------------------------------------------
		[SerializeField]
		private GameObject other_iconRightStickRight;
		/// <summary>
		/// Shown only in keyboard guide mode; the right-stick icon always stays visible and only
		/// changes its texture.
		/// </summary>
		[SerializeField]
		private GameObject other_iconRightStickLeft;

		//--------------------------------------------------
		//	使用してる物.
		//--------------------------------------------------
		bool isUseTriangle = true;

		/// <summary>
		/// Page count and current page, both 1-based. Setup_OtherObject enables Triangle only while
		/// pageMaxNum is above 1, and OnPressTriangle wraps the page back to 1 after the maximum.
		/// </summary>
		int pageMaxNum = 1;
		int currentPageNum = 1;

		/// <summary>
		/// Set only by Setup_Object. OnSelectSmallContent compares against it but does not change
		/// it directly.
		/// </summary>
		UiStoryCategory currentStoryCategory;

		/// <summary>
		/// Id of the last selected large entry, as returned by GetLargeId. It picks the materia
		/// layout, the Square handling and the weapon model pose; Setup_Object reads the value left
		/// by the previous selection.
		/// </summary>
		int currentLargeId;

		/// <summary>
		/// Model kind of the pending or shown preview; OpenLogic and CreateModel choose the idle
		/// animation by it.
		/// </summary>
		UiModelType currentModelType;

		/// <summary>
		/// Indexes of the last selection, stored at the end of OnSelectSmallContent and handed to
		/// CreateModel by Update_Model.
		/// </summary>
		int currentLargeIndex;

		int currentSmallIndex;

		/// <summary>
		/// Instance created by CreateModel under person_model; it is null while loading and after a
		/// failed load.
		/// </summary>
		GameObject person_currentModel;

		/// <summary>
		/// Read from parentObjects[1] in Init and used as the anchor of the mini loading indicator.
		/// </summary>
		RectTransform person_modelRect;

		/// <summary>
		/// Name given to the model instance. DeleteModel searches the hierarchy by this name, so it
		/// must match the instance.
		/// </summary>
		string person_currentModelName = string.Empty;

		/// <summary>
		/// Resource path of the last load; DeleteModel unloads it after destroying the instance.
		/// </summary>
		string person_modelPath = string.Empty;

		/// <summary>
		/// Becomes true only after CreateModel has placed a model; stick rotation is ignored until
		/// then.
		/// </summary>
		bool person_IsModelControl = false;
		/// <summary>
		/// True while a CreateModel coroutine runs, from its first step until it finishes or exits
		/// early.
		/// </summary>
		public bool IsModelCreate
		{
			get
			{
				return person_IsModelCreate;
			}
		}
		/// <summary>
		/// Armed by OnSelectSmallContent; cleared by DeleteModel, or by Update_Model when it starts
		/// the load.
		/// </summary>
		bool person_IsModelLoad = false;

		bool person_IsModelCreate = false;

		/// <summary>
		/// Seconds waited since the load was armed; counted only while parentObjects[1] is active.
		/// </summary>
		float person_countTime = 0;

		/// <summary>
		/// Y angle of person_model in degrees. CreateModel resets it to 180, and each stick step
		/// adds or subtracts 3.
		/// </summary>
		float person_rotationY = 0;

		/// <summary>
		/// Time since the last rotation step; reset to 0 after every step.
		/// </summary>
		float person_turnTime = 0;

		/// <summary>
		/// Large id remembered by UpdateLoactionItemObject, so OnPressTriangle can redraw the same
		/// location on another page.
		/// </summary>
		int location_largeId;

		/// <summary>
		/// Page count that Setup_Object gives the Location category when pages are reset.
		/// </summary>
		int location_needPageNum = 1;

		/// <summary>
		/// Stores the window, then initializes each assigned sub-panel with it. person_modelRect is
		/// read from parentObjects[1] only when person_model is assigned. The right-stick icons
		/// follow GameManager.IsKeyboardGuide, and the base-class Initialize is called last, after
		/// panels are placed and the location slots prepared.
		/// </summary>
		public void Init(UiCampStoryWindow mainWin)
		{
			campStoryWindow = mainWin;
			mainUiBase = mainWin;
			if (storyOther) { storyOther.Init(campStoryWindow); }
			if (person_model) { person_modelRect = parentObjects[1].GetComponent<RectTransform>(); }
			if (materia_about) { materia_about.Init(campStoryWindow); }
			if (materia_sublimation) { materia_sublimation.Init(campStoryWindow); }
			if (shop_about) { shop_about.Init(campStoryWindow); }
			if (shop_num) { shop_num.Init(campStoryWindow); }
			if (shop_material) { shop_material.Init(campStoryWindow); }
			if (acce_about) { acce_about.Init(campStoryWindow); }
			if (acce_state) { acce_state.Init(campStoryWindow); }

			// The icon size is computed for the chosen texture before the sprite is assigned;
			// OpenLogic repeats the same steps each time it runs.
			if (other_iconRightStickRight)
			{
				Image icon = other_iconRightStickRight.GetComponent<Image>();
				string textureName = "ui_pc_r_stick";
				if (GameManager.IsKeyboardGuide)
				{
					textureName = UiCommon.ChangeTextureName("ui_pc_r3_r");
				}
				icon.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(icon, textureName);
				icon.sprite = UiCommon.GetSprite(textureName);
			}
			if (other_iconRightStickLeft)
			{
				if (GameManager.IsKeyboardGuide)
				{
					other_iconRightStickLeft.SetActive(true);
					string textureName = UiCommon.ChangeTextureName("ui_pc_r3_l");
					Image icon = other_iconRightStickLeft.GetComponent<Image>();
					icon.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(icon, textureName);
					icon.sprite = UiCommon.GetSprite(textureName);
				}
				else
				{
					other_iconRightStickLeft.SetActive(false);
				}
			}

			SetupAboutObjectPosition();

			for (int i = 0; i < location_item_Objects.Length; i++)
			{
				location_item_Objects[i].Init();
			}
			Initialize();
		}

		/// <summary>
		/// Runs the delayed model load for person, monster and weapon entries. Once
		/// person_countTime reaches one second while parentObjects[1] is visible, it disarms the
		/// load and sets the window's IsUpdate to false. It then starts CreateModel, which sets
		/// IsUpdate back to true when done. Example: at 30 frames per second the load starts about
		/// 30 visible frames after the selection, and a new selection in the meantime resets the
		/// timer.
		/// </summary>
		public void Update_Model()
		{
			switch (currentStoryCategory)
			{
				case UiStoryCategory.Person:
				case UiStoryCategory.Monster:
				case UiStoryCategory.Weapon:
					if (person_IsModelLoad)
					{
						if (parentObjects[1].activeSelf)
						{
							person_countTime += Time.deltaTime;
							if (person_countTime >= 1)
							{
								person_IsModelLoad = false;
								person_countTime = 0;
								person_turnTime = 0;
								if (campStoryWindow) { campStoryWindow.IsUpdate = false;}
								GameManager.StartIE(CreateModel(currentModelType, currentLargeIndex, currentSmallIndex));
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Handles per-frame input for the detail pane. While a model is placed, holding the right
		/// stick left or right turns person_model about Y by 3 degrees each time person_turnTime
		/// reaches 0.01 seconds. The timer resets on every step, so there is at most one step per
		/// frame: at 60 frames per second that is 3 degrees per frame, 180 degrees per second.
		/// </summary>
		public void Update_Controll()
		{
			switch (currentStoryCategory)
			{
				case UiStoryCategory.Person:
				case UiStoryCategory.Monster:
				case UiStoryCategory.Weapon:
					if (person_IsModelControl)
					{
						if (InputManager.GetRightStick(InputManager.JOYSTICK.INPUT_LEFT, true) || InputManager.GetRightStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true))
						{
							person_turnTime += Time.deltaTime;
							if (person_turnTime >= 0.01f)
							{
								person_turnTime = 0;
								// Left adds and right subtracts. The angle is not wrapped, and
								// Quaternion.Euler accepts any value.
								person_rotationY += 3;
								if (person_model)
								{
									// The rotation goes on the parent person_model, so the model's
									// own pose set by CreateModel turns with it.
									person_model.transform.rotation = Quaternion.Euler(0f, (float)person_rotationY, 0f);
								}
							}
						}
						else if (InputManager.GetRightStick(InputManager.JOYSTICK.INPUT_RIGHT, true) || InputManager.GetRightStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true))
						{
							person_turnTime += Time.deltaTime;
							if (person_turnTime >= 0.01f)
							{
								person_turnTime = 0;
								person_rotationY -= 3;
								if (person_model)
								{
									person_model.transform.rotation = Quaternion.Euler(0f, (float)person_rotationY, 0f);
								}
							}
						}
					}
					break;
			}

			//--------------------------------------------------
			//	操作:
			//--------------------------------------------------
			if (isUseTriangle)
			{
				if (InputManager.GetButtonDown(new string[] { "Triangle" }))
				{
					GuiManager.StopMiniLoad();
					UiCampManager.PlayCampSE(3);
					OnPressTriangle();
				}
			}
			// Square is read only for the materia category with largeId 9; OnPressSquare also
			// requires the window's SmallContent state.
			if (currentStoryCategory == UiStoryCategory.Materia &&
				currentLargeId == 9)
			{
				if (InputManager.GetButtonDown(new string[] { "Square" }))
				{
					UiCampManager.PlayCampSE(3);
					OnPressSquare();
				}
			}
		}

		/// <summary>
		/// Releases the location picture, replays the idle animation on the preview model and
		/// reapplies the right-stick icons as Init does; OnPressTriangle calls it after every page
		/// change. The animator is looked up on the child whose name equals the model's name. Every
		/// model first gets b_idleLoop, persons then switch to f_idleLoop, and other types keep
		/// b_idleLoop.
		/// </summary>
		public void OpenLogic()
		{
			// Because the sprite is cleared here, a shown location picture is unloaded whenever
			// this runs, page turns included.
			DeleteLocationTexture();

			if (person_currentModel != null)
			{
				Transform child = person_currentModel.transform.FindChild(person_currentModel.name);
				if (child)
				{
					Animator anime = child.GetComponent<Animator>();
					if (anime)
					{
						anime.Play("b_idleLoop");
						switch (currentModelType)
						{
							case UiModelType.Person:
								anime.Play("f_idleLoop");
								break;
							case UiModelType.Monster:
								anime.Play("b_idleLoop");
								break;
						}
					}
				}
			}

			if (other_iconRightStickRight)
			{
				Image icon = other_iconRightStickRight.GetComponent<Image>();
				string textureName = "ui_pc_r_stick";
				if (GameManager.IsKeyboardGuide)
				{
					textureName = UiCommon.ChangeTextureName("ui_pc_r3_r");
				}
				icon.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(icon, textureName);
				icon.sprite = UiCommon.GetSprite(textureName);
			}
			if (other_iconRightStickLeft)
			{
				if (GameManager.IsKeyboardGuide)
				{
					other_iconRightStickLeft.SetActive(true);
					string textureName = UiCommon.ChangeTextureName("ui_pc_r3_l");
					Image icon = other_iconRightStickLeft.GetComponent<Image>();
					icon.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(icon, textureName);
					icon.sprite = UiCommon.GetSprite(textureName);
				}
				else
				{
					other_iconRightStickLeft.SetActive(false);
				}
			}
		}

		/// <summary>
		///	項目中身の決定時の処理.
		/// </summary>
		public void OnSelectSmallContent(UiStoryCategory _category, int _largeIndex, int _smallIndex)
		{
			// A None category or a negative small index is logged, and the pane is reset to an
			// empty large-content view.
			if (_category == UiStoryCategory.None ||
				_smallIndex <= -1)
			{
				Debug.LogWarning("_type : " + _category + ", _largeIndex : " + _largeIndex + ", _smallIndex : " + _smallIndex);
				Setup_Object(UiStoryCategory.None, UiStoryState.LargeContent, true);
				return;
			}

			// The large index is mapped to a large id, and datas holds the entry's message lines.
			// Each branch reads its own indexes from datas, so the message data needs as many
			// lines as the branch reads, up to five for memos.
			int largeId = campStoryWindow.GetLargeId(_category, _largeIndex);
			currentLargeId = largeId;
			List<string> datas = campStoryWindow.GetMessageData(_category, largeId, _largeIndex, _smallIndex);
			PlayerCharacter pc = null;
			NPCCharacter nc = null;
			EnemyCharacter ec = null;
			ItemData itemData = null;
			// Each branch fills only its own widgets and leaves visibility to Setup_Object; the
			// materia branch is the only one that calls it.
			switch (_category)
			{
				case UiStoryCategory.Person:
					{
						BraveStoryPersonData personData = campStoryWindow.GetSmallContent_Person(largeId, _smallIndex);
						// largeId 1 names a playable character, preferring CharacterParameter and
						// falling back to the player character record. largeId 2 names an NPC. Any
						// other id leaves the name unchanged.
						switch (largeId)
						{
							case 1:
								CharacterParameter cp = ParameterManager.GetCharacterParameter(personData.characterId);
								if (cp != null)
								{
									if (person_name)
									{
										person_name.text = cp.Name;
									}
								}
								else
								{
									if (ParameterManager.GetPlayerCharacter(personData.characterId, out pc))
									{
										if (person_name)
										{
											person_name.text = pc.name;
										}
									}
								}
								break;
							case 2:
								if (ParameterManager.GetNPCCharacter(personData.characterId, out nc))
								{
									if (person_name)
									{
										person_name.text = nc.name;
									}
								}
								break;
						}
						// The description shows the latest unlocked stage. A stage counts when its
						// progress value is nonzero and not above EventManager.EventProgression,
						// checked from stage 4 down. Example: progress2 = 5, progress3 = 10,
						// progress4 = 0 and EventProgression = 7 skip stages 4 and 3 and show
						// datas[1].
						if (person_about != null && person_hyphenation != null)
						{
							if (personData.progress4 != 0 && personData.progress4 <= EventManager.EventProgression)
							{
								person_about.text = person_hyphenation.GetText(datas[3]);
							}
							else if (personData.progress3 != 0 && personData.progress3 <= EventManager.EventProgression)
							{
								person_about.text = person_hyphenation.GetText(datas[2]);
							}
							else if (personData.progress2 != 0 && personData.progress2 <= EventManager.EventProgression)
							{
								person_about.text = person_hyphenation.GetText(datas[1]);
							}
							else
							{
								person_about.text = person_hyphenation.GetText(datas[0]);
							}
						}


						// The old model is removed before the new load is armed. The load itself
						// starts from Update_Model one visible second later, and rotation input
						// stays off until CreateModel finishes.
						DeleteModel();
						currentModelType = UiModelType.Person;
						GuiManager.PlayMiniLoad(person_modelRect);
						person_IsModelControl = false;
						person_IsModelLoad = true;
						person_countTime = 0;
					}
					break;

				case UiStoryCategory.Monster:
					{
						// back, the NOTE41 message, is first written to every drop slot. A slot
						// then gets an item name when its drop table entry exists, its flag is set
						// in the encounter save data and the item is found. A missing table entry
						// gets the NOTE42 message instead, and a monster never encountered keeps
						// back everywhere.
						string back;
						ParameterManager.GetUIMessageData("NOTE41", out back);
						BraveStoryMonsterData monsterData = campStoryWindow.GetSmallContent_Monster(largeId, _smallIndex);
						if (ParameterManager.GetEnemyCharacter(monsterData.characterId, out ec))
						{
							if (person_name)
							{
								// An empty first line falls back to the enemy record's name.
								if(datas[0].IsNullOrEmpty())
								{
									person_name.text = ec.name;
								}
								else
								{
									person_name.text = datas[0];
								}
							}
							if (person_about != null && person_hyphenation != null)
							{
								person_about.text = person_hyphenation.GetText(datas[1]);
							}
							for (int i = 0; i < monster_texts.Length; i++)
							{
								monster_texts[i].text = back;
							}
							// encountData is filled through ref by IsEnoucntMonster; drop slots
							// are resolved only when it reports an encounter.
							SaveDataManager.BraveStoryEncountMonster encountData = new SaveDataManager.BraveStoryEncountMonster();
							if (SaveDataManager.IsEnoucntMonster(monsterData.characterId, ref encountData))
							{
								PresentData presentData = null;
								ParameterManager.GetPresentData(ec.dropItemId, out presentData);
								// Without drop data every drop slot keeps the placeholder.
								if (presentData != null)
								{
								string text;
								ParameterManager.GetUIMessageData("NOTE42", out text);
								// Slots 0 and 1 come from the first and second item of table 0,
								// tested against NORMAL and RARE. Slot n, for n from 2 to 11,
								// comes from the first item of table n-1, each with its own
								// DROP_FLG bit, so monster_texts needs twelve texts. Example: with
								// three tables, slot 3 reads tableList[2].list[0] under JUST, and
								// slots 4 to 11 show the NOTE42 message.
								if (presentData.tableList.Count > 0 && presentData.tableList[0].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.NORMAL) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[0].list[0].itemId, out itemData))
										{
											monster_texts[0].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[0].text = text;
								}
								if (presentData.tableList.Count > 0 && presentData.tableList[0].list.Count > 1)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.RARE) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[0].list[1].itemId, out itemData))
										{
											monster_texts[1].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[1].text = text;
								}
								if (presentData.tableList.Count > 1 && presentData.tableList[1].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.OVERKILL) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[1].list[0].itemId, out itemData))
										{
											monster_texts[2].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[2].text = text;
								}
								if (presentData.tableList.Count > 2 && presentData.tableList[2].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.JUST) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[2].list[0].itemId, out itemData))
										{
											monster_texts[3].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[3].text = text;
								}
								if (presentData.tableList.Count > 3 && presentData.tableList[3].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.FIRE) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[3].list[0].itemId, out itemData))
										{
											monster_texts[4].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[4].text = text;
								}
								if (presentData.tableList.Count > 4 && presentData.tableList[4].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.WATER) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[4].list[0].itemId, out itemData))
										{
											monster_texts[5].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[5].text = text;
								}
								if (presentData.tableList.Count > 5 && presentData.tableList[5].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.HOLY) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[5].list[0].itemId, out itemData))
										{
											monster_texts[6].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[6].text = text;
								}
								if (presentData.tableList.Count > 6 && presentData.tableList[6].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.DARK) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[6].list[0].itemId, out itemData))
										{
											monster_texts[7].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[7].text = text;
								}
								if (presentData.tableList.Count > 7 && presentData.tableList[7].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.CHRONO) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[7].list[0].itemId, out itemData))
										{
											monster_texts[8].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[8].text = text;
								}
								if (presentData.tableList.Count > 8 && presentData.tableList[8].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.ELVEZO) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[8].list[0].itemId, out itemData))
										{
											monster_texts[9].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[9].text = text;
								}
								if (presentData.tableList.Count > 9 && presentData.tableList[9].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.DEBUFFKILL) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[9].list[0].itemId, out itemData))
										{
											monster_texts[10].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[10].text = text;
								}
								if (presentData.tableList.Count > 10 && presentData.tableList[10].list.Count > 0)
								{
									if ((encountData.dropFlag & LotTable.DROP_FLG.LINK) != 0)
									{
										itemData = null;
										if (ParameterManager.GetItemData(presentData.tableList[10].list[0].itemId, out itemData))
										{
											monster_texts[11].text = UiCommon.GetItemFontIcon(itemData) + itemData.param.name;
										}
									}
								}
								else
								{
									monster_texts[11].text = text;
								}
								}
							}
						}

						// The mini loader starts only on page 1, where the preview panel is shown.
						// currentPageNum is not reset here, and Update_Model counts only while
						// parentObjects[1] is active, so a selection made on page 2 loads its
						// model once page 1 is shown again.
						DeleteModel();
						currentModelType = UiModelType.Monster;
						if (currentPageNum == 1)
						{
							GuiManager.PlayMiniLoad(person_modelRect);
						}
						person_IsModelControl = false;
						person_IsModelLoad = true;
						person_countTime = 0;
					}
					break;

				case UiStoryCategory.Weapon:
					{
						// A missing weapon clears the name and shows 0 for all nine values; the
						// description is updated only when the weapon exists.
						itemData = campStoryWindow.GetSmallContent_Weapon(largeId, _smallIndex);
						if (itemData != null)
						{
							if (person_name)
							{
								person_name.text = itemData.param.name;
							}
							if (person_about != null && person_hyphenation != null)
							{
								person_about.text = person_hyphenation.GetText(datas[0]);
							}
							// weapon_states is read at indexes 0 to 8, four attack and defense
							// values followed by five resistances, so the array needs nine texts.
							weapon_states[0].text = itemData.param.physicalAttack.ToString();
							weapon_states[1].text = itemData.param.physicalDefense.ToString();
							weapon_states[2].text = itemData.param.magicAttack.ToString();
							weapon_states[3].text = itemData.param.magicDefense.ToString();
							weapon_states[4].text = itemData.param.fireRegist.ToString();
							weapon_states[5].text = itemData.param.waterRegist.ToString();
							weapon_states[6].text = itemData.param.holyRegist.ToString();
							weapon_states[7].text = itemData.param.darkRegist.ToString();
							weapon_states[8].text = itemData.param.chronoRegist.ToString();
						}
						else
						{
							if (person_name)
							{
								person_name.text = string.Empty;
							}
							weapon_states[0].text = "0";
							weapon_states[1].text = "0";
							weapon_states[2].text = "0";
							weapon_states[3].text = "0";
							weapon_states[4].text = "0";
							weapon_states[5].text = "0";
							weapon_states[6].text = "0";
							weapon_states[7].text = "0";
							weapon_states[8].text = "0";
						}
						DeleteModel();
						currentModelType = UiModelType.Weapon;
						GuiManager.PlayMiniLoad(person_modelRect);
						person_IsModelControl = false;
						person_IsModelLoad = true;
						person_countTime = 0;
					}
					break;

				// When no accessory is returned, nothing is written, and the previous entry's
				// texts stay.
				case UiStoryCategory.Accessories:
					itemData = campStoryWindow.GetSmallContent_Accessory(largeId, _smallIndex);
					if (itemData != null)
					{
						if (acce_name)
						{
							acce_name.text = itemData.param.name;
						}
						if (acce_about)
						{
							acce_about.SetAbout_Acce(itemData);
						}
						if (acce_state)
						{
							acce_state.SetAccessories(itemData);
						}
						if (acce_detial)
						{
							acce_detial.text = datas[0];
						}
					}
					break;

				case UiStoryCategory.Materia:
					// largeId 9 fills the coop panel. Ids 10 to 12 share the materia_elvezo title
					// and text but read different data. Every other id fills the standard about,
					// sublimation and detail panels.
					switch (largeId)
					{
						case 9:
							SkillData skillData = campStoryWindow.GetSmallContent_Materia_Coop(_smallIndex);
							materia_coopName.text = skillData.name;
							materia_coopAbout.text = skillData.description;
							// datas is fetched again with the skill id as an extra argument,
							// replacing the lines loaded above.
							datas = campStoryWindow.GetMessageData(_category, largeId, _largeIndex, _smallIndex, skillData.id);
							if (materia_coopDetail_hyphenation != null)
							{
								materia_coopDetail.text = materia_coopDetail_hyphenation.GetText(datas[0]);
							}
							else
							{
								materia_coopDetail.text = datas[0];
							}
							// skillData2 receives each required skill; when GetSkillData fails,
							// that need-skill text keeps its previous value.
							SkillData skillData2 = new SkillData();

							// Each of the three character slots is shown only when its usedCharaId
							// is nonzero. Its cost is the sum of its two spend values: for
							// example, 20 and 15 show 35.
							materia_coopCharacter[0].enabled = skillData.usedCharaId1 != 0;
							materia_coopNeedCharacter[0].enabled = skillData.usedCharaId1 != 0;
							if (skillData.usedCharaId1 != 0)
							{
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId1, ref materia_coopCharacter[0]);
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId1, ref materia_coopNeedCharacter[0]);
								materia_coopUseMp[0].text = (skillData.ch1_SpendValue1 + skillData.ch1_SpendValue2).ToString();
								if (ParameterManager.GetSkillData(skillData.needSkillId1, out skillData2))
								{
									materia_coopNeedSkillName[0].text = skillData2.name;
								}
							}
							else
							{
								materia_coopUseMp[0].text = string.Empty;
								materia_coopNeedSkillName[0].text = string.Empty;
							}
							materia_coopCharacter[1].enabled = skillData.usedCharaId2 != 0;
							materia_coopNeedCharacter[1].enabled = skillData.usedCharaId2 != 0;
							if (skillData.usedCharaId2 != 0)
							{
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId2, ref materia_coopCharacter[1]);
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId2, ref materia_coopNeedCharacter[1]);
								materia_coopUseMp[1].text = (skillData.ch2_SpendValue1 + skillData.ch2_SpendValue2).ToString();
								if (ParameterManager.GetSkillData(skillData.needSkillId2, out skillData2))
								{
									materia_coopNeedSkillName[1].text = skillData2.name;
								}
							}
							else
							{
								materia_coopUseMp[1].text = string.Empty;
								materia_coopNeedSkillName[1].text = string.Empty;
							}
							materia_coopCharacter[2].enabled = skillData.usedCharaId3 != 0;
							materia_coopNeedCharacter[2].enabled = skillData.usedCharaId3 != 0;
							if (skillData.usedCharaId3 != 0)
							{
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId3, ref materia_coopCharacter[2]);
								UiCommon.SetSprite(UiImageType.Dot, (int)skillData.usedCharaId3, ref materia_coopNeedCharacter[2]);
								materia_coopUseMp[2].text = (skillData.ch3_SpendValue1 + skillData.ch3_SpendValue2).ToString();
								if (ParameterManager.GetSkillData(skillData.needSkillId3, out skillData2))
								{
									materia_coopNeedSkillName[2].text = skillData2.name;
								}
							}
							else
							{
								materia_coopUseMp[2].text = string.Empty;
								materia_coopNeedSkillName[2].text = string.Empty;
							}
							break;

						case 10:
							SublimationData sd = campStoryWindow.GetSmallContent_Materia_Sublimation(_smallIndex);
							materia_elvezoTitle.text = sd.name;
							if (materia_elvezoAbout_hyphenation != null)
							{
								materia_elvezoAbout.text = materia_elvezoAbout_hyphenation.GetText(datas[0]);
							}
							else
							{
								materia_elvezoAbout.text = datas[0];
							}
							break;

						case 11:
							ElvezoSystemData ssd = campStoryWindow.GetSmallContent_Materia_Elvezo(_smallIndex);
							materia_elvezoTitle.text = ssd.name;
							if (materia_elvezoAbout_hyphenation != null)
							{
								materia_elvezoAbout.text = materia_elvezoAbout_hyphenation.GetText(datas[0]);
							}
							else
							{
								materia_elvezoAbout.text = datas[0];
							}
							break;
						// Here datas[0] is first treated as a UI message key; when that lookup
						// fails, the line itself is shown.
						case 12:
							AutoElvezoSystemData assd = campStoryWindow.GetSmallContent_Materia_ElvezoSingularity(_smallIndex);
							materia_elvezoTitle.text = assd.name;
							string message = string.Empty;
							if (ParameterManager.GetUIMessageData(datas[0], out message))
							{
								if (materia_elvezoAbout_hyphenation != null)
								{
									materia_elvezoAbout.text = materia_elvezoAbout_hyphenation.GetText(message);
								}
								else
								{
									materia_elvezoAbout.text = message;
								}
							}
							else
							{
								if (materia_elvezoAbout_hyphenation != null)
								{
									materia_elvezoAbout.text = materia_elvezoAbout_hyphenation.GetText(datas[0]);
								}
								else
								{
									materia_elvezoAbout.text = datas[0];
								}
							}
							break;
						default:
							itemData = campStoryWindow.GetSmallContent_Materia(largeId, _smallIndex);
							if (itemData != null)
							{

								if(materia_about){materia_about.Setup(itemData, 0);}
								if(materia_sublimation) { materia_sublimation.Setup2(itemData); }
								if(materia_detail)
								{
									if (materia_detail_hyphenation != null)
									{
										materia_detail.text = materia_detail_hyphenation.GetText(datas[0]);
									}
									else
									{
										materia_detail.text = datas[0];
									}
								}
							}
							break;
					}
					// When the player moves to another large materia entry within the same
					// category, pages reset and the panels are rebuilt for the new layout.
					// pageMaxNum is set here, and Setup_Object is called with isPageUpdate false
					// so that this value stands. Example: largeId 3 gives two pages, while largeId
					// 10 gives 0, which also turns Triangle off.
					if (currentStoryCategory == _category && currentLargeIndex != _largeIndex)
					{
						currentLargeIndex = _largeIndex;
						currentSmallIndex = _smallIndex;
						currentPageNum = 1;
						if (currentLargeId < 8)
						{
							pageMaxNum = 2;
						}
						else
						{
							pageMaxNum = 0;
						}
						Setup_Object(UiStoryCategory.Materia, UiStoryState.SmallContent, false);
					}
					break;

				case UiStoryCategory.Item:
					itemData = campStoryWindow.GetSmallContent_Item(largeId, _smallIndex);
					if (itemData != null)
					{
						if (item_name)
						{
							item_name.text = itemData.param.name;
						}
						if (item_about)
						{
							item_about.SetAbout(itemData);
						}
						if (item_detail)
						{
							item_detail.text = datas[0];
						}
					}
					break;

				// The exchange entry used is the first whose sellItemId equals the shown item;
				// without a match, shop_material keeps its previous content.
				case UiStoryCategory.Shop:
					BraveStoryShopData shopData = campStoryWindow.GetSmallContent_Shop_Data(largeId, _smallIndex);
					itemData = campStoryWindow.GetSmallContent_Shop_Item(largeId, _smallIndex);
					if (itemData != null)
					{
						if (shop_about)
						{
							shop_about.Setup(itemData, 0);
						}
						if (shop_num)
						{
							shop_num.SetMateriaNum(itemData.param.id);
						}
						if (shop_material)
						{
							ShopData shop_data;
							ParameterManager.GetShopData(shopData.id,out shop_data);
							for (int i = 0; i < shop_data.exchangeItemList.Count; i++)
							{
								if (shop_data.exchangeItemList[i].sellItemId == itemData.param.id)
								{
									shop_material.Setup(shop_data.exchangeItemList[i],shopData.id);
									break;
								}
							}
						}
					}

					break;

				// The previous picture is released before the new sprite is assigned. The title is
				// the floor's map name, or the floor id as digits when the floor is not found. The
				// description follows the same stage rule as persons.
				case UiStoryCategory.Location:
					BraveStoryGeographyData geographyData = campStoryWindow.GetSmallContent_Location(largeId, _smallIndex);
					if (geographyData != null)
					{
						if (location_image)
						{
							DeleteLocationTexture();
							location_image.sprite = UiCommon.GetSprite(geographyData.graphicName);
						}
						if (location_title)
						{
							FloorDataInfo floorData = null;
							if (ParameterManager.GetFloorData(geographyData.floorId, out floorData))
							{
								location_title.text = floorData.mapName;
							}
							else
							{
								location_title.text = geographyData.floorId.ToString();
							}
						}
						if (location_about)
						{
							if (geographyData.progress4 != 0 && geographyData.progress4 <= EventManager.EventProgression)
							{
								if (location_about_hyphenation != null)
								{
									location_about.text = location_about_hyphenation.GetText(datas[3]);
								}
								else
								{
									location_about.text = datas[3];
								}
							}
							else if (geographyData.progress3 != 0 && geographyData.progress3 <= EventManager.EventProgression)
							{
								if (location_about_hyphenation != null)
								{
									location_about.text = location_about_hyphenation.GetText(datas[2]);
								}
								else
								{
									location_about.text = datas[2];
								}
							}
							else if (geographyData.progress2 != 0 && geographyData.progress2 <= EventManager.EventProgression)
							{
								if (location_about_hyphenation != null)
								{
									location_about.text = location_about_hyphenation.GetText(datas[1]);
								}
								else
								{
									location_about.text = datas[1];
								}
							}
							else
							{
								if (location_about_hyphenation != null)
								{
									location_about.text = location_about_hyphenation.GetText(datas[0]);
								}
								else
								{
									location_about.text = datas[0];
								}
							}
						}
					}
					break;

				// datas[0] is the title and datas[1] the body.
				case UiStoryCategory.Keyword:
					if (basic_title)
					{
						basic_title.text = datas[0];
					}
					if (basic_about)
					{
						if (basic_about_hyphenation != null)
						{
							basic_about.text = basic_about_hyphenation.GetText(datas[1]);
						}
						else
						{
							basic_about.text = datas[1];
						}
					}
					break;

				// As with Keyword, datas[0] is the title, but the body is chosen by the stage rule
				// from datas[1] to datas[4], one index above the person and location texts. Tags
				// in the body are converted by UiCommon before hyphenation.
				case UiStoryCategory.Memo:

					BraveStoryNoteData noteData = campStoryWindow.GetSmallContent_Memo(largeId, _smallIndex);
					if (basic_title)
					{
						basic_title.text = datas[0];
					}
					if (basic_about)
					{
						if (noteData.progress4 != 0 && noteData.progress4 <= EventManager.EventProgression)
						{
							string temp = datas[4];
							List<UiTagData> tags = new List<UiTagData>();
							if (UiCommon.CheckTag(temp, ref tags))
							{
								temp = UiCommon.ConversionTag(temp, ref tags);
							}
							if (basic_about_hyphenation != null)
							{
								basic_about.text = basic_about_hyphenation.GetText(temp);
							}
							else
							{
								basic_about.text = temp;
							}
						}
						else if (noteData.progress3 != 0 && noteData.progress3 <= EventManager.EventProgression)
						{
							string temp = datas[3];
							List<UiTagData> tags = new List<UiTagData>();
							if (UiCommon.CheckTag(temp, ref tags))
							{
								temp = UiCommon.ConversionTag(temp, ref tags);
							}
							if (basic_about_hyphenation != null)
							{
								basic_about.text = basic_about_hyphenation.GetText(temp);
							}
							else
							{
								basic_about.text = temp;
							}
						}
						else if (noteData.progress2 != 0 && noteData.progress2 <= EventManager.EventProgression)
						{
							string temp = datas[2];
							List<UiTagData> tags = new List<UiTagData>();
							if (UiCommon.CheckTag(temp, ref tags))
							{
								temp = UiCommon.ConversionTag(temp, ref tags);
							}
							if (basic_about_hyphenation != null)
							{
								basic_about.text = basic_about_hyphenation.GetText(temp);
							}
							else
							{
								basic_about.text = temp;
							}
						}
						else
						{
							List<UiTagData> tags = new List<UiTagData>();
							string temp = datas[1];
							if (UiCommon.CheckTag(temp, ref tags))
							{
								temp = UiCommon.ConversionTag(temp, ref tags);
							}
							if (basic_about_hyphenation != null)
							{
								basic_about.text = basic_about_hyphenation.GetText(temp);
							}
							else
							{
								basic_about.text = temp;
							}
						}
					}
					break;
			}
			// Stored last, so the materia check above compares against the previous large index.
			currentLargeIndex = _largeIndex;
			currentSmallIndex = _smallIndex;
		}

		/// <summary>
		/// Detaches the location sprite at once and unloads it by name at the end of the frame
		/// through DeleteTexture. Does nothing when no sprite is set; location_image itself must be
		/// assigned.
		/// </summary>
		public void DeleteLocationTexture()
		{
			if (location_image.sprite != null)
			{
				GameManager.StartIE(DeleteTexture(location_image.sprite.name));
				location_image.sprite = null;
			}
		}
		IEnumerator DeleteTexture(string _textureName)
		{
			// WaitForEndOfFrame resumes after the current frame is rendered, so the unload happens
			// after that frame.
			yield return new WaitForEndOfFrame();
			UiCommon.UnLoadSprite(_textureName);
		}

		/// <summary>
		/// Sets the category and rebuilds visibility for the given state. With isPageUpdate, it
		/// returns to page 1 and sets the page count. Monster and weapon get two pages and show
		/// person_aboutObject again. Materia gets two when the last large id is below 8, location
		/// gets location_needPageNum, and the rest get one.
		/// </summary>
		public void Setup_Object(UiStoryCategory _category, UiStoryState _state,bool isPageUpdate = true)
		{
			currentStoryCategory = _category;
			if (isPageUpdate)
			{
				pageMaxNum = 1;
				currentPageNum = 1;
				switch (currentStoryCategory)
				{
					case UiStoryCategory.Monster:
					case UiStoryCategory.Weapon:
						if (person_aboutObject)
						{
							person_aboutObject.gameObject.SetActive(true);
						}
						pageMaxNum = 2;
						break;

					case UiStoryCategory.Materia:
						if (currentLargeId < 8)
						{
							pageMaxNum = 2;
						}
						break;

					case UiStoryCategory.Location:
						pageMaxNum = location_needPageNum;
						break;
				}
			}
			// Both calls take the state as a flag: only SmallContent counts as active.
			Setup_MainObject(_state == UiStoryState.SmallContent);
			Setup_OtherObject(_state == UiStoryState.SmallContent);
		}

		/// <summary>
		/// Hides every parent panel, then shows the one for the current category. Outside Location,
		/// an inactive state or the None category also hides the footer and stops there. Location
		/// is handled even in the large-content state: its list view shows when isActive is false
		/// and its detail view when it is true. Materia then picks one of three layouts by
		/// currentLargeId.
		/// </summary>
		void Setup_MainObject(bool isActive = true)
		{
			for (int i = 0; i < parentObjects.Length; i++)
			{
				if (parentObjects[i] != null)
				{
					parentObjects[i].SetActive(false);
				}
			}
			if (currentStoryCategory != UiStoryCategory.Location)
			{
				if (!isActive || currentStoryCategory == UiStoryCategory.None)
				{
					Setup_OtherObject(false);
					return;
				}
			}
			switch (currentStoryCategory)
			{
				case UiStoryCategory.Person:
				case UiStoryCategory.Monster:
				case UiStoryCategory.Weapon:
					parentObjects[1].SetActive(true);
					break;
				case UiStoryCategory.Materia:
					// (int)currentStoryCategory - 1 maps the enum value to its slot, so the enum
					// order and the parentObjects order must agree.
					parentObjects[(int)currentStoryCategory - 1].SetActive(true);
					switch (currentLargeId)
					{
						case 9:
							if (materia_coopObject)
							{
								materia_coopObject.SetActive(true);
							}
							if (materia_aboutObject)
							{
								materia_aboutObject.SetActive(false);
							}
							if (materia_detailObject)
							{
								materia_detailObject.SetActive(false);
							}
							if (materia_sublimationObject)
							{
								materia_sublimationObject.SetActive(false);
							}
							if (materia_elvezoObject)
							{
								materia_elvezoObject.SetActive(false);
							}
							break;

						case 10:
						case 11:
						case 12:
							if (materia_coopObject)
							{
								materia_coopObject.SetActive(false);
							}
							if (materia_aboutObject)
							{
								materia_aboutObject.SetActive(false);
							}
							if (materia_detailObject)
							{
								materia_detailObject.SetActive(false);
							}
							if (materia_sublimationObject)
							{
								materia_sublimationObject.SetActive(false);
							}
							if (materia_elvezoObject)
							{
								materia_elvezoObject.SetActive(true);
							}
							break;

						default:
							if (materia_coopObject)
							{
								materia_coopObject.SetActive(false);
							}
							if (materia_aboutObject)
							{
								materia_aboutObject.SetActive(true);
							}
							if (materia_detailObject)
							{
								materia_detailObject.SetActive(true);
							}
							if (materia_sublimationObject)
							{
								materia_sublimationObject.SetActive(false);
							}
							if (materia_elvezoObject)
							{
								materia_elvezoObject.SetActive(false);
							}
							break;
					}
					break;
				case UiStoryCategory.Location:
					// The footer is set up here and again by Setup_Object after this method
					// returns.
					Setup_OtherObject(true);
					parentObjects[8].SetActive(true);
					if (location_item_Object)
					{
						location_item_Object.SetActive(!isActive);
					}
					if (location_Object)
					{
						location_Object.SetActive(isActive);
					}
					break;
				case UiStoryCategory.Keyword:
				case UiStoryCategory.Memo:
					parentObjects[9].SetActive(true);
					break;
				default:
					// Categories without a special case use slot (int)category - 1 when it is
					// assigned.
					if (parentObjects[(int)currentStoryCategory - 1] != null)
					{
						parentObjects[(int)currentStoryCategory - 1].SetActive(true);
					}
					break;
			}
		}
		/// <summary>
		/// Resets the footer: Control and Sort are hidden, and the page indicator shows only for
		/// more than one page. Person, monster and weapon then show Control; materia shows Sort
		/// only for largeId 9 in SmallContent state; location keeps the page parts; any other
		/// category hides the footer. When the footer is active, isUseTriangle ends up true exactly
		/// when pageMaxNum is above 1.
		/// </summary>
		void Setup_OtherObject(bool isActive = true)
		{
			if (!storyOther)
			{
				return;
			}
			if (!isActive)
			{
				storyOther.SetActive(false);
				return;
			}
			storyOther.SetActive(true);
			storyOther.SetObjectActive(UiStoryOtherObject.Control, false);
			storyOther.SetObjectActive(UiStoryOtherObject.Sort, false);
			storyOther.SetObjectActive(UiStoryOtherObject.Page, pageMaxNum > 1);
			storyOther.SetPageNum(currentPageNum, pageMaxNum);
			switch (currentStoryCategory)
			{
				case UiStoryCategory.Person:
				case UiStoryCategory.Monster:
				case UiStoryCategory.Weapon:
					storyOther.SetObjectActive(UiStoryOtherObject.Control, true);
					break;

				case UiStoryCategory.Materia:
					if (campStoryWindow.State == UiStoryState.SmallContent)
					{
						storyOther.SetObjectActive(UiStoryOtherObject.Sort, currentLargeId == 9);
					}
					break;

				case UiStoryCategory.Location:
					break;
			
				default:
					storyOther.SetActive(false);
					break;
			}
			isUseTriangle = pageMaxNum > 1;
		}

		/// <summary>
		/// アイテム表示窓の有効化.
		/// </summary>
		/// <param name="_isActive"></param>
		public void SetLocationItemObject(bool _isActive)
		{
			// Shows exactly one of the item list and the location detail.
			location_item_Object.SetActive(_isActive);
			location_Object.SetActive(!_isActive);
		}

		/// <summary>
		/// アイテム表示窓の更新.
		/// </summary>
		/// <param name="_largeId"></param>
		/// <param name="_currentPage"></param>
		public void UpdateLoactionItemObject(int _largeId, int _currentPage = 1)
		{
			// Draws one page of the location's item list. A missing location or item list hides
			// the list and leaves the page state unchanged. The got count covers the whole list.
			// The slots show a got item with its name and check mark, and any other item with the
			// NOTE41 message.
			location_largeId = _largeId;
			BraveStoryLocationData locationData = campStoryWindow.GetLargeContent_Location(_largeId);
			if (locationData == null || locationData.itemList == null)
			{
				location_item_Object.SetActive(false);
				return;
			}
			if (location_bg != null)
			{
				location_bg.SetActive(locationData.itemList.Count > 0);
			}
			for (int i = 0; i < location_item_Objects.Length; i++)
			{
				location_item_Objects[i].SetActive(false);
			}
			string unknownItemText;
			ParameterManager.GetUIMessageData("NOTE41", out unknownItemText);
			int num = 0;
			for (int i = 0; i < locationData.itemList.Count; i++)
			{
				ItemData itemData = null;
				if (ParameterManager.GetItemData(locationData.itemList[i].itemId, out itemData))
				{
					if (SaveDataManager.IsGotItem(itemData.param.id))
					{
						num++;
					}
				}
			}
			// Example: five slots on page 2 give startNum 5, so slots 0 to 4 show items 5 to 9.
			// The loop stops at the end of the list, and later slots stay hidden.
			int startNum = (_currentPage - 1) * location_item_Objects.Length;
			for (int i = 0; i < location_item_Objects.Length; i++)
			{
				int num1 = i + startNum;
				if (num1 >= locationData.itemList.Count)
				{
					break;
				}
				ItemData itemData = null;
				// An item whose data is not found leaves its slot hidden and is not counted.
				if (ParameterManager.GetItemData(locationData.itemList[num1].itemId, out itemData))
				{
					if (SaveDataManager.IsGotItem(itemData.param.id))
					{
						location_item_Objects[i].SetCheckMark(true);
						location_item_Objects[i].SetText(UiCommon.FONT_MATERIAL + itemData.param.name);
					}
					else
					{
						location_item_Objects[i].SetCheckMark(false);
						location_item_Objects[i].SetText(unknownItemText);
					}
					location_item_Objects[i].SetActive(true);
				}
			}
			currentPageNum = _currentPage;
			// Integer division plus one: seven items in five slots give 7 / 5 + 1 = 2 pages. The
			// footer is then refreshed with the new page values.
			pageMaxNum = locationData.itemList.Count / location_item_Objects.Length + 1;
			Setup_OtherObject(true);

			location_item_count.text = num + " / " + locationData.itemList.Count;

		}

		/// <summary>
		/// Coroutine that builds the preview for the remembered selection, reading the entry by
		/// currentLargeId and _smallIndex. It resolves the model name and placement, with defaults
		/// of scale 250 and y offset -300. It loads the resource, creates the instance, parents it
		/// under person_model on the UI_front layer and applies position, rotation and scale. Both
		/// exits restore the window's IsUpdate, stop the mini loader and clear
		/// person_IsModelCreate.
		/// </summary>
		IEnumerator CreateModel(UiModelType _modelType, int _largeIndex, int _smallIndex)
		{
			person_IsModelCreate = true;
			string _modelName = string.Empty;
			PlayerCharacter _pc = null;
			NPCCharacter _nc = null;
			person_currentModel = null;
			float _scale = 250;
			float _offsetY = -300;
			// Persons and monsters take scale and y offset from their story data. Weapons keep the
			// defaults here and may get a fixed pose below. The Acce type leaves the name empty
			// and reaches the failure exit.
			switch (_modelType)
			{
				case UiModelType.Person:
					BraveStoryPersonData _personData = campStoryWindow.GetSmallContent_Person(currentLargeId, _smallIndex);
					switch (currentLargeId)
					{
						case 1:
							if (ParameterManager.GetPlayerCharacter(_personData.characterId, out _pc))
							{
								_modelName = _pc.model;
							}
							break;
						case 2:
							if (ParameterManager.GetNPCCharacter(_personData.characterId, out _nc))
							{
								_modelName = _nc.model;
							}
							break;
					}
					_scale = _personData.scale;
					_offsetY = _personData.offsetY;
					break;
				case UiModelType.Monster:
					BraveStoryMonsterData _monsterData = campStoryWindow.GetSmallContent_Monster(currentLargeId, _smallIndex);
					EnemyCharacter _ec = null;
					if (ParameterManager.GetEnemyCharacter(_monsterData.characterId, out _ec))
					{
						_modelName = _ec.model;
					}
					_scale = _monsterData.scale;
					_offsetY = _monsterData.offsetY;
					break;
				case UiModelType.Weapon:
					ItemData _itemData = campStoryWindow.GetSmallContent_Weapon(currentLargeId, _smallIndex);
					if (_itemData != null)
					{
						_modelName = _itemData.param.model;
					}
					break;
				case UiModelType.Acce:
					break;
			}

			person_modelPath = string.Empty;
			switch (_modelType)
			{
				case UiModelType.Person:
				case UiModelType.Monster:
					// Persons and monsters are built by CharacterCreator.CreateModelCoroutine,
					// which passes the instance to the callback. Weapons get the loaded prefab
					// back and are instantiated here. Both paths first load the resource through
					// ResourceManager under the menu category, which DeleteModel later unloads.
					person_modelPath = Common.GetCharacterPath(_modelName);
					yield return GameManager.StartIE(ResourceManager.LoadResource<GameObject>(person_modelPath, null, ResourceManager.loadCategory.loadCategoryMenu));
					yield return GameManager.StartIE(CharacterCreator.CreateModelCoroutine(person_modelPath, delegate(GameObject model) {
						person_currentModel = model;
					}));
					break;
				case UiModelType.Weapon:
					GameObject _tempObject = null;
					person_modelPath = Common.GetWeaponPath(_modelName);
					yield return GameManager.StartIE(ResourceManager.LoadResource<GameObject>(person_modelPath, null, ResourceManager.loadCategory.loadCategoryMenu));
					yield return GameManager.StartIE(CharacterCreator.LoadResource(person_modelPath, delegate(GameObject model) {
					_tempObject = model;
					}));
					if (_tempObject != null)
					{
						person_currentModel = Object.Instantiate<GameObject>(_tempObject);
						_tempObject = null;
					}
					break;
			}
			// Load failed or the entry has no model name. Input and updates are restored here, and
			// the loading indicator is stopped.
			if (person_currentModel == null)
			{
				if (campStoryWindow)
				{
					campStoryWindow.IsUpdate = true;
				}
				GuiManager.StopMiniLoad();
				person_IsModelCreate = false;
				yield break;
			}
			// Parenting with worldPositionStays false keeps the prefab's local values until they
			// are overwritten below. The instance is renamed to the model name, which OpenLogic
			// uses to find its animated child and DeleteModel uses to find the instance.
			person_currentModel.transform.SetParent(person_model.transform, false);
			OtherExtention.ChangeLayerIncludeChildren(person_currentModel, "UI_front", true);
			person_currentModel.name = _modelName;
			// Turning off gravity keeps a Rigidbody from pulling the preview down, and the capsule
			// collider is disabled.
			Rigidbody _rigidbody = person_currentModel.GetComponent<Rigidbody>();
			if (_rigidbody)
			{
				_rigidbody.useGravity = false;
			}
			CapsuleCollider _collider = person_currentModel.GetComponent<CapsuleCollider>();
			if (_collider)
			{
				_collider.enabled = false;
			}
			person_rotationY = 180;
			Vector3 _pos = new Vector3(0, _offsetY, 0);
			Vector3 _rot = new Vector3(0, person_rotationY, 0);
			Vector3 _sca = new Vector3(_scale, _scale, _scale);
			// Weapons with largeId 1 to 7 get a fixed position, rotation and scale per id. Other
			// ids keep y offset -300, rotation (0, 180, 0) and scale 250.
			if (_modelType == UiModelType.Weapon)
			{
				switch (currentLargeId)
				{
					case 1:
						_pos = new Vector3(-90, -250, 0);
						_rot = new Vector3(300, 270, 260);
						_sca = new Vector3(550, 550, 550);
						break;
					case 2:
						_pos = new Vector3(0, -150, 0);
						_rot = new Vector3(270, 0, 0);
						_sca = new Vector3(500, 500, 500);
						break;
					case 3:
						_pos = new Vector3(-65, -140, 0);
						_rot = new Vector3(50, 90, 270);
						_sca = new Vector3(600, 600, 600);
						break;
					case 4:
						_pos = new Vector3(-130, -280, 0);
						_rot = new Vector3(305, 270, 90);
						_sca = new Vector3(310, 310, 310);
						break;
					case 5:
						_pos = new Vector3(-70, -150, 0);
						_rot = new Vector3(300, 270, 90);
						_sca = new Vector3(500, 500, 500);
						break;
					case 6:
						_pos = new Vector3(-85, -150, 0);
						_rot = new Vector3(310, 270, 90);
						_sca = new Vector3(400, 400, 400);
						break;
					case 7:
						_pos = new Vector3(-100, -40, 0);
						_rot = new Vector3(310, 270, 90);
						_sca = new Vector3(280, 280, 280);
						break;
				}
			}
			// The instance waits one frame far to the side at x = 10000 before the idle animation
			// starts and the final transform is applied.
			person_currentModel.transform.localPosition = new Vector3(10000, 0, 0);
			yield return new WaitForEndOfFrame();
			Transform _child = person_currentModel.transform.FindChild(person_currentModel.name);
			if (_child)
			{
				Animator _anime = _child.GetComponent<Animator>();
				if (_anime)
				{
					switch (_modelType)
					{
						case UiModelType.Person:
							_anime.Play("f_idleLoop");
							break;

						case UiModelType.Monster:
							_anime.Play("b_idleLoop");
							break;
					}
				}
			}
			if (person_model)
			{
				// The parent is reset to 180 degrees to match person_rotationY, undoing turns made
				// on the previous model. The model's rotation is then set in world space.
				person_model.transform.rotation = Quaternion.Euler(0f, person_rotationY, 0f);
			}
			person_currentModel.transform.localPosition = _pos;
			person_currentModel.transform.rotation = Quaternion.Euler(_rot.x, _rot.y, _rot.z);
			person_currentModel.transform.localScale = _sca;
			person_currentModelName = person_currentModel.name;
			// Only from here on can the stick turn the model.
			person_IsModelControl = true;
			if (campStoryWindow) { campStoryWindow.IsUpdate = true;}
			GuiManager.StopMiniLoad();
			person_IsModelCreate = false;
		}
		/// <summary>
		/// Disarms any pending load and removes the shown model. The instance is found by the
		/// stored name among this object's children, then deactivated, stripped of its materials
		/// and destroyed, and the resource at person_modelPath is unloaded. If no child has that
		/// name, nothing is destroyed or unloaded.
		/// </summary>
		public void DeleteModel()
		{
			person_IsModelLoad = false;
			Transform model = transform.FindInChildren(person_currentModelName);
			if (model != null)
			{
				model.gameObject.SetActive(false);
				Common.DestroyMaterials(model.gameObject);
				Destroy(model.gameObject);
				ResourceManager.UnLoadResource(person_modelPath, ResourceManager.loadCategory.loadCategoryMenu, false);
			}
		}

		/// <summary>
		/// Hides the Sort part of the footer.
		/// </summary>
		public void SetupLargeContent()
		{
			storyOther.SetObjectActive(UiStoryOtherObject.Sort, false);
		}

		/// <summary>
		/// Advances to the next page and wraps to 1 after the last: with two pages, 1 goes to 2 and
		/// 2 back to 1. Monster swaps parentObjects[1] and [2] and shows Control only on page 1.
		/// Weapon swaps person_aboutObject and parentObjects[3]. Materia swaps the detail and
		/// sublimation panels, and location redraws the item list for the new page. The footer page
		/// number is then updated, and OpenLogic runs last.
		/// </summary>
		void OnPressTriangle()
		{
			if (pageMaxNum <= 1)
			{
				return;
			}
			currentPageNum++;
			if (currentPageNum > pageMaxNum)
			{
				currentPageNum = 1;
			}
			bool isActive1 = (currentPageNum == 1);
			switch (currentStoryCategory)
			{
				case UiStoryCategory.Monster:
					parentObjects[1].SetActive(isActive1);
					parentObjects[2].SetActive(!isActive1);
					if (storyOther)
					{
						storyOther.SetObjectActive(UiStoryOtherObject.Control, isActive1);
					}
					break;

				case UiStoryCategory.Weapon:
					if (person_aboutObject)
					{
						person_aboutObject.SetActive(isActive1);
					}
					parentObjects[3].SetActive(!isActive1);
					break;

				case UiStoryCategory.Materia:
					if (materia_detailObject)
					{
						materia_detailObject.SetActive(isActive1);
					}
					if (materia_sublimationObject)
					{
						materia_sublimationObject.SetActive(!isActive1);
					}
					break;

				case UiStoryCategory.Location:
					UpdateLoactionItemObject(location_largeId, currentPageNum);
					break;
			}
			if (storyOther)
			{
				storyOther.SetPageNum(currentPageNum, pageMaxNum);
			}
			OpenLogic();
		}

		/// <summary>
		/// Acts only in the window's SmallContent state and for largeId 9, then calls
		/// storyOther.BraveStory_Square and campStoryWindow.SeitonMateria.
		/// </summary>
		void OnPressSquare()
		{
			if(campStoryWindow.State != UiStoryState.SmallContent)
			{
				return;
			}
			if(currentLargeId != 9)
			{
				return;
			}
			if(storyOther)
			{
				storyOther.BraveStory_Square();
			}
			if(campStoryWindow)
			{
				campStoryWindow.SeitonMateria();
			}
		}
			
		/// <summary>
		/// These setters replace a panel reference. Except for tempItemObject01, each also
		/// initializes the new panel with the window stored by Init, so they belong after Init.
		/// They do not reset the panel's position as SetupAboutObjectPosition does.
		/// </summary>
		public void tempMateriaObject01(UiCampMateriaAbout _script)
		{
			materia_about = _script;
			if (materia_about)
			{
				materia_about.Init(campStoryWindow);
			}
		}
		public void tempMateriaObject02(UiCampMateriaAbout _script)
		{
			materia_sublimation = _script;
			if (materia_sublimation)
			{
				materia_sublimation.Init(campStoryWindow);
			}
		}
		public void tempItemObject01(UiCampWeaponCommon _script)
		{
			item_about = _script;
		}
		public void tempShopObject01(UiCampMateriaAbout _script)
		{
			shop_about = _script;
			if (shop_about)
			{
				shop_about.Init(campStoryWindow);
			}
		}
		public void tempShopObject02(UiCampMateriaCommon _script)
		{
			shop_num = _script;
			if (shop_num)
			{
				shop_num.Init(campStoryWindow);
			}
		}
		public void tempShopObject03(UiCampMateriaMaterial _script)
		{
			shop_material = _script;
			if (shop_material)
			{
				shop_material.Init(campStoryWindow);
			}
		}
		public void tempAcceObject01(UiCampWeaponCommon _script)
		{
			acce_about = _script;
			if (acce_about)
			{
				acce_about.Init(campStoryWindow);
			}
		}
		public void tempAcceObject02(UiShopAccessoriesCommon _script)
		{
			acce_state = _script;
			if (acce_state)
			{
				acce_state.Init(campStoryWindow);
			}
		}
		
		 //-------------------------------------------------- //
		 //	初期座標に設定。純粋に見た目の問題（安直）
		 //-------------------------------------------------- //
		void SetupAboutObjectPosition()
		{
			// Moves the six assignable panels to their parents' origin; item_about and
			// shop_material are not part of this set.
			if(acce_about)
			{
				acce_about.transform.localPosition = Vector3.zero;
			}
			if (acce_state)
			{
				acce_state.transform.localPosition = Vector3.zero;
			}
			if (materia_about)
			{
				materia_about.transform.localPosition = Vector3.zero;
			}
			if (materia_sublimation)
			{
				materia_sublimation.transform.localPosition = Vector3.zero;
			}
			if (shop_about)
			{
				shop_about.transform.localPosition = Vector3.zero;
			}
			if (shop_num)
			{
				shop_num.transform.localPosition = Vector3.zero;
			}
		}
		

		/// <summary>
		/// Each ConversionMessage method returns its message unchanged, and
		/// ConversionMessage_Materia does not read _type.
		/// </summary>
		public string ConversionMessage_Person(string _message)
		{
			return _message;
		}

		public string ConversionMessage_Location(string _message)
		{
			return _message;
		}

		public string ConversionMessage_Materia(string _message, int _type)
		{
			return _message;
		}

		public string ConversionMessage_Basic(string _message)
		{
			return _message;
		}
	}

}

//EOF
