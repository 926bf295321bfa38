/*
 * Drives one inspector-configured camp menu panel whose behaviour is chosen by the serialized type
 * field. Depending on that mode, it shows an item or skill description, a character's current
 * weapon stats, a two-column stat comparison, a 3D weapon model preview, or a weapon-upgrade list.
 * Most public methods first compare type with their own mode and return at once on a mismatch, so
 * a window can call the same method on every panel and only the matching one reacts. Init02 wires
 * the owning weapon window, the content list and the key guide, then Init runs the base
 * initialisation. In upgrade mode, SetupUpgradeWeaopon caches a weapon and a material item, which
 * OnPressCircle spends when UpdateContentController sees the Circle button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Elvezo
{
	public class UiCampWeaponCommon : UiCampChoices
	{
		/// <summary>
		/// Selects this panel's mode; a panel set to the wrong mode silently ignores every call
		/// guarded by a check against it.
		/// </summary>
		[SerializeField]
		CampWeaponCommon type;

		//各アクセサリ・武器の説明文用
		[SerializeField]
		Text aboutText01,aboutText02;
		//各アクセサリ・武器の攻撃力・防御力表示用
		[SerializeField]
		Text[] PhysicalAttack,PhysicalDefense,MagicAttack,MagicDefense;
		//装備最新状態の武器名称及必要情報を表示用
		[SerializeField]
		Text weaponName;
		[SerializeField]
		Text[] weaponParameter;
		[SerializeField]
		Text weaponExp;
		//現在装備中の武器をUi表示用
		string currentWeaponName = string.Empty;
		//武器強化コンテント
		[SerializeField]
		UiCampContentController contentController;
		[SerializeField]
		UiButtonGuide KeyGuideObject;

		/// <summary>
		/// Holds the instantiated weapon model: Reset destroys every child under it, and
		/// CreateWeapon searches under it by name for the previous model.
		/// </summary>
		[SerializeField]
		GameObject modelParent;

		/// <summary>
		/// True while the upgrade list has at least one entry. Open and OnPressCircle recompute it
		/// from ActiveContentNum, and while it is false UpdateContentController ignores input.
		/// </summary>
		bool isUpdate      = true;

		/// <summary>
		/// Stores the owning window and runs the base initialisation. Init02 ends with this call,
		/// so callers that also need the content list and key guide use Init02.
		/// </summary>
		public void Init(UiBaseWindow mainWin)
		{
			mainUiBase = mainWin;
			base.Initialize ();
		}

		/// <summary>
		/// Sets up the content list and key guide before Init, and passes 0 to UpdateCharacterIcon
		/// so the icon starts hidden.
		/// </summary>
		public void Init02(UiCampWeaponWindow _mainWin)
		{
			campWeaponWindow = _mainWin;
			if(contentController)
			{
				contentController.InitializeCoroutine(_mainWin);
			}
			if(KeyGuideObject)
			{
				KeyGuideObject.Initializa();
			}
			UpdateCharacterIcon(0);
			Init(_mainWin);
		}

		public void Reset()
		{
			// Only the model mode has anything to tear down; every other mode leaves the switch
			// without doing anything.
			switch(type)
			{
			case CampWeaponCommon.ModelWeapon:
				foreach( Transform child in modelParent.transform )
				{
					// Each child is deactivated at once because Object.Destroy is deferred until
					// after the current update loop; its materials are released before the object
					// itself.
					child.gameObject.SetActive( false );
					Common.DestroyMaterials( child.gameObject );
					//共通データとして
					Object.Destroy( child.gameObject );
				}
				if(!string.IsNullOrEmpty(currentWeaponName))
				{
					// Unloads by the path built from the stored name, then clears the name so a
					// later Reset or CreateWeapon does not unload the same resource again.
					ResourceManager.UnLoadResource( Common.GetWeaponPath( currentWeaponName ) );
				}
				currentWeaponName = string.Empty;
				break;
			}
		}

		/// <summary>
		/// "UiCampEquipWindow"から、
		/// 武器の説明文を取得・反映。
		//  "UiCampAcceWindow"から、
		/// アクセサリの説明文を取得・反映。
		/// </summary>
		public void SetAbout(short uniqueWeaponId)
		{
			// Looks the item up by unique id. On a miss, both texts are cleared and the icon is
			// hidden; on a hit, the tag-converted description fills the first text, the second is
			// cleared and the icon shows the equipping character.
			if(type != CampWeaponCommon.About)
			{
				return;
			}
			ItemData _data;
			if(!ItemManager.GetItemDataFromUniqueId(uniqueWeaponId, out _data))
			{
				if(aboutText01 != null)
				{
					aboutText01.text = string.Empty;
				}
				if(aboutText02 != null)
				{
					aboutText02.text = string.Empty;
				}
				UpdateCharacterIcon(0);
				return;
			}
			if(aboutText01 != null)
			{
				aboutText01.text = CheckTag(_data.param.description);
			}
			if(aboutText02 != null)
			{
				aboutText02.text = string.Empty;
			}
			UpdateCharacterIcon(UiStoryExt.ToCharaId(_data.param.equipCharacter));
		}
		/// <summary>
		/// Uses the same lookup as SetAbout(short) but never touches the character icon, on either
		/// the miss or the hit path.
		/// </summary>
		public void SetAbout_Acce(short uniqueAcceId)
		{
			if(type != CampWeaponCommon.About)
			{
				return;
			}
			ItemData _data;
			if(!ItemManager.GetItemDataFromUniqueId(uniqueAcceId, out _data))
			{
				if(aboutText01 != null)
				{
					aboutText01.text = string.Empty;
				}
				if(aboutText02 != null)
				{
					aboutText02.text = string.Empty;
				}
				return;
			}
			if(aboutText01 != null)
			{
				aboutText01.text = CheckTag(_data.param.description);
			}
			if(aboutText02 != null)
			{
				aboutText02.text = string.Empty;
			}
		}
		/// <summary>
		/// Takes the item directly. A null item clears the first text instead of returning, and the
		/// second text is cleared in either case.
		/// </summary>
		public void SetAbout_Acce( ItemData _itemData )
		{
			if(type != CampWeaponCommon.About)
			{
				return;
			}
			if(_itemData != null)
			{
				if(aboutText01 != null)
				{
					aboutText01.text = CheckTag(_itemData.param.description);
				}
			}
			else
			{
				if(aboutText01 != null)
				{
					aboutText01.text = string.Empty;
				}
			}
			if(aboutText02 != null)
			{
				aboutText02.text = string.Empty;
			}
		}
	

		/// <summary>
		/// "UiCampSkillMainWindow"で、
		/// 技の説明文を取得・反映。
		/// </summary>
		public void SetAbout(SkillData date)
		{
			// The description goes through CheckTag; date is dereferenced without a check, so the
			// caller must pass a non-null skill.
			if(type != CampWeaponCommon.About)
			{
				return;
			}
			if(aboutText01 != null)
			{
				aboutText01.text = CheckTag(date.description);
			}
			if(aboutText02 != null)
			{
				aboutText02.text = string.Empty;
			}
		}

		public void SetAbout( ItemData _itemData )
		{
			if(type != CampWeaponCommon.About)
			{
				return;
			}
			// A null item leaves the texts and icon as they were, whereas SetAbout_Acce(ItemData)
			// clears the texts on null.
			if(_itemData == null)
			{
				return;
			}
			if(aboutText01 != null)
			{
				aboutText01.text = CheckTag(_itemData.param.description);
			}
			UpdateCharacterIcon(UiStoryExt.ToCharaId(_itemData.param.equipCharacter));
		}

		//記念品処理
		//記念品用キャラアイコン
		[SerializeField]
		UnityEngine.UI.Image characterIcon;
		/// <summary>
		/// An id of 0 or below clears the sprite and hides the icon. Otherwise the id is appended
		/// to a fixed prefix (id 2 gives "ui_face_0003_02"), and the icon is enabled only if
		/// UiCommon.GetSprite returned a sprite.
		/// </summary>
		void UpdateCharacterIcon(int _charaId)
		{
			if(characterIcon == null)
			{
				return;
			}
			if(_charaId <= 0)
			{
				characterIcon.sprite = null;
				characterIcon.enabled = false;
				return;
			}
			characterIcon.sprite = UiCommon.GetSprite("ui_face_0003_0" + _charaId.ToString());
			characterIcon.enabled = (characterIcon.sprite != null)? true:false;
		}

		/// <summary>
		/// "UiCampWeaponWindow"の武器強化において、
		/// 現在使用している武器と素材一覧から取得した武器の
		/// 何れかのステータスを"select"、
		/// 武器名や追加所持数等を"Current"に反映します
		/// </summary>
		ItemData currentWeaponData;
		/// <summary>
		/// Upgrade-mode state cached by SetupUpgradeWeaopon and read by OnPressCircle: the weapon
		/// being upgraded and the material item, each paired with its owned-item info.
		/// </summary>
		HaveItemInfo currentWeaponInfo;
		ItemData currentItemData;
		HaveItemInfo currentItemInfo;
		/// <summary>
		/// Fills the current-weapon panel mostly from the character, not the weapon. The item
		/// lookup only chooses between a zeroed fallback and live values, and supplies the
		/// displayed name.
		/// </summary>
		public void SetCurrentWeapon(CharacterParameter _cp, short uniqueWeaponId)
		{
			if(type != CampWeaponCommon.CurrentWeapon)
			{
				return;
			}
			ItemData _data;
			if(!ItemManager.GetItemDataFromUniqueId(uniqueWeaponId, out _data))
			{
				// On a failed lookup, the name shows the raw unique id (37 prints "37"), and every
				// stat slot and the exp text show "0".
				if(weaponName != null)
				{
					weaponName.text = uniqueWeaponId.ToString();
				}
				// weaponParameter is indexed up to 7 here, so the inspector array needs at least
				// eight elements or an IndexOutOfRangeException is thrown.
				if(weaponParameter[0] != null)
				{
					weaponParameter[0].text = "0";
				}
				if(weaponParameter[1] != null)
				{
					weaponParameter[1].text = "0";
				}
				if(weaponParameter[2] != null)
				{
					weaponParameter[2].text = "0";
				}
				if(weaponParameter[3] != null) 
				{
					weaponParameter[3].text = "0";
				}
				if(weaponParameter[4] != null) 
				{
					weaponParameter[4].text = "0";
				}
				if (weaponParameter [5] != null) {
					weaponParameter [5].text = "0";
				}
				if(weaponParameter[6] != null) 
				{
					weaponParameter[6].text = "0";
				}
				if(weaponParameter[7] != null) 
				{
					weaponParameter[7].text = "0";
				}
				if(weaponExp != null)
				{
					weaponExp.text = "0";
				}
				return;
			}
			HaveItemInfo _info = ItemManager.GetItemInfoFromUniqueId(uniqueWeaponId);
			if(weaponName != null)
			{
				weaponName.text = _data.param.name;
			}
			if(weaponParameter[0] != null)
			{
				weaponParameter[0].text = _cp.charaStatus.baseStatus.power.ToString();
			}
			if(weaponParameter[1] != null)
			{
				weaponParameter[1].text = _cp.charaStatus.baseStatus.magic.ToString();
			}
			if(weaponParameter[2] != null)
			{
				weaponParameter[2].text = _cp.FireResist.ToString();
			}
			if(weaponParameter[3] != null) 
			{
				weaponParameter[3].text = _cp.WaterResist.ToString();
			}
			if(weaponParameter[4] != null) 
			{
				weaponParameter[4].text = _cp.HolyResist.ToString();
			}
			if (weaponParameter [5] != null) {
				weaponParameter [5].text = _cp.DarkResist.ToString ();
			}
			if(weaponParameter[6] != null) 
			{
				weaponParameter[6].text = _cp.ChronoResist.ToString();
			}
			// Total experience is the needExp of every level below the current one, plus the exp
			// earned within the current level. At Level 3, with needExp 100 and 150 for levels 1
			// and 2 and 40 current exp, the total is 290. A level whose lookup fails adds nothing,
			// and at Level 1 only the current exp counts.
			int _sum = 0;
			for(int i = 1; i < _cp.Level; i++)
			{
				CharacterLvParameter lvParm = new CharacterLvParameter();
				if(Common.GetCharacterLvParameter(_cp.CharaId, i, out lvParm))
				{
					_sum += lvParm.needExp;
				}
			}
			_sum += _cp.charaStatus.exp;
			if(weaponExp != null)
			{
				weaponExp.text = _sum.ToString();
			}
		}
		/// <summary>
		/// Same as SetCurrentWeapon, except a successful lookup leaves the weapon name untouched,
		/// so only the numbers refresh.
		/// </summary>
		public void SetCurrentWeapon_value(CharacterParameter _cp, short uniqueWeaponId)
		{
			if(type != CampWeaponCommon.CurrentWeapon)
			{
				return;
			}
			ItemData _data;
			if(!ItemManager.GetItemDataFromUniqueId(uniqueWeaponId, out _data))
			{
				if(weaponName != null)
				{
					weaponName.text = uniqueWeaponId.ToString();
				}
				if(weaponParameter[0] != null)
				{
					weaponParameter[0].text = "0";
				}
				if(weaponParameter[1] != null)
				{
					weaponParameter[1].text = "0";
				}
				if(weaponParameter[2] != null)
				{
					weaponParameter[2].text = "0";
				}
				if(weaponParameter[3] != null) 
				{
					weaponParameter[3].text = "0";
				}
				if(weaponParameter[4] != null) 
				{
					weaponParameter[4].text = "0";
				}
				if (weaponParameter [5] != null) {
					weaponParameter [5].text = "0";
				}
				if(weaponParameter[6] != null) 
				{
					weaponParameter[6].text = "0";
				}
				if(weaponParameter[7] != null) 
				{
					weaponParameter[7].text = "0";
				}
				if(weaponExp != null)
				{
					weaponExp.text = "0";
				}
				return;
			}
			HaveItemInfo _info = ItemManager.GetItemInfoFromUniqueId(uniqueWeaponId);
			if(weaponParameter[0] != null)
			{
				weaponParameter[0].text = _cp.charaStatus.baseStatus.power.ToString();
			}
			if(weaponParameter[1] != null)
			{
				weaponParameter[1].text = _cp.charaStatus.baseStatus.magic.ToString();
			}
			if(weaponParameter[2] != null)
			{
				weaponParameter[2].text = _cp.FireResist.ToString();
			}
			if(weaponParameter[3] != null) 
			{
				weaponParameter[3].text = _cp.WaterResist.ToString();
			}
			if(weaponParameter[4] != null) 
			{
				weaponParameter[4].text = _cp.HolyResist.ToString();
			}
			if (weaponParameter [5] != null) {
				weaponParameter [5].text = _cp.DarkResist.ToString ();
			}
			if(weaponParameter[6] != null) 
			{
				weaponParameter[6].text = _cp.ChronoResist.ToString();
			}
			int _sum = 0;
			for(int i = 1; i < _cp.Level; i++)
			{
				CharacterLvParameter lvParm = new CharacterLvParameter();
				if(Common.GetCharacterLvParameter(_cp.CharaId, i, out lvParm))
				{
					_sum += lvParm.needExp;
				}
			}
			_sum += _cp.charaStatus.exp;
			if(weaponExp != null)
			{
				weaponExp.text = _sum.ToString();
			}
		}

		/// <summary>
		/// Compares the equipped weapon, found by unique id, with a candidate found by item id in
		/// the parameter table. Column 0 shows the current totals and column 1 the candidate's,
		/// with column 1 coloured by ChangeColor.
		/// </summary>
		public void SetSelectWeapon(short _c_UniqueId, short _s_ItemId)
		{
			if(type != CampWeaponCommon.SelectWeapon)
			{
				return;
			}
			
			short currentPhysicalAttack   = 0;
			short currentPhysicalDefense  = 0;
			short currentMagicAttack      = 0;
			short currentMagicDefense     = 0;
			
			//現時点での攻撃力・防御力ステータス取得
			ItemData _data;
			HaveItemInfo _info = null;
			// Each total is the base parameter plus the owned item's upgrade bonus, narrowed to
			// short; base 30 with UpPhysicalAttack 5 shows 35. Info is assumed present whenever
			// the data lookup succeeds.
			if(ItemManager.GetItemDataFromUniqueId(_c_UniqueId, out _data))
			{
				_info = ItemManager.GetItemInfoFromUniqueId(_c_UniqueId);
				currentPhysicalAttack   = (short)(_data.param.physicalAttack + _info.UpPhysicalAttack);
				currentPhysicalDefense  = (short)(_data.param.physicalDefense + _info.UpPhysicalDefense);
				currentMagicAttack      = (short)(_data.param.magicAttack + _info.UpMagicAttack);
				currentMagicDefense     = (short)(_data.param.magicDefense + _info.UpMagicDefense);
				
				PhysicalAttack[0].text  = currentPhysicalAttack.ToString();
				PhysicalDefense[0].text = currentPhysicalDefense.ToString();
				MagicAttack[0].text     = currentMagicAttack.ToString();
				MagicDefense[0].text    = currentMagicDefense.ToString();
			}
			
			short selectPhysicalAttack   = 0;
			short selectPhysicalDefense  = 0;
			short selectMagicAttack      = 0;
			short selectMagicDefense     = 0;
			//素材一覧から取得している武器等の各ステータスを取得
			ItemData _data_1;
			HaveItemInfo _info_1 = null;
			if(ParameterManager.GetItemData(_s_ItemId, out _data_1))
			{
				selectPhysicalAttack  = _data_1.param.physicalAttack;
				selectPhysicalDefense = _data_1.param.physicalDefense;
				selectMagicAttack     = _data_1.param.magicAttack;
				selectMagicDefense    = _data_1.param.magicDefense;
				
				_info_1 = ItemManager.GetItemInfo(_s_ItemId);
				// The candidate may not be owned; its bonus is then skipped and the bare table
				// values are shown.
				if(_info_1 != null)
				{
					selectPhysicalAttack  += (short)_info_1.UpPhysicalAttack;
					selectPhysicalDefense += (short)_info_1.UpPhysicalDefense;
					selectMagicAttack     += (short)_info_1.UpMagicAttack;
					selectMagicDefense    += (short)_info_1.UpMagicDefense;
				}
				PhysicalAttack[1].text  = selectPhysicalAttack.ToString();
				PhysicalDefense[1].text = selectPhysicalDefense.ToString();
				MagicAttack[1].text     = selectMagicAttack.ToString();
				MagicDefense[1].text    = selectMagicDefense.ToString();
			}
			
			// Colours are set even when a lookup failed, by comparing against the zero defaults:
			// with no current weapon, any positive candidate value turns blue. If the candidate
			// lookup fails, the column 1 texts keep their old contents but are recoloured against
			// zero.
			PhysicalAttack[1].color  = ChangeColor(currentPhysicalAttack, selectPhysicalAttack);
			PhysicalDefense[1].color = ChangeColor(currentPhysicalDefense, selectPhysicalDefense);
			MagicAttack[1].color     = ChangeColor(currentMagicAttack, selectMagicAttack);
			MagicDefense[1].color    = ChangeColor(currentMagicDefense, selectMagicDefense);
		}
		/// <summary>
		/// Returns blue when the candidate is higher, red when lower and white when equal; current
		/// 35 against candidate 40 gives blue.
		/// </summary>
		Color ChangeColor(short currentValue, short selectValue)
		{
			if (selectValue > currentValue) 
			{
				return UiCommon.color_Blue;
			}
			else if (selectValue < currentValue)
			{
				return UiCommon.color_Red;
			}
			return UiCommon.color_White;
		}

		/// <summary>
		/// "UiCampWeaponModelChangwWindow"で武器のモデルを反映します。
		/// </summary>
		public IEnumerator CreateWeapon(int charaId,string weaponModelName)
		{
			// Coroutine that swaps the preview model. It unloads and destroys the previous model,
			// records the new name, loads the prefab, then instantiates it under modelParent with
			// a pose chosen by character id. Each exit after the mode check calls
			// GuiManager.StopMiniLoad.
			if(type != CampWeaponCommon.ModelWeapon)
			{
				yield break;
			}
			GameObject tempWeapon01 = null;
			if(!string.IsNullOrEmpty(currentWeaponName))
			{
				ResourceManager.UnLoadResource( Common.GetWeaponPath( currentWeaponName ) );
			}
			//現在の武器に非表示命令を送り、次の武器を作成
			GameObject tempModel = OtherExtention.FindInChildren(modelParent, currentWeaponName);
			if(tempModel)
			{
				Common.DestroyMaterials(tempModel);
				Object.Destroy(tempModel);
			}
			// Recorded before loading so that Reset and the next call know which resource to
			// unload.
			currentWeaponName = weaponModelName;
			string path = Common.GetWeaponPath(weaponModelName);
			//パスが存在しない場合は更新処理を抜ける
			if(string.IsNullOrEmpty(path))
			{
				GuiManager.StopMiniLoad();
				yield break;
			}
			// Waits for the end of the frame, loads the prefab through ResourceManager, then
			// fetches it through CharacterCreator. That callback is the only place tempWeapon01 is
			// set, so null afterwards means the fetch yielded nothing.
			yield return new WaitForEndOfFrame();
			yield return GameManager.StartIE(ResourceManager.LoadResource<GameObject>(path, null, ResourceManager.loadCategory.loadCategoryMenu));
			yield return GameManager.StartIE(CharacterCreator.LoadResource(path, (GameObject retPrefab)=>{
				tempWeapon01 = retPrefab;
			}
			                                 ));
			if(tempWeapon01 == null)
			{
				GuiManager.StopMiniLoad();
				yield break;
			}
			//武器の位置・角度・拡大率を武器・キャラ毎に設定
			Vector3 pos = new Vector3(0f, -140f, 100f);
			Vector3 rot = new Vector3(270f, 0f, 0f);
			Vector3 sca = new Vector3(350f, 350f, 350f);
			switch(charaId)
			{
			default:
				break;
			case 1:
				pos = new Vector3(40f, -130f, 250f);
				rot = new Vector3(300f, 270f, 260f);
				sca = new Vector3(350f, 350f, 350f);
				break;
			case 2: 
				pos = new Vector3(-35f, -100f, 250f);
				rot = new Vector3(270f, 0f, 0f);
				sca = new Vector3(450f, 450f, 450f);
				break;
			case 3: 
				pos = new Vector3(40f, -100f, 250f);
				rot = new Vector3(50f, 90f, 270f);
				sca = new Vector3(600f, 600f, 600f);
				break;
			case 4:   
				pos = new Vector3(75f, -150f, 250f);
				rot = new Vector3(305f, 270f, 90f);
				sca = new Vector3(200f, 200f, 200f);
				break;
			case 5: 
				pos = new Vector3(35f, -100f, 250f);
				rot = new Vector3(300f, 270f, 90f);
				sca = new Vector3(350f, 350f, 350f);
				break;
			case 6:   
				pos = new Vector3(50f, -80f, 250f);
				rot = new Vector3(310f, 270f, 90f);
				sca = new Vector3(280f, 280f, 280f);
				break;
			case 7: 
				pos = new Vector3(35f, -40f, 250f);
				rot = new Vector3(310f, 270f, 90f);
				sca = new Vector3(200f, 200f, 200f);
				break;
			}
			//武器作成&子オブジェクト化
			tempModel = Object.Instantiate(tempWeapon01);
			// Named after currentWeaponName so the next CreateWeapon call can find and destroy
			// this instance.
			tempModel.name = currentWeaponName;			
			// Parenting with worldPositionStays false makes the localPosition and localScale below
			// relative to modelParent. The rotation, however, is assigned in world space, and the
			// model and all its children are moved to the "UI_front" layer first.
			tempModel.transform.SetParent(modelParent.transform, false);
			OtherExtention.ChangeLayerIncludeChildren(tempModel, "UI_front");
			tempModel.transform.localPosition = pos;
			tempModel.transform.rotation = Quaternion.Euler(rot.x, rot.y, rot.z);
			tempModel.transform.localScale = sca;

			tempWeapon01 = null;
			GuiManager.StopMiniLoad();
		}

		/// <summary>
		/// "UiCampWeaponWindow"武器強化コンテントを開きます。
		/// </summary>
		public void Open()
		{
			// Activates the panel and fills the list in the Up state. If the list has entries, the
			// key guide shows and the about text hides; if it is empty, the reverse happens, and
			// isUpdate being false then makes UpdateContentController ignore input.
			if(type != CampWeaponCommon.UpgradeWeapon)
			{
				return;
			}
			SetActive (true);

			if(contentController)
			{
				contentController.SetUpgradeItem(UiCampContentController.ContentState.Up);

				isUpdate = contentController.ActiveContentNum > 0;
				if(aboutText01)
				{
					aboutText01.gameObject.SetActive (!isUpdate);
				}
				if(KeyGuideObject)
				{
					KeyGuideObject.gameObject.SetActive (isUpdate);
				}
			}
		}
		/// <summary>
		/// "UiCampWeaponWindow"武器強化コンテントを閉じます。
		/// </summary>
		public void Close()
		{
			// Only deactivates the panel; the cached upgrade pair and isUpdate stay as they are
			// until the next Open or SetupUpgradeWeaopon.
			if(type != CampWeaponCommon.UpgradeWeapon)
			{
				return;
			}

			SetActive (false);
		}

		public void UpdateContentController()
		{
			// GetButtonDown reports only the frame of the press, so this must run every frame to
			// catch it. KeyGuideObject is used below without a null check.
			if(!isUpdate || type != CampWeaponCommon.UpgradeWeapon)
			{
				return;
			}

			if(InputManager.GetButtonDown ("Circle")) 
			{
				KeyGuideObject.PlayIconAnime();
				OnPressCircle();
			}
			if(contentController)
			{
				contentController.Update_ContentList();
			}
		}

		/// <summary>
		/// Spends one material to upgrade the cached weapon. It logs a warning if either item is
		/// missing and plays a cancel sound if Common.WeaponRainforcement fails. On success, it
		/// refreshes the weapon data, plays an effect, removes one material, reloads the list and
		/// redraws the comparison.
		/// </summary>
		void OnPressCircle()
		{
			if (currentWeaponData == null || currentItemData == null)
			{
				Debug.LogWarning(" weapon or item is null");
				return;
			}

			// currentItemInfo is read without its own check; SetupUpgradeWeaopon assigns it
			// whenever it receives a non-null item.
			if(Common.WeaponRainforcement(currentWeaponInfo, currentItemInfo.itemId))
			{
				currentWeaponInfo.GetItemData(out currentWeaponData);
			}
			else
			{
				UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.CANCEL001);
				return;
			}

			//エフェクト処理
			RectTransform tempRect = contentController.CurrentContent.rectTransform;
			// Places the effect half the row's height below its reference point; a row 80 high
			// gives (0, -40).
			Vector2 effPos = new Vector2(0f, tempRect.sizeDelta.y / 2 * -1);
			GuiManager.PlayEffect(UiEffect.Decide, tempRect, effPos);
			ItemManager.RemoveHaveItem(currentItemData.param.id, 1);
			int _haveItemNum = ItemManager.GetHaveItemNum(currentItemData.param.id);
			// If any of the material remains, only the selected row reloads; when the count
			// reaches zero, the whole list reloads.
			if(0 < _haveItemNum)
			{
				contentController.CurrentContent.Reload();
			}
			else
			{
				contentController.Reload();

			}


			// Recomputed because spending the last material may have emptied the list.
			isUpdate = contentController.ActiveContentNum > 0;
			if(KeyGuideObject)
			{
				KeyGuideObject.gameObject.SetActive (isUpdate);
			}
			if(aboutText01)
			{
				aboutText01.gameObject.SetActive (!isUpdate);
			}

			// Redraws with the refreshed weapon data and the same material, so column 1 previews
			// the next step. The weapon window then refreshes its description and its list.
			SetupUpgradeWeaopon(currentWeaponData, currentItemData);
			//武器一覧を無理やり再ロード
			if(campWeaponWindow)
			{
				campWeaponWindow.UpdateWeaponAbout();
				campWeaponWindow.OnPressUpgradeItem();
			}

            SoundManager.PlaySEWithSheet("SE_SYSTEM", 214);
		}
		/// <summary>
		/// Caches the pair for OnPressCircle, fills column 0 with the weapon's current totals and
		/// fills column 1 with the totals predicted after upgrading with the item. Unlike most
		/// entry points, it does not check type.
		/// </summary>
		public void SetupUpgradeWeaopon(ItemData _weapon, ItemData _item)
		{
			currentWeaponData = _weapon;
			currentItemData = _item;
			currentWeaponInfo = (_weapon != null) ? ItemManager.GetItemInfo(_weapon.param.id) : null;
			// currentItemInfo is replaced only when an item is given; a null item keeps the
			// previous value.
			if(_item != null)
			{
				currentItemInfo = ItemManager.GetItemInfo(_item.param.id);
			}
			
			short currentPhysicalAttack = 0;
			short currentPhysicalDefense = 0;
			short currentMagicAttack = 0;
			short currentMagicDefense = 0;
			
			if(_weapon != null)
			{
				if(weaponName)
				{
					weaponName.text = UiCommon.GetItemFontIcon(_weapon) + _weapon.param.name;
				}
				
				// currentWeaponInfo is set from _weapon above on every call (null without a
				// weapon), so the two stay in step.
				currentPhysicalAttack = (short)(_weapon.param.physicalAttack + currentWeaponInfo.UpPhysicalAttack);
				currentPhysicalDefense = (short)(_weapon.param.physicalDefense + currentWeaponInfo.UpPhysicalDefense);
				currentMagicAttack = (short)(_weapon.param.magicAttack + currentWeaponInfo.UpMagicAttack);
				currentMagicDefense = (short)(_weapon.param.magicDefense + currentWeaponInfo.UpMagicDefense);
				
				PhysicalAttack[0].text  = currentPhysicalAttack.ToString();
				PhysicalDefense[0].text = currentPhysicalDefense.ToString();
				MagicAttack[0].text     = currentMagicAttack.ToString();
				MagicDefense[0].text    = currentMagicDefense.ToString();
			}
			else
			{
				if(weaponName)
				{
					weaponName.text = "null";
				}
				PhysicalAttack[0].text  = "null";
				PhysicalDefense[0].text = "null";
				MagicAttack[0].text     = "null";
				MagicDefense[0].text    = "null";
			}
			
			short selectPhysicalAttack = 0;
			short selectPhysicalDefense = 0;
			short selectMagicAttack = 0;
			short selectMagicDefense = 0;
			//素材一覧から取得している武器等の各ステータスを取得
			string text08 = string.Empty;
			// text08 is the message-table string shown wherever a column 1 value would equal
			// column 0, or wherever no prediction applies.
			ParameterManager.GetUIMessageData ("EQUIP08", out text08);
			if (_item != null) 
			{
				//装備可能なら強化時武器ステータス予測
				if(_weapon != null && Common.IsWeaponRainforcement(currentItemData, currentWeaponInfo, out currentWeaponData))
				{
					// rain holds four bonuses, in the order physical attack, physical defense,
					// magic attack and magic defense, each added to the base value. Base 30 with
					// rain[0] 8 predicts 38; if the current total is also 38, text08 is shown
					// instead.
					short[] rain = Common.GetWeaponRainforcementValue(_item, _weapon, currentWeaponInfo);
					selectPhysicalAttack  = (short)(_weapon.param.physicalAttack + rain[0]);
					selectPhysicalDefense = (short)(_weapon.param.physicalDefense + rain[1]);
					selectMagicAttack     = (short)(_weapon.param.magicAttack + rain[2]);
					selectMagicDefense    = (short)(_weapon.param.magicDefense +  rain[3]);
					
					if(selectPhysicalAttack == currentPhysicalAttack)
					{
						PhysicalAttack[1].text  = text08;
					}
					else
					{
						PhysicalAttack[1].text  = selectPhysicalAttack.ToString();
					}
					if(selectPhysicalDefense == currentPhysicalDefense)
					{
						PhysicalDefense[1].text  = text08;
					}
					else
					{
						PhysicalDefense[1].text  = selectPhysicalDefense.ToString();
					}
					if(selectMagicAttack == currentMagicAttack)
					{
						MagicAttack[1].text     = text08;
					}
					else
					{
						MagicAttack[1].text     = selectMagicAttack.ToString();
					}
					if(selectMagicDefense == currentMagicDefense)
					{
						MagicDefense[1].text    = text08;
					}
					else
					{
						MagicDefense[1].text    = selectMagicDefense.ToString();
					}
					
				}
				else
				{
					// No weapon, or an item that cannot upgrade it: every column 1 slot shows
					// text08.
					PhysicalAttack[1].text  = text08;
					PhysicalDefense[1].text = text08;
					MagicAttack[1].text     = text08;
					MagicDefense[1].text    = text08;
				}
			}
			else
			{
				// With no item, column 1 mirrors column 0 so nothing appears to change, or it
				// reads "null" when there is no weapon either.
				if(_weapon != null)
				{
					PhysicalAttack[1].text  = currentPhysicalAttack.ToString();
					PhysicalDefense[1].text = currentPhysicalDefense.ToString();
					MagicAttack[1].text     = currentMagicAttack.ToString();
					MagicDefense[1].text    = currentMagicDefense.ToString();
				}
				else
				{
					PhysicalAttack[1].text  = "null";
					PhysicalDefense[1].text = "null";
					MagicAttack[1].text     = "null";
					MagicDefense[1].text    = "null";
				}
			}
		}
		//受け取った文字列にタグが含まれているかの確認
		string CheckTag( string _text ){
			// Returns the text converted by UiCommon.ConversionTag when UiCommon.CheckTag reports
			// tags and fills tagData; otherwise the input is returned unchanged.
			List<UiTagData> tagData = new List<UiTagData>();
			if(UiCommon.CheckTag( _text, ref tagData ))
			{
				return UiCommon.ConversionTag( _text, ref tagData );
			}
			return _text;
		}
	}
}
