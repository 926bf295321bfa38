/*
 * Caches loaded files by bare file name and keeps a separate queue of loads in progress, so a
 * second request for a queued name waits for the first load instead of starting another. The load
 * coroutines read from a packed archive through ResourceLoader, or from streaming assets through
 * WWW when isFileMagic is false. They can build an AssetBundle from the bytes and register each
 * asset of a multi-asset bundle under its own name, then move the entry from the queue into the
 * cache. Each entry holds a set of category bits, and unloading clears bits until none remain
 * before the bundle is released. Initialize must run first, because it creates the dictionaries
 * and list that every other method reads. Scene change and relocation collect model, gimmick,
 * effect and cue sheet names from the placement data and start Field-category loads for them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;


namespace Elvezo
{
	//! リソースマネージャ
	public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
	{
		/// <summary>
		/// One cache entry, shared between the load queue and the cache dictionary while a load is
		/// running.
		/// </summary>
		public class Resource
		{
			/// <summary>
			/// Bare file name with no directory; it is the key in both dictionaries.
			/// </summary>
			public string fileName;
			/// <summary>
			/// Bit set of owners. When unloading brings it to loadCategoryUnknown (0), the bundle
			/// is released.
			/// </summary>
			public loadCategory category;
			/// <summary>
			/// For a bundle holding several assets, each per-asset entry registered from it points
			/// at this same bundle.
			/// </summary>
			public AssetBundle assetBundle;
			/// <summary>
			/// Filled by LoadAsset on the first typed request and reused after that, so later
			/// requests skip LoadAsset.
			/// </summary>
			public UnityEngine.Object unityObject;
			/// <summary>
			/// Set only by the WWW branch for non-bundle loads. Archive loads leave it null and the
			/// bytes are read back through GetResource(path, out bytes).
			/// </summary>
			public byte[] bytes;
			/// <summary>
			/// False until the load finishes. GetResource&lt;T&gt; reports failure while it is
			/// false.
			/// </summary>
			public bool isReady;
			/// <summary>
			/// Chooses whether the loaded bytes become an AssetBundle or are kept as raw data.
			/// </summary>
			public bool isAssetBundle;
		}


		//! リソースのロードカテゴリ
		[Flags]
		public enum loadCategory
		{
			/// <summary>
			/// The values are single bits so one resource can belong to several areas at once. For
			/// example, Field|Battle = 4+16 = 20, and removing Field leaves 16, so the resource
			/// stays loaded.
			/// </summary>
			loadCategoryUnknown = 0,	//!< 未指定
			/// <summary>
			/// UnLoadResource(filePath, ...) returns early for any entry that carries this bit. The
			/// category overload only clears the bits it is given.
			/// </summary>
			loadCategoryStatic = 1,		//!< スタティック(一度ロードに失敗した場合、再度ロードは行わない)
			loadCategoryDynamic = 2,	//!< 都度ローディングするかもしれない
			loadCategoryField = 4,		//!< フィールド
			loadCategoryEvent = 8,		//!< イベント
			loadCategoryBattle = 16,	//!< バトル
			loadCategoryMenu = 32,		//!< メニュー
		};
		
		// パラメータファイルのパス
		private const string parameterFileName = "x86_64/parameter.cpk";
		// アセットファイルのパス
		private const string assetFileName = "x86_64/assets.cpk";
		// ロードキュー
		private Dictionary<string, Resource> loadQueueDictionary = null;
		// ロード済みのディクショナリ
		private Dictionary<string, Resource> resourceDictionary = null;
		//! 前回ロードしたキューシート
		private List<string> lastLoadCueSheet = null;
		// アセットバンドルでのみ使用するリソース
		public static List<string> assetBundleOnlyResourceList = new List<string>{ "Box", "Sphere", "b_override_01", "b_override_02", "s_override_01", "s_override_02", "wg_bgm_00b", "wg_bgm_00s", "mg_coll_00b", "mg_coll_00s", "mg_coll_01", "mg_coll_02", "mg_coll_03" };
		// ▼ 静的なエフェクトリソース
		public static List<string> staticResourceList = new List<string>
		{"eff_com_0012_01_01", "eff_cp_0001_01_01", "eff_com_0008_01_01", "eff_ce_0101_01_01", "eff_ce_0101_01_02", "eff_coop_0101_01_02", "eff_ui_0001_01_10", "eff_ui_0001_01_11", "eff_ui_0001_01_18", "eff_com_0015_01_01", "eff_com_0009_01_01", "eff_cp_0001_01_32", "eff_cp_0001_01_33", "eff_cp_0001_01_34", "eff_coop_0047_01_02", "eff_coop_0047_01_03", "eff_coop_0047_01_04", "eff_ui_0004_01_01", "eff_ui_0004_01_02", "eff_ui_0004_01_03", "eff_ui_0004_01_04", "eff_ui_0004_01_05", "eff_ui_0004_01_06", "eff_ui_0004_01_07", "eff_macom_0006_01_01", "eff_com_0016_01_01", "eff_com_0010_01_01", "eff_magim_0006_01", "eff_ui_0005_01_01", "eff_ui_0005_01_02", "eff_ui_0101_01_01", "eff_ui_0101_01_03", "eff_ui_0003_01_01", "eff_ui_0005_01_01", "eff_com_0001_01_01", "eff_com_0001_01_02", "eff_com_0001_01_03", "eff_com_0006_01_01", "eff_com_0006_01_06", "eff_com_0007_01_01", "eff_coop_0101_01_01", "eff_com_0006_01_04", "eff_com_0001_01_16", "eff_com_0001_01_17", "eff_com_0001_01_25", "eff_com_0001_01_33", "eff_com_0001_01_36", "eff_com_0001_01_37", "eff_com_0001_01_40", "eff_com_0001_01_42", "eff_com_0003_01_02", "eff_com_0003_01_10", "eff_com_0003_01_11", "eff_com_0003_01_12", "eff_com_0003_01_13", "eff_com_0003_01_14", "eff_com_0003_01_16", "eff_com_0003_01_18", "eff_com_0003_01_19", "eff_com_0003_01_20", "eff_com_0003_01_29", "eff_com_0003_01_30", "eff_coop_0065_01_01", "eff_cp_0004_01_24", "eff_cp_0004_01_25", "eff_cp_0004_01_26", "eff_cp_0004_01_27", "eff_cp_0004_01_28", "eff_cp_0005_01_06", "eff_cp_0005_01_08", "eff_cp_0005_01_09", "eff_cp_0005_01_10", "eff_cp_0005_01_11", "eff_cp_0005_01_13", "eff_cp_0005_01_14", "eff_cp_0005_01_15", "eff_cp_0005_01_16", "eff_cp_0005_01_17", "eff_cp_0005_01_28", "eff_cp_0005_01_29", "eff_cp_0007_01_19", "eff_ui_0001_01_13", "eff_ui_0001_01_14", "eff_ui_0001_01_17", "eff_ui_0003_02_01"};
		// ▼ 静的なギミックリソース
		public static List<string> staticGimmickResourceList = new List<string>
		{"mg_itbx_01", "mg_itbx_22", "mg_shpt_01", "mg_shpt_02", "mg_svpt_01"};

		//! ボックス名の取得
		//! @param	なし
		//! @return	ボックス名
		public static string GetBoxName()
		{
			return "box";
		}

		//! スフィア名の取得
		//! @param	なし
		//! @return	スフィア名
		public static string GetSphereName()
		{
			return "sphere";
		}

		//! リソースマネージャ初期化(常に呼ぶ)
		//! @param	なし
		//! @return	なし
		public static void Initialize()
		{
			// Fetching Instance here ensures the singleton exists before its fields are set.
			var self = ResourceManager.Instance;
			// ゲームコールバック登録
			ResourceLoader.SetCallback(GameCallback.CallbackLoad, GameCallback.CallbackUnLoad);
			// The numbers are only starting capacities and the dictionaries grow as needed. Every
			// other method dereferences these three fields, so calling one before Initialize fails
			// on null.
			self.loadQueueDictionary = new Dictionary<string, Resource>(64);
			self.resourceDictionary = new Dictionary<string, Resource>(256);
			self.lastLoadCueSheet = new List<string>{};
		}

		//! スタティックリソースのロード
		//! @param	なし
		//! @return	IEnumerator
		public static IEnumerator LoadStatic()
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// StartCoroutine runs LoadResource up to its first yield, so the "static" entry is
			// already queued when the loop below first checks.
			self.StartCoroutine(ResourceManager.LoadResourceStatic("static", null));

			// リソースがロードされるまで待機
			while (IsResourceLoading() == true)
			{
				// Waits a frame at a time until the queue is empty, which also covers loads
				// started elsewhere, not only the static one.
				yield return 0;
			}
		}

		//! スタティックリソースかどうか
		//! @param	resName		リソース名
		//! @return	結果(true:スタティックリソース)
		public static bool IsStaticResource(string resName)
		{
			// Linear search of the list, returning false when the list is null or empty.
			if (OtherExtention.IsNullOrEmpty(staticResourceList) == false && staticResourceList.Contains(resName) == true)
			{
				return true;
			}

			return false;
		}

		//! フィールドマップの切り替え
		//! @param	なし
		//! @return	IEnumerator
		public static IEnumerator ChangeScene()
		{
			// 読み込んでおくファイルのリスト
			var loadFileList = new List<string>(64);
			// 読み込んでおくキューシートのリスト
			var loadCueList = new List<string>(64);

			// ロケーションの音パラメータを取得する
			GetPlacementResourceList(ref loadFileList, ref loadCueList);

			// シーン切り替え時は、すでに読み込んでいるプレイヤーのキューシートは解放しない様に解放リストから削除する
			for (int i = 0; i < loadCueList.Count; i++)
			{
				// Cue sheets that the new scene also needs are taken out of the previous list
				// here, so the removal loop below leaves them loaded.
				if (ResourceManager.Instance.lastLoadCueSheet.Contains(loadCueList[i]))
				{
					ResourceManager.Instance.lastLoadCueSheet.Remove(loadCueList[i]);
				}
			}

			// 前回ロードしたキューシートの入れ替え ▼▼▼

			// 前回ロードのキューシートを削除

			for (int i = 0; i < ResourceManager.Instance.lastLoadCueSheet.Count; i++)
			{
				// Every cue sheet that is still in the previous list belongs only to the old
				// scene.
				SoundManager.RemoveCueSheet(ResourceManager.Instance.lastLoadCueSheet[i]);
			}

			// Clear runs before the reassignment below, so it empties only the old list object.
			ResourceManager.Instance.lastLoadCueSheet.Clear();

			// 次回に備えて今回ロードのキューを記録しておく
			ResourceManager.Instance.lastLoadCueSheet = loadCueList;

			// 前回ロードのキューシートをセット
			for (int i = 0; i < ResourceManager.Instance.lastLoadCueSheet.Count; i++)
			{
				// キューシートが環境音系だったか
				if (ResourceManager.Instance.lastLoadCueSheet[i].IndexOf("se_amb") >= 0)
				{
					// Names containing "se_amb" are registered as streaming cue sheets and all
					// other names as normal ones. The list now holds the full new set, including
					// the sheets that were kept above.
					SoundManager.AddStreamingCueSheet(ResourceManager.Instance.lastLoadCueSheet[i], ResourceManager.Instance.lastLoadCueSheet[i]);
				}
				else
				{
					// The record now refers to the same list object that was just built, not a
					// copy.
					SoundManager.AddCueSheet(ResourceManager.Instance.lastLoadCueSheet[i], ResourceManager.Instance.lastLoadCueSheet[i]);
				}
			}

			// ▲▲▲ 前回ロードのキューシートの入れ替え

			// マップ切り替え時はエフェクトリソースをアンロード
			UnLoadResource(loadCategory.loadCategoryField);

			// リソースをロード
			foreach (var filePath in loadFileList)
			{
				// Each file gets its own coroutine, so the loads run concurrently and no callback
				// is used. A file already cached only gains the Field bit again.
				ResourceManager.Instance.StartCoroutine(ResourceManager.LoadResource(filePath, null, loadCategory.loadCategoryField));
			}
			// The list is cleared only after every load has been started.
			loadFileList.Clear();

			// リソースがロードされるまで待機
			while (IsResourceLoading() == true)
			{
				// Ends only when the queue is empty. Failed loads leave the queue too, so a
				// failure does not stall this loop.
				yield return 0;
			}

		}

		//! リロケーション
		//! @param	なし
		//! @return	IEnumerator
		public static IEnumerator Relocation()
		{

			// 読み込んでおくファイルのリスト
			var loadFileList = new List<string>(64);
			// 読み込んでおくキューシートのリスト
			var loadCueList = new List<string>(64);
			// ロケーションの音パラメータを取得する
			GetPlacementResourceList(ref loadFileList, ref loadCueList);

			// 前回ロードしたキューシートの入れ替え ▼▼▼
			// 次回に備えて今回ロードのキューを記録しておく
			ResourceManager.Instance.lastLoadCueSheet = new List<string>(loadCueList);

			// 前回ロードのキューシートをセット
			for (int i = 0; i < ResourceManager.Instance.lastLoadCueSheet.Count; i++)
			{
				// Unlike ChangeScene, the previous cue sheets are not removed. The record is
				// replaced by a copy and every name goes through AddCueSheet, with no streaming
				// case for "se_amb".
				SoundManager.AddCueSheet(ResourceManager.Instance.lastLoadCueSheet[i], ResourceManager.Instance.lastLoadCueSheet[i]);
			}

			// ▲▲▲ 前回ロードのキューシートの入れ替え

			// リソースをロード
			foreach (var filePath in loadFileList)
			{
				// リソースにロードがなかったらロードする
				if (IsResourceLoaded(filePath) == false)
				{
					// IsResourceLoaded checks only the cache. A file still in the queue passes
					// this test, and its LoadResource then waits for the queue and adds Field to
					// the cached entry.
					ResourceManager.Instance.StartCoroutine(ResourceManager.LoadResource(filePath, null, loadCategory.loadCategoryField));
				}
			}
			loadFileList.Clear();

			loadCueList.Clear();

			// Returns without waiting for the loads it started. Callers that need them finished
			// must poll IsResourceLoading.
			yield break;
		}

		//! 配置物リソースファイルリストのゲット
		//! @param	loadFileList	ロードするファイルリスト
		//! @param	loadCueList		ロードするキューシートリスト
		//! @return	なし
		private static void GetPlacementResourceList(ref List<string> loadFileList, ref List<string> loadCueList)
		{
			// 配置情報を取得
			ObjectPlacementManager.PlacementParameter placementParameter = ObjectPlacementManager.placementParameter;

			// NPC ▼▼▼

			if(placementParameter.npcParameter != null)
			{
				// 数分回る
				for(int i = 0; i < placementParameter.npcParameter.Length; i++)
				{
					// Both lists are only appended to. Each section below walks one kind of
					// placement and skips any group for which IsPlacement returns false.
					int npcParam = placementParameter.npcParameter[i].npcParam.Length;
					// 夜で出現するか
					if (ObjectPlacementManager.IsPlacement(ref placementParameter.npcParameter[i].npcGroup.common) == false)
					{
						continue;
					}

					for (int j = 0; j < npcParam; j++)
					{
						// もしプレイヤーであったらキャラクターテーブルから取ってくる
						int npcId = Common.IntTryParse(placementParameter.npcParameter[i].npcParam[j].id);
						// Player ids take their model from the player character table and all
						// other ids from the NPC table. Both branches produce a character path.
						if (Common.IsPlayerId(npcId) == true)
						{
							PlayerCharacter playerCharac;
							ParameterManager.GetPlayerCharacter(npcId, out playerCharac);
							// モデル情報の取得
							string modelName = playerCharac.model;

							// Removes any '\0' characters, so the path and the duplicate check use
							// the bare name.
							modelName = modelName.Replace("\0", string.Empty);

							string modelPath = Common.GetCharacterPath(modelName);
							// リストに追加
							if (loadFileList.Contains(modelPath) == false)
							{
								// Contains is a linear search, so the list holds each model path
								// once.
								loadFileList.Add(modelPath);
							}
						}
						else
						{
							// 戦闘用NPCキャラクターの取得
							NPCCharacter npcCharac;
							ParameterManager.GetNPCCharacter(npcId, out npcCharac);
							// モデル情報の取得
							string modelName = npcCharac.model;
							if (modelName == "None")
							{
								// Ends only this NPC entry. The loop moves on to the next j in the
								// same group.
								continue;
							}

							// 名前の置き換え
							modelName = modelName.Replace("\0", string.Empty);

							string modelPath = Common.GetCharacterPath(modelName);
							// リストに追加
							if (loadFileList.Contains(modelPath) == false)
							{
								loadFileList.Add(modelPath);
							}
						}
					}
				}
			}

			// ▲▲▲NPC

			// ENEMY ▼▼▼

			if(placementParameter.enemyParameter != null)
			{
				// 数分回る
				for(int i = 0; i < placementParameter.enemyParameter.Length; i++)
				{
					// 夜で出現するか
					if (ObjectPlacementManager.IsPlacement(ref placementParameter.enemyParameter[i].enemyGroup.common) == false)
					{
						continue;
					}

					// 出現する敵キャラの数だけ回す
					int enemyParam = placementParameter.enemyParameter[i].enemyParam.Length;
					for (int j = 0; j < enemyParam; j++)
					{
						// 敵キャラクターの取得
						EnemyCharacter enemyCharac;
						// The id string is parsed with Common.IntTryParse before the lookup.
						ParameterManager.GetEnemyCharacter(Common.IntTryParse(placementParameter.enemyParameter[i].enemyParam[j].id), out enemyCharac);

						if (enemyCharac == null)
						{
							// An id with no enemy entry adds neither a model nor a cue sheet.
							continue;
						}

						// モデル
						{
							// モデル情報の取得
							string modelName = enemyCharac.model;

							// 名前の置き換え
							modelName = modelName.Replace("\0", string.Empty);

							string modelPath = Common.GetCharacterPath(modelName);
							// リストに追加
							if (loadFileList.Contains(modelPath) == false)
							{
								loadFileList.Add(modelPath);
							}
						}

						// SE
						{
							// 読み込んでおくキューシートのリストに入ってなかったら追加
							if (OtherExtention.IsNullOrEmpty(enemyCharac.se) == false && loadCueList.Contains(enemyCharac.se) == false)
							{
								// An enemy's SE cue sheet is added once, and empty names are
								// skipped.
								loadCueList.Add(enemyCharac.se);
							}
						}

					}

				}
			}

			// ▲▲▲ENEMY

			// GIMMICK ▼▼▼

			if(placementParameter.gimmickParameter != null)
			{
				// 数分回る
				for(int i = 0; i < placementParameter.gimmickParameter.Length; i++)
				{
					// 夜で出現するか
					if (ObjectPlacementManager.IsPlacement(ref placementParameter.gimmickParameter[i].gimmickGroup.common) == false)
					{
						continue;
					}

					// 出現するギミックの数
					var gimmickLength = placementParameter.gimmickParameter[i].gimmickParam.Length;

					// ギミックの数が0だったら抜ける
					for (int j = 0; j < gimmickLength; j++)
					{
						// Each gimmick adds its model path with the duplicate check, plus its
						// effect and SE names.
						string gimmickFilePath = Common.GetGimmickPath(placementParameter.gimmickParameter[i].gimmickParam[j].id);

						// ファイル名
						{
							// リストに追加
							if (loadFileList.Contains(gimmickFilePath) == false)
							{
								loadFileList.Add(gimmickFilePath);
							}
						}

						// エフェクト
						List<string> effeclist  = ObjectPlacementManager.GetGimmickEffect(placementParameter.gimmickParameter[i].gimmickParam[j].id);
						// SE
						List<string> seList = ObjectPlacementManager.GetGimmickSE(placementParameter.gimmickParameter[i].gimmickParam[j].id);

						// エフェクト
						for (int k = 0; k < effeclist.Count; k++)
						{
							// Effects and SE names are appended without a Contains check, so a
							// name can appear more than once. A repeated file starts a second load
							// coroutine, which waits on the queue and then only adds Field to the
							// cached entry.
							loadFileList.Add(effeclist[k]);
						}

						// SE
						for (int k = 0; k < seList.Count; k++)
						{
							loadCueList.Add(seList[k]);
						}

					}

				}
			}

			// ▲▲▲GIMMICK

			// ITEM BOX▼▼▼

			if(placementParameter.itemBoxParameter != null)
			{
				// 数分回る
				for(int i = 0; i < placementParameter.itemBoxParameter.Length; i++)
				{
					// 夜で出現するか
					if (ObjectPlacementManager.IsPlacement(ref placementParameter.itemBoxParameter[i].itemBoxGroup.common) == false)
					{
						continue;
					}

					// 出現するギミックの数
					var itemBoxLength = placementParameter.itemBoxParameter[i].itemBoxParam.Length;

					for (int j = 0; j < itemBoxLength; j++)
					{
						// Item boxes also resolve through GetGimmickPath, but they add only the
						// model and no effects or cue sheets.
						string gimmickFilePath = Common.GetGimmickPath(placementParameter.itemBoxParameter[i].itemBoxParam[j].id);

						// ファイル名
						{
							// リストに追加
							if (loadFileList.Contains(gimmickFilePath) == false)
							{
								loadFileList.Add(gimmickFilePath);
							}
						}
					}

				}
			}

			// ▲▲▲ITEM BOX

			// AIRSHIP ▼▼▼

			// 飛空艇パーキングならば
			if(Common.IsWorldMap() == true && Common.IsAppearAirShip() == true)
			{
				// モデル
				loadFileList.Add(Common.GetAirShipPath());
				
				// エフェクト
				// 出現
				string effectPath = Common.GetEffectPath("eff_magim_0001_01");
				// These airship paths are added without a duplicate check. The whole block runs
				// only on the world map when IsAppearAirShip is true.
				loadFileList.Add(effectPath);

				// 浮遊
				effectPath = Common.GetEffectPath("eff_magim_0021_01");
				loadFileList.Add(effectPath);
				
				// SE
				loadCueList.Add("se_eve_airship");
			}

			// ▲▲▲AIRSHIP

			// BGMCOLLIDER▼▼▼

			// 数分回る
			if(placementParameter.bgmColliderParameter != null)
			{
				for(int i = 0; i < placementParameter.bgmColliderParameter.Length; i++)
				{
					// 夜で出現するか
					if (ObjectPlacementManager.IsPlacement(ref placementParameter.bgmColliderParameter[i].bgmColGroup.common) == false)
					{
						continue;
					}

					int bgmColParam = placementParameter.bgmColliderParameter[i].bgmColParam.Length;

					for (int j = 0; j < bgmColParam; j++)
					{
						// 不正文字や数値は阻害する
						string seCueName = null;
						int seNumber = 0;
						// Any entry for which GetSEParameter returns true is skipped entirely.
						if (Common.GetSEParameter(placementParameter.bgmColliderParameter[i].bgmColParam[j].bgm, ref seCueName, ref seNumber, false) == true)
						{
							continue;
						}


						// 登録サウンドタイプがBGMだったら
						if (placementParameter.bgmColliderParameter[i].bgmColParam[j].soundType == 4
						    || placementParameter.bgmColliderParameter[i].bgmColParam[j].soundType == 3)
						{
							// 読み込んでおくキューシートのリストに入ってなかったら追加
							if (loadCueList.Contains(placementParameter.bgmColliderParameter[i].bgmColParam[j].bgm) == false)
							{
								// Only entries whose soundType is 3 or 4 add their bgm name as a
								// cue sheet, and each name is added once.
								loadCueList.Add(placementParameter.bgmColliderParameter[i].bgmColParam[j].bgm);
							}
						}

					}
				}
			}

			// ▲▲▲BGM


		}

		//! リソースがロード済みかどうか
		//! @param	なし
		//! @return	結果(要待機/リソースがロード済みならtrue)
		public static bool IsResourceLoading()
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// Returns true while any load is still queued, whether it is on its first attempt or
			// waiting. It returns false once the queue is empty.
			return (0 < self.loadQueueDictionary.Count) ? true : false;
		}

		//! 各マップBGM再生中以外のリソースがロード済みかどうか
		//! @param	なし
		//! @return	結果(要待機/リソースがロード済みならtrue)
		public static bool IsResourceLoadingWithoutBackground()
		{
			var self = ResourceManager.Instance;
			foreach (var v in self.loadQueueDictionary.Values)
			{
				// Queued names that contain "ma_" and no "eff_" are ignored. For example, "ma_x"
				// is ignored, while "ma_eff_x" and "ch_x" both make this return true.
				if (v.fileName.IndexOf("ma_") < 0 || v.fileName.IndexOf("eff_") >= 0)
				{
					return(true);
				}
			}
			return (false);
		}

		//! リソースをアンロードする
		//! たとえカテゴリが指定されていても、loadCategoryStatic指定のリソースはアンロードしない
		//! 明示的にアンロードしたい場合、loadCategory指定でアンロードするか、loadCategoryStaticを除去した指定でアンロードすること
		//! @param	filePath					ロードするファイルへのパス
		//! @param	category					指定したリソースファイルのみアンロードする(loadCategoryUnknown:全てアンロード)
		//! @param	unloadAllLoadedObjects		ロードされたりソースを破棄する
		//! @return	なし
		public static void UnLoadResource(string filePath, loadCategory category = loadCategory.loadCategoryUnknown, bool unloadAllLoadedObjects = false)
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// もう破棄済みだったら強制終了
			if (self == null)
			{
				// Returns quietly when the singleton is already gone, for example during teardown.
				return;
			}

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// 空だったら終了
			if (OtherExtention.IsNullOrEmpty(fileName) == true)
			{
				return;
			}

			// ディクショナリに登録されていなかったら終了
			if (self.resourceDictionary.ContainsKey(fileName) == false)
			{
				return;
			}

			// 参照取得
			var resource = self.resourceDictionary[fileName];
			
			// スタティックページの場合は、即時解放しない
			if ((resource.category & loadCategory.loadCategoryStatic) != 0)
			{
				// This overload never releases an entry that carries the Static bit, whatever
				// category is passed.
				return;
			}
			
			// カテゴリを指定していた場合
			if (category != loadCategory.loadCategoryUnknown)
			{
				// カテゴリを消す
				resource.category &= ~category;

				// 他のカテゴリに含まれている
				if (resource.category != loadCategory.loadCategoryUnknown)
				{
					return;
				}
			}

			// はいざらばー
			if (resource.assetBundle != null)
			{
				// With false, objects already loaded from the bundle survive. With true, Unity
				// destroys them as well.
				resource.assetBundle.Unload(unloadAllLoadedObjects);
			}

			// ディクショナリから削除
			self.resourceDictionary.Remove(fileName);

			// 破棄登録
			ResourceLoader.UnLoadFile(filePath);
		}

		//! リソースをアンロードする
		//! 明示的にアンロードしたい場合、loadCategory指定でアンロードするか、loadCategoryStaticを除去した指定でアンロードすること
		//! @param	loadCategory			対象カテゴリ
		//! @return	なし
		public static void UnLoadResource(loadCategory loadCategory, bool callUnloadAssets = false)
		{
			// 開放する対象を一時的に記録しておくリスト
			List<string> unloadList = new List<string>(64);

			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// loadCategoryに該当したアセットバンドルが一つでもあったら行う
			foreach (var value in self.resourceDictionary.Values)
			{
				// An entry matches only if it has every bit in loadCategory. Passing 0 matches
				// every entry but clears nothing, so it releases only entries whose category is
				// already 0. An entry with only the Static bit is released when Static is passed.
				if ((value.category & loadCategory) == loadCategory)
				{
					// カテゴリを消す
					value.category &= ~loadCategory;

					// もしカテゴリが0になったらアンロードする
					if (value.category == loadCategory.loadCategoryUnknown)
					{
						// はいざらばー
						if (self.resourceDictionary[value.fileName].assetBundle != null)
						{
							// Always uses Unload(false), so objects already loaded from the bundle
							// stay alive.
							self.resourceDictionary[value.fileName].assetBundle.Unload(false);
						}
						// 破棄登録
						ResourceLoader.UnLoadFile(value.fileName);
						// 開放対象にリストアップ
						unloadList.Add(value.fileName);
					}
				}
			}

			// ディクショナリから削除
			foreach (var value in unloadList)
			{
				self.resourceDictionary.Remove(value);
			}

			// アンロード呼び出しが有効だったらやる
			if (callUnloadAssets == true)
			{
				// Resources.UnloadUnusedAssets returns an asynchronous operation that is not
				// waited on here.
				Resources.UnloadUnusedAssets();
			}
		}

		//! リソースオブジェクト生成
		//! @param	fileName			ロードするファイル名
		//! @param	category			指定したリソースファイルのみ読み込みを行う
		//! @param	isAssetBundle		アセットバンドルにするかどうか
		//! @return	resource			リソースオブジェクト
		private Resource CreateResource(string fileName, loadCategory category, bool isAssetBundle)
		{
			// New entries start not ready and without a bundle. The caller decides whether to
			// queue or cache them.
			Resource resource = new Resource(); // リソースオブジェクト
			resource.fileName = fileName;
			resource.category = category;
			resource.isReady = false;
			resource.isAssetBundle = isAssetBundle;

			return resource;
		}

		//! リソースがロード済みかどうか
		//! @param	filePath		ファイルへのパス
		//! @return	結果(true:ロード済み)
		public static bool IsResourceLoaded(string filePath)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			string fileName = Path.GetFileName(filePath);
			// Checks only the cache, so a file that is still loading reports false.
			if (self.resourceDictionary.ContainsKey(fileName) == true)
			{
				return true;
			}

			return false;
		}

		//! パラメータテーブルのロード
		//! @param	filePath		ファイルへのパス
		//! @param	callBack		コールバック
		//! @param	category		指定したリソースファイルのみ読み込みを行う
		//! @return	IEnumerator
		public static IEnumerator LoadResourceParameter(string filePath, Action<bool> callBack, loadCategory category = loadCategory.loadCategoryDynamic)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// The parameter archive is loaded with isAssetBundle false, so the entry becomes ready
			// without a bundle, and the bytes are read later through GetResource(path, out bytes).
			yield return self.StartCoroutine(ResourceManager.LoadResource(ResourceManager.parameterFileName, filePath, callBack, category, false));
		}

		//! マップデータのロード
		//! @param	filePath		ファイルへのパス
		//! @param	callBack		コールバック
		//! @param	category		指定したリソースファイルのみ読み込みを行う
		//! @return	IEnumerator
		public static IEnumerator LoadResourceMap(string filePath, Action<bool> callBack, loadCategory category = loadCategory.loadCategoryDynamic)
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// Example: "abcdefgh" gives modelPath "x86_64/abcdefgh.cpk", and filePath becomes
			// "abcdefg/abcdefgh". Names shorter than 7 characters keep their filePath unchanged.
			string modelPath = "x86_64/" + filePath + ".cpk";

			// 路線cpkで使用するためcpkファイルを分割させる
			if(filePath.Length >= 7)
			{
				filePath = filePath.Substring(0, 7) + "/" + filePath;
			}
			
			// isFileMagic is false, so the load goes through the WWW branch using the rewritten
			// filePath under streaming assets.
			yield return self.StartCoroutine(ResourceManager.LoadResource(modelPath, filePath, callBack, category, true, false));
		}

		//! スタティックリソースをロード
		//! @param	filePath	ファイルへのパス
		//! @param	callBack	コールバック
		//! @return	IEnumerator
		public static IEnumerator LoadResourceStatic(string filePath, Action<bool> callBack)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// Reads from the asset archive and marks the entry Static, which the path unload
			// overload will not release.
			yield return self.StartCoroutine(ResourceManager.LoadResource(ResourceManager.assetFileName, filePath, callBack, loadCategory.loadCategoryStatic));
		}

		//! コールバックがGameObject、AssetBundle
		//! @param	filePath	ファイルへのパス
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	IEnumerator
		public static IEnumerator LoadResource(string filePath, Action<bool> callBack, loadCategory category = loadCategory.loadCategoryDynamic)
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// Reads from the asset archive as an AssetBundle. The callback only learns whether the
			// load succeeded.
			yield return self.StartCoroutine(ResourceManager.LoadResource(ResourceManager.assetFileName, filePath, callBack, category, isAssetBundle:true));
		}

		//! ロード
		//! @param	cpkFilePath		cpkファイルへのパス
		//! @param	filePath		ファイルへのパス
		//! @param	callBack		コールバック
		//! @param	category		指定したリソースファイルのみ読み込みを行う
		//! @param	isAssetBundle	アセットバンドルにするかどうか(trueでコールBACKがGameObject、AssetBundle)
		//! @param	isFileMagic		file:///で始まめFileのURLを作成するかどうか
		//! @return	IEnumerator
		public static IEnumerator LoadResource(string cpkFilePath, string filePath, Action<bool> callBack, loadCategory category = loadCategory.loadCategoryDynamic, bool isAssetBundle = true, bool isFileMagic = true)
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト
			// Records whether the entry was already cached. A cached entry is only given the extra
			// category and the callback, with no new load.
			bool bFound = false;

			// 空だったら終了
			if (OtherExtention.IsNullOrEmpty(fileName) == true)
			{
				// An empty name ends the coroutine without calling the callback.
				yield break;
			}

			// キューに登録されていたら終了するまで待機
			while (self.loadQueueDictionary.ContainsKey(fileName) == true)
			{
				// Waits out another load of the same name. After that load, the entry is either
				// cached or, if it failed, absent, in which case this call loads it afresh.
				yield return 0;
			}

			if (self.resourceDictionary.TryGetValue(fileName, out resource) == true)
			{
				// A cached hit gains the caller's category, so it now has one more owner to clear
				// before unloading.
				resource.category |= category;
				bFound = true;
			}
			else
			{
				// The new entry stays only in the queue until the load finishes, so
				// IsResourceLoaded reports false meanwhile.
				resource = self.CreateResource(fileName, category, isAssetBundle);
				// キューに登録
				self.loadQueueDictionary.Add(fileName, resource);
			}

			// 読み込み終了しているか
			var loadSuccess = false;

			if (isFileMagic == true)
			{
				// すでにINSTANCEがあったらそれを返す
				if (bFound == true)
				{
					// A cached hit reports true at once, without checking isReady.
					if(callBack != null)
						callBack(true);
				}
				// 新規インスタンス作成
				else
				{
					// ファイル読み込み
					yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceLoader.LoadFileFromCpkCoroutine((bool result, string[] filePaths) => loadSuccess = result, cpkFilePath, false, fileName));

					// ロードに失敗したら抜ける
					if (loadSuccess == false)
					{
						// A failed load is dequeued without being cached, so a later request tries
						// again.
						self.loadQueueDictionary.Remove(fileName);
						if(callBack != null)
							callBack(false);

					}
					else
					{
						// ♦♦♦ロードを阻害しない処理 ここから♦♦♦

						// アセットバンドルにする場合
						if (bFound == false)
						{
							if (resource.isAssetBundle == true)
							{
								// TryGetLoadedRequest supplies the bytes loaded from the archive.
								// The bundle is then built from memory, and the yield waits until
								// it exists.
								CriFsLoadFileRequest fileRequest;
								// リソースを取得する
								resource.isReady = ResourceLoader.TryGetLoadedRequest(fileName, out fileRequest);
								if (resource.isReady == true)
								{
									AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(fileRequest.bytes);
									yield return request;

									resource.assetBundle = request.assetBundle;
									resource.isReady = true;

									// アセットバンドル内に複数リソースがロードされていたら、リストに各リソース名を登録しておく
									string[] assetNames = resource.assetBundle.GetAllAssetNames();
									// Only bundles with more than one asset get per-asset entries.
									// Each name is cut at its first dot, so "assets/a/bar.prefab"
									// gives "bar", and an existing name is not overwritten.
									if (1 < assetNames.Length)
									{
										for (int i = 0; i < assetNames.Length; i++)
										{
											// アセット名を取得
											string name = Path.GetFileName(assetNames[i]);
											// アセット名
											string registName = name.Split('.')[0];
											Resource temp = self.CreateResource(registName, category, isAssetBundle);
											temp.assetBundle = request.assetBundle;
											temp.isReady = true;

											// すでに同名のリソースが登録されていたらスキップ
											// (ロード処理中にCreateResourceだけされていて、アセットバンドル側から登録されることを想定して登録を省いています)
											if (self.resourceDictionary.ContainsKey(registName))
											{
												continue;
											}
											
											// 再ロードリストに登録
											self.resourceDictionary.Add(registName, temp);
										}
									}

									// 終わったら破棄登録
									ResourceLoader.UnLoadFile(filePath);
								}
							}
							else
							{
								// Non-bundle entries keep no bytes here. Their data stays with
								// ResourceLoader for GetResource(path, out bytes).
								resource.isReady = true;
							}

							// If the bytes could not be fetched, the entry is dequeued without
							// being cached and the callback receives false.
							if(resource.isReady == true)
							{
								// 終わったら登録
								self.resourceDictionary[fileName] = resource;
							}

							// キューから削除
							self.loadQueueDictionary.Remove(fileName);
						
						}

						// ♦♦♦ロードを阻害しない処理 ここまで ♦♦♦

						// コールバックを返す
						if(callBack != null)
							callBack(resource.isReady);
					}

				}
			}
			else
			{
				if (bFound == true)
				{
					if(callBack != null)
						callBack(true);
				}
				else
				{
					string fileUrl = "file:///" + Application.streamingAssetsPath + "/x86_64/" + filePath;
					WWW www = new WWW(fileUrl);
					yield return www;

					//---Error Check
					if (www.error != null)
					{
						// On error the entry is neither cached nor marked ready. It is dequeued
						// below and the callback receives false.
						loadSuccess = false;
					}
					else
					{
						if (resource.isAssetBundle == true)
						{
							// The per-asset registration below works the same way as in the
							// archive branch, with every entry sharing this bundle.
							resource.assetBundle = www.assetBundle;

							// 異名のオブジェクトが格納されていたら格納せよ
							string[] assetNames = resource.assetBundle.GetAllAssetNames();

							if (1 < assetNames.Length)
							{
								for (int i = 0; i < assetNames.Length; i++)
								{
									// アセット名を取得
									string name = Path.GetFileName(assetNames[i]);
									// アセット名
									string registName = name.Split('.')[0];
									Resource temp = self.CreateResource(registName, category, isAssetBundle);
									temp.assetBundle = www.assetBundle;
									temp.isReady = true;

									// すでに同名のリソースが登録されていたらスキップ
									// (ロード処理中にCreateResourceだけされていて、アセットバンドル側から登録されることを想定して登録を省いています)
									if (self.resourceDictionary.ContainsKey(registName))
									{
										continue;
									}
										
									// 再ロードリストに登録
									self.resourceDictionary.Add(registName, temp);
								}
							}
						}
						else
						{
							// In this branch the raw bytes are kept in the entry itself.
							resource.bytes = www.bytes;
						}
						resource.isReady = true;
						self.resourceDictionary[fileName] = resource;
						loadSuccess = true;
					}
					// Dispose runs after the bundle and bytes have been taken, which leaves the
					// bundle loaded.
					www.Dispose();

					// キューから削除
					self.loadQueueDictionary.Remove(fileName);

					if(callBack != null)
						callBack(loadSuccess);
				}
			}

			yield break;
		}


		//! Resource.loadで動かない場合があるので、最初に置いているファイル等はこちらから読み込むこと
		//! @param	filePath	ファイルへのパス
		//! @param	callBack	コールバック
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	IEnumerator
		public static IEnumerator LoadResource<T>(string filePath, Action<bool, T> callBack, loadCategory category = loadCategory.loadCategoryDynamic)
		where T : UnityEngine.Object
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;
			// Loads the asset with this type from the asset archive, with bundle creation and the
			// archive branch as defaults.
			string cpkPath = ResourceManager.assetFileName;
			yield return self.StartCoroutine(ResourceManager.LoadResource<T>(cpkPath, filePath, callBack, category));
		}

		//! ロード
		//! @param	cpkFilePath		cpkファイルへのパス
		//! @param	filePath		ファイルへのパス
		//! @param	callBack		コールバック
		//! @param	category		指定したリソースファイルのみ読み込みを行う
		//! @param	isAssetBundle	アセットバンドルにするかどうか(trueでコールBACKがGameObject、AssetBundle)
		//! @param	isFileMagic		file:///で始まめFileのURLを作成するかどうか
		//! @return	IEnumerator
		public static IEnumerator LoadResource<T>(string cpkFilePath, string filePath, Action<bool, T> callBack, loadCategory category = loadCategory.loadCategoryDynamic, bool isAssetBundle = true, bool isFileMagic = true)
		where T : UnityEngine.Object
		{
			//! キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト
			bool bFound = false;

			// 空だったら終了
			if (OtherExtention.IsNullOrEmpty(fileName) == true)
			{
				// Unlike the non-generic version, an empty name still reports failure to the
				// callback.
				if (callBack != null)
				{
					callBack(false, null);
				}
				yield break;
			}

			// キューに登録されていたら終了するまで待機
			while (self.loadQueueDictionary.ContainsKey(fileName) == true)
			{
				// Waits for an earlier load of the same name, the same way as the non-generic
				// version.
				yield return 0;
			}

			if (self.resourceDictionary.TryGetValue(fileName, out resource) == true)
			{
				resource.category |= category;
				// A cached hit skips loading and gains the caller's category as an extra owner.
				bFound = true;
			}
			else
			{
				resource = self.CreateResource(fileName, category, isAssetBundle);
				// キューに登録
				self.loadQueueDictionary.Add(fileName, resource);
			}

			// コールバック戻り値
			var loadSuccess = false;

			if (isFileMagic == true)
			{
				// すでにINSTANCEがあったらそれを返す
				if (bFound == true)
				{
					if (callBack != null)
					{
						if (resource.unityObject == null)
						{
							// The first typed request fixes unityObject for good. A later request
							// with a different T receives the same object through "as", which
							// gives null when the type does not match.
							resource.unityObject = resource.assetBundle.LoadAsset(fileName, typeof(T) as System.Type);
						}
						T asset = resource.unityObject as T;
						callBack(true, asset);
					}
				}
				// 新規インスタンス作成
				else
				{
					// ファイル読み込み
					yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceLoader.LoadFileFromCpkCoroutine((bool result, string[] filePaths) => loadSuccess = result, cpkFilePath, false, fileName));

					// ロードに失敗したら抜ける
					if (loadSuccess == false)
					{
						// A failed archive read is dequeued without being cached, and the callback
						// receives false with a null asset.
						self.loadQueueDictionary.Remove(fileName);
						if (callBack != null)
						{
							callBack(false, null);
						}
					}
					else
					{
						// ♦♦♦ロードを阻害しない処理 ここから♦♦♦

						// アセットバンドルにする場合
						if (bFound == false)
						{
							if (resource.isAssetBundle == true)
							{
								CriFsLoadFileRequest fileRequest;
								// リソースを取得する
								resource.isReady = ResourceLoader.TryGetLoadedRequest(fileName, out fileRequest);
								if (resource.isReady == true)
								{
									AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(fileRequest.bytes);
									yield return request;

									// Unlike the non-generic version, isReady already holds true
									// from TryGetLoadedRequest and is not set again.
									resource.assetBundle = request.assetBundle;

									// アセットバンドル内に複数リソースがロードされていたら、リストに各リソース名を登録しておく
									string[] assetNames = resource.assetBundle.GetAllAssetNames();
									if (1 < assetNames.Length)
									{
										for (int i = 0; i < assetNames.Length; i++)
										{
											// アセット名を取得
											string name = Path.GetFileName(assetNames[i]);
											// アセット名
											string registName = name.Split('.')[0];
											Resource temp = self.CreateResource(registName, category, isAssetBundle);
											temp.assetBundle = request.assetBundle;
											temp.isReady = true;

											// すでに同名のリソースが登録されていたらスキップ
											// (ロード処理中にCreateResourceだけされていて、アセットバンドル側から登録されることを想定して登録を省いています)
											if (self.resourceDictionary.ContainsKey(registName))
											{
												continue;
											}

											// 再ロードリストに登録
											self.resourceDictionary.Add(registName, temp);
										}
									}

									// 終わったら破棄登録
									ResourceLoader.UnLoadFromResource(fileName);
								}
							}
							else
							{
								// Non-bundle entries become ready without keeping any data in the
								// entry.
								resource.isReady = true;
							}

							if (resource.isReady == true)
							{
								// 終わったら登録
								self.resourceDictionary[fileName] = resource;
							}

							// キューから削除
							self.loadQueueDictionary.Remove(fileName);

						}

						// コールバックを返す
						if (resource.isAssetBundle == true)
						{
							// The callback fires only for bundle entries, so a successful
							// non-bundle load calls no callback at all.
							if (resource.unityObject == null)
							{
								resource.unityObject = resource.assetBundle.LoadAsset(fileName, typeof(T) as System.Type);
							}
							T asset = resource.unityObject as T;
							if (callBack != null)
							{
								callBack(resource.isReady, asset);
							}
						}

						// ♦♦♦ロードを阻害しない処理 ここまで ♦♦♦
					}

				}
			}
			else
			{
				if (bFound == false)
				{
					string fileUrl = "file:///" + Application.streamingAssetsPath + "/x86_64/" + filePath;
					WWW www = new WWW(fileUrl);
					yield return www;

					//---Error Check
					if (www.error != null)
					{
						loadSuccess = false;
						if (callBack != null)
						{
							// Reports the failure here. loadSuccess stays false, so the block at
							// the end does not call the callback again.
							callBack(false, null);
						}

					}
					else
					{
						if (resource.isAssetBundle == true)
						{
							resource.assetBundle = www.assetBundle;

							// 異名のオブジェクトが格納されていたら格納せよ
							string[] assetNames = resource.assetBundle.GetAllAssetNames();

							if (1 < assetNames.Length)
							{
								for (int i = 0; i < assetNames.Length; i++)
								{
									// アセット名を取得
									string name = Path.GetFileName(assetNames[i]);
									// アセット名
									string registName = name.Split('.')[0];
									Resource temp = self.CreateResource(registName, category, isAssetBundle);
									temp.assetBundle = resource.assetBundle;
									temp.isReady = true;

									// すでに同名のリソースが登録されていたらスキップ
									// (ロード処理中にCreateResourceだけされていて、アセットバンドル側から登録されることを想定して登録を省いています)
									if (self.resourceDictionary.ContainsKey(registName))
									{
										continue;
									}
										
									// 再ロードリストに登録
									self.resourceDictionary.Add(registName, temp);
								}
							}
						}
						else
						{
							resource.bytes = www.bytes;
						}

						loadSuccess = true;
						resource.isReady = true;

						// 終わったら登録
						if(resource.isReady == true)
						{
							// isReady was set just above, so the entry is always cached once WWW
							// succeeds.
							self.resourceDictionary[fileName] = resource;
						}
					}
					www.Dispose();

					// キューから削除
					self.loadQueueDictionary.Remove(fileName);
				}
				else
				{
					// A cached hit counts as success, so the block below returns its asset.
					loadSuccess = true;
				}

				// The asset is loaded and the callback called only for bundle entries. Non-bundle
				// hits end without a callback.
				if (loadSuccess == true && resource.isAssetBundle == true)
				{
					if (resource.unityObject == null)
					{
						resource.unityObject = resource.assetBundle.LoadAsset(fileName, typeof(T) as System.Type);
					}
					T asset = resource.unityObject as T;
					if (callBack != null)
					{
						callBack(true, asset);
					}
				}
			}

			yield break;
		}

		//! リソースが取得済みかどうか
		//! @param	filePath	ファイルへのパス
		//! @param	callBack	コールバック
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	結果(true:取得済み)
		public static bool GetResource<T>(string filePath, Action<bool, T> callBack, loadCategory category = loadCategory.loadCategoryDynamic)
			where T : UnityEngine.Object
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト

			// データを取得している
			if (self.resourceDictionary.TryGetValue(fileName, out resource) == false)
			{
				// A name missing from the cache returns false without calling the callback. Queued
				// entries also count as missing.
				return false;
			}

			// ロードが終了しているか
			if (resource.isReady == false)
			{
				// A cached entry that is not ready reports false through both the callback and the
				// return value.
				if (callBack != null)
				{
					callBack(false, null);
				}
				return false;
			}

			// Resouceに格納されていたら取得
			T objectData = null;
			if (resource.isAssetBundle == true)
			{
				if (resource.unityObject == null)
				{
					// Lazily loads the asset named after the file, with the type of T, and keeps
					// it in the entry for later calls.
					resource.unityObject = resource.assetBundle.LoadAsset(fileName, typeof(T) as System.Type);
				}
				objectData = resource.unityObject as T;
			}
			else
			{
				// resourceがabflagを持っていない場合はバイナリを戻す設定にしているので、objectDataはnull固定にしてバイナリは戻り値側で行う
			}

			// コールバック戻り値
			if (callBack != null)
			{
				// For non-bundle entries the callback still gets true, with a null object.
				callBack(true, objectData);
			}

			return true;
		}

		//! リソースが取得済みかどうか
		//! @param	filePath	ファイルへのパス
		//! @param	result		戻り値(読み込み済みのバイナリ)
		//! @return	結果(true:取得済み)
		public static bool GetResource(string filePath, out byte[] result)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト

			// データを取得している
			if (self.resourceDictionary.TryGetValue(fileName, out resource) == true)
			{
				// The cache decides only whether to look. The bytes come from ResourceLoader by
				// full path, and the entry's own bytes field is not read.
				return ResourceLoader.TryGetLoadedBytes(filePath, out result);
				
			}
			else
			{
				// An uncached name yields null with false.
				result = null;
				return false;
			}
		}

		//! Resoucesフォルダ内の管理ファイル対象フォルダパスだけ登録する(Resource.Loadで読み込みたいものは登録しないこと)
		//! フォルダ内の画像ファイルやオブジェクトを扱う場合、ファイルパスではなく、ファイル名で扱えるようになる
		//! @param	folderPath	フォルダへのパス
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	IEnumerator
		public static IEnumerator LoadFolderResource(string folderPath, loadCategory category = loadCategory.loadCategoryDynamic)
		{
			// キャッシュしておく
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// 取得
			UnityEngine.Object[] objs;
			// Fills objs with every object in the Resources folder and registers each one by name.
			ResourceLoader.LoadFolderFromResource(folderPath, out objs);

			// 登録
			foreach (var s in objs)
			{
				// Only the name and category are recorded. The loaded object itself is not stored
				// in the entry.
				Resource resource = self.CreateResource(s.name, category, isAssetBundle: false);
				resource.isReady = true;
				// Dictionary.Add throws ArgumentException if the name is already cached or two
				// objects share a name.
				self.resourceDictionary.Add(s.name, resource);
			}

			yield break;
		}

		//! リソースにカテゴリを追加する
		//! @param	filePath	ファイルへのパス
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	結果(リソースにカテゴリを追加できたかどうか)
		public static bool AddCategory(string filePath, loadCategory category)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト

			// データを取得している
			if (self.resourceDictionary.TryGetValue(fileName, out resource) == true)
			{
				// Adds an owner to a cached entry. Returns false when the name is not cached.
				resource.category |= category;
				return true;
			}
			return false;
		}

		//! リソースのカテゴリを削除する
		//! @param	filePath	ファイルへのパス
		//! @param	category	指定したリソースファイルのみ読み込みを行う
		//! @return	結果(指定したリソースのカテゴリを削除できたらtrue)
		public static bool RemoveCategory(string filePath, loadCategory category)
		{
			var self = SingletonMonoBehaviour<ResourceManager>.Instance;

			// ファイル名に変換
			var fileName = Path.GetFileName(filePath);

			// リソースオブジェクトの生成
			Resource resource = null; // リソースオブジェクト

			// データを取得している
			if (self.resourceDictionary.TryGetValue(fileName, out resource) == true)
			{
				// Clears bits but never releases the entry, even when the category reaches 0. Such
				// an entry is released by UnLoadResource(filePath) with the default category, or
				// by the category overload with 0.
				resource.category &= ~category;
				return true;
			}
			return false;
		}

		void Update()
		{
		}

	}
}
