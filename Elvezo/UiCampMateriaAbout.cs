using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiCampMateriaAbout : UiCampChoices
    {
        // ■===========================================■
		#region インスペクタセット

        [SerializeField] Image iconImage;										// 素材画像

        [SerializeField] Text materiaName;										// 素材名
        [SerializeField] Text needLv;											// 装備に必要なレベル
        [SerializeField] Text materiaAbout;										// 素材の説明
        [SerializeField] Text needMp;											// 素材のMP
        [SerializeField] Text wearersName;										// 装備可能キャラの名前

        [SerializeField] List<SublimationObject> sublimationList = new List<SublimationObject>();	// 昇華
        [SerializeField] List<CoopObject> coopList = new List<CoopObject>();	// 協力技

        [SerializeField] GameObject contentStar;								// <推奨>オブジェクト
        [SerializeField] Text contentStars;										// <昇華>テキスト

		#endregion

        // ■===========================================■

        private int[] sublimationTypes = null;									// ステルス修正：種類メモる
        private int[] sublimationCount = null;									// ステルス修正：カウントもメモる
		private int[] skillIds = null;											// skillid　見つけたやつは除外する

        [Serializable] private struct SublimationObject
        {
            public Text name;
            public Text num;

            public void Reset()
            {
                if( name != null ) { name.text = string.Empty; }
                if( num != null ) { num.text = string.Empty; }
            }
        }

        [Serializable] private struct CoopObject
        {
            public Text name;

            public void Reset()
            {
                if( name != null ) { name.text = string.Empty; }
            }
        }

#if !UNITY_SPECIAL_FIX
        // ■===========================================■
		#region 更新処理

        public void Init( UiBaseWindow mainWin )
        {
            mainUiBase = mainWin;

            // 昇華のリスト数だけ確保
            sublimationTypes = new int[ sublimationList.Count ];
            sublimationCount = new int[ sublimationList.Count ];
            for( int i = 0; i < sublimationTypes.Length; ++i ) { sublimationTypes[i] = -1; sublimationCount[i] = -1; }

            // 協力技のリスト数だけ確保
            skillIds = new int[ coopList.Count ];

            Initialize();
        }

        public void Init()
        {
            // 昇華のリスト数だけ確保
            sublimationTypes = new int[ sublimationList.Count ];
            sublimationCount = new int[ sublimationList.Count ];
            for( int i = 0; i < sublimationTypes.Length; ++i ) { sublimationTypes[i] = -1; sublimationCount[i] = -1; }

            // 協力技のリスト数だけ確保
            skillIds = new int[ coopList.Count ];

            Initialize();
        }

        public void Setup( int _itemId )
        {
            ItemData itemData;
            if( !ParameterManager.GetItemData( _itemId, out itemData ) ) { return; }
            Setup( itemData, 0 );
        }

        public void Setup( ItemData _item, int _uniqueId )
        {
            if( _item == null ) { return; }

            if( iconImage != null )
            {
                switch( _item.param.slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { UiCommon.SetSprite( "ui_icon_gem_c_02", ref iconImage ); break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { UiCommon.SetSprite( "ui_icon_gem_p_02", ref iconImage ); break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { UiCommon.SetSprite( "ui_icon_gem_m_02", ref iconImage ); break; }
                }
            }

            if( materiaName != null )
            {
                switch( _item.param.slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { materiaName.text = UiCommon.FONT_MATERIA_COMMAND + _item.param.name; break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { materiaName.text = UiCommon.FONT_MATERIA_PASSIVE + _item.param.name; break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { materiaName.text = UiCommon.FONT_MATERIA_MULTI + _item.param.name; break; }
                }
            }

            if( needLv != null )
            {
                needLv.text = _item.param.needLevel.ToString();
            }

            if( materiaAbout != null )
            {
                materiaAbout.text = _item.param.description;
            }

            if( needMp != null )
            {
                SkillData skillData;
                if( ParameterManager.GetSkillData( _item.param.skillId, out skillData ) )
                {
                    needMp.text = skillData.ch1_SpendValue1.ToString();
                }
                else
                {
                    needMp.text = "-1";
                }
            }

            if( wearersName != null )
            {
                wearersName.text = string.Empty;

                if( _item.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND )
                {
                    CharacterParameter charaPara = ParameterManager.GetCharacterParameter( _item.param.equipCharacter.ToCharaId() );
                    if( charaPara != null ) { wearersName.text = charaPara.Name; }
                }
                else
                {
                    // 誰でも装備可
                    string string_;
                    ParameterManager.GetUIMessageData( "SHOP72", out string_ );		// すべて
                    wearersName.text = string_;
                }

            }

            // to参照
            HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId( (short)_uniqueId );
            if( itemInfo == null ) { return; }

            // ItemData取得
            ItemData itemData;
            if( !itemInfo.GetItemData( out itemData ) ) { return; }

            if( sublimationList.Count > 0 )
            {
                // 昇華はuniqueIdセットで取得可能
                if( _uniqueId > 0 )
                {
                    Setup_Sublimation( itemData.param.slotType, itemInfo.values );
                }
            }

            #region 協力技更新

            if( coopList.Count > 0 )
            {
                for( int i2 = 0; i2 < skillIds.Length; ++i2 ) { skillIds[i2] = 0; }
                int ctr = 0;

                for( int chara = 0; chara < ParameterManager.CharacterParameter.Count; ++chara )
                {
                    List<SkillData> coopSkillDataList = ParameterManager.GetCoopSkillDataList( ParameterManager.CharacterParameter[chara].CharaId );

                    for( int coopSkill = 0; coopSkill < coopSkillDataList.Count; ++coopSkill )
                    {
                        if( coopSkillDataList[coopSkill].needSkillId1 != _item.param.skillId 
                           && ( coopSkillDataList[coopSkill].needSkillId2 != _item.param.skillId )
						        && ( coopSkillDataList[coopSkill].needSkillId3 != _item.param.skillId ) ) { continue; }

                        if( ctr >= coopList.Count ) { break; }

                        // 設定済み？
                        bool isContinue = false;
                        for( int id = 0; id < skillIds.Length; ++id )
                        {
                            if( skillIds[id] == coopSkillDataList[coopSkill].id )
                            {
                                isContinue = true; break;
                            }
                        }

                        if( isContinue ) { continue; }

						// 2or3選択アイコンセット
						string name_ = string.Empty;
						if( coopSkillDataList[coopSkill].needSkillId1 != 0 && coopSkillDataList[coopSkill].needSkillId2 != 0 && coopSkillDataList[coopSkill].needSkillId3 != 0 ) {
							name_ = "ui_icon_coo3_01";
							coopList[ctr].name.text = UiCommon.FONT_SKILL_THREE + coopSkillDataList[coopSkill].name;
						}
						else if( coopSkillDataList[coopSkill].needSkillId1 != 0 && coopSkillDataList[coopSkill].needSkillId2 != 0 ) {
							name_ = "ui_icon_coo2_01";
							coopList[ctr].name.text = UiCommon.FONT_SKILL_TWO + coopSkillDataList[coopSkill].name;
						}

						// skillIds格納
						skillIds[ctr] = coopSkillDataList[coopSkill].id;

                        ++ctr;
                    }
                }

                // 残りクリアー
                for( int cnt = ctr; cnt < coopList.Count; ++cnt ) { coopList[cnt].Reset(); skillIds[cnt] = 0; }
            }

            #endregion
        }

        public void Setup2( ItemData _item )
        {
            if( _item == null ) { return; }

            if( iconImage != null )
            {
                switch( _item.param.slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { UiCommon.SetSprite( "ui_icon_gem_c_02", ref iconImage ); break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { UiCommon.SetSprite( "ui_icon_gem_p_02", ref iconImage ); break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { UiCommon.SetSprite( "ui_icon_gem_m_02", ref iconImage ); break; }
                }
            }

            if( materiaName != null )
            {
                switch( _item.param.slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { materiaName.text = UiCommon.FONT_MATERIA_COMMAND + _item.param.name; break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { materiaName.text = UiCommon.FONT_MATERIA_PASSIVE + _item.param.name; break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { materiaName.text = UiCommon.FONT_MATERIA_MULTI + _item.param.name; break; }
                }
            }

            if( needLv != null )
            {
                needLv.text = _item.param.needLevel.ToString();
            }

            if( materiaAbout != null )
            {
                materiaAbout.text = _item.param.description;
            }

            if( needMp != null )
            {
                SkillData skillData;
                if( ParameterManager.GetSkillData( _item.param.skillId, out skillData ) )
                {
                    needMp.text = skillData.ch1_SpendValue1.ToString();
                }
                else
                {
                    needMp.text = "-1";
                }
            }

            if( wearersName != null )
            {
                wearersName.text = string.Empty;

                if( _item.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND )
                {
                    CharacterParameter charaPara = ParameterManager.GetCharacterParameter( _item.param.equipCharacter.ToCharaId() );
                    if( charaPara != null ) { wearersName.text = charaPara.Name; }
                }
                else
                {
                    // 誰でも装備可
                    string string_;
                    ParameterManager.GetUIMessageData( "SHOP72", out string_ );		// すべて
                    wearersName.text = string_;
                }

            }

            #region 協力技更新

            if( coopList.Count > 0 )
            {
                for( int i2 = 0; i2 < skillIds.Length; ++i2 ) { skillIds[i2] = 0; }
                int ctr = 0;

                for( int chara = 0; chara < ParameterManager.CharacterParameter.Count; ++chara )
                {
                    List<SkillData> coopSkillDataList = ParameterManager.GetCoopSkillDataList( ParameterManager.CharacterParameter[chara].CharaId );

                    for( int coopSkill = 0; coopSkill < coopSkillDataList.Count; ++coopSkill )
                    {
                        if( coopSkillDataList[coopSkill].needSkillId1 != _item.param.skillId 
                           && ( coopSkillDataList[coopSkill].needSkillId2 != _item.param.skillId )
						        && ( coopSkillDataList[coopSkill].needSkillId3 != _item.param.skillId ) ) { continue; }

                        if( ctr >= coopList.Count ) { break; }

                        // 設定済み？
                        bool isContinue = false;
                        for( int id = 0; id < skillIds.Length; ++id )
                        {
                            if( skillIds[id] == coopSkillDataList[coopSkill].id )
                            {
                                isContinue = true; break;
                            }
                        }

                        if( isContinue ) { continue; }

						// 2or3選択アイコンセット
						string name_ = string.Empty;
						if( coopSkillDataList[coopSkill].needSkillId1 != 0 && coopSkillDataList[coopSkill].needSkillId2 != 0 && coopSkillDataList[coopSkill].needSkillId3 != 0 ) {
							name_ = "ui_icon_coo3_01";
							coopList[ctr].name.text = UiCommon.FONT_SKILL_THREE + coopSkillDataList[coopSkill].name;
						}
						else if( coopSkillDataList[coopSkill].needSkillId1 != 0 && coopSkillDataList[coopSkill].needSkillId2 != 0 ) {
							name_ = "ui_icon_coo2_01";
							coopList[ctr].name.text = UiCommon.FONT_SKILL_TWO + coopSkillDataList[coopSkill].name;
						}

						// skillIds格納
						skillIds[ctr] = coopSkillDataList[coopSkill].id;

                        ++ctr;
                    }
                }

                // 残りクリアー
                for( int cnt = ctr; cnt < coopList.Count; ++cnt ) { coopList[cnt].Reset(); skillIds[cnt] = 0; }
            }

            #endregion
        }

        public void Setup_Sublimation( SLOT_TYPE _sloatType, int[] _values, int _sublimationId = -1, int _sublimationNum = 0 )
        {
            int rank = 0;
            for( int i = 0; i < _values.Length; ++i )
            {
                rank += ( _values[i] != 0 ) ? 1 : 0;
            }

            int cnt = 0;
            for( int i = 0; i < sublimationList.Count; ++i )
            {
                sublimationList[i].Reset();
                sublimationTypes[i] = -1;
            }

            for( int i = 0; i < rank; ++i )
            {
                if( _sloatType == SLOT_TYPE.SLOT_TYPE_COMMAND )
                {
                    SublimationData sublimationData;
                    if( !ParameterManager.GetSublimationData( _values[i], out sublimationData ) ) { continue; }

                    bool isSamePrev = false;
                    for( int o = 0; o < sublimationList.Count; ++o )
                    {
                        if( sublimationList[o].name == null || sublimationList[o].num == null ) { continue; }

                        if( sublimationTypes[o] != -1 )
                        {
                            if( sublimationTypes[o] == sublimationData.type )
                            {
                                sublimationCount[o] += 1;
                                sublimationList[o].num.text = ( sublimationCount[o] <= 1 ) ? string.Empty : sublimationCount[o].ToString();
                                sublimationList[o].num.color = UiCommon.color_White;

                                if( _sublimationNum != 0 && _sublimationId != -1 && _sublimationId == _values[i] ) { sublimationList[o].num.color = UiCommon.color_Blue; }

                                isSamePrev = true;
                            }
                        }
                    }
                    if( !isSamePrev )
                    {
                        if( sublimationList[cnt].name == null || sublimationList[cnt].num == null ) { continue; }
                        sublimationList[cnt].name.text = UiCommon.FONT_SUBLIMATION + sublimationData.name;
                        sublimationList[cnt].name.color = UiCommon.color_White;

                        if( _sublimationNum != 0 && _sublimationId != -1 && _sublimationId == _values[i] ) { sublimationList[cnt].name.color = UiCommon.color_Blue; }

                        sublimationTypes[cnt] = sublimationData.type;
                        sublimationCount[cnt] = 1;
                        ++cnt;
                    }
                }
                else
                {
                    ItemData itemData;
                    if( ItemManager.GetItemDataFromUniqueId( (short)_values[i], out itemData ) )
                    {
                        bool isSamePrev = false;
                        for( int o = 0; o < sublimationList.Count; ++o )
                        {
                            if( sublimationList[o].name == null || sublimationList[o].num == null ) { continue; }

                            if( sublimationTypes[o] != -1 )
                            {
                                if( sublimationTypes[o] == _values[i] )
                                {
                                    sublimationCount[o] += 1;
                                    sublimationList[o].num.text = ( sublimationCount[o] <= 1 ) ? string.Empty : sublimationCount[o].ToString();
                                    sublimationList[o].num.color = UiCommon.color_White;

                                    if( _sublimationId != -1 && _sublimationId == _values[i] ) { sublimationList[o].num.color = UiCommon.color_Blue; }

                                    isSamePrev = true;
                                }
                            }
                        }
                        if( !isSamePrev )
                        {
                            if( sublimationList[cnt].name == null || sublimationList[cnt].num == null ) { continue; }
                            sublimationList[cnt].name.text = UiCommon.FONT_SUBLIMATION + itemData.param.sublimationName;
                            sublimationList[cnt].name.color = UiCommon.color_White;

                            if( _sublimationId != -1 && _sublimationId == _values[i] ) { sublimationList[cnt].name.color = UiCommon.color_Blue; }

                            sublimationTypes[cnt] = (short)_values[i];
                            sublimationCount[cnt] = 1;
                            ++cnt;
                        }
                    }
                }
            }

            if( contentStar != null && contentStars != null )
            {
                contentStars.text = string.Empty;
				if( _sublimationNum != 0 ) { contentStars.text = "<color=#00c4ffff>"; }
                int hosikizu = 0;
                for( int i = 0; i < _values.Length; ++i )
				{
					if( _values[i] != 0 ) {
						hosikizu ++;
						contentStars.text += UiCommon.FONT_SUBLIMATION;
						if( _sublimationNum != 0 && hosikizu == _sublimationNum  ) { contentStars.text += "</color>"; }
					}
				}

				if( contentStar != null ) { contentStar.SetActive( hosikizu == 0 ? false : true); }
            }
        }

        #endregion
#endif
    }
}
