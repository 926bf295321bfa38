/*
 * Builds the shop's always-visible header panels: a message bar with an icon, the current
 * location, and the player's money. On first initialization the panels are either wired from
 * serialized fields or loaded from resources, and creation is awaited before the open handler is
 * registered. On open, the current shop type selects the icon and greeting text, and the money and
 * location panels are refreshed.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// ショップメニュー
	/// </summary>
	public class UiShopResidentWindow : UiShopWindow
	{
		#region 変数.

		[SerializeField]
		private UiCampCommonChoices messageBer;

		[SerializeField]
		private UiCampCommonChoices locationChoices;

		[SerializeField]
		private UiCampCommonChoices moneyChoices;

		#endregion

		#region IUiCamp 実装.

		/// <summary>
		/// Uiを生成.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator InitializeCoroutine()
		{
			if ( this.createdUi )
			{
				yield break;
			}

			this.CheckProcessingTime( MyShopType.ToString() );


			// A null message bar is taken to mean the panels are not in the scene, so all three
			// are created by the coroutine; the loop below waits for it to set createdUi.
			if ( this.messageBer == null )
			{
				GameManager.StartIE( CreateUiCoroutine() );
			}
			else 
			{
				if ( this.messageBer != null )
				{
					this.messageBer.Init( this );
				}
				if ( this.locationChoices != null )
				{
					this.locationChoices.Init( this );
				}
				if ( this.moneyChoices != null )
				{
					this.moneyChoices.Init( this );
				}
				createdUiObj = null;
                createdUi = true;
            }

            while ( !createdUi )
            {
                yield return new WaitForEndOfFrame();
            }

			// 前面表示
			AddOpenFunction( OpenFront , true );

            this.CheckProcessingTime( MyShopType.ToString() );

			yield return GameManager.StartIE( base.InitializeCoroutine() );
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void OpenFront()
		{
			string _messageText = string.Empty;

			// ショップ種類を判定

			switch( UiShopManager.CurrentShopType )
			{
			case SHOP_TYPE.COOKING:
				messageBer.SetIcon( "ui_icon_item_01");
				ParameterManager.GetUIMessageData( "SHOP02" , out _messageText );
				break;
			case SHOP_TYPE.ITEM:
				messageBer.SetIcon( "ui_icon_item_01" );
				ParameterManager.GetUIMessageData( "SHOP01" , out _messageText );
				break;
			case SHOP_TYPE.ACCESSORY:
				messageBer.SetIcon( "ui_icon_item_01" );
				ParameterManager.GetUIMessageData( "SHOP03" , out _messageText );
				break;
			case SHOP_TYPE.KINGDOM_MAGIC:
				messageBer.SetIcon( "ui_icon_shop_01" );
				ParameterManager.GetUIMessageData( "SHOP00" , out _messageText );
				break;
			}
			messageBer.SetText( _messageText );

			// 所持金
			Update_Money();
			// 現在位置
			if ( locationChoices != null )
			{
				locationChoices.SetText( SceneManager.CurrentFloorInfo.mapName );
			}
		}

		/// <summary>
		/// 所持金を更新
		/// </summary>
		public void Update_Money()
		{
			if ( moneyChoices != null )
			{
				moneyChoices.SetText( Common.GetMoney().ToString() );
			}
		}


		/// <summary>
		/// 生成コルーチン.
		/// </summary>
		/// <returns></returns>
		private IEnumerator CreateUiCoroutine()
		{
			// The message bar stops creation if its load fails. The two frame panels read
			// createdUiObj directly after loading, without that null check.
			string parentName = "UiShopResidentWindow";

			// メッセージ
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0001" , 
																		parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}
			
			this.messageBer = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( messageBer != null )
			{
				messageBer.Init( this );
			}

			// 居住地
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cam_0004" , "ui_shop_0003" , parentName ,
			                                                       UI_ROOT_TYPE.FRONT , string.Empty ) );
			
			locationChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( locationChoices != null )
			{
				locationChoices.Init( this );
			}

			// 所持金
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cam_0005" , "ui_shop_0004" , parentName ,
			                                                       UI_ROOT_TYPE.FRONT , string.Empty ) );
			
			moneyChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( moneyChoices != null )
			{
				moneyChoices.Init( this );
			}

			// 生成したオブジェクト初期化
			createdUiObj = null;

			// 生成終了
			this.createdUi = true;
		}



		#endregion

	}
}
