/*
 * Extension methods that turn story categories, equip characters and item types into values the
 * story screens use: an icon sprite name, a label from UI message data, a character id and a large
 * group id. Each is a plain switch with a fallback for unlisted inputs. The two text methods fall
 * back to an empty string and the two id methods to 0. ToCharaId yields the same range, 1 to 7,
 * that the Weapon branch of ToIconTextureName switches on.
 */
namespace Elvezo
{
    /// <summary>
    /// ブレイブストーリー用拡張メソッド
    /// </summary>
    public static class UiStoryExt
    {
        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="_category">カテゴリ</param>
        /// <param name="_cp">装備の場合に装備専用アイコンを取得する為のパラメータ</param>
        public static string ToIconTextureName(this UiStoryCategory _category, CharacterParameter _cp)
        {
            string iconTextureName = string.Empty;
            switch ( _category )
            {
                case UiStoryCategory.History:       // 軌跡
                    iconTextureName = "ui_icon_career_01";
                    break;
                case UiStoryCategory.Person:        // 人物
                    iconTextureName = "ui_icon_person_01";
                    break;
                case UiStoryCategory.Monster:       // 魔物
                    iconTextureName = "ui_icon_monster_01";
                    break;
                case UiStoryCategory.Weapon:        // 武器
                {
                    // With no character, as in the call from UiCampStoryHistory.Init, Weapon gets
                    // the generic equipment icon. With a character, CharaId picks the icon; for
                    // example, id 3 gives "ui_icon_wep_03".
                    if (_cp == null)
                        iconTextureName = "ui_icon_equip_01";
                    else
                    {
                        switch(_cp.CharaId)
                        {
                            case 1:
                                iconTextureName = "ui_icon_wep_01";
                                break;
                            case 2:
                                iconTextureName = "ui_icon_wep_02";
                                break;
                            case 3:
                                iconTextureName = "ui_icon_wep_03";
                                break;
                            case 4:
                                iconTextureName = "ui_icon_wep_04";
                                break;
                            case 5:
                                iconTextureName = "ui_icon_wep_05";
                                break;
                            case 6:
                                iconTextureName = "ui_icon_wep_06";
                                break;
                            case 7:
                                iconTextureName = "ui_icon_wep_07";
                                break;
                        }
                    }
                }
                break;
                case UiStoryCategory.Materia:       // 魔核
                    iconTextureName = "ui_icon_gem_01";
                    break;
                case UiStoryCategory.Accessories:   // 装飾品
                    iconTextureName = "ui_icon_houki_01";
                    break;
                case UiStoryCategory.Item:          // 戦利品
                    iconTextureName = "ui_icon_item_01";
                    break;
                case UiStoryCategory.Location:      // 地名
                    iconTextureName = "ui_icon_location_02";
                    break;
                case UiStoryCategory.Shop:          // 商人
                    iconTextureName = "ui_icon_shop_01";
                    break;
                case UiStoryCategory.Keyword:       // 言葉
                    iconTextureName = "ui_icon_keyword_01";
                    break;
                case UiStoryCategory.Memo:          // メモ
                    iconTextureName = "ui_icon_story_01";
                    break;
            }
            return iconTextureName;            
        }

        /// <summary>
        /// Looks up the category's label in UI message data by key. The result is whatever
        /// GetUIMessageData writes to retStr, or an empty string when the category has no case.
        /// </summary>
        public static string ToJapanese(this UiStoryCategory _category)
        {
            string retStr = string.Empty;
            switch ( _category )
            {
                case UiStoryCategory.History:       // 軌跡
                     ParameterManager.GetUIMessageData( "NOTE01", out retStr );
                     break;
                case UiStoryCategory.Person:        // 人物
                     ParameterManager.GetUIMessageData( "NOTE02", out retStr );
                     break;
                case UiStoryCategory.Monster:       // 魔物
                     ParameterManager.GetUIMessageData( "NOTE03", out retStr );
                     break;
                case UiStoryCategory.Weapon:        // 武器
                     ParameterManager.GetUIMessageData( "NOTE04", out retStr );
                     break;
                // The keys do not run in case order here: Materia reads NOTE06 and Accessories
                // reads NOTE05, and Shop and Location likewise take NOTE08 and NOTE09.
                case UiStoryCategory.Materia:       // 魔核
                     ParameterManager.GetUIMessageData( "NOTE06", out retStr );
                     break;
                case UiStoryCategory.Accessories:   // 装飾品
                     ParameterManager.GetUIMessageData( "NOTE05", out retStr );
                     break;
                case UiStoryCategory.Item:          // 戦利品
                     ParameterManager.GetUIMessageData( "NOTE07", out retStr );
                     break;
                case UiStoryCategory.Location:      // 地名
                     ParameterManager.GetUIMessageData( "NOTE09", out retStr );
                     break;
                case UiStoryCategory.Shop:          // 商人
                     ParameterManager.GetUIMessageData( "NOTE08", out retStr );
                     break;
                case UiStoryCategory.Keyword:       // 言葉
                     ParameterManager.GetUIMessageData( "NOTE10", out retStr );
                     break;
                case UiStoryCategory.Memo:          // メモ
                     ParameterManager.GetUIMessageData( "NOTE11", out retStr );
                     break;
            }

            return retStr;
        }

        /// <summary>
        /// 装備キャラをキャラIDに変換
        /// </summary>
        /// <param name="_character">装備キャラ</param>
        /// <returns>キャラID</returns>
        public static int ToCharaId(this ItemParameter.EQUIP_CHARACTER _character)
        {
            int charaId = 0;
            switch(_character)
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
                default:
                    break;
            }
            return charaId;
        }

        /// <summary>
        /// アイテムのタイプをコンテンツ用の大項目のIDに変更する
        /// </summary>
        /// <param name="_itemType">アイテムのタイプ</param>
        /// <returns>大項目のID</returns>
        public static int ToLargeId(this ITEM_TYPE _itemType)
        {
            int largeId = 0;
            switch (_itemType)
            {
                case ITEM_TYPE.CONSUM:
                    largeId = 1;
                    break;
                case ITEM_TYPE.INTENSIFY:
                    largeId = 2;
                    break;
                case ITEM_TYPE.COOKING:
                    largeId = 3;
                    break;
                case ITEM_TYPE.MATERIAL:
                    largeId = 4;
                    break;
                case ITEM_TYPE.EVENT:
                    largeId = 5;
                    break;
                default:
                    break;
            }
            return largeId;
        }
    }
}
