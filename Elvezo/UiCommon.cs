/*
 * Shared UI helpers: constants, colours, font-icon characters, sprite loading, story category
 * storage and message tag handling. Messages go through two steps: CheckTag collects each <Type>
 * or <Type=value> tag as a UiTagData, then ConversionTag swaps each collected tag's full text for
 * what GetTagText resolves it to. Sprites load from UI/Texture/ through ResourceLoader and are
 * released by name with UnLoadSprite. ChangeTextureName and GetButtonIconSize together pick a
 * button image for the pad or keyboard guide and size it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// UI共通の定数・色・フォントアイコン・スプライト・メッセージタグ
	/// </summary>
	public static class UiCommon
	{
		#region 定数

		// デバッグ用にUIを先に全部作る
		public static bool UiDebug { get; set; }

		// アニメーション名
		public const string ANIME_NAME_DIALOG_OPEN		= "ui_dialog_open";
		public const string ANIME_NAME_DIALOG_CLOSE		= "ui_dialog_close";
		public const string ANIME_NAME_ENDING_FADE_IN	= "ui_ending_fade_in";
		public const string ANIME_NAME_ENDING_FADE_OUT	= "ui_ending_fade_out";

		// 押しっぱなしの選択: 1回目の移動までの待ち、2回目以降の間隔(秒)
		public const float ContentSelectSpeed_First		= 0.4f;
		/// <summary>
		/// With these values a held direction moves once after 0.4 s, then about 12 times per
		/// further second (1 / 0.08 = 12.5).
		/// </summary>
		public const float ContentSelectSpeed_Second	= 0.08f;

		// スティックの入力値の上限(これに達すると入力とみなす)
		public const float StickInputValue				= 0.5f;

		// 「NEW」表示を消すまでの選択時間(秒)
		public const float NewIconShowTime				= 1.0f;

		// 今いる地域名(BGMエリアに入ると設定される)
		public static string DistrictName { get; set; }

		#endregion

		#region 色

		/// <summary>
		/// The character colours below reuse these values: normal matches color_Blue and danger
		/// matches color_Red.
		/// </summary>
		public static readonly Color color_White		= new Color(1f, 1f, 1f, 1f);
		public static readonly Color color_Black		= new Color(0f, 0f, 0f, 1f);
		public static readonly Color color_Gray			= new Color(0.5f, 0.5f, 0.5f, 1f);
		public static readonly Color color_Gray02		= new Color(0.3f, 0.3f, 0.3f, 1f);
		public static readonly Color color_Red			= new Color(1f, 0.2f, 0.2f, 1f);
		public static readonly Color color_Blue			= new Color(0.2f, 0.6f, 1f, 1f);
		public static readonly Color color_Green		= new Color(0.3f, 1f, 0.3f, 1f);
		public static readonly Color color_Green02		= new Color(0.6f, 1f, 0.4f, 1f);
		public static readonly Color color_Translucent	= new Color(1f, 1f, 1f, 0.3f);
		// キャラのHP・MP残量(半分以上・半分未満・4分の1未満)
		public static readonly Color color_character_normal		= new Color(0.2f, 0.6f, 1f, 1f);
		public static readonly Color color_character_warning	= new Color(1f, 0.8f, 0.2f, 1f);
		public static readonly Color color_character_danger		= new Color(1f, 0.2f, 0.2f, 1f);

		#endregion

		#region フォントアイコン(ゲームフォントの私用領域の文字)

		public const string FONT_ITEM				= "\uE000";
		public const string FONT_MATERIAL			= "\uE001";
		public const string FONT_PLATE				= "\uE002";
		public const string FONT_MATERIA_COMMAND	= "\uE003";
		public const string FONT_MATERIA_PASSIVE	= "\uE004";
		public const string FONT_MATERIA_MULTI		= "\uE005";
		public const string FONT_SKILL_SOLO			= "\uE006";
		public const string FONT_SKILL_TWO			= "\uE007";
		public const string FONT_SKILL_THREE		= "\uE008";
		public const string FONT_SUBLIMATION		= "\uE009";
		public const string FONT_WEP_PLAYER			= "\uE010";
		public const string FONT_WEP_ELVEZO			= "\uE011";
		public const string FONT_WEP_TSUKUSHI		= "\uE012";
		public const string FONT_WEP_YOMI			= "\uE013";
		public const string FONT_WEP_KISHIL			= "\uE014";
		public const string FONT_WEP_SION			= "\uE015";
		public const string FONT_WEP_GRIMREAPER		= "\uE016";
		// 記号
		public const string FONT_COPYRIGHT			= "\u00A9";
		public const string FONT_MULTIPLICATION		= "\u00D7";
		public const string FONT_TRADEMARK			= "\u2122";
		public const string FONT_REGISTERED			= "\u00AE";

		/// <summary>
		/// アイテム名の前に付けるアイコン文字
		/// </summary>
		public static string GetItemFontIcon(ItemData _item)
		{
			// A null item gives an empty prefix, so callers can prepend the result without
			// checking.
			if (_item == null)
			{
				return string.Empty;
			}
			switch (_item.type)
			{
				// These four item kinds share the general item icon.
				case ITEM_TYPE.CONSUM:
				case ITEM_TYPE.COOKING:
				case ITEM_TYPE.INTENSIFY:
				case ITEM_TYPE.EVENT:
					return FONT_ITEM;
				case ITEM_TYPE.MATERIAL:
					return FONT_MATERIAL;
				case ITEM_TYPE.ACCESSORY:
					return FONT_PLATE;
				case ITEM_TYPE.DUMMYSTONE:
					// Only the three slot types below have icons; any other slot type gives an
					// empty string.
					switch (_item.param.slotType)
					{
						case SLOT_TYPE.SLOT_TYPE_COMMAND: return FONT_MATERIA_COMMAND;
						case SLOT_TYPE.SLOT_TYPE_PASSIVE: return FONT_MATERIA_PASSIVE;
						case SLOT_TYPE.SLOT_TYPE_MULTI: return FONT_MATERIA_MULTI;
					}
					return string.Empty;
				case ITEM_TYPE.WEAPON:
					// equipCharacter is tested as bit flags in a fixed order, so a weapon flagged
					// for several characters takes the first match: PLAYER|YOMI gives
					// FONT_WEP_PLAYER.
					ItemParameter.EQUIP_CHARACTER equip = _item.param.equipCharacter;
					if ((equip & ItemParameter.EQUIP_CHARACTER.PLAYER) != 0) { return FONT_WEP_PLAYER; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.ELVEZO) != 0) { return FONT_WEP_ELVEZO; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.TSUKUSHI) != 0) { return FONT_WEP_TSUKUSHI; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.YOMI) != 0) { return FONT_WEP_YOMI; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.KISHIL) != 0) { return FONT_WEP_KISHIL; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.SION) != 0) { return FONT_WEP_SION; }
					if ((equip & ItemParameter.EQUIP_CHARACTER.GRIMREAPER) != 0) { return FONT_WEP_GRIMREAPER; }
					return string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// ゲームのフォントにある文字か(名前入力で使えるか)。
		/// ASCIIの表示文字、かな、漢字、全角・半角の記号と英数。アイコン文字は含まない
		/// </summary>
		public static bool HasFontCharacter(char _c)
		{
			// Every range is inclusive. 'A' (0x41) passes here, while the icon characters at
			// 0xE000 and up match no range and fall through to false.
			if (_c >= 0x20 && _c <= 0x7E) { return true; }			// ASCII
			if (_c >= 0x3000 && _c <= 0x30FF) { return true; }		// 記号・ひらがな・カタカナ
			if (_c >= 0x4E00 && _c <= 0x9FFF) { return true; }		// 漢字
			if (_c >= 0xFF01 && _c <= 0xFF9F) { return true; }		// 全角英数・半角カナ
			switch (_c)
			{
				case '\u00A9':
				case '\u00AE':
				case '\u00D7':
				case '\u2122':
					return true;
			}
			return false;
		}

		#endregion

		#region スプライト

		private const string SPRITE_PATH = "UI/Texture/";
		/// <summary>
		/// The keyboard prefix itself starts with the pad prefix, which is why ChangeTextureName
		/// tests for the keyboard prefix first.
		/// </summary>
		private const string KEYBOARD_PREFIX = "ui_pc_keyboard_";
		private const string PAD_PREFIX = "ui_pc_";

		/// <summary>
		/// UIテクスチャをスプライトで取得(読み込んだものはUnLoadSpriteまで保持)
		/// </summary>
		public static Sprite GetSprite(string _textureName)
		{
			if (_textureName.IsNullOrEmpty())
			{
				return null;
			}
			Sprite sprite;
			// The name is appended to the folder path, so "ui_face_msg_03" loads
			// "UI/Texture/ui_face_msg_03".
			ResourceLoader.LoadFromResource<Sprite>(SPRITE_PATH + _textureName, out sprite);
			return sprite;
		}

		public static void UnLoadSprite(string _textureName)
		{
			if (_textureName.IsNullOrEmpty())
			{
				return;
			}
			// Builds the same path as GetSprite, so the name given here must match the one used to
			// load.
			ResourceLoader.UnLoadFromResource(SPRITE_PATH + _textureName);
		}

		/// <summary>
		/// 画像をテクスチャ名のスプライトに差し替える
		/// </summary>
		public static void SetSprite(string _textureName, ref Image _image)
		{
			// A null image is left alone and nothing is loaded.
			if (_image == null)
			{
				return;
			}
			_image.sprite = GetSprite(_textureName);
		}

		/// <summary>
		/// キャラごとの画像を用途別に差し替える
		/// </summary>
		public static void SetSprite(UiImageType _type, int _charaId, ref Image _image)
		{
			if (_image == null)
			{
				return;
			}
			string prefix;
			switch (_type)
			{
				case UiImageType.Message:		prefix = "ui_face_msg_"; break;
				case UiImageType.Battle:		prefix = "ui_face_btl_"; break;
				case UiImageType.Result:		prefix = "ui_face_res_"; break;
				case UiImageType.Camp:			prefix = "ui_face_cam_"; break;
				case UiImageType.Dot:			prefix = "ui_face_dot_"; break;
				case UiImageType.Attribute:		prefix = "ui_icon_att_"; break;
				case UiImageType.Weapon:		prefix = "ui_icon_wep_"; break;
				case UiImageType.ElvezoIcon:	prefix = "ui_icon_elv_"; break;
				// Any other image type leaves the image unchanged.
				default: return;
			}
			// The "00" format pads the id to at least two digits: 3 becomes "ui_face_btl_03", 12
			// stays "12", and 123 stays "123".
			SetSprite(prefix + _charaId.ToString("00"), ref _image);
		}

		/// <summary>
		/// パッドのボタン画像名を、キーボード操作のときはキーの画像名に替える。
		/// "ui_pc_xxx" ⇔ "ui_pc_keyboard_xxx"
		/// </summary>
		public static string ChangeTextureName(string _textureName)
		{
			return ChangeTextureName(_textureName, GameManager.IsKeyboardGuide);
		}

		public static string ChangeTextureName(string _textureName, bool _isKeyboard)
		{
			if (_textureName.IsNullOrEmpty())
			{
				return _textureName;
			}
			// Keyboard mode: "ui_pc_circle" becomes "ui_pc_keyboard_circle", while names already
			// in keyboard form, or without the pad prefix, are returned as given. Pad mode:
			// "ui_pc_keyboard_enter" becomes "ui_pc_enter". Without the keyboard-prefix test, a
			// keyboard name would also match the pad prefix and get the keyboard prefix added
			// twice.
			bool isKeyName = _textureName.StartsWith(KEYBOARD_PREFIX);
			if (_isKeyboard)
			{
				if (isKeyName || !_textureName.StartsWith(PAD_PREFIX))
				{
					return _textureName;
				}
				return KEYBOARD_PREFIX + _textureName.Substring(PAD_PREFIX.Length);
			}
			if (!isKeyName)
			{
				return _textureName;
			}
			return PAD_PREFIX + _textureName.Substring(KEYBOARD_PREFIX.Length);
		}

		/// <summary>
		/// ボタン画像の大きさ。高さは今のまま、パッドのボタンと1文字のキーは正方形、
		/// 名前の長いキー(escape, enterなど)は横2倍
		/// </summary>
		public static Vector2 GetButtonIconSize(Image _icon, string _textureName)
		{
			// Only the width changes. "ui_pc_keyboard_a" leaves one character after the prefix and
			// stays square; "ui_pc_keyboard_enter" leaves five, so the width becomes twice the
			// height.
			float height = _icon.rectTransform.sizeDelta.y;
			if (!_textureName.IsNullOrEmpty()
				&& _textureName.StartsWith(KEYBOARD_PREFIX)
				&& _textureName.Length - KEYBOARD_PREFIX.Length > 1)
			{
				return new Vector2(height * 2f, height);
			}
			return new Vector2(height, height);
		}

		#endregion

		#region ブレイブストーリーのカテゴリ情報

		// Noneを除いたカテゴリの数
		private static UiStoryCategoryData[] categoryData = new UiStoryCategoryData[System.Enum.GetValues(typeof(UiStoryCategory)).Length - 1];

		public static void InitCategoryData()
		{
			for (int i = 0; i < categoryData.Length; i++)
			{
				// Calls Initialize on each array element in place.
				categoryData[i].Initialize();
			}
		}

		/// <summary>
		/// 値で返すので、変えたらSetCategoryDataで戻す
		/// </summary>
		public static UiStoryCategoryData GetCategoryData(int _index)
		{
			// There is no range check, so an index outside 0 to the category count minus one
			// throws IndexOutOfRangeException.
			return categoryData[_index];
		}

		public static void SetCategoryData(UiStoryCategoryData _data, int _index)
		{
			categoryData[_index] = _data;
		}

		#endregion

		#region メッセージタグ

		/// <summary>
		/// メッセージに含まれる&lt;Type&gt;・&lt;Type=value&gt;形式のタグ(TypeはUiTagTypeの名前)を探す。
		/// それ以外の&lt;...&gt;(リッチテキストや呼び出し側で置き換える&lt;NAME_PC&gt;など)はそのまま
		/// </summary>
		public static bool CheckTag(string _text, ref List<UiTagData> _tags)
		{
			// A supplied list is appended to and never cleared, so the true result also counts
			// tags already in the list.
			if (_tags == null)
			{
				_tags = new List<UiTagData>();
			}
			if (_text.IsNullOrEmpty())
			{
				return false;
			}
			// Each '<' pairs with the next '>', and a '<' with no closing '>' ends the scan.
			// "<Item=12>" gives name "Item", value "12", and the whole "<Item=12>" as the text to
			// replace.
			int start = _text.IndexOf('<');
			while (start >= 0)
			{
				int end = _text.IndexOf('>', start + 1);
				if (end < 0)
				{
					break;
				}
				string tag = _text.Substring(start, end - start + 1);
				string body = tag.Substring(1, tag.Length - 2);
				string name = body;
				string value = string.Empty;
				int equal = body.IndexOf('=');
				if (equal >= 0)
				{
					name = body.Substring(0, equal);
					value = body.Substring(equal + 1);
				}
				UiTagType type;
				// Enum.TryParse also accepts numeric strings such as "3" as enum values, so
				// IsNumber drops those, and None is dropped too. Names are case-sensitive;
				// unmatched tags are skipped and stay in the text.
				if (System.Enum.TryParse(name, false, out type) && type != UiTagType.None && !IsNumber(name))
				{
					_tags.Add(new UiTagData(type, value, tag));
				}
				// Scanning resumes after this '>', so the tags found never overlap.
				start = _text.IndexOf('<', end + 1);
			}
			return _tags.Count > 0;
		}

		/// <summary>
		/// CheckTagで見つけたタグを、それが指す文字列に置き換える
		/// </summary>
		public static string ConversionTag(string _text, ref List<UiTagData> _tags)
		{
			if (_text.IsNullOrEmpty() || _tags == null)
			{
				return _text;
			}
			StringBuilder builder = new StringBuilder(_text);
			for (int i = 0; i < _tags.Count; i++)
			{
				// StringBuilder.Replace swaps every occurrence at once, so a tag that appears
				// twice is fully replaced by its first entry and the later duplicate finds nothing
				// left.
				builder.Replace(_tags[i].tag, GetTagText(_tags[i]));
			}
			return builder.ToString();
		}

		private static bool IsNumber(string _name)
		{
			int dummy;
			return int.TryParse(_name, out dummy);
		}

		private static string GetTagText(UiTagData _tag)
		{
			// A value that is not a number leaves id at 0 after TryParse.
			int id = 0;
			int.TryParse(_tag.value, out id);
			string text = string.Empty;
			switch (_tag.type)
			{
				case UiTagType.Player:
					return Common.GetCharacterName(id);
				case UiTagType.Npc:
					{
						NPCCharacter npc;
						if (ParameterManager.GetNPCCharacter(id, out npc) && npc != null) { return npc.name; }
						// A failed lookup breaks out to the final return, which gives an empty
						// string.
						break;
					}
				case UiTagType.Enemy:
					{
						EnemyCharacter enemy;
						if (ParameterManager.GetEnemyCharacter(id, out enemy) && enemy != null) { return enemy.name; }
						break;
					}
				case UiTagType.Item:
					{
						ItemData item;
						if (ParameterManager.GetItemData(id, out item) && item != null) { return item.param.name; }
						break;
					}
				case UiTagType.Skill:
				case UiTagType.ElvezoSystem:
					{
						SkillData skill;
						if (ParameterManager.GetSkillData(id, out skill)) { return skill.name; }
						break;
					}
				case UiTagType.Location:
					// Location and MenuMessage use the raw value as a message key instead of a
					// numeric id.
					ParameterManager.GetDistrictMessageData(_tag.value, out text);
					return text;
				case UiTagType.MenuMessage:
					ParameterManager.GetUIMessageData(_tag.value, out text);
					return text;
				case UiTagType.NAME_SHIP:
					return SaveDataManager.GetAirShipName();
				case UiTagType.M_R:
					return FONT_REGISTERED;
				case UiTagType.TM:
					return FONT_TRADEMARK;
				case UiTagType.C_RIGHT:
					return FONT_COPYRIGHT;
				case UiTagType.MULT:
					return FONT_MULTIPLICATION;
				case UiTagType.Button:
					return GetButtonText(_tag.value);
			}
			// Reached by failed lookups and by tag types with no case here; both give an empty
			// string.
			return text ?? string.Empty;
		}

		/// <summary>
		/// ボタンの表記(パッドの記号。それ以外のボタンは名前のまま)
		/// </summary>
		private static string GetButtonText(string _button)
		{
			switch (_button)
			{
				case "Circle":		return "\u25CB";
				case "Cross":		return "\u00D7";
				case "Square":		return "\u25A1";
				case "Triangle":	return "\u25B3";
			}
			// Any other button name comes back as given, so "L1" stays "L1".
			return _button;
		}

		/// <summary>
		/// ゲームオーバー時に表示する文章
		/// </summary>
		public static string GetGameOverText()
		{
			string text;
			// Looks up the "GAMEOVER" UI message; a null result gives an empty string.
			ParameterManager.GetUIMessageData("GAMEOVER", out text);
			return text ?? string.Empty;
		}

		#endregion
	}
}
