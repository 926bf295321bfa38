/*
 * Caches Unity Resources assets, raw files read through CriFsUtility, and bound CPK archives in
 * three dictionaries on one singleton. Resource and file entries are keyed by bare file name,
 * folder loads by object name, and CPKs by file name with ".cpk" ensured. Synchronous loaders
 * return a bool. The coroutine loaders start CRI requests and poll them once per frame, then store
 * only the ones without an error before calling back. Optional load and unload callbacks hear
 * about every Resources entry added or released.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{

	/// <summary>
	/// リソースデータ
	/// </summary>
	public struct ResourceData
	{
		/// <summary>リソースタイプ</summary>
		public Type resType;
		/// <summary>リソースオブジェクト</summary>
		public UnityEngine.Object resObj;
		/// <summary>パス名、CPKの場合はCPKファイル名</summary>
		public string resFolderName;

		/// <summary>
		/// resFolderName is null for single loads and holds the folder path for folder loads, which
		/// is how UnLoadFolderFromResource finds its entries.
		/// </summary>
		public ResourceData(Type type, UnityEngine.Object obj, string folderName)
		{
			resType = type;
			resObj = obj;
			resFolderName = folderName;
		}
	}

	/// <summary>
	/// リソースローダー
	/// </summary>
	public sealed class ResourceLoader : SingletonMonoBehaviour<ResourceLoader>
    {
        #region 定数

        const string EXT_CPK = ".cpk";
        const string PATH_HEAD = "/";

		#endregion 定数

		/// <summary>
		/// Keys drop the directory, so "ui/icon" and "fx/icon" share the key "icon", and the second
		/// load gets the cached first asset.
		/// </summary>
		Dictionary<string, ResourceData> resDic;					// リソースデータ
		CallbackLoad cbLoad;										// リソースロードコールバック
		CallbackUnLoad cbUnLoad;									// リソースアンロードコールバック

		/// <summary>
		/// Keyed by file name with ".cpk" ensured, from GetCpkFileName, and holds the binder plus
		/// its bind id for unbinding.
		/// </summary>
		Dictionary<string, CpkData> cpkDataDic;						// CPKデータ
		/// <summary>
		/// Holds finished requests without an error, keyed by bare file name, so their bytes can be
		/// read later through TryGetLoadedBytes.
		/// </summary>
		Dictionary<string, CriFsLoadFileRequest> fileDataDic;		// CDファイルデータ



		#region ライフサイクル

		/// <summary>
		/// コンストラクタ処理を扱うイベント関数
		/// </summary>
		public ResourceLoader()
		{
			cpkDataDic = new Dictionary<string, CpkData>();
			fileDataDic = new Dictionary<string, CriFsLoadFileRequest>();
			resDic = new Dictionary<string, ResourceData>();
		}

		#endregion ライフサイクル

		#region パブリック関数

		/// <summary>
		/// リソースコールバックの設定
		/// </summary>
		/// <param name="cbLoad">リソースロードコールバック</param>
		/// <param name="cbUnLoad">リソースアンロードコールバック</param>
		public static void SetCallback(CallbackLoad cbLoad, CallbackUnLoad cbUnLoad)
		{
			// Replaces both callbacks at once. Passing null for either one stops those
			// notifications.
			ResourceLoader resources = Instance;
			resources.cbLoad = cbLoad;
			resources.cbUnLoad = cbUnLoad;
		}

		#region リソースデータ機能

		/// <summary>
		/// リソースをロードする
		/// </summary>
		/// <param name="filePath">リソースパス</param>
		/// <param name="asset">ロードされたリソース</param>
		/// <returns>ロードできたかどうか</returns>
		public static bool LoadFromResource<T>(string filePath, out T asset) where T : UnityEngine.Object
		{
			ResourceLoader resources = ResourceLoader.Instance;
			string key = Path.GetFileName(filePath);

			if (resources.resDic.ContainsKey(key))
			{
				// The stored type is the runtime type from GetType, so a hit needs an exact match.
				// A cached Texture2D requested as Texture2D succeeds, but the same key requested
				// as Texture returns false.
				if (resources.resDic[key].resType == typeof(T))
				{
					asset = resources.resDic[key].resObj as T;
					return true;
				}

				asset = null;
				return false;
			}

			// Only a cache miss reaches disk, and filePath is the full Resources path even though
			// the key is only its file name.
			T resObj = Resources.Load<T>(filePath);

			if (resObj == null)
			{
				asset = null;
				return false;
			}

            // The runtime type is cached, not T, which sets what later type checks compare
            // against.
            var type = resObj.GetType();
			ResourceData resAsset = new ResourceData(type, resObj, null);
			resources.resDic.Add(key, resAsset);

			if (resources.cbLoad != null)
			{
                resources.cbLoad(key, type, resObj);
			}

			asset = resObj as T;

            return true;
		}

        /// <summary>
        /// リソースをロードする
        /// </summary>
        /// <param name="filePath">リソースパス</param>
        /// <param name="callBack">ロード完了時に呼ばれる</param>
        /// <returns>コルーチンで返すのでyield returnしてください。</returns>
        public static IEnumerator LoadAsyncFromResourceCoroutine<T>(string filePath, Action<string, T> callBack = null) where T : UnityEngine.Object
        {
            // The cache check mirrors LoadFromResource, so a type mismatch reports null and does
            // not start a load.
            var resources = ResourceLoader.Instance;
            var key = Path.GetFileName(filePath);

            if (resources.resDic.ContainsKey(key))
            {
                if (resources.resDic[key].resType == typeof(T))
                {
                    callBack.Call(key, (resources.resDic[key].resObj as T), false);
                    yield break;
                }

                callBack.Call(key, null, false);
                yield break;
            }

            var resReq = Resources.LoadAsync<T>(filePath);

            // Polls once per frame until Unity finishes the async request. Another coroutine can
            // add the same key meanwhile, which the later re-check handles.
            while (!resReq.isDone)
            {
                yield return 0;
            }

            if (resReq.asset == null)
            {
                callBack.Call(key, null, false);
                yield break;
            }

            T resObj = resReq.asset as T;

            // The asset can be non-null yet fail the cast to T, and that case also reports null.
            if (resObj == null)
            {
                callBack.Call(key, null, false);
                yield break;
            }

            var resType = resObj.GetType();
            ResourceData resAsset = new ResourceData(resType, resObj, null);
            // The cache check ran before the wait, so if another load of the same key finished in
            // the meantime, the entry it stored is returned.
            if (resources.resDic.ContainsKey(key))
            {
                callBack.Call(key, resources.resDic[key].resObj as T, false);
                yield break;
            }
            // Adding only after the re-check avoids a duplicate-key exception from Dictionary.Add.
            resources.resDic.Add(key, resAsset);

            if (resources.cbLoad != null)
            {
                resources.cbLoad(key, resType, resObj);
            }

            callBack.Call(key, resAsset.resObj as T, false);
        }

        /// <summary>
        /// リソースをアンロードする
        /// </summary>
        /// <param name="filePath">リソースパス</param>
        public static void UnLoadFromResource(string filePath)
		{
			ResourceLoader resource = ResourceLoader.Instance;
			string key = Path.GetFileName(filePath);
			ResourceData asset;

			if (!resource.resDic.TryGetValue(key, out asset))
			{
				return;
			}

			if (resource.cbUnLoad != null)
			{
				// This callback receives the path as passed, while the load callbacks receive the
				// bare-name key.
				resource.cbUnLoad(filePath, asset.resType, asset.resObj);
			}

			// GameObject assets are not passed to Resources.UnloadAsset, because Unity only
			// accepts individual assets there and not GameObjects or Components.
			if (asset.resType == typeof(GameObject))
			{
				asset.resObj = null;
			}
			else
			{
				// Loadの解除
				Resources.UnloadAsset(asset.resObj);
				asset.resObj = null;
			}

			resource.resDic.Remove(key);
		}

		/// <summary>
		/// フォルダ事リソースをローとする
		/// </summary>
		/// <param name="folderPath">リソースパス</param>
		/// <param name="objs">リソースオブジェクト</param>
		/// <returns>ロードできたかどうか</returns>
		public static bool LoadFolderFromResource(string folderPath, out UnityEngine.Object[] objs)
		{
			ResourceLoader resources = ResourceLoader.Instance;
			// LoadAll returns every asset in the folder. An empty folder makes the method return
			// false with an empty or null array.
			objs = Resources.LoadAll(folderPath);
			if (objs == null || objs.Length <= 0)
			{
				return false;
			}

			foreach (var resObj in objs)
			{
				// Entries are keyed by object name, and a name already cached keeps its earlier
				// entry and folder name. Such an entry is not released by unloading this folder,
				// and the method still returns true.
				if (resources.resDic.ContainsKey(resObj.name))
				{
					continue;
				}

                var type = resObj.GetType();
				ResourceData resAsset = new ResourceData(type, resObj, folderPath);
				resources.resDic.Add(resObj.name, resAsset);

                if (resources.cbLoad != null)
                {
                    resources.cbLoad(resObj.name, type, resObj);
                }
            }

            return true;
		}

		/// <summary>
		/// フォルダ事リソースをアンロードする
		/// </summary>
		/// <param name="folderName">フォルダパス</param>
		public static void UnLoadFolderFromResource(string folderName)
		{
			ResourceLoader resources = SingletonMonoBehaviour<ResourceLoader>.Instance;

			// Keys are gathered first and removed in a second pass, because removing from a
			// Dictionary while enumerating its Keys throws.
			List<string> releaseList = new List<string>();
			foreach (var key in resources.resDic.Keys)
			{
				ResourceData resAsset;
				if (resources.resDic.TryGetValue(key, out resAsset))
				{
					// string.Equals treats two nulls as equal, so passing null selects every entry
					// that was loaded singly.
					if (string.Equals(resAsset.resFolderName, folderName))
					{
						releaseList.Add(key);
					}
				}
			}

			foreach (var key in releaseList)
			{
				ResourceData resAsset;
				if (resources.resDic.TryGetValue(key, out resAsset))
				{
                    if (resources.cbUnLoad != null)
                    {
                        resources.cbUnLoad(key, resAsset.resType, resAsset.resObj);
                    }

                    // Loadの解除
                    if (!(resAsset.resObj is GameObject) && !(resAsset.resObj is Component))
                    {
                        Resources.UnloadAsset(resAsset.resObj);
                    }
					resAsset.resObj = null;
					resources.resDic.Remove(key);
				}
			}
		}

        /// <summary>
        /// リソースがロード済みかを判定する
        /// </summary>
        /// <param name="filePath">リソースパス</param>
        /// <returns>ロード済みかどうか</returns>
        public static bool IsResourceLoaded(string filePath)
        {
            ResourceLoader resources = ResourceLoader.Instance;
            string key = Path.GetFileName(filePath);

            ResourceData res;
            if (resources.resDic.TryGetValue(key, out res))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// リソースを空ロードする
        /// </summary>
        /// <param name="filePath">リソースパス</param>
        /// <returns>ロードできたかどうか</returns>
        public static bool LoadResource(string filePath)
        {
            // Loads without a type filter and returns only success. A cached key counts as loaded
            // whatever its type.
            ResourceLoader resources = ResourceLoader.Instance;

            if (IsResourceLoaded(filePath))
            {
                return true;
            }

            var resObj = UnityEngine.Resources.Load(filePath);

            if (resObj == null)
            {
                return false;
            }

            string key = Path.GetFileName(filePath);
            var type = resObj.GetType();

            ResourceData resAsset = new ResourceData(type, resObj, null);
            resources.resDic.Add(key, resAsset);

            if (resources.cbLoad != null)
            {
                resources.cbLoad(key, type, resObj);
            }
            return true;
        }

		#endregion リソースデータ機能

		#region CPKファイル操作系

		/// <summary>
		/// ロードされたリクエストの取得
		/// </summary>
		/// <param name="filePath">リクエスト対象のファイル名</param>
		/// <param name="request">取得したリクエストを代入するオブジェクト</param>
		/// <returns></returns>
		public static bool TryGetLoadedRequest(string filePath, out CriFsLoadFileRequest request)
		{
			ResourceLoader loader = ResourceLoader.Instance;
			string key = Path.GetFileName(filePath);
			// Only requests stored after a load without an error are found, so a failed load reads
			// as absent.
			return loader.fileDataDic.TryGetValue(key, out request);
		}

		/// <summary>
		/// ロードされたバイナリデータの取得
		/// </summary>
		/// <param name="filePath">対象のファイル名</param>
		/// <param name="bytes">取得したバイナリデータを代入するオブジェクト</param>
		/// <returns></returns>
		public static bool TryGetLoadedBytes(string filePath, out byte[] bytes)
		{
			ResourceLoader loader = ResourceLoader.Instance;
			CriFsLoadFileRequest request;
			if (!TryGetLoadedRequest(filePath, out request))
			{
				bytes = null;
				return false;
			}

			// Returns the request's byte buffer as it is held in the cache.
			bytes = request.bytes;
			return true;
		}

		/// <summary>
		/// ファイルのロード
		/// </summary>
		/// <param name="compCallBack">読み込み完了時のコールバック</param>
		/// <param name="filePaths">ファイルのパス達</param>
		public static IEnumerator LoadFileCoroutine(Action<string[]> compCallBack, params string[] filePaths)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (filePaths == null && filePaths.Length <= 0)
			{
				yield break;
			}

			Dictionary<string, CriFsLoadFileRequest> loadRequestDic = null;
			for (int i = 0; i < filePaths.Length; ++i)
			{
				string filePath = filePaths[i];
				string fileName = Path.GetFileName(filePath);

				if (self.fileDataDic.ContainsKey(fileName))
				{
					continue;
				}

				// Paths are made relative to the streaming assets root. For example, "data/a.bin"
				// becomes streamingAssetsPath + "/data/a.bin".
				string fullPath = filePath;
				if (!fullPath.StartsWith(PATH_HEAD))
				{
					fullPath = PATH_HEAD + fullPath;
				}
				fullPath = CriWare.streamingAssetsPath + fullPath;

				CriFsLoadFileRequest loadRequest = CriFsUtility.LoadFile(fullPath);
				// Each request is started and handed a wait on this MonoBehaviour. Completion is
				// checked by the polling loop below.
				loadRequest.WaitForDone(self);

				if (loadRequestDic == null)
				{
					loadRequestDic = new Dictionary<string, CriFsLoadFileRequest>();
				}
				// A file name repeated within one call makes Add throw, so names must be unique
				// per call.
				loadRequestDic.Add(fileName, loadRequest);
			}

			if (loadRequestDic == null)
			{
				if (compCallBack != null)
				{
					compCallBack(filePaths);
				}
				yield break;
			}

			// 検索
			bool loading = true;
			// Restarts the scan after each yielded frame and ends only when a full pass finds
			// every request done.
			while (loading)
			{
				loading = false;

				foreach (var req in loadRequestDic.Values)
				{
					if (!req.isDone)
					{
						loading = true;
						yield return 0;
						break;
					}
				}
			}

			//検索終了
			foreach (var keyVal in loadRequestDic)
			{
				string fileName = keyVal.Key;
				CriFsLoadFileRequest loadRequest = keyVal.Value;

				// A request with an error is skipped, so the callback below still fires but
				// TryGetLoadedBytes will miss that file.
				if (!string.IsNullOrEmpty(loadRequest.error))
				{
					continue;
				}

				self.fileDataDic[fileName] = loadRequest;
			}

			if (compCallBack != null)
			{
				// Always receives the original path array, including paths that were already
				// cached or that failed.
				compCallBack(filePaths);
			}
		}

		/// <summary>
		/// Cpkファイルの中にあるファイルをロード
		/// </summary>
		/// <param name="compCallBack">読み込み完了時のコールバック</param>
		/// <param name="autoUnLoadCpk">終了後CPKをアンロードするか</param>
		/// <param name="filePathsInCpk">CPKの中にある対象ファイルのパス達</param>
		public static IEnumerator LoadFileFromCpkCoroutine(Action<bool, string[]> compCallBack, string cpkFilePath, bool autoUnLoadCpk, params string[] filePathsInCpk)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (filePathsInCpk == null && filePathsInCpk.Length <= 0)
			{
				yield break;
			}

			bool result = true;

			// CPKが読み込まれていなければ読み込む
			string cpkFileName = GetCpkFileName(cpkFilePath);
			ResourceLoader.CpkData cpk;
			// The CPK is bound on demand by running LoadCpkCoroutine to completion. If it is still
			// unbound afterwards, the callback gets false and no file is read.
			if (!self.cpkDataDic.TryGetValue(cpkFileName, out cpk))
			{
				// Cpkの読み込み
				yield return self.StartCoroutine(LoadCpkCoroutine(null, cpkFilePath));

				// それでもだめなら諦める
				if (!self.cpkDataDic.TryGetValue(cpkFileName, out cpk))
				{
					result = false;
					if (compCallBack != null)
					{
						compCallBack(result, filePathsInCpk);
					}
					yield break;
				}
			}

			Dictionary<string, CriFsLoadFileRequest> loadRequestDic = null;
			for (int i = 0; i < filePathsInCpk.Length; ++i)
			{
				string filePath = filePathsInCpk[i];
				string fileName = Path.GetFileName(filePath);

				if (self.fileDataDic.ContainsKey(fileName))
				{
					continue;
				}

				// Paths here are resolved inside the bound archive through its binder, not against
				// streaming assets.
				CriFsLoadFileRequest loadRequest = CriFsUtility.LoadFile(cpk.binder, filePath);
				loadRequest.WaitForDone(self);

				if (loadRequestDic == null)
				{
					loadRequestDic = new Dictionary<string, CriFsLoadFileRequest>();
				}
				loadRequestDic.Add(fileName, loadRequest);
			}

			if (loadRequestDic == null)
			{
				if (compCallBack != null)
				{
					compCallBack(result, filePathsInCpk);
				}
				yield break;
			}

			// 検索
			bool loading = true;
			while (loading)
			{
				loading = false;

				foreach (var req in loadRequestDic.Values)
				{
					if (!req.isDone)
					{
						loading = true;
						yield return 0;
						break;
					}
				}
			}

			//検索終了
			foreach (var keyVal in loadRequestDic)
			{
				string fileName = keyVal.Key;
				CriFsLoadFileRequest loadRequest = keyVal.Value;

				if (!string.IsNullOrEmpty(loadRequest.error))
				{
					// Any file error turns the reported result to false, but the files that
					// succeeded are still cached.
					result = false;
					continue;
				}

				self.fileDataDic[fileName] = loadRequest;
			}

			// CPKの自動開放が指定されている場合は閉じる
			if (autoUnLoadCpk)
			{
				// Unbinding happens after the bytes are cached, so the data stays readable. It
				// also unbinds a CPK that was bound before this call.
				UnLoadCpk(cpkFilePath);
			}

			if (compCallBack != null)
			{
				compCallBack(result, filePathsInCpk);
			}
		}

		/// <summary>
		/// ロード済みのファイルのアンロード
		/// </summary>
		/// <param name="filePaths">開放対象ファイルのパス達</param>
		public static void UnLoadFile(params string[] filePaths)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (filePaths == null && filePaths.Length <= 0)
			{
				return;
			}

			for (int i = 0; i < filePaths.Length; ++i)
			{
				string filePath = filePaths[i];
				string fileName = Path.GetFileName(filePath);

				if (!self.fileDataDic.ContainsKey(fileName))
				{
					continue;
				}
				// Only removes the cached request from the dictionary. Names that were never
				// loaded are ignored.
				self.fileDataDic.Remove(fileName);
			}
		}

		/// <summary>
		/// ロードしたすべてのファイルの開放
		/// </summary>
		public static void UnLoadAllFile()
		{
			ResourceLoader self = ResourceLoader.Instance;
			self.fileDataDic.Clear();
		}

        /// <summary>
        /// Cpkファイルの読み込み
        /// </summary>
        /// <param name="compCallBack">読み込み完了時のコールバック</param>
        /// <param name="cpkFilePaths">Cpkファイルパス群</param>
        public static IEnumerator LoadCpkCoroutine(Action<string[]> compCallBack, params string[] cpkFilePaths)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (cpkFilePaths == null && cpkFilePaths.Length <= 0)
			{
				yield break;
			}

			Dictionary<string, CriFsBindRequest> bindRequestDic = null;
			Dictionary<string, CriFsBinder> binderDic = null;
			for (int i = 0; i < cpkFilePaths.Length; ++i)
			{
				string filePath = cpkFilePaths[i];
				// For example, "sound/bgm" becomes the key "bgm.cpk" and the path
				// streamingAssetsPath + "/sound/bgm.cpk".
				string cpkFileName = GetCpkFileName(filePath);

				if (self.cpkDataDic.ContainsKey(cpkFileName))
				{
					continue;
				}

				string fullPath = filePath;
				if (!fullPath.StartsWith("/"))
				{
					fullPath = "/" + fullPath;
				}
				if (!fullPath.EndsWith(EXT_CPK))
				{
					fullPath += EXT_CPK;
				}
				fullPath = CriWare.streamingAssetsPath + fullPath;

				// Each CPK gets its own binder, which is later paired with its bind id in CpkData.
				CriFsBinder binder = new CriFsBinder();
				CriFsBindRequest bindRequest = CriFsUtility.BindCpk(binder, fullPath);
				bindRequest.WaitForDone(self);

				if (bindRequestDic == null)
				{
					bindRequestDic = new Dictionary<string, CriFsBindRequest>();
				}

				if (binderDic == null)
				{
					binderDic = new Dictionary<string, CriFsBinder>();
				}

				bindRequestDic.Add(cpkFileName, bindRequest);
				binderDic.Add(cpkFileName, binder);
			}

			if (bindRequestDic == null)
			{
				if (compCallBack != null)
				{
					compCallBack(cpkFilePaths);
				}
				yield break;
			}

			// 検索
			bool loading = true;
			while (loading)
			{
				loading = false;

				foreach (var req in bindRequestDic.Values)
				{
					if (!req.isDone)
					{
						loading = true;
						yield return 0;
						break;
					}
				}
			}

			//検索終了
			foreach (var keyVal in bindRequestDic)
			{
				string cpkFileName = keyVal.Key;
				CriFsBindRequest bindRequest = keyVal.Value;

				if (!string.IsNullOrEmpty(bindRequest.error))
				{
					continue;
				}

				// Another coroutine can bind the same name during the wait, and this check keeps
				// the first one.
				if (self.cpkDataDic.ContainsKey(cpkFileName))
				{
					continue;
				}

				// Only binds without an error are recorded. The callback still receives every path
				// given.
				self.cpkDataDic.Add(cpkFileName, new CpkData(binderDic[cpkFileName], bindRequest.bindId));
			}

			if (compCallBack != null)
			{
				compCallBack(cpkFilePaths);
			}
		}

		/// <summary>
		/// Cpkファイルの開放
		/// </summary>
		/// <param name="cpkFilePaths">開放対象Cpkファイルパス群</param>
		public static void UnLoadCpk(params string[] cpkFilePaths)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (cpkFilePaths == null && cpkFilePaths.Length <= 0)
			{
				return;
			}

			for (int i = 0; i < cpkFilePaths.Length; ++i)
			{
				string filePath = cpkFilePaths[i];
				string cpkFileName = GetCpkFileName(filePath);

				CpkData cpkData;
				if (!self.cpkDataDic.TryGetValue(cpkFileName, out cpkData))
				{
					continue;
				}
				// Unbinds by id before disposing the binder, then removes the entry. Names that
				// are not bound are skipped.
				CriFsBinder.Unbind(cpkData.bindId);
				cpkData.binder.Dispose();
				cpkData.binder = null;
				self.cpkDataDic.Remove(cpkFileName);
			}
		}

		/// <summary>
		/// 読み込み済みすべてのCpkの開放
		/// </summary>
		public static void UnLoadAllCpk()
		{
			ResourceLoader self = ResourceLoader.Instance;
			foreach (var cpkData in self.cpkDataDic.Values)
			{
				CriFsBinder.Unbind(cpkData.bindId);
				cpkData.binder.Dispose();
			}
			// Cleared after the loop, because removing entries while enumerating Values would
			// throw.
			self.cpkDataDic.Clear();
		}

		/// <summary>
		/// ロードしたCpkのバインダーを取得する
		/// </summary>
		/// <param name="cpkFilePath">対象のCpkのパス</param>
		/// <returns></returns>
		public static CriFsBinder GetCpkBinder(string cpkFilePath)
		{
			ResourceLoader self = ResourceLoader.Instance;
			string cpkFileName = GetCpkFileName(cpkFilePath);
			if (!self.cpkDataDic.ContainsKey(cpkFileName))
			{
				return null;
			}
			// Returns null when the CPK is not bound, so callers must check before using the
			// binder.
			return self.cpkDataDic[cpkFileName].binder;
		}

		/// <summary>
		/// CPKファイルがロード済みかを判定する
		/// </summary>
		/// <param name="cpkFilePaths">対象Cpkファイルパス</param>
		/// <returns></returns>
		public static bool CheckLoadedCpk(params string[] cpkFilePaths)
		{
			ResourceLoader self = ResourceLoader.Instance;
			if (cpkFilePaths == null && cpkFilePaths.Length <= 0)
			{
				return false;
			}

			// Returns true only if every given CPK is bound. An empty array returns true because
			// the loop never runs.
			for (int i = 0; i < cpkFilePaths.Length; ++i)
			{
				string filePath = cpkFilePaths[i];
				string cpkFileName = GetCpkFileName(filePath);
				if (!self.cpkDataDic.ContainsKey(cpkFileName))
				{
					return false;
				}
			}
			return true;
		}

		#endregion CPKファイル操作系

		#endregion パブリック関数

		#region プライベート関数

		private static string GetCpkFileName(string cpkFilePath)
		{
			string cpkFileName = Path.GetFileName(cpkFilePath);
			// The check is case-sensitive, so "a.cpk" stays as it is and "a.CPK" becomes
			// "a.CPK.cpk".
			if (!cpkFileName.EndsWith(EXT_CPK))
			{
				cpkFileName += EXT_CPK;
			}

			return cpkFileName;
		}

		#endregion プライベート関数

		/// <summary>
		/// Pairs the binder with the bind id that CriFsBinder.Unbind needs when the CPK is
		/// released.
		/// </summary>
		private struct CpkData
		{
			public CriFsBinder binder;
			public uint bindId;
			public CpkData(CriFsBinder binder, uint bindId)
			{
				this.binder = binder;
				this.bindId = bindId;
			}
		}
	}
}
