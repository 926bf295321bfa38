/*
 * Fills an accessory's detail panel in the shop. SetAccessories takes an item id or an ItemData
 * and shows one slot icon in fourHouseki per slot type. It puts the item's skill description in
 * text01 and a comma-joined list of its sublimation names in text02. Both texts fall back to the
 * "EQUIP37" UI message when the item or skill lookup fails. UiShopChoices is the shared base for
 * the shop's choice elements: it holds the two cursor animation names and references to the four
 * shop windows that subclasses assign.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	public class UiShopAccessoriesCommon : UiShopChoices 
	{
		[SerializeField]
		private UnityEngine.UI.Image[] fourHouseki;
		[SerializeField]
		private UnityEngine.UI.Text text01;
		[SerializeField]
		private UnityEngine.UI.Text text02;

		public void Init( UiBaseWindow mainWin )
		{
			mainUiBase = mainWin;
			base.Initialize();
		}

		public void SetAccessories( int acceId)
		{
			ItemData data;
			// The id is narrowed to Int16 for the lookup, and whatever the lookup leaves in data
			// is passed on without a check.
			ParameterManager.GetItemData ((System.Int16)acceId, out data);
			SetAccessories (data);
		}

		public void SetAccessories( ItemData _item )
		{
			string temp = string.Empty;
			ParameterManager.GetUIMessageData ("EQUIP37", out temp);

			if( null == _item )
			{
				for( int i = 0; i < fourHouseki.Length; i++ )
				{
					if( null != fourHouseki[ i ])
						fourHouseki[ i ].gameObject.SetActive( false );
				}

				if( null != text01 )
					text01.text = temp;

				if( null != text02 )
					text02.text = temp;

				return ;
			}

			// Slot i maps to fourHouseki[i], so slotTypes may be no longer than fourHouseki. Icons
			// past slotTypes.Length keep whatever state they had before.
			for( int i = 0; i < _item.param.slotTypes.Length; i++ ) 
			{
				switch( _item.param.slotTypes[ i ] ) 
				{
				case SLOT_TYPE.SLOT_TYPE_COMMAND:
					fourHouseki[ i ].gameObject.SetActive( true );
					fourHouseki[ i ].sprite = UiCommon.GetSprite ( "ui_icon_gem_c_01" );
					break;
				case SLOT_TYPE.SLOT_TYPE_PASSIVE:
					fourHouseki[ i ].gameObject.SetActive( true );
					fourHouseki[ i ].sprite = UiCommon.GetSprite ( "ui_icon_gem_p_01" );
					break;
				case SLOT_TYPE.SLOT_TYPE_MULTI:
					fourHouseki[ i ].gameObject.SetActive( true );
					fourHouseki[ i ].sprite = UiCommon.GetSprite ( "ui_icon_gem_m_01" );
					break;
				case SLOT_TYPE.SLOT_TYPE_NONE:
					fourHouseki[ i ].gameObject.SetActive( false );
					break;
				}
			}

			SkillData skillData;
			if( !ParameterManager.GetSkillData( _item.param.skillId, out skillData ) )
			{
				if( null != text01 )
					text01.text = temp;
			}
			else
			{
				if( null != text01 )
					text01.text = skillData.description;
			}

			if( null != text02 )
				text02.text = temp;

			// text02 starts at the fallback message. A resolved first entry overwrites it, and
			// each later resolved entry is appended after ", ". For example, names A and B give
			// "A, B".
			for( int i = 0; i < _item.param.sublimationId.Length; i++ ) 
			{
				SublimationData data;
				if( ParameterManager.GetSublimationData( _item.param.sublimationId [i], out data ) ) 
				{
					if( null != text02 ) 
					{
						if (i == 0)
						{
							// 最初の一個は上書き
							text02.text = ( data.name );
						}
						else
						{
							text02.text += ", " + data.name;
						}
					}
				}
			}
		}
	}

	public class UiShopChoices : UiChoices 
	{
		#region 定数・クラス

		protected const string ANIME_NAME_CURSOR01 = "ui_cam_0002_cur_01";
		protected const string ANIME_NAME_CURSOR02 = "ui_cam_0002_cur_02";

		#endregion // 定数・クラス

		public UiShopTopWindow shopTopWindow { get ; protected set; }
		public UiShopBuyWindow shopBuyWindow { get ; protected set; }
		public UiShopSellWindow shopSellWindow { get ; protected set; }
		public UiShopSpecialWindow shopSpecialWindow { get ; protected set; }
		protected override void Update () 
		{
			base.Update ();
		}

		protected override void Initialize()
		{
			base.Initialize ();
		}
	}
}
