/*
 * Builds and runs the camp main menu: nine command entries plus location and money panels.
 * InitializeCoroutine spawns every panel through CreateUiCoroutine when the location panel is
 * unassigned; otherwise it initialises the entries already assigned in the inspector. It then
 * waits on the shared createdUi flag, registers the open and close handlers, and hands off to the
 * base initialization. Both paths link the entries into a vertical list that wraps at its ends,
 * and each open refreshes the entries, money and location text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	//メインメニュー
	public class UiCampMenuWindow : UiCampWindow
	{
		//場所
		[SerializeField]
		private UiCampCommonChoices locationChoices = null;
		//おかね(ギルゲット)
		[SerializeField]
		private UiCampCommonChoices moneyChoices = null;
		//メインメニュー選択肢
		[SerializeField]
		private UiCampMenuChoices[] mainMenuChoices = new UiCampMenuChoices[9];

		/// <summary>
		/// Set only near the end of InitializeCoroutine, after the open and close handlers are
		/// registered; a call that returns early because the UI already exists leaves it as it was.
		/// </summary>
		public bool isInit { get; private set; }

		//Update処理
		public override void Update()
		{
			// The base Update runs only when the camp UI is fully shown, not fading, and no config
			// help window is on top.
			if (!UiCampManager.IsShowing || UiCampManager.IsFade) {
				return;
			}

			if (GuiManager.IsShowingConfigHelp) {
				return;
			}

			base.Update();
		}

		//初期化コルーチン
		public override IEnumerator InitializeCoroutine()
		{
			//生成済みかどうか
			if (createdUi) {
				// A repeat call stops here, so the open and close handlers are not added a second
				// time.
				yield break;
			}

			CheckProcessingTime(MyCampType.ToJapanese());

			// An unassigned location panel is taken to mean nothing has been placed yet, so every
			// panel is spawned; otherwise the inspector-assigned entries are initialised in place,
			// each bound to its command in menu order.
			if (locationChoices == null) {
				//生成
				yield return GameManager.StartIE(CreateUiCoroutine());
			}
			else {
				//選択肢初期化
				if(mainMenuChoices[0]) {
					mainMenuChoices[0].Init(this, CampType.Item);
				}
				if (mainMenuChoices[1]) {
					mainMenuChoices[1].Init(this, CampType.Skill);
				}
				if (mainMenuChoices[2]) {
					mainMenuChoices[2].Init(this, CampType.Materia);
				}
				if (mainMenuChoices[3]) {
					mainMenuChoices[3].Init(this, CampType.Accessories);
				}
				if (mainMenuChoices[4]) {
					mainMenuChoices[4].Init(this, CampType.Weapon);
				}
				if (mainMenuChoices[5]) {
					mainMenuChoices[5].Init(this, CampType.Organize);
				}
				if (mainMenuChoices[6]) {
					mainMenuChoices[6].Init(this, CampType.Story);
				}
				if (mainMenuChoices[7]) {
					mainMenuChoices[7].Init(this, CampType.Config);
				}
				if (mainMenuChoices[8]) {
					mainMenuChoices[8].Init(this, CampType.Save);
				}

				// Numbers the entries from 1 and links each one to its neighbours; with nine
				// entries, entry 4 moves UP to 3 and DOWN to 5. Every slot must be filled here,
				// because the loop reads each one without a null check.
				for(int i = 0; i < mainMenuChoices.Length; i++) {
					mainMenuChoices[i].choicesNumber = i + 1;
					if (i != 0) {
						mainMenuChoices[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, mainMenuChoices[i]);
						mainMenuChoices[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, mainMenuChoices[i - 1]);
					}
				}

				// Closes the list into a loop: UP on the first entry jumps to the ninth, and DOWN
				// on the ninth returns to the first.
				mainMenuChoices[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, mainMenuChoices[mainMenuChoices.Length - 1]);
				mainMenuChoices[mainMenuChoices.Length - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, mainMenuChoices[0]);

				mainMenuChoices[0].IsHighest = true;
				mainMenuChoices[mainMenuChoices.Length - 1].IsLowest = true;

				//場所,おかね初期化
				if (locationChoices != null) {
					locationChoices.Init(this);
				}
				if(moneyChoices != null) {
					moneyChoices.Init(this);
				}

				//当たり判定とか生成したらする
				createdUiObj = null;
				// Setting createdUi lets the wait loop below exit. On the spawn path the flag is
				// set instead at the end of CreateUiCoroutine, so the handlers are registered only
				// after every panel exists.
				createdUi = true;
			}

			//生成完了待ち
			while (!createdUi) { yield return new WaitForEndOfFrame(); }

			//開閉設定
			AddOpenFunction(OpenFront, true);
			// The Front handlers are added with true and the Behind ones with false; their
			// comments describe them as running just before and just after opening or closing.
			AddOpenFunction(OpenBehind, false);
			AddCloseFunction(CloseFront, true);
			AddCloseFunction(CloseBehind, false);

			isInit = true;
			// Called again with the same label as at the start, so the two calls bracket the setup
			// work.
			CheckProcessingTime(MyCampType.ToJapanese());

			// Base initialization runs last, once isInit is set and the handlers are in place.
			yield return GameManager.StartIE(base.InitializeCoroutine());
		}

		//生成されたウインドウを開く直前
		private void OpenFront()
		{
			// The entries and the money value are refreshed on every open, so changes made since
			// the last open are shown.
			for (int i = 0; i < mainMenuChoices.Length; i++) {
				mainMenuChoices[i].Setup();
			}

			if(moneyChoices != null) {
				moneyChoices.SetText(Common.GetMoney().ToString());
			}
			
			//飛行船内にいるなら飛行船の名前をフィールドにいるならエリア名
			if(locationChoices != null) {
				// The location is chosen in this order: the airship name when the party is on the
				// airship, then the district name on the world map, then the current floor's map
				// name.
				if (FieldPartyManager.isAirShip) {
					locationChoices.SetText(SaveDataManager.GetAirShipName());
				} else if (GameManager.NowGameState == GAME_STATE.WORLD) {
					locationChoices.SetText(UiCommon.DistrictName);
				} else {
					locationChoices.SetText(SceneManager.CurrentFloorInfo.mapName);
				}
			}

			GuiManager.OpenConfigHelpWindow(false);
		}

		//生成されたウインドウを開いた直後
		private void OpenBehind()
		{
		}

		//生成されたウインドウを閉じた直前
		private void CloseFront()
		{
			// Pairs with the OpenConfigHelpWindow call in OpenFront, so the help window follows
			// the menu's visibility.
			GuiManager.CloseConfigHelpWindow();
		}

		//生成されたウインドウを閉じた直後
		private void CloseBehind()
		{
		}

		//UI生成コルーチン
		private IEnumerator CreateUiCoroutine()
		{
			//生成時オブジェクト格納場所(親)
			string parentName = nameof(UiCampMenuWindow);
			// Each CreateCharacterFrame call leaves its spawned object in the shared createdUiObj,
			// which is read right after the yield. The spawns must therefore run one at a time in
			// this order, and suffixes _01 to _09 fill array slots 0 to 8.
			string objGroupName = "ui_cam_0002";

			//アイテム
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_01", parentName));
			mainMenuChoices[0] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if(mainMenuChoices[0]) {
				mainMenuChoices[0].Init(this, CampType.Item);
			}

			//魔法
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_02", parentName));
			mainMenuChoices[1] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[1]) {
				mainMenuChoices[1].Init(this, CampType.Skill);
			}

			//マテリア
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_03", parentName));
			mainMenuChoices[2] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[2]) {
				mainMenuChoices[2].Init(this, CampType.Materia);
			}

			//アクセサリ
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_04", parentName));
			mainMenuChoices[3] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[3]) {
				mainMenuChoices[3].Init(this, CampType.Accessories);
			}

			//武器
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_05", parentName));
			mainMenuChoices[4] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[4]) {
				mainMenuChoices[4].Init(this, CampType.Weapon);
			}

			//パーティー編成
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_06", parentName));
			mainMenuChoices[5] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[5]) {
				mainMenuChoices[5].Init(this, CampType.Organize);
			}

			//小説読む
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_07", parentName));
			mainMenuChoices[6] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[6]) {
				mainMenuChoices[6].Init(this, CampType.Story);
			}

			//設定
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_08", parentName));
			mainMenuChoices[7] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[7]) {
				mainMenuChoices[7].Init(this, CampType.Config);
			}

			//データ保存
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0002_09", parentName));
			mainMenuChoices[8] = createdUiObj.gameObject.GetComponent<UiCampMenuChoices>();
			if (mainMenuChoices[8]) {
				mainMenuChoices[8].Init(this, CampType.Save);
			}

			// Uses the same numbering and wrap-around linking as the inspector path in
			// InitializeCoroutine.
			for (int i = 0; i < mainMenuChoices.Length; i++) {
				mainMenuChoices[i].choicesNumber = i + 1;
				if (i != 0) {
					mainMenuChoices[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, mainMenuChoices[i]);
					mainMenuChoices[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, mainMenuChoices[i - 1]);
				}
			}

			mainMenuChoices[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, mainMenuChoices[mainMenuChoices.Length - 1]);
			mainMenuChoices[mainMenuChoices.Length - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, mainMenuChoices[0]);

			mainMenuChoices[0].IsHighest = true;
			mainMenuChoices[mainMenuChoices.Length - 1].IsLowest = true;

			// The location and money panels come from their own groups and are not part of the
			// navigation loop.
			objGroupName = "ui_cam_0004";
			//フォームに場所をセット
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0004_01", parentName));
			locationChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if (locationChoices != null) {
				locationChoices.Init(this);
			}

			objGroupName = "ui_cam_0005";
			//フォームにお金をセット
			yield return GameManager.StartIE(CreateCharacterFrame(objGroupName, "ui_cam_0005_01", parentName));
			moneyChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if (moneyChoices != null) {
				moneyChoices.Init(this);
			}

			//当たり判定とか生成したらする
			createdUiObj = null;
			createdUi = true;
		}
	}
}
