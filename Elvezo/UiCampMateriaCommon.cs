using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Elvezo
{
    /// <summary>
    /// マテリア情報更新
    /// </summary>
    public class UiCampMateriaCommon : UiCampChoices
    {
        // ■===========================================■
		#region インスペクター

        // マテリアアイコン
        [SerializeField] Image materiaIcon;

        // マテリア名前
        [SerializeField] Text materiaName;

        // 「推奨」周り
        [SerializeField] GameObject materiaStar;
        [SerializeField] Text materiaStarText;
        
        // マテリアを装備していない場合
        [SerializeField] Text materiaNone;
        [SerializeField] Image materiaBg;

        // マテリア個数指定
        [SerializeField] Text haveNum;
        [SerializeField] Text wearersNum;

        #endregion

        // ■===========================================■
		#region メインUIから入ってきた場合用

#if !UNITY_SPECIAL_FIX
        // MainUIから生成したモノ用のInit
        public void Init( UiBaseWindow mainWin )
        {
            mainUiBase = mainWin;

            Initialize();
        }

        /// <summary>
        /// 5/11追加：何かしらのキャラの装備を引数に取る関数
        /// </summary>
        public void SetMateria( int _uniqueId, SLOT_TYPE _slotType, bool _isDefaultName = true )
        {
            if( _uniqueId <= 0 ) 
            {
                // 装備無し
                string str = string.Empty;
                switch( _slotType )
                {
                    case SLOT_TYPE.SLOT_TYPE_COMMAND:
                    { ParameterManager.GetUIMessageData( "EQUIP51", out str ); UiCommon.SetSprite( "ui_icon_gem_c_01", ref materiaIcon ); break; }
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE:
                    { ParameterManager.GetUIMessageData( "EQUIP52", out str ); UiCommon.SetSprite( "ui_icon_gem_p_01", ref materiaIcon ); break; }
                    case SLOT_TYPE.SLOT_TYPE_MULTI:
                    { ParameterManager.GetUIMessageData( "EQUIP53", out str ); UiCommon.SetSprite( "ui_icon_gem_m_01", ref materiaIcon ); break; }
                    case SLOT_TYPE.SLOT_TYPE_NONE: { return; }
                }

                if( materiaNone ) { materiaNone.text = str; }
                if( materiaName != null ) { materiaName.text = string.Empty; }
                if( materiaStar != null ) { materiaStar.SetActive( false ); }
                if( materiaBg != null ) { materiaBg.color = UiCommon.color_Gray; }

                return;
            }

            if( materiaBg != null ) { materiaBg.color = UiCommon.color_White; }

            ItemData itemData;
            if( !ItemManager.GetItemDataFromUniqueId( (short)_uniqueId, out itemData ) ) { return; }

            if( materiaNone != null ) { materiaNone.text = string.Empty; }

            HaveItemInfo info = ItemManager.GetItemInfoFromUniqueId( (short)_uniqueId );

            if( materiaStarText != null )
            {
                materiaStarText.text = string.Empty;
                int num = 0;
                for( int i = 0; i < info.values.Length; ++i )
                {
                    if( info.values[i] != 0 ) { ++num; }
                    if( info.values[i] != 0 ) { materiaStarText.text += UiCommon.FONT_SUBLIMATION; }
                }

                if( materiaStar != null ) { materiaStar.SetActive( materiaStarText != null && num != 0 ); }
            }

            string tmpStr = string.Empty;
            if( _isDefaultName ) { tmpStr = itemData.param.name; }
            else { tmpStr = info.GetItemName(); }

            if( materiaIcon != null )
            {
                switch( _slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { UiCommon.SetSprite( "ui_icon_gem_c_02", ref materiaIcon ); break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { UiCommon.SetSprite( "ui_icon_gem_p_02", ref materiaIcon ); break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { UiCommon.SetSprite( "ui_icon_gem_m_02", ref materiaIcon ); break; }
                }
            }

            if( materiaName != null )
            {
                switch( itemData.param.slotType )
                {
                    // 青(アクティブ)
                    case SLOT_TYPE.SLOT_TYPE_COMMAND: { materiaName.text = UiCommon.FONT_MATERIA_COMMAND + tmpStr; break; }
                    // 赤(覚醒)
                    case SLOT_TYPE.SLOT_TYPE_PASSIVE: { materiaName.text = UiCommon.FONT_MATERIA_PASSIVE + tmpStr; break; }
                    // 黄(マルチ)
                    case SLOT_TYPE.SLOT_TYPE_MULTI: { materiaName.text = UiCommon.FONT_MATERIA_MULTI + tmpStr; break; }
                }
            }

            return;
        }

        //============================================================================================================================================

        // 6/5追加
        public void SetMateriaNum( int _itemId )
        {
            List<HaveItemInfo> tmpItem = ItemManager.HaveMateria();
            int num = 0;

            for( int i = 0; i < tmpItem.Count; ++i )
            {
                if( tmpItem[i].itemId == _itemId ) { ++num; }
            }

            if( haveNum != null ) { haveNum.text = num.ToString(); }

            num = 0;
            for( int i = 0; i < ParameterManager.CharacterParameter.Count; ++i )
            {
                CharacterParameter charaPara = ParameterManager.CharacterParameter[i];
                for( int mat = 0; mat < charaPara.Materia.materiaSlot.Length; ++mat )
                {
                    if( charaPara.Materia.materiaSlot[mat].uniqueItemID <= 0 ) { continue; }

                    ItemData itemData;
                    if( !ItemManager.GetItemDataFromUniqueId( charaPara.Materia.materiaSlot[mat].uniqueItemID, out itemData ) ) { continue; }
                    if( itemData.param.id == _itemId ) { ++num; }
                }
            }

            if( wearersNum != null ) { wearersNum.text = num.ToString(); }
        }
#endif

        #endregion
    }
}
