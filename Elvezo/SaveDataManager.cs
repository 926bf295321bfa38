/*
 * Holds all game progress in one SaveDataManager instance and turns it into slot files and a
 * separate config file, and back again. The progress covers money, play time, event flags and
 * variables, options, battle counters, shop purchase counts, Brave Story unlock markers, the item
 * pool, party layout and names. Static accessors read and write fields on the singleton Instance,
 * so Initialize must run first: it allocates the arrays that the other methods index and that Load
 * fills in place. Saving writes the fields in a fixed order through the SaveData builder, appends
 * an MD5 hash, encrypts the bytes with Rijndael and puts a plain 192-byte Header in front, which
 * slot lists can read without decrypting. Loading reverses these steps through LoadData. It checks
 * the hash and the version, reads the fields in the order they were written, and then rebuilds
 * derived state such as the item lists, debuffs and recalculated parameters. The config file uses
 * the same builder and reader but has no header.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Elvezo
{
	/// <summary>
	/// セーブデータマネージャ
	/// スイッチ、ゲームプレイ時間
	/// パーティメンバーのパラメータや所持アイテム
	/// などを管理する
	/// </summary>
	public partial class SaveDataManager : SingletonMonoBehaviour<SaveDataManager>
	{
		//--------------------------------------------
		// public
		//--------------------------------------------
		/// <summary>
		/// セーブダイアログ表示中か
		/// </summary>
		public static bool isSaveDialog
		{
			get
			{
				// Reads the dialog flag from the singleton instance, so any caller can ask without
				// holding a reference; SetIsSaveDialog is the member here that changes it and
				// drives the screen filter.
				return SingletonMonoBehaviour<SaveDataManager>.Instance._isSaveDialog;
			}
		}

		/// <summary>
		/// セーブ処理中か
		/// </summary>
		public static bool IsSaveBusy
		{
			get
			{
				// Reads the instance's isSaveBusy flag as is; this part of the class never changes
				// it, so it stays false unless set elsewhere.
				return SingletonMonoBehaviour<SaveDataManager>.Instance.isSaveBusy;
			}
		}

		/// <summary>
		/// セーブデータマネージャを初期化する
		/// オプション設定も初期化する場合は引数に初期化するフラグをいれる
		/// </summary>
		/// <param name="resetOption">If set to <c>true</c> reset option.</param>
		public static void Initialize( bool resetOption = true )
		{
			// Puts every save field back to a new-game state. Load writes into the arrays
			// allocated here and reads exactly as many entries as they hold, so this must run
			// before the first Load and before any accessor indexes eventFlag, haveItemInfo or the
			// Brave Story arrays.
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;
			// Stamps the current save format, which CreateSaveDataCommon writes first and Load
			// demands back.
			ins.version = (uint)saveDataVersion.VER_20160322;

			ins.gamePlayTime = 0;
			ins.money = 0;
			ins.eventProgression = 0;
			// The first call allocates eventNum (2500) ints, giving 2500 × 32 = 80,000 flag bits.
			// Later calls zero the existing array in place rather than allocating a new one.
			if ( ins.eventFlag == null )
			{
				ins.eventFlag = new int[eventNum];
			}
			else
			{
				for ( int ii=0; ii<(int)eventNum; ++ii )
				{
					ins.eventFlag[ii] = 0;
				}
			}
			// Same reuse rule as eventFlag: 2500 float slots, allocated once and then cleared on
			// each later reset.
			if ( ins.eventVariable == null )
			{
				ins.eventVariable = new float[eventNum];
			}
			else
			{
				for ( int ii=0; ii<(int)eventNum; ++ii )
				{
					ins.eventVariable[ii] = 0;
				}
			}
			// saveFloor is not reset here, so it keeps its last value until CreateSaveData,
			// CreateClearSaveData or Load assigns it.
			ins.savePosition = new Vector3();
			ins.saveForward = new Vector3();

			// With resetOption false, the current volumes and toggles survive the reset; with
			// true, a fresh OptionData is filled with the defaults in ResetOption.
			if ( resetOption )
			{
				ins.optionData = new OptionData();
				ResetOption();
			}

			// A new struct already holds zeros; the explicit assignments list every counter that
			// the save layout carries, the reserve fields included.
			ins.militaryServiceData = new MilitaryServiceData();
			ins.militaryServiceData.battleCount = 0;
			ins.militaryServiceData.maxDamage = 0;
			ins.militaryServiceData.elvezoCount = 0;
			ins.militaryServiceData.sublimationCount = 0;
			ins.militaryServiceData.searchPointCount = 0;
			ins.militaryServiceData.mealCount = 0;
			ins.militaryServiceData.saveCount = 0;
			ins.militaryServiceData.commandSublimateCount = 0;
			ins.militaryServiceData.passiveSublimateCount = 0;
			ins.militaryServiceData.coopElvezoSystemCount = 0;
			ins.militaryServiceData.justKillCount = 0;
			ins.militaryServiceData.overKillCount = 0;
			ins.militaryServiceData.killFlag = 0;
			ins.militaryServiceData.getItemBoxCount = 0;
			ins.militaryServiceData.reserve2 = 0;
			ins.militaryServiceData.reserve3 = 0;
			ins.militaryServiceData.reserve4 = 0;
			ins.militaryServiceData.reserve5 = 0;
			ins.militaryServiceData.reserve6 = 0;
			ins.militaryServiceData.reserve7 = 0;
			ins.militaryServiceData.reserve8 = 0;
			ins.militaryServiceData.reserve9 = 0;
			ins.militaryServiceData.reserve10 = 0;

			// ショップ購入
			ins.shopSellData = new ShopSellData[16];
			// ShopSellData is a struct, so each counter array is assigned through the array
			// element itself; this gives 16 shops × 512 counters, and AddSellCount, GetSellCount
			// and the save code index them in that shape.
			for ( int ii = 0; ii < ins.shopSellData.Length; ++ii )
			{
				ins.shopSellData[ii].sellCount = new uint[512];
			}

			// 持ち物
			ins.haveItemList = new List<HaveItemInfo>( 4096 );
			// Both lists are allocated with room for the whole 4096-entry pool, so adding or
			// moving entries between them does not need to grow the list.
			ins.freeItemList = new List<HaveItemInfo>( 4096 );
			ins.haveItemInfo = new HaveItemInfo[4096];
			// Builds the fixed pool of 4096 item records with unique ids 1 to 4096. Every record
			// starts in freeItemList and haveItemList starts empty; Load rebuilds both lists from
			// itemId afterwards.
			for ( int ii = 0; ii < (int)4096; ++ii )
			{
				ins.haveItemInfo[ii] = new HaveItemInfo();
				ins.haveItemInfo[ii].uniqueId = (short)( ii + 1 );
				ins.freeItemList.Add( ins.haveItemInfo[ii] );
			}
			// A getPlayTime of -1 marks a point whose item has not been taken yet.
			ins.shiningPointData = new ShiningPointRepopData[300];
			for ( int ii = 0; ii < (int)300; ++ii )
			{
				ins.shiningPointData[ii].getPlayTime = -1;
			}
			// groupId -1 marks a free slot that IsEnemyRepop can claim; isRepop true means the
			// group appears again until OffRepopEnemy clears it.
			ins.enemyData = new EnemyRepopData[100];
			for ( int ii = 0; ii < (int)100; ++ii )
			{
				ins.enemyData[ii].groupId = -1;
				ins.enemyData[ii].isRepop = true;
			}

			ins.braveStroyData = new BraveStoryData();
			// Each Brave Story array gets the larger of the parameter list count and its reserve
			// constant. For example, 120 accessory entries give 150 slots and 170 give 170. These
			// lengths set how many bytes the save writes and reads for each category.
			int dataNum = ParameterManager.GetBraveStoryAccessoryList().Count;
			dataNum = Mathf.Max( dataNum, (int)ACCESSORY_RESERVE );
			ins.braveStroyData.getAccessory = new BraveStorySaveData[dataNum];
			// Geography is sized by the total floor count across all locations, because each floor
			// carries its own index into one shared arraiveGeography array.
			dataNum = 0;
			for ( int ii=0; ii<ParameterManager.GetBraveStoryLocationList().Count; ++ii )
			{
				dataNum += ParameterManager.GetBraveStoryLocationList()[ii].floorList.Count;
			}
			dataNum = Mathf.Max( dataNum, (int)GEOGRAPHY_RESERVE );
			ins.braveStroyData.arraiveGeography = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryItemList().Count;
			dataNum = Mathf.Max( dataNum, (int)ITEM_RESERVE );
			ins.braveStroyData.getItem = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryMateriaList().Count;
			dataNum = Mathf.Max( dataNum, (int)MATERIA_RESERVE );
			ins.braveStroyData.getMateria = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryWeaponList().Count;
			dataNum = Mathf.Max( dataNum, (int)WEAPON_RESERVE );
			ins.braveStroyData.getWeapon = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryShopList().Count;
			dataNum = Mathf.Max( dataNum, (int)SHOP_RESERVE );
			ins.braveStroyData.talkShop = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryMonsterList().Count;
			dataNum = Mathf.Max( dataNum, (int)MONSTER_RESERVE );
			ins.braveStroyData.encountMonster = new BraveStoryEncountMonster[dataNum];
			dataNum = ParameterManager.GetBraveStoryPersonList().Count;
			dataNum = Mathf.Max( dataNum, (int)PERSON_RESERVE );
			ins.braveStroyData.person = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryMemoList().Count;
			dataNum = Mathf.Max( dataNum, (int)MEMO_RESERVE );
			ins.braveStroyData.memo = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryNoteList().Count;
			dataNum = Mathf.Max( dataNum, (int)NOTE_RESERVE );
			ins.braveStroyData.note = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryCoopList().Count;
			dataNum = Mathf.Max( dataNum, (int)COOP_RESERVE );
			ins.braveStroyData.coop = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStorySublimationList().Count;
			dataNum = Mathf.Max( dataNum, (int)SUBLIMATION_RESERVE );
			ins.braveStroyData.sublimation = new BraveStorySaveData[dataNum];
			dataNum = ParameterManager.GetBraveStoryElvezoSystemList().Count;
			dataNum = Mathf.Max( dataNum, (int)ELVEZO_RESERVE );
			ins.braveStroyData.elvezoSystem = new BraveStorySaveData[dataNum];

			// Seven character slots are indexed by character id minus one; the three field slots
			// hold ids, with 0 or less meaning empty, as CreateHeader reads them.
			ins.partyMember = new int[7];
			ins.fieldMember = new int[3];
			ins.debuff = new int[7];
			ins.characterName = new string[7];
			// Names start empty rather than null, so the save code can encode them without a null
			// string.
			for ( int ii=0; ii<7; ++ii )
			{
				ins.characterName[ii] = string.Empty;
			}

			// Save writes each sort array at its current length, and Load reads as many entries as
			// these freshly sized arrays hold. A list stored through SetSortItemInfo therefore has
			// to keep the same length for a file to read back in step.
			ins.comsumeItemSortData = new short[256];
			ins.accessoryItemSortData = new short[512];
			ins.materiaItemSortData = new short[4096];
			ins.materialItemSortData = new short[512];
			ins.eventItemSortData = new short[256];
			ins.weaponItemSortData_PLAYER = new short[32];
			ins.weaponItemSortData_ELVEZO = new short[32];
			ins.weaponItemSortData_TSUKUSHI = new short[32];
			ins.weaponItemSortData_YOMI = new short[32];
			ins.weaponItemSortData_KISHIL = new short[32];
			ins.weaponItemSortData_SION = new short[32];
			ins.weaponItemSortData_GRIMREAPER = new short[32];

			// InitAirShipName replaces this empty name with the default message text.
			ins.airShipName = string.Empty;
		}

		/// <summary>
		/// 最後にセーブしたシーンの名前を取得する
		/// </summary>
		/// <returns>The scene name.</returns>
		public static string GetSaveFloor()
		{
			// Returns the floor id recorded at the last save or load; the camp log screen uses it,
			// as the comment in CreateSaveData says.
			return SingletonMonoBehaviour<SaveDataManager>.Instance.saveFloor;
		}

		/// <summary>
		/// セーブした時の座標を取得する。
		/// </summary>
		public static Vector3 GetSavePosition()
		{
			// Position of the first field party member taken by CreateSaveData, or the fixed point
			// set by CreateClearSaveData.
			return SingletonMonoBehaviour<SaveDataManager>.Instance.savePosition;
		}

		/// <summary>
		/// セーブした時の方向を取得する。
		/// </summary>
		public static Vector3 GetSaveForward()
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance.saveForward;
		}

		/// <summary>
		/// プレイ時間を設定する。
		/// </summary>
		public static void SetPlayTime(long time)
		{
			// Stores the value as given; this code does not clamp or convert it.
			SingletonMonoBehaviour<SaveDataManager>.Instance.gamePlayTime = time;
		}

		/// <summary>
		/// プレイ時間を取得する。
		/// </summary>
		public static long GetPlayTime()
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance.gamePlayTime;
		}

		/// <summary>
		/// 所持金を設定する
		/// </summary>
		/// <param name="setMoney">Set money.</param>
		public static void SetMoney(uint setMoney)
		{
			SaveDataManager ins = SaveDataManager.Instance;

			// Caps the stored amount at 99,999,999; for example, a request of 120,000,000 stores
			// 99,999,999.
			uint max = 99999999;
			uint verifyMoney = setMoney;
			if ( max < verifyMoney )
			{
				verifyMoney = max;
			}

			ins.money = verifyMoney;
		}

		/// <summary>
		/// 所持金を取得する。
		/// </summary>
		/// <returns>The money.</returns>
		public static uint GetMoney()
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance.money;
		}

		/// <summary>
		/// 所持金を加算
		/// </summary>
		/// <param name="addMoney"></param>
		public static void AddMoney(uint addMoney)
		{
			SaveDataManager ins = SaveDataManager.Instance;

			uint max = 99999999;
			uint newMoney = ins.money;
			newMoney += addMoney;
			// The first test catches uint wrap-around and the second catches the display cap. For
			// example, 99,999,990 plus 20 gives 100,000,010, which is above the cap, so 99,999,999
			// is stored. An addMoney of 4,294,967,295 wraps to one less than the old amount, which
			// is below it, so the cap is also stored.
			if ( newMoney < ins.money || max < newMoney)
			{
				newMoney = max;
			}
			ins.money = newMoney;
		}

		/// <summary>
		/// 所持金を減算
		/// </summary>
		/// <param name="subMoney"></param>
		public static void SubMoney(uint subMoney)
		{
			SaveDataManager ins = SaveDataManager.Instance;

			// Subtracts only when the full amount is held, so money never wraps below zero. A
			// shortfall leaves money unchanged and only logs a warning, so callers that need to
			// know must call CheckEnoughMoney first.
			if ( CheckEnoughMoney( subMoney ) )
			{
				ins.money -= subMoney;
			}
			else
			{
				Debug.LogWarning( "SubMoney:not enough money:[" + ins.money + "]:[" + subMoney + "]" );
			}
		}

		/// <summary>
		/// 所持金が足りているか判定する
		/// </summary>
		public static bool CheckEnoughMoney( uint checkMoney )
		{
			SaveDataManager ins = SaveDataManager.Instance;

			// Equal amounts count as enough: money 500 and checkMoney 500 returns true.
			return ( ins.money >= checkMoney );
		}

		/// <summary>
		/// BGMのボリュームを取得する。
		/// </summary>
		public static float GetBGMVolume()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			// The option accessors read and write optionData on the instance with no range check;
			// a volume passed to a setter is stored as is.
			return ins.optionData.bgmVolume;
		}

		/// <summary>
		/// BGMのボリュームを設定する。
		/// </summary>
		public static void SetBGMVolume( float volume )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.bgmVolume = volume;
		}

		/// <summary>
		/// SEのボリュームを取得する。
		/// </summary>
		public static float GetSEVolume()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.seVolume;
		}

		/// <summary>
		/// SEのボリュームを設定する。
		/// </summary>
		public static void SetSEVolume( float volume )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.seVolume = volume;
		}

		/// <summary>
		/// 音声のボリュームを取得する。
		/// </summary>
		public static float GetVoiceVolume()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.voiceVolume;
		}

		/// <summary>
		/// 音声のボリュームを設定する。
		/// </summary>
		public static void SetVoiceVolume( float volume )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.voiceVolume = volume;
		}

		/// <summary>
		/// カーソル記憶方法を取得する
		/// </summary>
		public static UiCursorMemoryType GetCursorMemoryType()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.cursorMemoryType;
		}

		/// <summary>
		/// カーソル記憶方法を設定する
		/// </summary>
		public static void SetCursorMemoryType( UiCursorMemoryType type )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.cursorMemoryType = type;
		}

		/// <summary>
		/// アクティブタイムのモードを返す。
		/// </summary>
		public static bool IsActiveTimeWait()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			// Returns the stored atbSetting flag directly; ResetOption sets it to true.
			return ins.optionData.atbSetting;
		}

		/// <summary>
		/// アクティブタイムのモードを設定する。
		/// </summary>
		public static void SetActiveTimeWait( bool wait )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.atbSetting = wait;
		}

		/// <summary>
		/// メッセージスキップモードを取得する。
		/// </summary>
		public static bool IsMessageSkip()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.messageSkip;
		}

		/// <summary>
		/// メッセージスキップモードを設定する。
		/// </summary>
		public static void SetMessageSkip( bool skip )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.messageSkip = skip;
		}

		/// <summary>
		/// プレイヤーボイスを取得する。
		/// </summary>
		public static bool IsPlayerVoice()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.playerVoice;
		}

		/// <summary>
		/// プレイヤーボイスを設定する。
		/// </summary>
		public static void SetPlayerVoice( bool voice )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.playerVoice = voice;
		}

		/// <summary>
		/// バトルヘルプを取得する。
		/// </summary>
		public static bool IsBattleHelp()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			return ins.optionData.battleHelp;
		}

		/// <summary>
		/// バトルヘルプを設定する。
		/// </summary>
		public static void SetBattleHelp( bool help )
		{
			SaveDataManager ins = SaveDataManager.Instance;
			ins.optionData.battleHelp = help;
		}

		/// <summary>
		/// オプション設定を初期化する。
		/// </summary>
		public static void ResetOption()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			// Default option values. Initialize calls this right after replacing optionData, and
			// it can also be called alone to restore options without touching progress.
			ins.optionData.bgmVolume = 1.0f;
			ins.optionData.seVolume = 1.0f;
			ins.optionData.voiceVolume = 0.0f;
			ins.optionData.cursorMemoryType = UiCursorMemoryType.None;
			ins.optionData.atbSetting = true;
			ins.optionData.messageSkip = false;
			ins.optionData.playerVoice = false;
			ins.optionData.battleHelp = true;
		}

		/// <summary>
		/// パーティメンバーの配列を返す。
		/// </summary>
		public static int[] GetPartyMember()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			// Returns the live array rather than a copy, so writes by the caller change what the
			// next save stores.
			return ins.partyMember;
		}

		/// <summary>
		/// フィールドメンバーを取得する。
		/// </summary>
		public static int[] GetFieldMember()
		{
			SaveDataManager ins = SaveDataManager.Instance;
			// Also returns the live array; CreateHeader reads these three ids to fill the slot
			// header.
			return ins.fieldMember;
		}

		/// <summary>
		/// 料理を食べる。
		/// </summary>
		public static bool EatCooking( int itemId )
		{
			ItemData data;
			// Rejects ids that ParameterManager cannot resolve and items whose type is not
			// COOKING; only a real cooking item starts an effect, bumps mealCount and triggers the
			// trophy check.
			if ( ParameterManager.GetItemData( itemId, out data ) == false )
			{
				return false;
			}

			if ( data.type != ITEM_TYPE.COOKING )
			{
				Debug.LogWarning( "EatCooking:このアイテムは料理ではありません。" );
				return false;
			}

			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;

			ins.cookingItemId = itemId;
			// A count of 1 means a single SubCookingContinuationCount call ends the effect, and
			// eating again replaces the current dish and restarts the count.
			ins.cookingContinuationCount = 1;

			TrophyManager.CheckTrophyUnlockCook( itemId );

			ins.militaryServiceData.mealCount += 1;
			// mealCount is capped at 999,999 like the other uint battle counters.
			if ( 999999 < ins.militaryServiceData.mealCount )
			{
				ins.militaryServiceData.mealCount = 999999;
			}

			return true;
		}

		/// <summary>
		/// 料理を食べているかどうか。
		/// </summary>
		public static bool IsEatCooking()
		{
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;

			// Item id 0 means no dish is active; SubCookingContinuationCount writes 0 when the
			// count runs out.
			return ( 0 < ins.cookingItemId );
		}

		/// <summary>
		/// 食べている料理のアイテムIDを取得する。
		/// </summary>
		public static int GetCookingItemId()
		{
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;
			return ins.cookingItemId;
		}

		/// <summary>
		/// 食べている料理の情報を取得する。
		/// </summary>
		public static bool GetCookingItemData( out ItemData itemData )
		{
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;

			// When nothing is being eaten, itemData is set to null and false is returned;
			// otherwise the result and out value come from ParameterManager.GetItemData.
			if ( IsEatCooking() == false )
			{
				itemData = null;
				return false;
			}
			
			if ( ParameterManager.GetItemData( ins.cookingItemId, out itemData ) == false )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 食べている料理の効果が有効なエンカウント数を取得する
		/// </summary>
		public static int GetCookingContinuationCount()
		{
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;

			return ins.cookingContinuationCount;
		}

		/// <summary>
		/// 食べている料理の効果が有効なエンカウント数を減らす
		/// </summary>
		public static void SubCookingContinuationCount()
		{
			var ins = SingletonMonoBehaviour<SaveDataManager>.Instance;

			// With the count of 1 set by EatCooking, one call drops it to 0, clears cookingItemId
			// and recalculates all parameters so the dish's effect is removed.
			ins.cookingContinuationCount -= 1;
			if ( ins.cookingContinuationCount <= 0 )
			{
				ins.cookingItemId = 0;
				ParameterManager.RecalcParameterAll();
			}
		}

		/// <summary>
		/// 浮遊船のトランスフォーム情報を保存
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="forward"></param>
		public static void SaveAirShipTransform( Vector3 pos, Vector3 forward )
		{
			var saveData = SingletonMonoBehaviour<SaveDataManager>.Instance;

			// Overwrites both vectors together; these are saved and loaded with the rest of the
			// data.
			saveData.airShipPosition = pos;
			saveData.airShipForward = forward;
		}

		/// <summary>
		/// 浮遊船のポジションを取得
		/// </summary>
		/// <returns></returns>
		public static Vector3 GetAirShipPosition()
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance.airShipPosition;
		}

		/// <summary>
		/// 浮遊船のフォワードを取得
		/// </summary>
		/// <returns></returns>
		public static Vector3 GetAirShipForward()
		{
			return SingletonMonoBehaviour<SaveDataManager>.Instance.airShipForward;
		}

		/// <summary>
		/// 進行度
		/// </summary>
		public static void SetProgression( int progress )
		{
			// Writes progress without the note unlock that SetEventProgress performs when progress
			// rises.
			SaveDataManager.Instance.eventProgression = progress;
		}

		/// <summary>
		/// Returns the same field as GetEventProgress.
		/// </summary>
		public static int GetProgression()
		{
			return SaveDataManager.Instance.eventProgression;
		}

		/// <summary>
		/// イベントフラグを取得 / セットする
		/// </summary>
		public static void SetEventFlag( int id, bool flag, EVENT_FLAG_INDEX indexType )
		{
			int index;
			int bit;
			// indexType is an offset in ints into eventFlag, so different flag groups share one
			// array.
			GetEventFlagIndex( id, out index, out bit, indexType );
			
			if ( flag )
			{
				// Only the low five bits of bit are used for the shift; with a non-negative id,
				// bit is already 0 to 31.
				SaveDataManager.Instance.eventFlag[index] |= 1 << ( bit & 31 );
			}
			else
			{
				SaveDataManager.Instance.eventFlag[index] &= ~( 1 << ( bit & 31 ) );
			}
		}

		/// <summary>
		/// Reads the same bit that SetEventFlag writes, using the same index calculation.
		/// </summary>
		public static bool GetEventFlag( int id, EVENT_FLAG_INDEX indexType )
		{
			int index;
			int bit;
			GetEventFlagIndex( id, out index, out bit, indexType );

			return (  SaveDataManager.Instance.eventFlag[index] & ( 1 << bit ) ) != 0;
		}
		
		/// <summary>
		/// イベントフラグ用のビットテーブルの取得
		/// </summary>
		public static void GetEventFlagIndex( int id, out int index, out int bit, EVENT_FLAG_INDEX indexType )
		{
			// Each int holds 32 flags. For example, id 70 with an indexType of 0 maps to index 2
			// and bit 6. The resulting index must stay below eventNum (2500).
			index = id / 32 + (int)indexType;
			bit = ( id % 32 );
		}

		/// <summary>
		/// 進行度以外のイベントフラグを保存する
		/// </summary>
		public static void SetEventVariable( uint id, float val )
		{
			// id indexes eventVariable directly, so it must be below eventNum (2500), or the array
			// access throws.
			SaveDataManager.Instance.eventVariable[id] = val;
		}

		/// <summary>
		/// 進行度以外のイベントフラグを取得
		/// </summary>
		public static float GetEventVariable( uint id )
		{
			return SaveDataManager.Instance.eventVariable[id];
		}

		/// <summary>
		/// 持ち物情報
		/// </summary>
		public static HaveItemInfo[] GetHaveItemInfo()
		{
			// Returns the whole 4096-entry pool, including free records whose itemId is 0.
			return SaveDataManager.Instance.haveItemInfo;
		}
		
		public static List<HaveItemInfo> GetHaveItemList()
		{
			// Records with a nonzero itemId after a load; live list, not a copy.
			return SaveDataManager.Instance.haveItemList;
		}

		public static List<HaveItemInfo> GetFreeItemList()
		{
			// Unused records that new items can take; Load refills it from every record whose
			// itemId is 0.
			return SaveDataManager.Instance.freeItemList;
		}

		public static short[] GetSortItemInfo( ITEM_TYPE _type, int _charaId = -1 )
		{
			var instance = SaveDataManager.Instance;
			// Maps an item type to its sort array, with DUMMYSTONE going to the materia array.
			// Weapons need a character id from 1 to 7 to pick one of seven arrays. Any other type
			// or character id returns null.
			switch( _type )
			{
				case ITEM_TYPE.CONSUM:			return instance.comsumeItemSortData;
				case ITEM_TYPE.MATERIAL:		return instance.materialItemSortData;
				case ITEM_TYPE.EVENT:			return instance.eventItemSortData;
				case ITEM_TYPE.ACCESSORY:		return instance.accessoryItemSortData;
				case ITEM_TYPE.DUMMYSTONE:		return instance.materiaItemSortData;
				case ITEM_TYPE.WEAPON:
					{
						switch( _charaId )
						{
							case 1: return instance.weaponItemSortData_PLAYER;
							case 2: return instance.weaponItemSortData_ELVEZO;
							case 3: return instance.weaponItemSortData_TSUKUSHI;
							case 4: return instance.weaponItemSortData_YOMI;
							case 5: return instance.weaponItemSortData_KISHIL;
							case 6: return instance.weaponItemSortData_SION;
							case 7: return instance.weaponItemSortData_GRIMREAPER;
						}
					}
					break;
			}

			return null;
		}

		public static void SetSortItemInfo( ITEM_TYPE _type, short[] _list, int _charaId = -1 )
		{
			var instance = SaveDataManager.Instance;
			// Replaces the stored array reference with the caller's list; a type or character id
			// with no match is ignored without notice.
			switch( _type )
			{
				case ITEM_TYPE.CONSUM:			instance.comsumeItemSortData = _list; break;
				case ITEM_TYPE.MATERIAL:		instance.materialItemSortData = _list; break;
				case ITEM_TYPE.EVENT:			instance.eventItemSortData = _list; break;
				case ITEM_TYPE.ACCESSORY:		instance.accessoryItemSortData = _list; break;
				case ITEM_TYPE.DUMMYSTONE:		instance.materiaItemSortData = _list; break;
				case ITEM_TYPE.WEAPON:
					{
						switch( _charaId )
						{
							case 1: instance.weaponItemSortData_PLAYER = _list; break;
							case 2: instance.weaponItemSortData_ELVEZO = _list; break;
							case 3: instance.weaponItemSortData_TSUKUSHI = _list; break;
							case 4: instance.weaponItemSortData_YOMI = _list; break;
							case 5: instance.weaponItemSortData_KISHIL = _list; break;
							case 6: instance.weaponItemSortData_SION = _list; break;
							case 7: instance.weaponItemSortData_GRIMREAPER = _list; break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：人物
		/// </summary>
		private void UpdateBraveStoryPerson( int progress )
		{
			// 進行度に対して開放 もしくは フラグに対して開放
			List<BraveStoryPersonData> paramList = ParameterManager.GetBraveStoryPersonList();
			// Goes through the person entries in parameter order, so entry ii in the parameter
			// list and braveStroyData.person[ii] describe the same person. Entries that are
			// already open are skipped, so they are not marked new again.
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				if ( braveStroyData.person[ii].isOpen )
				{
					continue;
				}

				// 進行度
				bool canOpenByProgress =  ( 0 < paramList[ii].progress1 )
											&& ( paramList[ii].progress1 <= progress );

				// グローバルフラグ
				bool canOpenByFlag = !( paramList[ii].globalFlag.IsNullOrEmpty() )
										&& Common.GetEventFlag( paramList[ii].globalFlag );

				// An entry opens when its progress1 is positive and reached, or when its global
				// flag is set. For example, progress1 300 with progress 350 opens it; progress1 0
				// can open only through the flag. Opening also sets the new marker.
				if ( canOpenByProgress || canOpenByFlag )
				{
					braveStroyData.person[ii].isOpen = true;
					braveStroyData.person[ii].isNew = true;
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー：メモ
		/// </summary>
		private void UpdateBraveStoryMemo( int progress )
		{
			// 進行度に対して開放 もしくは フラグに対して開放
			List<BraveStoryMemoData> paramList = ParameterManager.GetBraveStoryMemoList();
			// Same unlock rule as persons, but using each memo's progress field.
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				if ( braveStroyData.memo[ii].isOpen )
				{
					continue;
				}

				// 進行度
				bool canOpenByProgress =  ( 0 < paramList[ii].progress )
											&& ( paramList[ii].progress <= progress );

				// グローバルフラグ
				bool canOpenByFlag = !( paramList[ii].globalFlag.IsNullOrEmpty() )
										&& Common.GetEventFlag( paramList[ii].globalFlag );

				if ( canOpenByProgress || canOpenByFlag )
				{
					braveStroyData.memo[ii].isOpen = true;
					braveStroyData.memo[ii].isNew = true;
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー：WEB付録ノート
		/// </summary>
		private void UpdateBraveStoryNote( int progress )
		{
			// Guards against a note array that Initialize has not allocated yet, since
			// SetEventProgress can call this directly.
			if ( braveStroyData.note == null )
			{
				return;
			}

			// 進行度に対して開放 もしくは フラグに対して開放
			List<BraveStoryNoteData> paramList = ParameterManager.GetBraveStoryNoteList();
			// Same unlock rule as persons, using each note's progress1 field.
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				if ( braveStroyData.note[ii].isOpen )
				{
					continue;
				}

				// 進行度
				bool canOpenByProgress =  ( 0 < paramList[ii].progress1 )
											&& ( paramList[ii].progress1 <= progress );

				// グローバルフラグ
				bool canOpenByFlag = !( paramList[ii].globalFlag.IsNullOrEmpty() )
										&& Common.GetEventFlag( paramList[ii].globalFlag );

				if ( canOpenByProgress || canOpenByFlag )
				{
					braveStroyData.note[ii].isOpen = true;
					braveStroyData.note[ii].isNew = true;
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー：地理
		/// </summary>
		private void UpdateBraveStoryGeography( int progress )
		{
			// グループ
			List<BraveStoryLocationData> locationList = ParameterManager.GetBraveStoryLocationList();
			// Visits every floor of every location and uses the floor's own index into
			// arraiveGeography.
			for ( int ii = 0; ii < locationList.Count; ++ii )
			{
				// フロア
				for ( int jj = 0; jj < locationList[ii].floorList.Count; ++jj )
				{
					int index = locationList[ii].floorList[jj].index;
					int progress1 = locationList[ii].floorList[jj].progress1;

					// Only entries that AddNewGeography marked as new but that are not open yet
					// are considered, so a floor never reached stays closed whatever the progress.
					if ( braveStroyData.arraiveGeography[index].isOpen == false
							&& braveStroyData.arraiveGeography[index].isNew )
					{
						// progress1 0 opens the floor at once; a positive progress1 waits until
						// progress reaches it. For example, progress1 500 opens at progress 500 or
						// more.
						if ( progress1 == 0
							 || ( 0 < progress1
								  && progress1 <= progress ) )
						{
							braveStroyData.arraiveGeography[index].isOpen = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー：協力しずなシステム
		/// </summary>
		private void UpdateBraveStoryCoop()
		{
			// Unlike the other update methods, this does not depend on progress: a coop entry
			// opens once every materia whose skill is one of its needed skills has been obtained.
			List<BraveStoryCoopData> coopParamList = ParameterManager.GetBraveStoryCoopList();
			List<BraveStoryMateriaData> materiaParamList = ParameterManager.GetBraveStoryMateriaList();

			for ( int ii = 0; ii < coopParamList.Count; ++ii )
			{
				if ( braveStroyData.coop[ii].isOpen )
				{
					// 既に解放されている
					continue;
				}
					
				SkillData skillData;
				// Coop ids double as skill ids; an entry without skill data is skipped and stays
				// closed.
				if ( !ParameterManager.GetSkillData( coopParamList[ii].id, out skillData ) )
				{
					continue;
				}

				// 必要となるスキルが取得されていない場合は解放されない
				bool canOpen = true;

				// Checks each materia item against the three needed skill ids, where 0 or less
				// means no requirement. The first needed skill found on a materia that is not
				// obtained blocks the entry. If no materia carries a needed skill, the entry
				// opens.
				for ( int jj = 0; jj < materiaParamList.Count; ++jj )
				{
					ItemData item = null;
					if ( !ParameterManager.GetItemData( materiaParamList[jj].id, out item ) )
					{
						continue;
					}

					// 必要なスキルが取得されていなければ解放しない
					if ( skillData.needSkillId1 > 0
						 && item.param.skillId == skillData.needSkillId1
						 && !( braveStroyData.getMateria[jj].isOpen ) )
					{
						canOpen = false;
						break;
					}

					if ( skillData.needSkillId2 > 0
						 && item.param.skillId == skillData.needSkillId2
						 && !( braveStroyData.getMateria[jj].isOpen ) )
					{
						canOpen = false;
						break;
					}

					if ( skillData.needSkillId3 > 0
						 && item.param.skillId == skillData.needSkillId3
						 && !( braveStroyData.getMateria[jj].isOpen ) )
					{
						canOpen = false;
						break;
					}
				}

				// Marks the entry open and new in the same step, like the progress-based unlocks.
				if ( canOpen )
				{
					braveStroyData.coop[ii].isOpen = true;
					braveStroyData.coop[ii].isNew = true;
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー情報を更新
		/// </summary>
		public static void UpdateBraveStory()
		{
			var ins = SaveDataManager.Instance;

			// Uses EventManager's current progression rather than the stored eventProgression
			// field.
			int progress = EventManager.EventProgression;
			
			// Persons, memos, notes and geography use the progress value; coop runs last and
			// depends only on which materia have been obtained.
			ins.UpdateBraveStoryPerson( progress );
			ins.UpdateBraveStoryMemo( progress );
			ins.UpdateBraveStoryNote( progress );
			ins.UpdateBraveStoryGeography( progress );

			ins.UpdateBraveStoryCoop();
		}

		/// <summary>
		/// ブレイヴストーリー：所持品
		/// </summary>
		public static bool AddNewItem( int itemID )
		{
			// Returns true only the first time an item is obtained. A repeat keeps any new marker
			// that has not been viewed yet, because the marker is combined with OR rather than
			// overwritten.
			var ins = SaveDataManager.Instance;

			ItemData item;
			if ( ParameterManager.GetItemData( itemID, out item ) == false )
			{
				return false;
			}

			bool isNew = false;
			// Accessories, materia (DUMMYSTONE) and weapons each have their own list; every other
			// item type goes to the general item list. An id missing from its list leaves isNew
			// false.
			switch ( item.type )
			{
				case ITEM_TYPE.ACCESSORY:
					{
						List<BraveStoryAccessoryData> paramList = ParameterManager.GetBraveStoryAccessoryList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							isNew = !( ins.braveStroyData.getAccessory[index].isOpen );
							ins.braveStroyData.getAccessory[index].isOpen = true;
							ins.braveStroyData.getAccessory[index].isNew |= isNew;
						}
					}
					break;

				case ITEM_TYPE.DUMMYSTONE:
					{
						List<BraveStoryMateriaData> paramList = ParameterManager.GetBraveStoryMateriaList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							isNew = !( ins.braveStroyData.getMateria[index].isOpen );
							ins.braveStroyData.getMateria[index].isOpen = true;
							ins.braveStroyData.getMateria[index].isNew |= isNew;
						}
					}
					break;

				case ITEM_TYPE.WEAPON:
					{
						List<BraveStoryWeaponData> paramList = ParameterManager.GetBraveStoryWeaponList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							isNew = !( ins.braveStroyData.getWeapon[index].isOpen );
							ins.braveStroyData.getWeapon[index].isOpen = true;
							ins.braveStroyData.getWeapon[index].isNew |= isNew;
						}
					}
					break;

				default:
					{
						List<BraveStoryItemData> paramList = ParameterManager.GetBraveStoryItemList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							isNew = !( ins.braveStroyData.getItem[index].isOpen );
							ins.braveStroyData.getItem[index].isOpen = true;
							ins.braveStroyData.getItem[index].isNew |= isNew;
						}
					}
					break;
			}

			return isNew;
		}
	
		/// <summary>
		/// ブレイヴストーリー：所持品
		/// </summary>
		public static bool IsGotItem( int itemID )
		{
			// Same lookup as AddNewItem, but only reads the open flag; an unknown item or one
			// missing from its list gives false.
			var ins = SaveDataManager.Instance;

			ItemData item;
			if ( ParameterManager.GetItemData( itemID, out item ) == false )
			{
				return false;
			}

			switch ( item.type )
			{
				case ITEM_TYPE.ACCESSORY:
					{
						List<BraveStoryAccessoryData> paramList = ParameterManager.GetBraveStoryAccessoryList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							return ins.braveStroyData.getAccessory[index].isOpen;
						}
					}
					break;

				case ITEM_TYPE.DUMMYSTONE:
					{
						List<BraveStoryMateriaData> paramList = ParameterManager.GetBraveStoryMateriaList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							return ins.braveStroyData.getMateria[index].isOpen;
						}
					}
					break;

				case ITEM_TYPE.WEAPON:
					{
						List<BraveStoryWeaponData> paramList = ParameterManager.GetBraveStoryWeaponList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							return ins.braveStroyData.getWeapon[index].isOpen;
						}
					}
					break;

				default:
					{
						List<BraveStoryItemData> paramList = ParameterManager.GetBraveStoryItemList();
						int index = paramList.FindIndex( x => ( x.id == itemID ) );
						if ( 0 <= index )
						{
							return ins.braveStroyData.getItem[index].isOpen;
						}
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// ブレイヴストーリー：所持品
		/// </summary>
		public static bool IsNewItem( int itemID )
		{
			// Reads the new marker through the same type routing; false when the item or entry is
			// not found.
			var ins = SaveDataManager.Instance;

			ItemData item;
			if ( ParameterManager.GetItemData( itemID, out item ) == false )
			{
				return false;
			}

			switch ( item.type )
			{
				case ITEM_TYPE.ACCESSORY:
				{
					List<BraveStoryAccessoryData> paramList = ParameterManager.GetBraveStoryAccessoryList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						return ins.braveStroyData.getAccessory[index].isNew;
					}
				}
				break;

				case ITEM_TYPE.DUMMYSTONE:
				{
					List<BraveStoryMateriaData> paramList = ParameterManager.GetBraveStoryMateriaList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						return ins.braveStroyData.getMateria[index].isNew;
					}
				}
				break;

				case ITEM_TYPE.WEAPON:
				{
					List<BraveStoryWeaponData> paramList = ParameterManager.GetBraveStoryWeaponList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						return ins.braveStroyData.getWeapon[index].isNew;
					}
				}
				break;

				default:
				{
					List<BraveStoryItemData> paramList = ParameterManager.GetBraveStoryItemList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						return ins.braveStroyData.getItem[index].isNew;
					}
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// ブレイヴストーリー：所持品
		/// </summary>
		public static void SetNewBraveStoryItem( int itemID, bool flag )
		{
			// Sets the new marker through the same type routing; an unknown item or entry does
			// nothing.
			var ins = SaveDataManager.Instance;

			ItemData item;
			if ( ParameterManager.GetItemData( itemID, out item ) == false )
			{
				return;
			}

			switch ( item.type )
			{
				case ITEM_TYPE.ACCESSORY:
				{
					List<BraveStoryAccessoryData> paramList = ParameterManager.GetBraveStoryAccessoryList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						ins.braveStroyData.getAccessory[index].isNew = flag;
					}
				}
				break;

				case ITEM_TYPE.DUMMYSTONE:
				{
					List<BraveStoryMateriaData> paramList = ParameterManager.GetBraveStoryMateriaList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						ins.braveStroyData.getMateria[index].isNew = flag;
					}
				}
				break;

				case ITEM_TYPE.WEAPON:
				{
					List<BraveStoryWeaponData> paramList = ParameterManager.GetBraveStoryWeaponList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						ins.braveStroyData.getWeapon[index].isNew = flag;
					}
				}
				break;

				default:
				{
					List<BraveStoryItemData> paramList = ParameterManager.GetBraveStoryItemList();
					int index = paramList.FindIndex( x => ( x.id == itemID ) );
					if ( 0 <= index )
					{
						ins.braveStroyData.getItem[index].isNew = flag;
					}
				}
				break;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：魔物
		/// </summary>
		public static bool AddEncountMonster( int monsterID, LotTable.DROP_FLG lotFlag )
		{
			// Monsters are found by character id. The new marker is set only on the first
			// encounter, and drop flags build up with OR, so each kind of drop once seen stays
			// recorded.
			var ins = SaveDataManager.Instance;

			List<BraveStoryMonsterData> paramList = ParameterManager.GetBraveStoryMonsterList();
			int index = paramList.FindIndex( x => ( x.characterId == monsterID ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.encountMonster[index].isNew |= !( ins.braveStroyData.encountMonster[index].isOpen );
				ins.braveStroyData.encountMonster[index].isOpen = true;
				
				ins.braveStroyData.encountMonster[index].dropFlag |= lotFlag;
				
				return true;
			}
			Debug.LogWarning( "failed add encount monster:" + monsterID );
			return false;
		}

		/// <summary>
		/// On a hit, encountMonster receives a copy of the stored struct, so changing it does not
		/// change the save data; on a miss, the ref value is left as it was and a warning is
		/// logged.
		/// </summary>
		public static bool IsEnoucntMonster( int monsterID, ref BraveStoryEncountMonster encountMonster )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryMonsterData> paramList = ParameterManager.GetBraveStoryMonsterList();
			int index = paramList.FindIndex( x => ( x.characterId == monsterID ) );
			if ( 0 <= index )
			{
				encountMonster = ins.braveStroyData.encountMonster[index];
				return ins.braveStroyData.encountMonster[index].isOpen;
			}
			Debug.LogWarning( "failed get encount monster:" + monsterID );
			return false;
		}

		/// <summary>
		/// The new marker of a monster found by character id; false when the id is not in the list.
		/// </summary>
		public static bool IsNewEnoucntMonster( int monsterID )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryMonsterData> paramList = ParameterManager.GetBraveStoryMonsterList();
			int index = paramList.FindIndex( x => ( x.characterId == monsterID ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.encountMonster[index].isNew;
			}
			return false;
		}

		public static void SetNewEnoucntMonster( int monsterID, bool flag )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryMonsterData> paramList = ParameterManager.GetBraveStoryMonsterList();
			int index = paramList.FindIndex( x => ( x.characterId == monsterID ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.encountMonster[index].isNew = flag;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：ショップ
		/// </summary>
		public static bool AddNewShop( int shopID )
		{
			// Same first-time rule as AddEncountMonster: the new marker is set only while the shop
			// is still closed, and the return value only reports whether the shop id was found.
			var ins = SaveDataManager.Instance;

			List<BraveStoryShopData> paramList = ParameterManager.GetBraveStoryShopList();
			int index = paramList.FindIndex( x => ( x.id == shopID ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.talkShop[index].isNew |= !( ins.braveStroyData.talkShop[index].isOpen );
				ins.braveStroyData.talkShop[index].isOpen = true;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Reports whether the shop has been opened by AddNewShop; false for an unknown id.
		/// </summary>
		public static bool IsToldShop( int shopID )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryShopData> paramList = ParameterManager.GetBraveStoryShopList();
			int index = paramList.FindIndex( x => ( x.id == shopID ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.talkShop[index].isOpen;
			}
			return false;
		}

		public static bool IsNewShop( int shopID )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryShopData> paramList = ParameterManager.GetBraveStoryShopList();
			int index = paramList.FindIndex( x => ( x.id == shopID ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.talkShop[index].isNew;
			}
			return false;
		}

		public static void SetNewShop( int shopID, bool flag )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryShopData> paramList = ParameterManager.GetBraveStoryShopList();
			int index = paramList.FindIndex( x => ( x.id == shopID ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.talkShop[index].isNew = flag;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：地理・場所
		/// </summary>
		public static bool AddNewGeography( string floorId )
		{
			// Finds the first location that has a floor with this id. The entry is only marked new
			// here; UpdateBraveStoryGeography opens it later. Returns true as soon as the floor is
			// found.
			var ins = SaveDataManager.Instance;

			List<BraveStoryLocationData> paramList = ParameterManager.GetBraveStoryLocationList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				int floorIndex = paramList[ii].floorList.FindIndex( x => ( x.floorId == floorId ) );
				if ( 0 <= floorIndex )
				{
					ins.braveStroyData.arraiveGeography[paramList[ii].floorList[floorIndex].index].isNew
							|= !( ins.braveStroyData.arraiveGeography[paramList[ii].floorList[floorIndex].index].isOpen );

					// A floor that is new and not open yet becomes TrophyManager's new location;
					// any other case clears it to null.
					if ( ins.braveStroyData.arraiveGeography[paramList[ii].floorList[floorIndex].index].isNew
						&& !ins.braveStroyData.arraiveGeography[paramList[ii].floorList[floorIndex].index].isOpen )
					{
						TrophyManager.Instance.NewLocationId = floorId;
					}
					else
					{
						TrophyManager.Instance.NewLocationId = null;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the open flag of the first matching floor; false when no location has the id.
		/// </summary>
		public static bool IsArrivedGeography( string floorId )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryLocationData> paramList = ParameterManager.GetBraveStoryLocationList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				int floorIndex = paramList[ii].floorList.FindIndex( x => ( x.floorId == floorId ) );
				if ( 0 <= floorIndex )
				{
					return ins.braveStroyData.arraiveGeography[paramList[ii].floorList[floorIndex].index].isOpen;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the new marker of the first matching floor; false when no location has the id.
		/// </summary>
		public static bool IsNewArrivedGeography( string floorId )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryLocationData> paramList = ParameterManager.GetBraveStoryLocationList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				int index = paramList[ii].floorList.FindIndex( x => ( x.floorId == floorId ) );
				if ( 0 <= index )
				{
					return ins.braveStroyData.arraiveGeography[paramList[ii].floorList[index].index].isNew;
				}
			}
			return false;
		}

		public static void SetNewArrivedGeography( string floorId, bool flag )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryLocationData> paramList = ParameterManager.GetBraveStoryLocationList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				// Unlike the reading methods, the loop does not stop at the first match; every
				// location with a matching floor id gets the flag.
				int index = paramList[ii].floorList.FindIndex( x => ( x.floorId == floorId ) );
				if ( 0 <= index )
				{
					ins.braveStroyData.arraiveGeography[paramList[ii].floorList[index].index].isNew = flag;
				}
			}
		}

		/// <summary>
		/// ブレイヴストーリー：人物
		/// </summary>
		public static bool IsNewPerson( int characterId )
		{
			// Persons are found by character id, not by position; an unknown id gives false.
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryPersonData> paramList = ParameterManager.GetBraveStoryPersonList();
			int index = paramList.FindIndex( x => ( x.characterId == characterId ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.person[index].isNew;
			}
			return false;
		}

		/// <summary>
		/// Sets the new marker for the person with this character id; an unknown id does nothing.
		/// </summary>
		public static void SetNewPerson( int characterId, bool flag )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryPersonData> paramList = ParameterManager.GetBraveStoryPersonList();
			int index = paramList.FindIndex( x => ( x.characterId == characterId ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.person[index].isNew = flag;
			}
		}

		public static bool IsOpenPerson( int characterId )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryPersonData> paramList = ParameterManager.GetBraveStoryPersonList();
			int index = paramList.FindIndex( x => ( x.characterId == characterId ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.person[index].isOpen;
			}
			return false;
		}

		/// <summary>
		/// ブレイヴストーリー：メモ
		/// </summary>
		public static bool IsNewMemo( int index )
		{
			// Memos are addressed by position in the memo list, not by id; the loop returns only
			// when index falls between 0 and Count - 1, else false.
			var ins = SaveDataManager.Instance;

			List<BraveStoryMemoData> paramList = ParameterManager.GetBraveStoryMemoList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				if ( ii == index )
				{
					return ins.braveStroyData.memo[ii].isNew;
				}
			}
			return false;
		}

		/// <summary>
		/// Same position rule as IsNewMemo; an index outside the list does nothing.
		/// </summary>
		public static void SetNewMemo( int index, bool flag )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryMemoData> paramList = ParameterManager.GetBraveStoryMemoList();
			for ( int ii = 0; ii < paramList.Count; ++ii )
			{
				if ( ii == index )
				{
					ins.braveStroyData.memo[ii].isNew = flag;
				}
			}
		}
		
		public static bool IsOpenMemo( int index )
		{
			var ins = SaveDataManager.Instance;

			List<BraveStoryMemoData> paramList = ParameterManager.GetBraveStoryMemoList();
			// Rejects negative indexes and ones at or past the memo list count before reading the
			// array.
			if ( index < 0 || paramList.Count <= index )
			{
				return false;
			}
			return ins.braveStroyData.memo[index].isOpen;
		}
		
		/// <summary>
		/// ブレイヴストーリー：WEB付録ノート
		/// </summary>
		public static bool IsNewNote( int id )
		{
			// Notes are found by their id field; an unknown id gives false.
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryNoteData> paramList = ParameterManager.GetBraveStoryNoteList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.note[index].isNew;
			}
			return false;
		}
		
		public static void SetNewNote( int id, bool flag )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryNoteData> paramList = ParameterManager.GetBraveStoryNoteList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.note[index].isNew = flag;
			}
		}
		
		public static bool IsOpenNote( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryNoteData> paramList = ParameterManager.GetBraveStoryNoteList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.note[index].isOpen;
			}
			return false;
		}

		/// <summary>
		/// ブレイヴストーリー：協力しずなシステム
		/// </summary>
		public static bool IsOpenCoop( int id )
		{
			// Coop entries are found by id; they are opened by UpdateBraveStoryCoop, not by an Add
			// method here.
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryCoopData> paramList = ParameterManager.GetBraveStoryCoopList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.coop[index].isOpen;
			}
			return false;
		}
		
		public static bool IsNewCoop( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryCoopData> paramList = ParameterManager.GetBraveStoryCoopList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.coop[index].isNew;
			}
			return false;
		}
		
		public static void SetNewCoop( int id, bool flag )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryCoopData> paramList = ParameterManager.GetBraveStoryCoopList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.coop[index].isNew = flag;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：浄化戦闘システム
		/// </summary>
		public static bool AddNewSublimation( int id )
		{
			// Same first-time rule as the other Add methods: the new marker is set only while the
			// entry is closed, and true only means the id exists.
			var ins = SaveDataManager.Instance;
			
			List<BraveStorySublimationData> paramList = ParameterManager.GetBraveStorySublimationList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.sublimation[index].isNew |= !( ins.braveStroyData.sublimation[index].isOpen );
				ins.braveStroyData.sublimation[index].isOpen = true;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Reports whether AddNewSublimation has opened the entry; false for an unknown id.
		/// </summary>
		public static bool IsOpenSublimation( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStorySublimationData> paramList = ParameterManager.GetBraveStorySublimationList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.sublimation[index].isOpen;
			}
			return false;
		}
		
		public static bool IsNewSublimation( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStorySublimationData> paramList = ParameterManager.GetBraveStorySublimationList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.sublimation[index].isNew;
			}
			return false;
		}
		
		public static void SetNewSublimation( int id, bool flag )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStorySublimationData> paramList = ParameterManager.GetBraveStorySublimationList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.sublimation[index].isNew = flag;
			}
		}

		/// <summary>
		/// ブレイヴストーリー：しずなシステム
		/// </summary>
		public static bool AddNewElvezoSystem( int id )
		{
			// Same first-time rule as AddNewSublimation, on the elvezoSystem array.
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryElvezoSystemData> paramList = ParameterManager.GetBraveStoryElvezoSystemList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.elvezoSystem[index].isNew |= !( ins.braveStroyData.elvezoSystem[index].isOpen );
				ins.braveStroyData.elvezoSystem[index].isOpen = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reports whether AddNewElvezoSystem has opened the entry; false for an unknown id.
		/// </summary>
		public static bool IsOpenElvezoSystem( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryElvezoSystemData> paramList = ParameterManager.GetBraveStoryElvezoSystemList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.elvezoSystem[index].isOpen;
			}
			return false;
		}
		
		public static bool IsNewElvezoSystem( int id )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryElvezoSystemData> paramList = ParameterManager.GetBraveStoryElvezoSystemList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				return ins.braveStroyData.elvezoSystem[index].isNew;
			}
			return false;
		}
		
		public static void SetNewElvezoSystem( int id, bool flag )
		{
			var ins = SaveDataManager.Instance;
			
			List<BraveStoryElvezoSystemData> paramList = ParameterManager.GetBraveStoryElvezoSystemList();
			int index = paramList.FindIndex( x => ( x.id == id ) );
			if ( 0 <= index )
			{
				ins.braveStroyData.elvezoSystem[index].isNew = flag;
			}
		}

		/// <summary>
		/// 購入数（売却数）を記録する
		/// </summary>
		public static bool AddSellCount( int shopId, int itemId, uint count )
		{
			// Shop ids are made relative to the serial number that Common returns for the name
			// SHOP_100, and only the results 0 to 15 match the 16 rows from Initialize.
			shopId -= Common.GetSerialNumber( "SHOP_100" );
			if ( shopId < 0 || 16 <= shopId )
			{
				return false;
			}
			
			// 記録のときは +1しない
			int tableIndex = ( itemId - 2000 );
			// Item ids map to counters as itemId - 2000, and only 1 to 511 are accepted. For
			// example, 2005 uses counter 5, while 2000 and 2512 are rejected.
			if ( tableIndex <= 0 || 512 <= tableIndex )
			{
				return false;
			}

			var ins = SaveDataManager.Instance;

			// Adds without a cap; the counter is a uint.
			ins.shopSellData[shopId].sellCount[tableIndex] += count;

			return true;
		}

		/// <summary>
		/// 購入数（売却数）を取得する
		/// </summary>
		public static uint GetSellCount( int shopId, int itemId )
		{
			// Same shop and item range checks as AddSellCount; an out-of-range pair reads as 0.
			shopId -= Common.GetSerialNumber( "SHOP_100" );
			if ( shopId < 0 || 16 <= shopId )
			{
				return 0;
			}
			
			// 記録のときは +1しない
			int tableIndex = ( itemId - 2000 );
			if ( tableIndex <= 0 || 512 <= tableIndex )
			{
				return 0;
			}
			
			var ins = SaveDataManager.Instance;
			return ins.shopSellData[shopId].sellCount[tableIndex];
		}

		/// <summary>
		/// 購入数（売却数）をリセットする
		/// </summary>
		public static bool ResetSellCount( int shopId, int itemId, int resetNum )
		{
			shopId -= Common.GetSerialNumber( "SHOP_100" );
			if ( shopId < 0 || 16 <= shopId )
			{
				return false;
			}
			
			// 記録のときは +1しない
			int tableIndex = ( itemId - 2000 );
			if ( tableIndex <= 0 || 512 <= tableIndex )
			{
				return false;
			}
			
			var ins = SaveDataManager.Instance;
			// Subtracts and clamps at zero. For example, a count of 5 with resetNum 8 stores 0,
			// and a count of 8 with resetNum 3 stores 5.
			int num = (int)ins.shopSellData[shopId].sellCount[tableIndex] - resetNum;
			if ( num < 0 )
			{
				num = 0;
			}
			ins.shopSellData[shopId].sellCount[tableIndex] = (uint)num;

			return true;
		}

		/// <summary>
		/// 交換可能な状態であるか
		/// </summary>
		public static bool IsExchange( int shopId, ref ExchangeItemData exchangeItemData )
		{
			// Uses the same shop offset as the counters; an exchange with no required materials is
			// never available.
			shopId -= Common.GetSerialNumber( "SHOP_100" );
			if ( shopId < 0 || 16 <= shopId )
			{
				return false;
			}

			// 交換条件がない
			int exchangeNum = exchangeItemData.needMaterialIdList.Count;
			if ( exchangeNum == 0 )
			{
				return false;
			}

			var ins = SaveDataManager.Instance;

			for ( int ii = 0; ii < exchangeNum; ++ii )
			{
				// 配列添字
				int tableIndex = ( (int)exchangeItemData.needMaterialIdList[ii] - 2000 );
				// Each required material id is mapped with the same itemId - 2000 rule, and one id
				// out of range makes the whole exchange unavailable.
				if ( tableIndex <= 0 || 512 <= tableIndex )
				{
					return false;
				}

				// 交換条件を満たしていない
				if ( ins.shopSellData[shopId].sellCount[tableIndex] < exchangeItemData.needMaterialNumList[ii] )
				{
					// Every required material must have been bought at least its required number
					// of times; the first one short of that ends the check.
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 現在の進行度を取得する。
		/// </summary>
		public static int GetEventProgress()
		{
			// Returns the stored field, which Load restores and SetEventProgress or SetProgression
			// update.
			return SaveDataManager.Instance.eventProgression;
		}

		/// <summary>
		/// イベントの進行状態を設定する。
		/// </summary>
		/// <param name="progress"></param>
		public static void SetEventProgress( int progress )
		{
			var ins = SaveDataManager.Instance;
			
			// 上がっていたら更新
			if ( ins.eventProgression < progress )
			{
				ins.UpdateBraveStoryNote( progress );
			}

			ins.eventProgression = progress;
		}

		/// <summary>
		/// シャイニングポイントのリポップ情報を取得する
		/// </summary>
		public static ShiningPointRepopData GetShiningPointRepopData( int index )
		{
			// MMMMPPPP ( パーティマップ4桁 - シャイニングポイント4桁 )
			return SaveDataManager.Instance.shiningPointData[index];
		}

		/// <summary>
		/// シャイニングポイントのリポップ情報を保存する
		/// </summary>
		public static void SetShiningPointRepopData( int index, ShiningPointRepopData data )
		{
			// MMMMPPPP ( パーティマップ4桁 - シャイニングポイント4桁 )
			SaveDataManager.Instance.shiningPointData[index] = data;
		}
		
		/// <summary>
		/// 敵のリポップ情報を取得する
		/// </summary>
		public static bool IsEnemyRepop( string groupId )
		{
			var ins = SaveDataManager.Instance;
			// The string group id is converted to the numeric repop id that OffRepopEnemy takes.
			int groupNo = Common.GetRepopID( groupId );

			// A group that is already registered returns its stored repop state.
			for ( int ii = 0; ii < 100; ++ii )
			{
				if ( ins.enemyData[ii].groupId == groupNo )
				{
					return ins.enemyData[ii].isRepop;
				}
			}
			
			// A new group takes the first free slot and counts as repopping. When all 100 slots
			// are taken, nothing is recorded and the group still reports true.
			for ( int ii = 0; ii < 100; ++ii )
			{
				if ( ins.enemyData[ii].groupId < 0 )
				{
					ins.enemyData[ii].groupId = groupNo;
					break;
				}
			}
			
			return true;
		}

		/// <summary>
		/// リポップオフ
		/// </summary>
		public static void OffRepopEnemy( int repopId )
		{
			var ins = SaveDataManager.Instance;

			// Only a group already registered by IsEnemyRepop can be switched off; an unknown id
			// changes nothing.
			for ( int ii = 0; ii < 100; ++ii )
			{
				if ( ins.enemyData[ii].groupId == repopId )
				{
					ins.enemyData[ii].isRepop = false;
					break;
				}
			}
		}
		
		/// <summary>
		/// キャラクターの名前を取得する
		/// </summary>
		public static string GetCharacterName( int charaId  )
		{
			// Character ids 1 to 7 map to name slots 0 to 6; anything else reads as an empty
			// string.
			if ( charaId < 1 || 8 <= charaId )
			{
				return string.Empty;
			}

			return SaveDataManager.Instance.characterName[charaId - 1];
		}

		/// <summary>
		/// キャラクターの名前を設定する
		/// </summary>
		public static void SetCharacterName( int charaId, string charaName )
		{
			// Same 1 to 7 range as GetCharacterName; an out-of-range id is ignored. The name must
			// fit in 32 UTF-8 bytes to be saved.
			if ( charaId < 1 || 8 <= charaId )
			{
				return;
			}

			SaveDataManager.Instance.characterName[charaId - 1] = charaName;
		}

		/// ------------------------------------------------------------------------
		/// 浮遊船の名前を設定
		/// ------------------------------------------------------------------------
		public static string GetAirShipName()
		{
			return SaveDataManager.Instance.airShipName;
		}

		public static void InitAirShipName()
		{
			// Takes the default name from the UI message table entry SHP01; the name must fit in
			// 32 UTF-8 bytes when saved.
			string defaultName = null;
			ParameterManager.GetUIMessageData( "SHP01", out defaultName );
			SetAirShipName( defaultName );			
		}

		public static void SetAirShipName( string airShipName )
		{
			SaveDataManager.Instance.airShipName = airShipName;
		}

		/// ------------------------------------------------------------------------
		/// 従軍記録
		/// ------------------------------------------------------------------------
		public static void AddCommandSublimateCount()
		{
			// These int counters are not capped like the uint ones; the new total is passed to the
			// trophy check right away.
			SaveDataManager.Instance.militaryServiceData.commandSublimateCount += 1;
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.COMMAND_SUBLIMATE, SaveDataManager.Instance.militaryServiceData.commandSublimateCount );
		}

		public static void AddPassiveSublimateCount()
		{
			SaveDataManager.Instance.militaryServiceData.passiveSublimateCount += 1;
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.PASSIVE_SUBLIMATE, SaveDataManager.Instance.militaryServiceData.passiveSublimateCount );
		}
		
		public static void AddCoopElvezoSystemCount()
		{
			SaveDataManager.Instance.militaryServiceData.coopElvezoSystemCount += 1;
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.COOP_ELVEZO, SaveDataManager.Instance.militaryServiceData.coopElvezoSystemCount );
		}
		
		public static void AddJustKillCount()
		{
			SaveDataManager.Instance.militaryServiceData.justKillCount += 1;
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.JUST_KILL, SaveDataManager.Instance.militaryServiceData.justKillCount );
		}
		
		public static void AddOverKillCount()
		{
			SaveDataManager.Instance.militaryServiceData.overKillCount += 1;
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.OVER_KILL, SaveDataManager.Instance.militaryServiceData.overKillCount );
		}

		public static void AddKillFlag( LotTable.DROP_FLG flg )
		{
			// Drop flags add up with OR. 2047 is 2^11 - 1, so the trophy unlocks once all of the
			// lowest eleven bits have been set.
			SaveDataManager.Instance.militaryServiceData.killFlag |= (int)flg;
			if ( SaveDataManager.Instance.militaryServiceData.killFlag == 2047 )
			{
				TrophyManager.Unlock( TrophyManager.TROPHY_ID.TROPHY_ALL_KILL );
			}
		}

		public static void Military_AddBattleCount( uint _num = 1 )
		{
			// Adds and caps at 999,999, the same value as COUNT_LIMIT.
			SaveDataManager.Instance.militaryServiceData.battleCount += _num;
			if ( 999999 < SaveDataManager.Instance.militaryServiceData.battleCount )
			{
				SaveDataManager.Instance.militaryServiceData.battleCount = 999999;
			}
		}

		public static void Military_UpdateMaxDamege( uint _damege )
		{
			// Keeps only a new maximum; the trophy check runs only when the record rises.
			if ( _damege > SaveDataManager.Instance.militaryServiceData.maxDamage )
			{
				SaveDataManager.Instance.militaryServiceData.maxDamage = _damege;
				TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.DAMAGE, (int)_damege );
			}
		}

		public static void Military_AddElvezoSystemCount( uint _num = 1 )
		{
			// Caps the total at 999,999 and then passes it to the trophy check.
			SaveDataManager.Instance.militaryServiceData.elvezoCount += _num;
			if ( 999999 < SaveDataManager.Instance.militaryServiceData.elvezoCount )
			{
				SaveDataManager.Instance.militaryServiceData.elvezoCount = 999999;
			}
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.ELVEZO, (int)SaveDataManager.Instance.militaryServiceData.elvezoCount );
		}

		public static void Military_AddSublimationCount( uint _num = 1 )
		{
			// Same cap and trophy check as the elvezo counter.
			SaveDataManager.Instance.militaryServiceData.sublimationCount += _num;
			if ( 999999 < SaveDataManager.Instance.militaryServiceData.sublimationCount )
			{
				SaveDataManager.Instance.militaryServiceData.sublimationCount = 999999;
			}
			TrophyManager.CheckTrophyUnlockBattle( TrophyManager.TROPHY_COUNT_TYPE.SUBLIMATE, (int)SaveDataManager.Instance.militaryServiceData.sublimationCount );
		}

		public static void Military_AddShiningPointCount( uint _num = 1 )
		{
			// Capped at 999,999 with no trophy check.
			SaveDataManager.Instance.militaryServiceData.searchPointCount += _num;
			if ( 999999 < SaveDataManager.Instance.militaryServiceData.searchPointCount )
			{
				SaveDataManager.Instance.militaryServiceData.searchPointCount = 999999;
			}
		}

		public static void Millitary_AddOpenItemBoxCount( int _num = 1 )
		{
			// The int argument is cast to uint with no cap.
			SaveDataManager.Instance.militaryServiceData.getItemBoxCount += (uint)_num;
		}

		public static int GetOpenItemBoxRate()
		{
			// Opened boxes out of 101 (the value of itemBoxNum), truncated to a whole percent. For
			// example, 50 opened boxes gives 50 / 101 × 100 = 49.5, which becomes 49.
			return (int)( (float)SaveDataManager.Instance.militaryServiceData.getItemBoxCount / 101f * 100f );
		}
		
		public static int CalcMonsterDropItemCompleteRate()
		{
			// Counts possible drop slots over all Brave Story monsters and how many of them the
			// saved drop flags show as obtained. Monsters with no enemy data or no drop table are
			// left out.
			var ins = SaveDataManager.Instance;
			
			// ドロップアイテムの総数
			int dropItemCount = 0;
			// 取得済みのドロップアイテムの総数
			int gotDropItemCount = 0;
			
			// 魔物の一覧
			var list = ParameterManager.GetBraveStoryMonsterList();
			for ( int ii = 0, size = list.Count; ii < size; ++ii )
			{
				EnemyCharacter enemy = null;
				if ( !ParameterManager.GetEnemyCharacter( list[ii].characterId, out enemy ) )
				{
					continue;
				}
				
				// ドロップアイテム表を取得
				PresentData dropItemTable = null;
				if ( !ParameterManager.GetPresentData( enemy.dropItemId, out dropItemTable ) )
				{
					continue;
				}
				
				// ドロップフラグ
				LotTable.DROP_FLG saveDropFlag = ins.braveStroyData.encountMonster[ii].dropFlag;
				
				// Each row of a drop table counts as one slot if it has at least one real item.
				// The row's dropType minus one is the bit checked in the monster's saved drop
				// flags.
				for ( int jj = 0; jj < dropItemTable.tableList.Count; ++jj )
				{
					short dropIndex = (short)( dropItemTable.tableList[jj].dropType - 1 );
					
					// 各抽選の何かしらのアイテムがドロップ設定されていたら +1
					for ( int kk = 0; kk < dropItemTable.tableList[jj].list.Count; ++kk )
					{
						LotItemData dropItem = dropItemTable.tableList[jj].list[kk];
						// Only the first entry with a positive item id matters; the break keeps a
						// row with several items counted once here.
						if ( 0 < dropItem.itemId )
						{
							dropItemCount++;
							
							if ( ( (int)saveDropFlag & ( 1 << dropIndex ) ) != 0 )
							{
								gotDropItemCount++;
							}
							break;
						}
					}
					
					// レア抽選枠のアイテムが複数あるときにドロップしていたら +1
					if ( dropIndex == 0 )
					{
						// A rare row (dropIndex 0) with more than one entry adds a second slot,
						// which counts as obtained when the RARE flag is set. For example, 3 slots
						// with 2 obtained gives 66.
						if ( 1 < dropItemTable.tableList[jj].list.Count )
						{
							dropItemCount++;
							
							if ( ( saveDropFlag & LotTable.DROP_FLG.RARE ) != 0 )
							{
								gotDropItemCount++;
							}
						}
					}
				}
			}
			
			// 0除算防止
			if ( dropItemCount == 0 )
			{
				// A list with no slots reports 0 rather than dividing by zero.
				return 0;
			}
			
			// 達成率
			return (int)( (float)gotDropItemCount / dropItemCount * 100f );
		}

		public static uint[] Military_GetMilitaryServiceData()
		{
			// Packs the seven uint counters in a fixed order (battles, max damage, elvezo,
			// sublimation, search points, meals, saves).
			uint[] _exStatus = new uint[ (int)7 ];
			_exStatus[0] = SaveDataManager.Instance.militaryServiceData.battleCount;
			_exStatus[1] = SaveDataManager.Instance.militaryServiceData.maxDamage;
			_exStatus[2] = SaveDataManager.Instance.militaryServiceData.elvezoCount;
			_exStatus[3] = SaveDataManager.Instance.militaryServiceData.sublimationCount;
			_exStatus[4] = SaveDataManager.Instance.militaryServiceData.searchPointCount;
			_exStatus[5] = SaveDataManager.Instance.militaryServiceData.mealCount;
			_exStatus[6] = SaveDataManager.Instance.militaryServiceData.saveCount;

			return _exStatus;
		}

		private void SetIsSaveDialog( bool _flag )
		{
			// A repeated call with the same value returns early, so the filter is not started or
			// stopped twice.
			if ( SingletonMonoBehaviour<SaveDataManager>.Instance._isSaveDialog == _flag )
				return;

			SingletonMonoBehaviour<SaveDataManager>.Instance._isSaveDialog = _flag;
			if ( SingletonMonoBehaviour<SaveDataManager>.Instance._isSaveDialog )
			{
				// Opening dims the screen with a filter unless GuiManager reports an ending save.
				if ( !GuiManager.isEndingSave )
				{
					GuiManager.SetFilter ( 0f, 0f, 0f, 150f, 0.3f );
				}
			}
			else
			{
				// Closing also closes the camp menu if it is showing and removes the filter, again
				// skipped during an ending save.
				if( UiCampManager.IsShowing )
				{
					UiCampManager.OnCross();
				}
				if ( !GuiManager.isEndingSave )
				{
					GuiManager.StopFilter ( 0.3f );
				}
			}
		}
		/// <summary>
		///  指定の魔物がすべて討伐されているか
		///  エンディングで使用
		/// </summary>
		public bool IsEnemyListAllKill( int[] targetEnemyIdList )
		{
			// True only if every listed monster is in the Brave Story list, has been encountered
			// and has at least one drop flag; an empty list gives true.
			var list = ParameterManager.GetBraveStoryMonsterList();
			for( int ii = 0; ii < targetEnemyIdList.Length; ++ii )
			{
				int index = list.FindIndex( p => p.characterId == targetEnemyIdList[ii] );
				
				if( index < 0 )
					return false;
				
				if( !braveStroyData.encountMonster[index].isOpen )
					return false;
				
				if( braveStroyData.encountMonster[index].dropFlag == 0 )
					return false;
			}

			return true;
		}
		//--------------------------------------------
		// private
		//--------------------------------------------
		void Start(){}

		void Update(){}

		/// <summary>
		/// Builds the body bytes shared by Save and ClearSave. The order of Add calls here is the
		/// file layout, and Load must read the same fields in the same order and sizes.
		/// </summary>
		private static SaveData CreateSaveDataCommon()
		{
			var ins = SaveDataManager.Instance;

			// saveCount is raised before the data is written, so the saved file already counts
			// this save; it is capped at 999,999.
			SingletonMonoBehaviour<SaveDataManager>.Instance.militaryServiceData.saveCount += 1;
			if ( 999999 < SingletonMonoBehaviour<SaveDataManager>.Instance.militaryServiceData.saveCount )
			{
				SingletonMonoBehaviour<SaveDataManager>.Instance.militaryServiceData.saveCount = 999999;
			}

			// SaveData is a struct, so it stays in this one local while the Adds run; Initialize
			// must come first to create its parameter list.
			SaveData sd = new SaveData();
			sd.Initialize();

			// サムネで使うデータ
			sd.Add( ins.version );
			// Version, play time, money and progression come first, each at a fixed width: 4, 8, 4
			// and 4 bytes.
			sd.Add( ins.gamePlayTime );
			sd.Add( ins.money );
			sd.Add( ins.eventProgression );

			// All 2500 flag words are written, then all 2500 variables, so this block is 20,000
			// bytes.
			for ( int ii = 0; ii < eventNum; ++ii )
			{
				sd.Add( ins.eventFlag[ii] );
			}
			for ( int ii = 0; ii < eventNum; ++ii )
			{
				sd.Add( ins.eventVariable[ii] );
			}

			sd.Add( ins.cookingItemId );
			sd.Add( ins.cookingContinuationCount );

			// The floor id takes exactly 10 bytes, so its UTF-8 form must not exceed 10 bytes.
			sd.Add( ins.saveFloor, 10 );

			sd.Add( ins.savePosition );
			sd.Add( ins.saveForward );

			sd.Add( ins.airShipPosition );
			sd.Add( ins.airShipForward );

			// These ref overloads write the option and counter structs field by field, not as raw
			// memory.
			sd.Add( ref ins.optionData );
			sd.Add( ref ins.militaryServiceData );

			// ショップ購入数
			for ( int ii = 0; ii < ins.shopSellData.Length; ++ii )
			{
				// 16 shops × 512 counters × 4 bytes.
				sd.Add( ref ins.shopSellData[ii] );
			}

			// ブレイヴストーリー
			sd.Add( ref ins.braveStroyData );
			// After the Brave Story arrays come 300 shining point records of 14 bytes each.
			for ( int ii = 0; ii < (int)300; ++ii )
			{
				sd.Add( ref ins.shiningPointData[ii] );
			}

			// 持ち物
			for ( int ii = 0; ii < (int)4096; ++ii )
			{
				// Every one of the 4096 records is written, free ones included, so the item block
				// has a fixed size.
				sd.Add( ref ins.haveItemInfo[ii] );
			}

			//ソートアイテム
			for ( int ii = 0; ii < ins.comsumeItemSortData.Length; ++ii )
			{
				sd.Add( ins.comsumeItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.accessoryItemSortData.Length; ++ii )
			{
				sd.Add( ins.accessoryItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.materiaItemSortData.Length; ++ii )
			{
				sd.Add( ins.materiaItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.materialItemSortData.Length; ++ii )
			{
				sd.Add( ins.materialItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.eventItemSortData.Length; ++ii )
			{
				sd.Add( ins.eventItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_PLAYER.Length; ++ii )
			{ 
				sd.Add( ins.weaponItemSortData_PLAYER[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_ELVEZO.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_ELVEZO[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_TSUKUSHI.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_TSUKUSHI[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_YOMI.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_YOMI[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_KISHIL.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_KISHIL[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_SION.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_SION[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_GRIMREAPER.Length; ++ii )
			{
				sd.Add( ins.weaponItemSortData_GRIMREAPER[ii] );
			}

			// キャラクター
			List<CharacterParameter> charaParam = ParameterManager.CharacterParameter;
			// Character status comes from ParameterManager rather than from this class; seven
			// entries are expected.
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				sd.Add( ref charaParam[ii].charaStatus );
			}

			for ( int ii = 0; ii < (int)7; ++ii )
			{
				sd.Add( ins.partyMember[ii] );
			}
			for ( int ii = 0; ii < (int)3; ++ii )
			{
				sd.Add( ins.fieldMember[ii] );
			}
			// Rebuilds each character's debuff mask from the live debuff list just before writing
			// it, setting bit debuffType & 31 for each debuff.
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				List<DebuffInfo> list = charaParam[ii].GetDebuffList();
				ins.debuff[ii] = 0;
				for ( int jj = 0; jj < list.Count; jj++ )
				{
					ins.debuff[ii] |= ( 1 << ( (int)list[jj].debuffType & 31 ) );
				}
			}
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				sd.Add( ins.debuff[ii] );
			}

			// キャラクター名の保存
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				// Each name takes a fixed 32 bytes, and so does the airship name that follows.
				sd.Add( ins.characterName[ii], 32 );
			}

			// 浮遊船の名前を保存
			sd.Add( ins.airShipName, 32 );

			// Make adds the hash and encrypts, after which totalSize is the encrypted length that
			// Save copies.
			sd.Make();

			return sd;
		}

		private static SaveData CreateSaveData()
		{
			var ins = SaveDataManager.Instance;

			// セーブデータバージョン
			ins.version = (uint)saveDataVersion.VER_20160322;

			// エリア（ログ→キャンプ画面で使用）
			ins.saveFloor = SceneManager.CurrentFloorInfo.id;
			// Position and facing come from the first field party member, so a field party must
			// exist when saving.
			ins.savePosition = FieldPartyManager.Member[0].transform.position;
			ins.saveForward = FieldPartyManager.Member[0].transform.forward;
			
			// CreateSaveDataCommon then writes these fields along with everything else.
			return CreateSaveDataCommon();
		}

		public static void Save( int no = 0 )
		{
			var ins = SaveDataManager.Instance;

			// The body is built before the header so that saveCount and the other updates are in
			// place; the header only reads progression and field members.
			SaveData saveData = CreateSaveData();

			Header header = CreateHeader();
			byte[] headerBytes = header.Make();
			
			// File layout: the plain 192-byte header, then the encrypted body; LoadData.Initialize
			// skips HEADER_SIZE bytes to find the body.
			byte[] data = new byte[headerBytes.Length + saveData.totalSize];
			Array.Copy( headerBytes, 0, data, 0, headerBytes.Length );
			Array.Copy( saveData.saveData, 0, data, headerBytes.Length, saveData.totalSize );

			// The slot file name is the number padded to two digits; for example, slot 3 becomes
			// elvezo03.dat.
			SteamManager.WriteFile( "elvezo" + no.ToString( "00" ) + ".dat", data, data.Length );
		}

		private static SaveData CreateClearSaveData()
		{
			// Builds a post-clear save: the normal state is changed to a fixed location and party
			// before the common serializer runs.
			var ins = SaveDataManager.Instance;

			// セーブデータバージョン
			ins.version = (uint)saveDataVersion.VER_20160322;

			// エリア（ログ→キャンプ画面で使用）
			ins.saveFloor = "MA_0042_11";
			ins.savePosition = new Vector3( 6f, 0f, 12f );
			ins.saveForward = new Vector3( 0f, 0f, -1f );

			// 凍結化のイベントに飛ばないようフラグ処理しておく
			Common.SetEventFlag( "FLAG_04201_01", false );
			Common.SetEventFlag( "FLAG_04202_01", false );
			Common.SetEventFlag( "FLAG_04203_01", false );
			Common.SetEventFlag( "FLAG_04204_01", false );//no.1 落とし穴に落ちているところからの再開
			// The event flags are cleared and the clear flag set on the live state, so they stay
			// set in memory after this save as well.
			Common.SetEventFlag( Common.GAME_CLEAR_FLAG, true );

			// 加入させる
			int[] charaIds = new int[7] { 1, 2, 3, 4, 5, 6, 7 };
			// Starts at index 1, so ids 2 to 7 join the party and id 1 is left as it is.
			for ( int ii = 1; ii < charaIds.Length; ++ii )
			{
				Common.AddPartyMember( charaIds[ii] );

				// ボスキャラもメンバーにしなきゃ戦闘で呼ばれたときにモニターが残る
				CharacterParameter param = ParameterManager.GetCharacterParameter( charaIds[ii] );
				// Each added character's member state is set to POSSIBLE.
				param.charaStatus.memberState = MemberState.POSSIBLE;

				// フィールドメンバーはルウとロウを入れておく
				if ( ii < 3 ) { Common.AddFieldMember( charaIds[ii] ); }
			}

			int progress = 421010;
			// Goes through SetEventProgress, so notes unlock when this value is above the current
			// progression.
			SetEventProgress( progress );

			return CreateSaveDataCommon();
		}

		public static void ClearSave( int no = 0 )
		{
			var ins = SaveDataManager.Instance;

			// Same framing as Save: plain header, then the encrypted body written to the slot file
			// name.
			SaveData saveData = CreateClearSaveData();

			Header header = CreateHeader();
			byte[] headerBytes = header.Make();
			
			byte[] data = new byte[headerBytes.Length + saveData.totalSize];
			Array.Copy( headerBytes, 0, data, 0, headerBytes.Length );
			Array.Copy( saveData.saveData, 0, data, headerBytes.Length, saveData.totalSize );

			SteamManager.WriteFile( "elvezo" + no.ToString( "00" ) + ".dat", data, data.Length );
		}

		public static bool Load( ref byte[] data )
		{
			// Reads a whole slot file that has already been read into memory, header included,
			// into the live instance. Initialize must have run so every target array exists at its
			// expected length.
			var ins = SaveDataManager.Instance;

			LoadData ld = new LoadData();
			// Initialize skips the header and decrypts the body; from here on ld.loadData holds
			// the plain body with its hash at the end.
			ld.Initialize( data );

			// ハッシュが一致するかの確認
			int md5Length = 16;
			byte[] sourceHash = new byte[md5Length];
			// The last 16 bytes are the stored MD5. Make hashed the body with this area zeroed, so
			// it is zeroed here before hashing again.
			Array.Copy( ld.loadData, ld.loadData.Length - md5Length, sourceHash, 0, md5Length );
			int pos = ld.loadData.Length - md5Length;
			for ( int ii = 0; ii < md5Length; ++ii )
			{
				ld.loadData[pos + ii] = 0;
			}
			
			MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
			byte[] checkHash = cryptoService.ComputeHash( ld.loadData );
			cryptoService.Clear();

			for ( int ii = 0; ii < md5Length; ++ii )
			{
				// A single byte that differs rejects the file before any field is read into the
				// instance.
				if ( sourceHash[ii] != checkHash[ii] )
				{
					Debug.LogError( "セーブデータのハッシュが一致しないため、セーブデータが壊れている可能性があります。" );
					return false;
				}
			}
			
			// バージョンの判定
			ld.Get( ref ins.version );
			// At this point only version has been changed; any other version value is rejected.
			if ( ins.version != (uint)saveDataVersion.VER_20160322 )
			{
				Debug.LogError( "セーブデータのバージョンが違います" );
				return false;
			}
			
			// From here the reads follow CreateSaveDataCommon field for field; any change to one
			// side must be made to the other.
			ld.Get( ref ins.gamePlayTime );
			ld.Get( ref ins.money );
			ld.Get( ref ins.eventProgression );

			for ( int ii = 0; ii < eventNum; ++ii )
			{
				ld.Get( ref ins.eventFlag[ii] );
			}
			for ( int ii = 0; ii < eventNum; ++ii )
			{
				ld.Get( ref ins.eventVariable[ii] );
			}

			ld.Get( ref ins.cookingItemId );
			ld.Get( ref ins.cookingContinuationCount );

			ld.Get( ref ins.saveFloor, 10 );

			ld.Get( ref ins.savePosition );
			ld.Get( ref ins.saveForward );

			ld.Get( ref ins.airShipPosition );
			ld.Get( ref ins.airShipForward );

			ld.Get( ref ins.optionData );
			ld.Get( ref ins.militaryServiceData );

			// ショップ購入数
			for ( int ii = 0; ii < ins.shopSellData.Length; ++ii )
			{
				ld.Get( ref ins.shopSellData[ii] );
			}

			// ブレイヴストーリー
			ld.Get( ref ins.braveStroyData );
			for ( int ii = 0; ii < (int)300; ++ii )
			{
				ld.Get( ref ins.shiningPointData[ii] );
			}

			// 持ち物
			ins.haveItemList.Clear();
			// Both item lists are rebuilt from the loaded records: itemId 0 means the record is
			// free, and any other value means it is held.
			ins.freeItemList.Clear();
			for ( int ii = 0; ii < (int)4096; ++ii )
			{
				ld.Get( ref ins.haveItemInfo[ii] );
				if ( ins.haveItemInfo[ii].itemId == 0 )
				{
					ins.freeItemList.Add( ins.haveItemInfo[ii] );
				}
				else
				{
					ins.haveItemList.Add( ins.haveItemInfo[ii] );
				}
			}

			//ソートアイテム
			for ( int ii = 0; ii < ins.comsumeItemSortData.Length; ++ii )
			{
				// Each sort array is read at the length Initialize gave it.
				ld.Get( ref ins.comsumeItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.accessoryItemSortData.Length; ++ii )
			{
				ld.Get( ref ins.accessoryItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.materiaItemSortData.Length; ++ii )
			{
				ld.Get( ref ins.materiaItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.materialItemSortData.Length; ++ii )
			{
				ld.Get( ref ins.materialItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.eventItemSortData.Length; ++ii )
			{
				ld.Get( ref ins.eventItemSortData[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_PLAYER.Length; ++ii )
			{ 
				ld.Get( ref ins.weaponItemSortData_PLAYER[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_ELVEZO.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_ELVEZO[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_TSUKUSHI.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_TSUKUSHI[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_YOMI.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_YOMI[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_KISHIL.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_KISHIL[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_SION.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_SION[ii] );
			}
			for ( int ii = 0; ii < ins.weaponItemSortData_GRIMREAPER.Length; ++ii )
			{
				ld.Get( ref ins.weaponItemSortData_GRIMREAPER[ii] );
			}
			
			// キャラクター
			List<CharacterParameter> characterParamList = ParameterManager.CharacterParameter;
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				// Each status is loaded and then recalculated right away, so derived values and
				// command skills match the loaded data.
				ld.Get( ref characterParamList[ii].charaStatus );

				// 個々のキャラクターの詳細計算をロード後に行う
				CalcParameter.RecalcParameter( characterParamList[ii] );
				characterParamList[ii].UpdateCommandSkill();
			}

			for ( int ii = 0; ii < (int)7; ++ii )
			{
				ld.Get( ref ins.partyMember[ii] );
			}
			for ( int ii = 0; ii < (int)3; ++ii )
			{
				ld.Get( ref ins.fieldMember[ii] );
			}
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				ld.Get( ref ins.debuff[ii] );
				// Bits 1 to 29 of the saved mask are turned back into debuffs with element NONE
				// and value 0; bits 0, 30 and 31 are ignored.
				for ( int jj = 1; jj < 30; ++jj )
				{
					if ( ( ins.debuff[ii] & ( 1 << jj ) ) != 0 )
					{
						BuffDebuffGlobalData debuffData = ParameterManager.GetDebuffData( (DEBUFF_TYPE)jj );
						DebuffInfo debuff = new DebuffInfo( (DEBUFF_TYPE)jj, ref debuffData, ELEMENT.NONE, 0 );
						characterParamList[ii].AddDebuff( debuff );
					}
				}
			}
			
			// キャラクター名の読み込み
			for ( int ii = 0; ii < (int)7; ++ii )
			{
				// Names and the airship name are read as fixed 32-byte fields, with NUL, CR and LF
				// removed.
				ld.Get( ref ins.characterName[ii], 32 );
			}

			// 浮遊船の名前を読み込み
			ld.Get( ref ins.airShipName, 32 );

			// 絆依存の効果をかける
			Common.UpdateCoopSkill();
			// The coop and skill effects are applied after all characters and flags are loaded,
			// because they depend on both.
			Common.UpdateSkillEffect();

			Debug.Log( "バイナリからデータ読み込み完了" );

			return true;
		}

		public static bool Load( int no = 0 )
		{
			bool isSuccess = false;

			// The file name is the slot number padded to two digits, the same as in Save.
			byte[] data = SteamManager.ReadFile( "elvezo" + no.ToString( "00" ) + ".dat" );

			isSuccess = Load( ref data );

			if ( isSuccess )
			{
				Debug.Log( "セーブデータのロードに成功しました。" );
			}
			else
			{
				Debug.LogError( "セーブデータのロードに失敗しました。" );
			}

			return isSuccess;
		}

		public static void DeleteSaveData( int no = 0 )
		{
			// Uses the same two-digit file name as Save and Load.
			SteamManager.DeleteFile( "elvezo" + no.ToString( "00" ) + ".dat" );
		}

		/// <summary>
		/// 一つでも記録データが存在するかどうか
		/// </summary>
		/// <returns></returns>
		public static bool IsExistSaveData()
		{
			// Checks slots 0 to 98 and stops at the first file found.
			for ( int ii = 0; ii < (int)SaveDataManager.SlotSaveDataNum; ++ii )
			{
				if ( IsExistSaveData( ii ) )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// セーブデータの存在確認のためのパスの取得
		/// </summary>
		public static string GetSaveFolderPath()
		{
			// The folder under the user's Documents folder that holds config.dat.
			return Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments ) + "/my games/Elvezo/";
		}

		// セーブデータが存在するかの確認。
		public static bool IsExistSaveData( int no )
		{
			// Same file name scheme as Save, checked through SteamManager.
			return SteamManager.IsExistFile( "elvezo" + no.ToString( "00" ) + ".dat" );
		}
		
		/// <summary>
		/// コンフィグデータ作成
		/// </summary>
		private static SaveData CreateConfigSaveData( GameManager.Config config )
		{
			// Builds the config body: version, language, display size, two flags, 32 keyboard
			// codes, 32 pad names of 16 bytes each, the guide flag, then the pad entries.
			// LoadConfig reads these fields in the same order.
			SaveData sd = new SaveData();
			sd.Initialize();

			// バージョン
			sd.Add( (int)configSaveDataVersion.VER_20160413 );

			// 言語
			sd.Add( (int)config.language );

			// 画面のサイズ
			sd.Add( (int)config.displaySize );

			// 決定ボタン
			sd.Add( config.isReverseDecisionButton );

			// フルスクリーンフラグ
			sd.Add( config.isFullScreen );

			// キーボード
			for ( int ii = 0; ii < 32; ii++ )
			{
				// Keyboard bindings are stored as int key codes for the 32 input slots.
				KeyCode key = InputManager.GetKeyBoardSetting( ii );
				sd.Add( (int)key );
			}

			// PADのキー
			for ( int ii = 0; ii < 32; ii++ )
			{
				string key = InputManager.GetPadSetting( ii );
				// Each pad binding name takes a fixed 16 bytes, so its UTF-8 form must not exceed
				// 16 bytes.
				sd.Add( key, 16 ); ;
			}

			// キーボードガイドを表示するかどうか
			sd.Add ( config.isKeyboardGuide );
			// PADのソニー、XBOX判定( 0 = ソニー、1 = XBOX )
			for ( int ii = 0; ii < config.pad.Length; ii ++ )
			{
				// One entry is written for each element of config.pad, after the keyboard guide
				// flag.
				sd.Add ( config.pad [ii] );
			}

			// Config data gets the same hash and encryption as save bodies, but no header.
			sd.Make();

			return sd;
		}

		/// <summary>
		/// コンフィグ情報の保存
		/// </summary>
		public static void SaveConfig( GameManager.Config config )
		{
			// コンフィグ情報の生成
			SaveData saveData = CreateConfigSaveData( config );

			// コンフィグのフォルダのパスを取得
			string configFolder = GetSaveFolderPath();

			// フォルダがなかったら作成
			if ( !Directory.Exists( configFolder ) )
			{
				// Creates the folder first so the FileStream can open the file; FileMode.Create
				// replaces any existing file.
				Directory.CreateDirectory( configFolder );
			}

			// コンフィグのパスを作成
			string configPath = configFolder + "config.dat";

			FileStream fileStream = new FileStream( configPath, FileMode.Create );
			fileStream.Write( saveData.saveData, 0, saveData.totalSize );
			// The encrypted bytes are written exactly as Make produced them, with totalSize as the
			// length.
			fileStream.Close();
		}

		/// <summary>
		/// コンフィグ情報の読み込み
		/// </summary>
		public static bool LoadConfig()
		{
			// コンフィグのフォルダのパスを取得
			string configFolder = GetSaveFolderPath();

			// フォルダがなかったら作成
			if ( !Directory.Exists( configFolder ) )
			{
				// The folder is created even when reading, so a first run leaves it in place and
				// then finds no file.
				Directory.CreateDirectory( configFolder );
			}

			// コンフィグのパスを作成
			string configPath = configFolder + "config.dat";

			// ファイルの存在確認
			if ( !File.Exists( configPath ) )
			{
				// A missing file returns false, and the current settings stay as they are.
				return false;
			}

			// ファイル読み込み
			FileStream fileStream = new FileStream( configPath, FileMode.Open );
			byte[] data = new byte[fileStream.Length];
			// Reads the whole file into memory; the hash and fields are checked on the decrypted
			// copy.
			fileStream.Read( data, 0, (int)fileStream.Length );
			fileStream.Close();

			// ファイルデータのロードクラスに
			LoadData loadData = new LoadData();
			// isConfig true tells Initialize not to skip a header before decrypting.
			loadData.Initialize( data, true );

			// ハッシュが一致するかの確認
			int md5Length = 16;
			byte[] sourceHash = new byte[md5Length];
			// Same hash check as a slot file: take the last 16 bytes, zero them, hash again and
			// compare.
			int pos = loadData.loadData.Length - md5Length;
			Array.Copy( loadData.loadData, pos, sourceHash, 0, md5Length );
			for ( int ii = 0; ii < md5Length; ++ii )
			{
				loadData.loadData[pos + ii] = 0;
			}

			MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
			byte[] checkHash = cryptoService.ComputeHash( loadData.loadData );
			cryptoService.Clear();

			for ( int ii = 0; ii < md5Length; ++ii )
			{
				if ( sourceHash[ii] != checkHash[ii] )
				{
					Debug.LogError( "コンフィグデータのハッシュが一致しないため、コンフィグデータが壊れている可能性があります。" );
					return false;
				}
			}
		
			// バージョンの判定
			uint configDataVersion = 0;
			// The version was written as an int and is read back as a uint; both are 4 bytes.
			loadData.Get( ref configDataVersion );
			if ( configDataVersion != (uint)configSaveDataVersion.VER_20160413 )
			{
				Debug.LogError( "コンフィグデータのバージョンが違います。" );
				return false;
			}

			// 言語
			int language = 0;
			loadData.Get( ref language );
			// Each value is applied to GameManager as soon as it is read, so an exception partway
			// through leaves the settings partly applied.
			GameManager.Language = (LANGUAGE)language;

			// 画面サイズ
			int displaySize = 0;
			loadData.Get( ref displaySize );
			GameManager.DisplaySize = (GameManager.GameDisplaySize)displaySize;

			// 決定キー
			bool isReverseDecisionButton = false;
			loadData.Get( ref isReverseDecisionButton );
			GameManager.IsReverseDecisionButton = isReverseDecisionButton;

			// フルスクリーンフラグ
			bool isFullScreen = false;
			loadData.Get( ref isFullScreen );
			GameManager.IsFullScreen = isFullScreen;

			// キーボード
			for ( int ii = 0; ii < 32; ii++ )
			{
				int key = 0;
				loadData.Get( ref key );
				// Binding slot ii is cast to InputManager.InputKey, so the slot order must match
				// that enum.
				InputManager.SetKeyBoardSetting( (InputManager.InputKey)ii, (KeyCode)key );
			}
			
			// PADのキー
			for ( int ii = 0; ii < 32; ii++ )
			{
				string key = string.Empty;
				loadData.Get( ref key, 16 );
				// Pad names are read as fixed 16-byte fields, the same width they were written
				// with.
				InputManager.SetPadSetting( (InputManager.InputKey)ii, key );
			}

			bool keyGuide = false;
			loadData.Get ( ref keyGuide );
			// Reading stops after the guide flag, and the trailing pad entries are not applied
			// here.
			GameManager.IsKeyboardGuide = keyGuide;

			return true;
		}

		/// <summary>
		/// ヘッダーデータを作成する
		/// </summary>
		public static Header CreateHeader()
		{
			// Fills the slot list header from live state: progression plus, for each of the three
			// field slots, the character id, level and name.
			var ins = SaveDataManager.Instance;

			Header header = new Header();

			header.eventProgression = ins.eventProgression;

			for ( int ii = 0; ii < header.characterInfo.Length; ++ii )
			{
				int id = ins.fieldMember[ii];
				header.characterInfo[ii].id = id;

				// Empty field slots (id 0 or less) get level 0 and an empty name.
				if ( id <= 0 )
				{
					header.characterInfo[ii].level = 0;
					header.characterInfo[ii].name = string.Empty;
				}
				else
				{
					// Character ids start at 1, so id - 1 indexes both the character parameter
					// list and characterName.
					int charaIndex = id - 1;
					header.characterInfo[ii].level = ParameterManager.CharacterParameter[charaIndex].charaStatus.baseStatus.lv;
					header.characterInfo[ii].name = ins.characterName[charaIndex];
				}
			}

			return header;
		}

		/// <summary>
		/// ヘッダーデータを取得する
		/// </summary>
		public static Header GetHeader( int no )
		{
			// The whole file is read, but Header.Load decodes only the plain prefix, so no
			// decryption is needed for the slot list.
			byte[] data = SteamManager.ReadFile( "elvezo" + no.ToString( "00" ) + ".dat" );
			
			Header header = new Header();
			header.Load( data );

			return header;
		}

		/// <summary>
		/// One encoded field: its bytes and length, kept until Make joins them together.
		/// </summary>
		private struct SaveParameter
		{
			public byte[] data;
			public int size;
		}

		/// <summary>
		/// Collects encoded fields in order, and Make later joins, hashes and encrypts them. Being
		/// a struct, it must be used through one variable; a copy would keep its own totalSize.
		/// </summary>
		private struct SaveData
		{
			public List<SaveParameter> saveParameterList;
			public byte[] saveData;
			public int totalSize;

			/// <summary>
			/// セーブデータを作成するための初期化処理
			/// </summary>
			public void Initialize()
			{
				// Room for 8192 fields; the list grows if a save has more.
				saveParameterList = new List<SaveParameter>( 8192 );
				totalSize = 0;
				saveData = null;
			}

			/// <summary>
			/// バイト配列のデータを追加する
			/// </summary>
			private void Add( ref byte[] bytes )
			{
				// Every public Add ends here, so totalSize is always the sum of the sizes of the
				// fields listed.
				SaveParameter sp = new SaveParameter();
				sp.data = bytes;
				sp.size = sp.data.Length;

				totalSize += sp.size;

				saveParameterList.Add( sp );
			}

			/// <summary>
			/// セーブデータに整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( int value )
			{
				// BitConverter writes in the machine's byte order, and LoadData reads with the
				// matching BitConverter method; an int is 4 bytes.
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに符号無し整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( uint value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( short value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに符号無し整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ushort value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( long value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}
		
			/// <summary>
			/// セーブデータに符号無し整数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ulong value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに論理型のデータを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( bool value )
			{
				// A bool is one byte, and LoadData moves one byte for it.
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに小数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( float value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに小数型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( double value )
			{
				byte[] bytes = BitConverter.GetBytes( value );
				Add( ref bytes );
			}

			/// <summary>
			/// セーブデータに文字列型のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			/// <param name="size">最大文字列長</param>
			public void Add( string value, int size )
			{
				// The UTF-8 bytes go into a zero-filled buffer of exactly size bytes. A shorter
				// string is padded with zeros, and a longer one makes Array.Copy throw.
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes( value );
				byte[] sizeBytes = new byte[size];
				Array.Copy( bytes, 0, sizeBytes, 0, bytes.Length );
				Add( ref sizeBytes );
			}

			/// <summary>
			/// セーブデータに構造体のデータを追加する
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( Vector3 value )
			{
				// A vector is three floats, 12 bytes.
				Add( value.x );
				Add( value.y );
				Add( value.z );
			}

			/// <summary>
			/// セーブデータにオプションデータを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref OptionData value )
			{
				// 3 floats, an int for the cursor type and 4 bools: 20 bytes, read back by the
				// matching Get.
				Add( value.bgmVolume );
				Add( value.seVolume );
				Add( value.voiceVolume );
				Add( (int)value.cursorMemoryType );
				Add( value.atbSetting );
				Add( value.messageSkip );
				Add( value.playerVoice );
				Add( value.battleHelp );
			}

			/// <summary>
			/// セーブデータに戦績データを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref MilitaryServiceData value )
			{
				// 23 four-byte fields, 92 bytes, including the reserve fields.
				Add( value.battleCount );
				Add( value.maxDamage );
				Add( value.elvezoCount );
				Add( value.sublimationCount );
				Add( value.searchPointCount );
				Add( value.mealCount );
				Add( value.saveCount );
				Add( value.commandSublimateCount );
				Add( value.passiveSublimateCount );
				Add( value.coopElvezoSystemCount );
				Add( value.justKillCount );
				Add( value.overKillCount );
				Add( value.killFlag );
				Add( value.getItemBoxCount );
				Add( value.reserve2 );
				Add( value.reserve3 );
				Add( value.reserve4 );
				Add( value.reserve5 );
				Add( value.reserve6 );
				Add( value.reserve7 );
				Add( value.reserve8 );
				Add( value.reserve9 );
				Add( value.reserve10 );
			}

			/// <summary>
			/// セーブデータにショップ購入数を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref ShopSellData value )
			{
				// The count comes from the array itself; with 512 counters a shop takes 2048
				// bytes.
				int num = value.sellCount.Length;

				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.sellCount[ii] );
				}
			}

			/// <summary>
			/// セーブデータにブレイヴストーリー情報を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref BraveStoryData value )
			{
				// Writes the categories in a fixed order that is not the declaration order of
				// BraveStoryData. Each entry takes 2 bytes, and a monster takes 6 because its drop
				// flags come first.
				int num = value.getAccessory.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.getAccessory[ii].isOpen );
					Add( value.getAccessory[ii].isNew );
				}
				num = value.arraiveGeography.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.arraiveGeography[ii].isOpen );
					Add( value.arraiveGeography[ii].isNew );
				}
				num = value.getItem.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.getItem[ii].isOpen );
					Add( value.getItem[ii].isNew );
				}
				num = value.getMateria.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.getMateria[ii].isOpen );
					Add( value.getMateria[ii].isNew );
				}
				num = value.getWeapon.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.getWeapon[ii].isOpen );
					Add( value.getWeapon[ii].isNew );
				}
				num = value.talkShop.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.talkShop[ii].isOpen );
					Add( value.talkShop[ii].isNew );
				}
				num = value.encountMonster.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( (int)value.encountMonster[ii].dropFlag );
					Add( value.encountMonster[ii].isOpen );
					Add( value.encountMonster[ii].isNew );
				}
				num = value.person.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.person[ii].isOpen );
					Add( value.person[ii].isNew );
				}
				num = value.memo.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.memo[ii].isOpen );
					Add( value.memo[ii].isNew );
				}
				num = value.note.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.note[ii].isOpen );
					Add( value.note[ii].isNew );
				}
				num = value.coop.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.coop[ii].isOpen );
					Add( value.coop[ii].isNew );
				}
				num = value.sublimation.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.sublimation[ii].isOpen );
					Add( value.sublimation[ii].isNew );
				}
				num = value.elvezoSystem.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Add( value.elvezoSystem[ii].isOpen );
					Add( value.elvezoSystem[ii].isNew );
				}
			}

			/// <summary>
			/// セーブデータにシャイニングポイントリポップ情報を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref ShiningPointRepopData value )
			{
				// アイテム情報
				int itemId = 0;
				// A shining point is stored as item id (0 when no item), count and play time: 4 +
				// 2 + 8 = 14 bytes. The item is rebuilt from the id on load.
				if ( value.dropItem.item != null )
				{
					itemId = value.dropItem.item.param.id;
				}
				ushort itemNum = value.dropItem.getNum;

				Add( itemId );
				Add( itemNum );

				// 取得日時
				Add( value.getPlayTime );
			}

			/// <summary>
			/// セーブデータに持ち物情報を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref HaveItemInfo value )
			{
				// 固有ID
				Add( value.uniqueId );
				// 個数
				Add( value.haveNum );
				// アイテムID
				Add( value.itemId );
				// 「初期値」 = 「装備あると上昇するステータス」+「武器固有の補正値」
				for ( int ii = 0; ii < value.values.Length; ++ii )
				{
					// The values array is written at its own length, and load reads as many
					// entries as the target record's array holds.
					Add( value.values[ii] );
				}
				// アイテム名
				Add( value.itemName, 48 );
				//よく見るマークがついているかどうか
				Add(value.isNew);
			}

			/// <summary>
			/// セーブデータにキャラクターステータスを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref CharacterStatus value )
			{
				// Fields go in the order base, fluctuating, equipment, materia, member state,
				// experience; the Get overload uses the same order.
				Add( ref value.baseStatus );
				Add( ref value.fluStatus );
				Add( ref value.equip );
				Add( ref value.materia );
				Add( (int)value.memberState );
				Add( value.exp );
			}

			/// <summary>
			/// セーブデータにキャラクターレベルパラメータを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref CharacterLvParameter value )
			{
				// The struct is copied as its marshaled bytes, so its size and layout are part of
				// the file format.
				int size = Marshal.SizeOf( value );
				byte[] bytes = new byte[size];
				IntPtr intPtr = Marshal.AllocHGlobal( size );
				Marshal.StructureToPtr( value, intPtr, false );
				Marshal.Copy( intPtr, bytes, 0, size );

				Add( ref bytes );

				// The unmanaged buffer is released after its bytes have been copied into the
				// managed array.
				Marshal.FreeHGlobal( intPtr );
			}

			/// <summary>
			/// セーブデータに変化するキャラクターステータスを追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref FluctuateStatus value )
			{
				Add( value.hp );
				Add( value.mp );
			}

			/// <summary>
			/// セーブデータにキャラクター装備情報を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref CharacterEquip value )
			{
				Add( value.weaponUniqueItemId );
				Add( value.accessoryUniqueItemId );
			}

			/// <summary>
			/// セーブデータにキャラクターマテリア情報を追加する。
			/// </summary>
			/// <param name="value">追加するデータ</param>
			public void Add( ref CharacterMateria value )
			{
				// Always 12 slots, each a 2-byte slot type followed by the slot's unique item id.
				for ( int ii = 0; ii < 12; ++ii )
				{
					Add( (short)( (int)value.materiaSlot[ii].slotType ) );
					Add( value.materiaSlot[ii].uniqueItemID );
				}
			}

			/// <summary>
			/// セーブデータ作成
			/// </summary>
			public void Make()
			{
				// ハッシュの長さ
				int md5Length = 16;

				// セーブデータのトータルサイズにハッシュを含める
				totalSize += md5Length;

				// セーブデータ
				saveData = new byte[totalSize];

				// ハッシュ以外データを保存
				int pos = 0;
				// Joins the fields in the order they were added, leaving 16 bytes at the end for
				// the hash.
				for ( int ii = 0; ii < saveParameterList.Count; ++ii )
				{
					Array.Copy( saveParameterList[ii].data, 0, saveData, pos, saveParameterList[ii].size );
					pos += saveParameterList[ii].size;
				}

				// The hash is computed with its own area set to zero; the load side zeroes the
				// same area before checking.
				for ( int ii = 0; ii < md5Length; ++ii )
				{
					saveData[pos + ii] = 0;
				}

				MD5CryptoServiceProvider cryptoService = new MD5CryptoServiceProvider();
				byte[] hash = cryptoService.ComputeHash( saveData );
				cryptoService.Clear();

				// ハッシュを保存データの最後に保存
				Array.Copy( hash, 0, saveData, pos, md5Length );

				// セーブデータの暗号化
				RijndaelManaged rijndaelManaged = new RijndaelManaged();
				// Rijndael with its default 128-bit block, CBC mode and PKCS7 padding, using the
				// fixed key and IV that LoadData.Initialize also uses. The output is padded up to
				// the next multiple of 16 bytes; for example, 1000 bytes become 1008.
				byte[] key = System.Text.Encoding.UTF8.GetBytes( "SAVE_DATA_KEY_16" );
				byte[] iv = System.Text.Encoding.UTF8.GetBytes( "SAVE_DATA_IV_016" );
				ICryptoTransform ct = rijndaelManaged.CreateEncryptor( key, iv );
				byte[] encrypt = ct.TransformFinalBlock( saveData, 0, saveData.Length );
				saveData = encrypt;
				// totalSize now gives the encrypted length, which Save and SaveConfig write.
				totalSize = saveData.Length;
			}
		}

		/// <summary>
		/// Reads a decrypted body in order, moving pos forward by the size of each value read. It
		/// has no bounds or type markers, so the caller must request exactly the sequence the
		/// writer produced.
		/// </summary>
		private struct LoadData
		{
			public byte[] loadData;
			public int pos;

			/// <summary>
			/// セーブデータを読み込むための初期化処理
			/// </summary>
			public void Initialize( byte[] data , bool isConfig = false )
			{
				loadData = data;
				pos = 0;
				if ( !isConfig )
				{
					// Slot files start with the plain header, so decryption starts HEADER_SIZE
					// bytes in; config files start at 0.
					pos += SaveDataManager.Header.HEADER_SIZE;
				}

				// セーブデータの復号
				RijndaelManaged rijndaelManaged = new RijndaelManaged();
				byte[] key = System.Text.Encoding.UTF8.GetBytes( "SAVE_DATA_KEY_16" );
				byte[] iv = System.Text.Encoding.UTF8.GetBytes( "SAVE_DATA_IV_016" );
				ICryptoTransform ct = rijndaelManaged.CreateDecryptor( key, iv );
				// The decrypted bytes replace the input and pos goes back to 0, so the hash check
				// and the Get calls work on the plain body alone.
				byte[] decrypt = ct.TransformFinalBlock( loadData, pos, loadData.Length - pos );
				loadData = decrypt;
				pos = 0;
			}
			
			/// <summary>
			/// セーブデータから符号無し整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref uint outData )
			{
				outData = BitConverter.ToUInt32( loadData, pos );
				pos += 4;
			}

			/// <summary>
			/// セーブデータから整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref int outData )
			{
				outData = BitConverter.ToInt32( loadData, pos );
				pos += 4;
			}

			/// <summary>
			/// セーブデータから整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref short outData )
			{
				outData = BitConverter.ToInt16( loadData, pos );
				pos += 2;
			}

			/// <summary>
			/// セーブデータから符号無し整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref ushort outData )
			{
				outData = BitConverter.ToUInt16( loadData, pos );
				pos += 2;
			}

			/// <summary>
			/// セーブデータから整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref long outData )
			{
				outData = BitConverter.ToInt64( loadData, pos );
				pos += 8;
			}

			/// <summary>
			/// セーブデータから符号無し整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref ulong outData )
			{
				outData = BitConverter.ToUInt64( loadData, pos );
				pos += 8;
			}

			/// <summary>
			/// セーブデータから論理型のデータを取得する。
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref bool outData )
			{
				// One byte per bool, the same size GetBytes(bool) writes.
				outData = BitConverter.ToBoolean( loadData, pos );
				pos++;
			}

			/// <summary>
			/// セーブデータから小数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref float outData )
			{
				outData = BitConverter.ToSingle( loadData, pos );
				pos += 4;
			}

			/// <summary>
			/// セーブデータから小数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref double outData )
			{
				outData = BitConverter.ToDouble( loadData, pos );
				pos += 8;
			}

			/// <summary>
			/// セーブデータから文字列型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			/// <param name="size">最大文字列長</param>
			public void Get( ref string outData, int size )
			{
				// Reads a fixed field of size bytes. An all-zero field gives an empty string;
				// otherwise NUL padding, LF and CR are removed from the decoded text.
				byte[] bytes = new byte[size];
				Array.Copy( loadData, pos, bytes, 0, size );
				outData = System.Text.Encoding.UTF8.GetString( bytes );

				for ( int ii = 0; ii < size; ++ii )
				{
					if ( bytes[ii] != System.Text.Encoding.UTF8.GetBytes( "\0" )[0] )
					{
						break;
					}

					if ( ii == size - 1 )
					{
						outData = string.Empty;
					}
				}

				// pos moves by the full field width whatever the string length, so the fields
				// after it stay aligned.
				outData = outData.Replace("\0", string.Empty).Replace("\n",string.Empty).Replace("\r",string.Empty);//改行を削除しておく
				pos += size;
			}

			/// <summary>
			/// セーブデータから構造体のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref Vector3 outData )
			{
				Get( ref outData.x );
				Get( ref outData.y );
				Get( ref outData.z );
			}

			/// <summary>
			/// セーブデータから長さを指定したオプションデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref OptionData outData )
			{
				Get( ref outData.bgmVolume );
				Get( ref outData.seVolume );
				Get( ref outData.voiceVolume );
				// The cursor type was written as an int and is cast back to the enum.
				int cursorMemorySettingTypeInt = 0;
				Get( ref cursorMemorySettingTypeInt );
				outData.cursorMemoryType = (UiCursorMemoryType)cursorMemorySettingTypeInt;
				Get( ref outData.atbSetting );
				Get( ref outData.messageSkip );
				Get( ref outData.playerVoice );
				Get( ref outData.battleHelp );
			}

			/// <summary>
			/// セーブデータから長さを指定した戦績データを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref MilitaryServiceData outData )
			{
				Get( ref outData.battleCount );
				Get( ref outData.maxDamage );
				Get( ref outData.elvezoCount );
				Get( ref outData.sublimationCount );
				Get( ref outData.searchPointCount );
				Get( ref outData.mealCount );
				Get( ref outData.saveCount );
				Get( ref outData.commandSublimateCount );
				Get( ref outData.passiveSublimateCount );
				Get( ref outData.coopElvezoSystemCount );
				Get( ref outData.justKillCount );
				Get( ref outData.overKillCount );
				Get( ref outData.killFlag );
				Get( ref outData.getItemBoxCount );
				Get( ref outData.reserve2 );
				Get( ref outData.reserve3 );
				Get( ref outData.reserve4 );
				Get( ref outData.reserve5 );
				Get( ref outData.reserve6 );
				Get( ref outData.reserve7 );
				Get( ref outData.reserve8 );
				Get( ref outData.reserve9 );
				Get( ref outData.reserve10 );
			}

			/// <summary>
			/// セーブデータから長さを指定したショップ購入数データを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref ShopSellData outData )
			{
				// Reads as many counters as the existing array holds, so Initialize must have
				// sized it to 512.
				int num = outData.sellCount.Length;

				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.sellCount[ii] );
				}
			}

			/// <summary>
			/// セーブデータから長さを指定したブレイヴストーリー情報データを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref BraveStoryData outData )
			{
				// Reads the categories in the same order as SaveData's Add and at the lengths
				// Initialize gave the arrays. Those lengths must match the ones used when the file
				// was written.
				int num = outData.getAccessory.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.getAccessory[ii].isOpen );
					Get( ref outData.getAccessory[ii].isNew );
				}
				num = outData.arraiveGeography.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.arraiveGeography[ii].isOpen );
					Get( ref outData.arraiveGeography[ii].isNew );
				}
				num = outData.getItem.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.getItem[ii].isOpen );
					Get( ref outData.getItem[ii].isNew );
				}
				num = outData.getMateria.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.getMateria[ii].isOpen );
					Get( ref outData.getMateria[ii].isNew );
				}
				num = outData.getWeapon.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.getWeapon[ii].isOpen );
					Get( ref outData.getWeapon[ii].isNew );
				}
				num = outData.talkShop.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.talkShop[ii].isOpen );
					Get( ref outData.talkShop[ii].isNew );
				}
				num = outData.encountMonster.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					// Drop flags come first for each monster, as an int cast back to the enum.
					int temp = 0;
					Get( ref temp );
					outData.encountMonster[ii].dropFlag = (LotTable.DROP_FLG)temp;
					Get( ref outData.encountMonster[ii].isOpen );
					Get( ref outData.encountMonster[ii].isNew );
				}
				num = outData.person.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.person[ii].isOpen );
					Get( ref outData.person[ii].isNew );
				}
				num = outData.memo.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.memo[ii].isOpen );
					Get( ref outData.memo[ii].isNew );
				}
				num = outData.note.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.note[ii].isOpen );
					Get( ref outData.note[ii].isNew );
				}
				num = outData.coop.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.coop[ii].isOpen );
					Get( ref outData.coop[ii].isNew );
				}
				num = outData.sublimation.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.sublimation[ii].isOpen );
					Get( ref outData.sublimation[ii].isNew );
				}
				num = outData.elvezoSystem.Length;
				for ( int ii = 0; ii < num; ++ii )
				{
					Get( ref outData.elvezoSystem[ii].isOpen );
					Get( ref outData.elvezoSystem[ii].isNew );
				}
			}

			/// <summary>
			/// セーブデータから長さを指定したシャイニングポイントリポップ情報データを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref ShiningPointRepopData outData )
			{
				// アイテム情報
				int itemId = 0;
				ushort itemNum = 0;
				long getPlayTime = 0;
				Get( ref itemId );
				Get( ref itemNum );

				// 取得日時
				Get( ref getPlayTime );

				ItemData item = null;
				// An id of 0 means no item and gives null; a positive id is looked up again in
				// ParameterManager.
				if ( 0 < itemId )
				{
					ParameterManager.GetItemData( itemId, out item );
				}
				outData.dropItem.item = item;
				outData.dropItem.getNum = itemNum;
				outData.getPlayTime = getPlayTime;
			}

			/// <summary>
			/// セーブデータから長さを指定した持ち物データを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref HaveItemInfo outData )
			{
				// 固有ID
				Get( ref outData.uniqueId );
				// 個数
				Get( ref outData.haveNum );
				// アイテムID
				Get( ref outData.itemId );
				// 「初期値」 = 「装備あると上昇するステータス」+「武器固有の補正値」
				for ( int ii = 0; ii < outData.values.Length; ++ii )
				{
					// The number of values read comes from the target record's existing array.
					Get( ref outData.values[ii] );
				}
				// アイテム名
				Get( ref outData.itemName, 48 );

				Get ( ref outData.isNew );
			}

			/// <summary>
			/// セーブデータから長さを指定したキャラクターステータスを取得する
			/// </summary>
			/// <param name="value">データを格納するパラメーター</param>
			public void Get( ref CharacterStatus value )
			{
				Get( ref value.baseStatus );
				Get( ref value.fluStatus );
				Get( ref value.equip );
				Get( ref value.materia );

				// The member state is stored as an int and cast back to the enum.
				int memberStateInt = 0;
				Get( ref memberStateInt );
				value.memberState = (MemberState)memberStateInt;
				Get( ref value.exp );
			}

			/// <summary>
			/// セーブデータから長さを指定したキャラクターレベルパラメータを取得する
			/// </summary>
			/// <param name="value">データを格納するパラメーター</param>
			public void Get( ref CharacterLvParameter value )
			{
				// Reads the raw marshaled bytes back through an unmanaged buffer, using the same
				// size SaveData wrote.
				int size = Marshal.SizeOf( value );
				IntPtr intPtr = Marshal.AllocHGlobal( size );
				Marshal.Copy( loadData, pos, intPtr, size );
				value = (CharacterLvParameter)Marshal.PtrToStructure( intPtr, typeof( CharacterLvParameter ) );

				pos += size;

				Marshal.FreeHGlobal( intPtr );
			}

			/// <summary>
			/// セーブデータから長さを指定した変化するキャラクターステータスを取得する
			/// </summary>
			/// <param name="value">データを格納するパラメーター</param>
			public void Get( ref FluctuateStatus value )
			{
				Get( ref value.hp );
				Get( ref value.mp );
			}

			/// <summary>
			/// セーブデータから長さを指定したキャラクター装備情報を取得する
			/// </summary>
			/// <param name="value">データを格納するパラメーター</param>
			public void Get( ref CharacterEquip value )
			{
				Get( ref value.weaponUniqueItemId );
				Get( ref value.accessoryUniqueItemId );
			}

			/// <summary>
			/// セーブデータから長さを指定したキャラクターマテリア情報を取得する
			/// </summary>
			/// <param name="value">データを格納するパラメーター</param>
			public void Get( ref CharacterMateria value )
			{
				// 12 slots, each a 2-byte type followed by the unique item id, matching SaveData.
				for ( int ii = 0; ii < 12; ++ii )
				{
					short temp = 0;
					Get( ref temp );
					value.materiaSlot[ii].slotType = (SLOT_TYPE)temp;
					Get( ref value.materiaSlot[ii].uniqueItemID );
				}
			}
		}

		/// <summary>
		/// セーブデータのヘッダー（一覧表示用）
		/// </summary>
		public partial class Header
		{
			/// <summary>
			/// The header area is fixed at 192 bytes, of which Make fills 144: six 4-byte ints,
			/// then three characters of 4 + 4 + 32 bytes. The rest stays zero.
			/// </summary>
			public const int HEADER_SIZE = 192;
			public const int NAME_SIZE = 32;

			public int size;
			public DateTime time;
			public int eventProgression;
			public byte[] loadData;
			public int pos;
			public CharacterInfo[] characterInfo = new CharacterInfo[3];

			public Header()
			{
				// The header is stamped with the local time when it is created; CreateHeader
				// creates it right before Save writes it.
				time = DateTime.Now;
				for ( int ii = 0; ii < characterInfo.Length; ++ii )
				{
					characterInfo[ii] = new CharacterInfo();
				}
			}

			/// <summary>
			/// ヘッダーのバイト配列を作成する
			/// </summary>
			public byte[] Make()
			{
				byte[] headerBytes = new byte[HEADER_SIZE];
				int offset = 0;

				// 保存日時と進行度
				int[] values = new int[] { time.Year, time.Month, time.Day, time.Hour, time.Minute, eventProgression };
				// Year, month, day, hour, minute and progression, each as a 4-byte int; seconds
				// are not stored.
				for ( int ii = 0; ii < values.Length; ++ii )
				{
					byte[] valueBytes = BitConverter.GetBytes( values[ii] );
					Array.Copy( valueBytes, 0, headerBytes, offset, valueBytes.Length );
					offset += valueBytes.Length;
				}

				// フィールドメンバーの情報
				for ( int ii = 0; ii < characterInfo.Length; ++ii )
				{
					// Each character takes 40 bytes: id, level, then a 32-byte name area.
					byte[] idBytes = BitConverter.GetBytes( characterInfo[ii].id );
					Array.Copy( idBytes, 0, headerBytes, offset, idBytes.Length );
					offset += idBytes.Length;

					byte[] levelBytes = BitConverter.GetBytes( characterInfo[ii].level );
					Array.Copy( levelBytes, 0, headerBytes, offset, levelBytes.Length );
					offset += levelBytes.Length;

					byte[] nameBytes = System.Text.Encoding.UTF8.GetBytes( characterInfo[ii].name );
					// A name longer than 32 UTF-8 bytes is cut at 32 bytes, and the offset always
					// moves a full 32 bytes.
					Array.Copy( nameBytes, 0, headerBytes, offset, Mathf.Min( nameBytes.Length, NAME_SIZE ) );
					offset += NAME_SIZE;
				}

				return headerBytes;
			}

			/// <summary>
			/// ヘッダーを読み込む
			/// </summary>
			public void Load( byte[] data )
			{
				// Reads only the leading header bytes of the slot file; the encrypted body after
				// them is not touched.
				loadData = data;
				pos = 0;
				size = data.Length;

				// The time is read before progression, following Make's order, where the date
				// fields come first.
				Get( out time );
				Get( ref eventProgression );
				for ( int ii = 0; ii < characterInfo.Length; ++ii )
				{
					Get( ref characterInfo[ii].id );
					Get( ref characterInfo[ii].level );
					Get( ref characterInfo[ii].name, NAME_SIZE );
				}
			}

			/// <summary>
			/// ヘッダーから整数型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( ref int outData )
			{
				// 4-byte int in the machine's byte order, the same as Make wrote.
				outData = BitConverter.ToInt32( loadData, pos );
				pos += 4;
			}

			/// <summary>
			/// ヘッダーから文字列型のデータを取得する
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			/// <param name="size">最大文字列長</param>
			public void Get( ref string outData, int size )
			{
				// Same fixed-width string rule as LoadData: an all-zero field is empty, otherwise
				// NUL, LF and CR are removed, and pos moves by size.
				byte[] bytes = new byte[size];
				Array.Copy( loadData, pos, bytes, 0, size );
				outData = System.Text.Encoding.UTF8.GetString( bytes );

				for ( int ii = 0; ii < size; ++ii )
				{
					if ( bytes[ii] != 0 )
					{
						break;
					}

					if ( ii == size - 1 )
					{
						outData = string.Empty;
					}
				}

				outData = outData.Replace( "\0", string.Empty ).Replace( "\n", string.Empty ).Replace( "\r", string.Empty );
				pos += size;
			}

			/// <summary>
			/// One field party entry shown in the slot list; id 0 or less marks an empty slot.
			/// </summary>
			public class CharacterInfo
			{
				public int id;
				public int level;
				public string name = string.Empty;
			}
		}

		/// <summary>
		/// One unlock array per Brave Story category, sized in Initialize. Entries line up by
		/// position with ParameterManager's matching list, except geography, which each floor's
		/// index field addresses.
		/// </summary>
		public struct BraveStoryData
		{
			public BraveStorySaveData[] person;
			public BraveStorySaveData[] memo;
			public BraveStorySaveData[] note;
			public BraveStorySaveData[] coop;
			public BraveStorySaveData[] sublimation;
			public BraveStorySaveData[] elvezoSystem;
			public BraveStorySaveData[] getAccessory;
			public BraveStorySaveData[] arraiveGeography;
			public BraveStorySaveData[] getItem;
			public BraveStorySaveData[] getMateria;
			public BraveStorySaveData[] getWeapon;
			public BraveStorySaveData[] talkShop;
			public BraveStoryEncountMonster[] encountMonster;
		}

		/// <summary>
		/// A monster's accumulated drop flags plus the same open and new markers as other entries.
		/// </summary>
		public struct BraveStoryEncountMonster
		{
			public LotTable.DROP_FLG dropFlag;
			public bool isOpen;
			public bool isNew;
		}

		/// <summary>
		/// isOpen means unlocked. isNew marks an entry not yet viewed; the SetNew methods clear it.
		/// </summary>
		public struct BraveStorySaveData
		{
			public bool isOpen;
			public bool isNew;
		}

		/// <summary>
		/// Battle counters saved in this exact field order; the uint counters are capped at
		/// 999,999, the int ones are not.
		/// </summary>
		public struct MilitaryServiceData
		{
			public uint battleCount;
			public uint maxDamage;
			public uint elvezoCount;
			public uint sublimationCount;
			public uint searchPointCount;
			public uint mealCount;
			public uint saveCount;
			public int commandSublimateCount;
			public int passiveSublimateCount;
			public int coopElvezoSystemCount;
			public int justKillCount;
			public int overKillCount;
			public int killFlag;
			public uint getItemBoxCount;
			public uint reserve2;
			public uint reserve3;
			public uint reserve4;
			public uint reserve5;
			public uint reserve6;
			public uint reserve7;
			public uint reserve8;
			public uint reserve9;
			public uint reserve10;
		}

		/// <summary>
		/// Saved as 20 bytes in field order; ResetOption holds the defaults.
		/// </summary>
		public struct OptionData
		{
			public float bgmVolume;
			public float seVolume;
			public float voiceVolume;
			public UiCursorMemoryType cursorMemoryType;
			public bool atbSetting;
			public bool messageSkip;
			public bool playerVoice;
			public bool battleHelp;
		}

		/// <summary>
		/// Purchase counts for one shop, indexed by item id minus 2000.
		/// </summary>
		public struct ShopSellData
		{
			public uint[] sellCount;
		}

		/// <summary>
		/// Load accepts only the newest member; older values are kept as named constants.
		/// </summary>
		private enum saveDataVersion : uint
		{
			VER_20150821 = 20150821,
			VER_20150824 = 20150824,
			VER_20150918 = 20150918,
			VER_20151008 = 20151008,
			VER_20151015 = 20151015,
			VER_20151023 = 20151023,
			VER_20151024 = 20151024,
			VER_20151110 = 20151110,			///< プレイヤー育成バランス変更用データ用のバージョンを新規ファイルに追加しております。旧データだと必要数値を取得出来ずエラーになるケースが発生してしまいました為、修正しています。
			VER_20151120 = 20151120,			///< ステータス上昇上限値追加の為
			VER_20151125 = 20151125,			///< 武器補正値削除（And、戦闘能力にのみ加算値を相殺する為に、一部ステータスを計算から外す機能追加を行ったため）
			VER_20151204 = 20151204,			///< バグ修正の影響でセーブデータを更新
			VER_20151216 = 20151216,			///< スティル受信履歴追加
			VER_20151217 = 20151217,			///< 戦績定義用
			VER_20160322 = 20160322,			///< マテリア採用
		}

		/// <summary>
		/// LoadConfig accepts only the newer of the two values.
		/// </summary>
		private enum configSaveDataVersion : uint
		{
			VER_20160330 =	20160330,			///< コンフィグ初期化処理の色々用のバージョン	
			VER_20160413 = 20160413,			///< パッド切替え対応の為セーブデータ構造を書き換え
		}

		/// <summary>
		/// セーブデータ作成用のデリゲート
		/// </summary>
		private delegate SaveData CreateData();
		
		//--------------------------------------------
		// private
		//--------------------------------------------
		private const int		ACCESSORY_RESERVE		= 150;
		/// <summary>
		/// Minimum lengths for the Brave Story arrays, which stay fixed even when a parameter list
		/// is shorter.
		/// </summary>
		private const int		GEOGRAPHY_RESERVE		= 80;
		private const int		ITEM_RESERVE			= 500;
		private const int		MATERIA_RESERVE			= 300;
		private const int		WEAPON_RESERVE			= 80;
		private const int		SHOP_RESERVE			= 20;
		private const int		MONSTER_RESERVE			= 130;
		private const int		PERSON_RESERVE			= 50;
		private const int		MEMO_RESERVE			= 100;
		private const int		NOTE_RESERVE			= 100;
		private const int		COOP_RESERVE			= 200;
		private const int		SUBLIMATION_RESERVE		= 40;
		private const int		ELVEZO_RESERVE			= 300;

		/// <summary>
		/// Same value as the 999,999 literals that cap the battle counters.
		/// </summary>
		private const int		COUNT_LIMIT				= 999999;

		/// <summary>
		/// Number of event flag words and event variables; it sets the array sizes and the loop
		/// counts in save and load.
		/// </summary>
		private const int		eventNum =	2500;
		private const int		nowVersion = (int)saveDataVersion.VER_20160322;
		/// <summary>
		/// Same value as the divisor in GetOpenItemBoxRate.
		/// </summary>
		private const int		itemBoxNum = 101;
		
		/// <summary>
		/// Slots 0 to 98 are checked by IsExistSaveData.
		/// </summary>
		public const int		SlotSaveDataNum =	99;

		private const int		nowConfigVersion = (int)configSaveDataVersion.VER_20160413;

		private uint version;
		/// <summary>
		/// Saved as an 8-byte long right after the version.
		/// </summary>
		public long gamePlayTime;

		/// <summary>
		/// Kept between 0 and 99,999,999 by SetMoney and AddMoney.
		/// </summary>
		private uint money;
		private int eventProgression;
		/// <summary>
		/// Index and bit come from GetEventFlagIndex.
		/// </summary>
		private int[] eventFlag;// [0 ~ 31 : bit]
		private float[] eventVariable;

		/// <summary>
		/// Item id of the active dish, 0 when none, with its remaining encounter count.
		/// </summary>
		private int cookingItemId;
		private int cookingContinuationCount;

		/// <summary>
		/// Floor id stored in a 10-byte field in the save file.
		/// </summary>
		private string saveFloor;
		private Vector3 savePosition;
		private Vector3 saveForward;
		private Vector3 airShipPosition;
		private Vector3 airShipForward;

		private OptionData optionData;
		private MilitaryServiceData militaryServiceData;
		
		// ショップ購入数
		private ShopSellData[] shopSellData;

		// ブレイヴストーリー情報
		private BraveStoryData braveStroyData;
		/// <summary>
		/// 300 shining point records addressed by index; getPlayTime -1 means not taken.
		/// </summary>
		private ShiningPointRepopData[] shiningPointData;
		/// <summary>
		/// 100 repop slots claimed in order by IsEnemyRepop.
		/// </summary>
		private EnemyRepopData[] enemyData;

		// 持ち物情報
		private HaveItemInfo[] haveItemInfo;

		// フィールドでのパーティ状態
		private int[] partyMember;
		/// <summary>
		/// Three field member ids; this array feeds the slot header.
		/// </summary>
		private int[] fieldMember;
		/// <summary>
		/// Per-character debuff bit masks, rebuilt just before each save and turned back into
		/// debuffs on load.
		/// </summary>
		private int[] debuff;

		/// <summary>
		/// Seven names indexed by character id minus one, each saved in 32 bytes.
		/// </summary>
		private string[] characterName;
		private string	airShipName;
		
		// ソート
		private short[] comsumeItemSortData;
		/// <summary>
		/// Sort orders stored as shorts; each array is saved and loaded at a fixed length.
		/// </summary>
		private short[] accessoryItemSortData;
		private short[] materiaItemSortData;
		private short[] materialItemSortData;
		private short[] eventItemSortData;
		private short[] weaponItemSortData_PLAYER;
		private short[] weaponItemSortData_ELVEZO;
		private short[] weaponItemSortData_TSUKUSHI;
		private short[] weaponItemSortData_YOMI;
		private short[] weaponItemSortData_KISHIL;
		private short[] weaponItemSortData_SION;
		private short[] weaponItemSortData_GRIMREAPER;
		
		/// <summary>
		/// Both lists hold records from haveItemInfo rather than separate storage, and Load sorts
		/// each record into one of them by itemId.
		/// </summary>
		private List<HaveItemInfo> haveItemList;
		private List<HaveItemInfo> freeItemList;

		/// <summary>
		/// Changed through SetIsSaveDialog, which also starts or stops the screen filter.
		/// </summary>
		private bool _isSaveDialog = false;
		private bool isSave;
		private bool isDeleteSaveData;
		private bool isSaveBusy = false;
	}
}
