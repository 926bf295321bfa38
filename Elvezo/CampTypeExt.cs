/*
 * Maps each CampType to the text and image names the camp menu shows. ToJapanese and ToMessage
 * pass a fixed key per type to ParameterManager.GetUIMessageData and return the text written to
 * the out parameter. ToTextureName returns a literal texture name. The three switches cover
 * different sets of types: the message lookups handle nine types, while ToTextureName also covers
 * Title, Tutorial and Downloads. UiCampManager.OpenWindow puts the ToMessage result on the
 * resident window's message bar.
 */
using System;
using Elvezo;

namespace Elvezo
{
	/// <summary>
	/// CampType拡張
	/// </summary>
	public static class CampTypeExt{

		/// <summary>
		/// 日本語名に変更
		/// </summary>
		/// <returns>The japanese.</returns>
		/// <param name="_type">Type.</param>
		public static string ToJapanese(this CampType _type){
			// Starts empty, so a type with no case, or a lookup that writes an empty string,
			// reaches the fallback below and returns the enum name, e.g. "Item".
			string _value = string.Empty;

			switch (_type) {
			case CampType.Item:
				ParameterManager.GetUIMessageData ("TOP01",out _value);
				break;
			case CampType.Skill:
				ParameterManager.GetUIMessageData ("TOP02",out _value);
				break;
			case CampType.Materia:
				ParameterManager.GetUIMessageData ("TOP03",out _value);
				break;
			case CampType.Weapon:
				ParameterManager.GetUIMessageData ("TOP04",out _value);
				break;
			case CampType.Organize:
				ParameterManager.GetUIMessageData ("TOP05",out _value);
				break;
			case CampType.Story:
				ParameterManager.GetUIMessageData ("TOP06",out _value);
				break;
			case CampType.Config:
				ParameterManager.GetUIMessageData ("TOP07",out _value);
				break;
			case CampType.Save:
				ParameterManager.GetUIMessageData ("TOP08",out _value);
				break;
			case CampType.Accessories:
				ParameterManager.GetUIMessageData ("TOP09",out _value);
				break;
			}
				
			if (_value == string.Empty) {
				_value = _type.ToString();
			}

			return _value;
		}

		/// <summary>
		/// 口上に変換を行う
		/// </summary>
		/// <returns>The message.</returns>
		/// <param name="_type">Type.</param>
		public static string ToMessage(this CampType _type){
			// Unlike ToJapanese, this has no fallback. A type missing from the switch (Menu, Title
			// or Not, for instance) returns an empty string, and so does an empty lookup result.
			string _value = string.Empty;

			switch (_type) {
			case CampType.Item:
				ParameterManager.GetUIMessageData ("HELP01", out _value);
				break;
			case CampType.Skill:
				ParameterManager.GetUIMessageData ("HELP02", out _value);
				break;
			case CampType.Materia:
				ParameterManager.GetUIMessageData ("HELP03", out _value);
				break;
			case CampType.Weapon:
				ParameterManager.GetUIMessageData ("HELP04", out _value);
				break;
			case CampType.Organize:
				ParameterManager.GetUIMessageData ("HELP05", out _value);
				break;
			case CampType.Story:
				ParameterManager.GetUIMessageData ("HELP06", out _value);
				break;
			case CampType.Config:
				ParameterManager.GetUIMessageData ("HELP07", out _value);
				break;
			case CampType.Save:
				ParameterManager.GetUIMessageData ("HELP08", out _value);
				break;
			case CampType.Accessories:
				ParameterManager.GetUIMessageData ("HELP13", out _value);
				break;
			}


			return _value;
		}

		/// <summary>
		/// 画像名に変換を行う
		/// </summary>
		/// <returns>The texture name.</returns>
		/// <param name="_type">Type.</param>
		public static string ToTextureName(this CampType _type){
			// Pure mapping with no lookup. Types not listed, such as Menu or Not, return an empty
			// string.
			string _value = string.Empty;

			switch (_type) {
			case CampType.Item:
				_value = "ui_icon_item_01";
				break;
			case CampType.Skill:
				_value = "ui_icon_skill_01";
				break;
			case CampType.Materia:
				_value = "ui_icon_gem_01";
				break;
			case CampType.Weapon:
				_value = "ui_icon_equip_01";
				break;
			case CampType.Organize:
				_value = "ui_icon_party_01";
				break;
			case CampType.Story:
				_value = "ui_icon_book_01";
				break;
			case CampType.Config:
				_value = "ui_icon_config_01";
				break;
			case CampType.Save:
				_value = "ui_icon_save_01";
				break;
			case CampType.Title:
				_value = "ui_cam_title_01";
				break;
			case CampType.Tutorial:
				_value = "ui_cam_tutorial_01";
				break;
			case CampType.Downloads:
				_value = "ui_cam_dlc_01";
				break;
			case CampType.Accessories:
				_value = "ui_icon_houki_01";	//アイコンではなく、キャンプのアイコンでした。
				break;
			}
				
			return _value;
		}
	}
}
