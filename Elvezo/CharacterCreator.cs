/*
 * Loads character and weapon prefabs, instantiates them, and attaches the components and trigger
 * colliders that make them players, NPCs or enemies. The prefab lookup tries ResourceManager's
 * cached lookup first and falls back to an asynchronous load run on this singleton's Instance, so
 * the singleton must exist before any coroutine here is started. Coroutines hand their results to
 * callbacks. The create methods skip the callback when loading fails, so callers must keep a null
 * default. Player creation runs in this order: model, PlayerSetup, weapon coroutine, sound cue
 * registration. CreateEventCollision instead scans a fixed-record binary table for a matching id.
 */
using Elvezo;
using System.Collections;
using UnityEngine;

namespace Elvezo{
	/// <summary>
	///     キャラクター生成クラス
	/// </summary>
	public sealed class CharacterCreator : SingletonMonoBehaviour<CharacterCreator>
	{
		/// <summary>
		/// Runs the asynchronous load only when GetResource returns false. The callback is reached
		/// in both cases and receives null if neither path produced a prefab.
		/// </summary>
		public static IEnumerator LoadResource(string filePath, System.Action<GameObject> retPrefab)
		{
			GameObject prefab = null;
			if (!ResourceManager.GetResource<GameObject>(filePath, delegate(bool result, GameObject goPrefab) { prefab = goPrefab; }, ResourceManager.loadCategory.loadCategoryDynamic))
			{
				yield return Instance.StartCoroutine(ResourceManager.LoadResource<GameObject>(filePath, delegate(bool result, GameObject goPrefab) { prefab = goPrefab; }, ResourceManager.loadCategory.loadCategoryDynamic));
			}
			retPrefab(prefab);
		}

	/// <summary>
	/// The model callback runs only after a successful Instantiate; on load failure it logs and
	/// ends without calling it.
	/// </summary>
	public static IEnumerator CreateModelCoroutine(string filePath, System.Action<GameObject> model )
	{
			GameObject gameObject = null;
			GameObject goPrefab = null;

			yield return Instance.StartCoroutine(LoadResource(filePath,delegate(GameObject retPrefab){goPrefab = retPrefab;}));

			if (goPrefab)
			{
				gameObject = UnityEngine.Object.Instantiate(goPrefab);
				goPrefab = null;
			}
			else
			{
				Debug.LogError("キャラクターモデルのロードに失敗しました。:" + filePath);
				yield break;
			}

			model (gameObject);
    }

		/// <summary>
		/// プレイヤーキャラの武器を作成する関数
		/// </summary>
		public static IEnumerator CreateWeaponCoroutine(PlayerControl playerControl)
		{
			CharacterParameter charaParam = playerControl.charaParam;
			string modelName = "";
			short uniqeu_id = charaParam.EquipWeaponUniqueItemID;
			ItemData itemData;
			if (ItemManager.GetItemDataFromUniqueId(uniqeu_id, out itemData))
			{
				modelName = itemData.param.model;
			}
			else
			{
				//代替武器
				string[] defaultWeapon = {
				"wp_0001_01",
				"wp_0001_01",
				"wp_0002_01",
				"wp_0003_01",
				"wp_0004_01",
				"wp_0005_01",
				"wp_0006_01",
				"wp_0007_01"
			};
				// The fallback table has eight entries, so it covers base ids 0 through 7. Ids 0
				// and 1 both give "wp_0001_01", and id 7 gives "wp_0007_01".
				modelName = defaultWeapon[charaParam.charaStatus.baseStatus.id];
			}

			// Equipping a model whose name matches the recorded one does nothing. The new name is
			// recorded before loading, so a later call with the same name also returns early even
			// if this load fails.
			if (modelName == playerControl.lastWeaponModelName)
			{
				yield break;
			}

			// The old name is kept so its resource can be unloaded once the new weapon is
			// attached.
			string lastWeaponModelName = playerControl.lastWeaponModelName;
			playerControl.lastWeaponModelName = modelName;

			string weaponResPath = Common.GetWeaponPath(modelName);
			GameObject weaponPrefab = null;


			if (weaponResPath != null && !weaponResPath.IsNullOrEmpty())
			{
				yield return Instance.StartCoroutine(LoadResource(weaponResPath,delegate(GameObject retPrefab){weaponPrefab = retPrefab;}));
			}

			// If the prefab did not load, the old weapon objects stay attached and the old
			// resource stays loaded.
			if (weaponPrefab != null)
			{
				Transform pareant = playerControl.gameObject.transform.FindInChildren("PG_WEAPON_RIGHT_01");
				if (pareant != null)
				{
					GameObject goWeapon1 = UnityEngine.Object.Instantiate(weaponPrefab);

					if (goWeapon1 != null)
					{
						// The old right-hand weapon is destroyed only after the new instance
						// exists. SetParent with false keeps the prefab's local pose relative to
						// the bone.
						if(playerControl.goWeapon1 != null){
							Destroy(playerControl.goWeapon1);
						}

						goWeapon1.AddComponent<ShadowCaster>();
						playerControl.goWeapon1 = goWeapon1;
						playerControl.goWeapon1.transform.SetParent(pareant, false);
					}
				}

				// Base id 2 gets a second copy of the same prefab on the left-hand bone, replacing
				// any previous left-hand weapon in the same way.
				if (charaParam.charaStatus.baseStatus.id == 2)
				{
					pareant = null;
					pareant = playerControl.gameObject.transform.FindInChildren("PG_WEAPON_LEFT_01");
					if (pareant != null)
					{
						GameObject goWeapon2 = UnityEngine.Object.Instantiate(weaponPrefab);

						if (goWeapon2 != null)
						{
							if(playerControl.goWeapon2 != null){
								Destroy(playerControl.goWeapon2);
							}

							goWeapon2.AddComponent<ShadowCaster>();
							playerControl.goWeapon2 = goWeapon2;
							playerControl.goWeapon2.transform.SetParent(pareant, false);
						}
					}
				}
				//以前に装備していた武器をアンロード
				if (!string.IsNullOrEmpty(lastWeaponModelName))
				{
					// Unloading is skipped when no previous name was recorded, as on a first
					// equip.
					ResourceManager.UnLoadResource(Common.GetWeaponPath(lastWeaponModelName), ResourceManager.loadCategory.loadCategoryUnknown, false);
				}

				weaponPrefab = null;

				playerControl.Renderer.SetDirtyRendererList();
			}
	}
		
		public static IEnumerator CreatePlayerCoroutine(int objectID, CharacterParameter charaParam, System.Action<GameObject> retGameObject){

			if( charaParam == null ){
				Debug.LogError("CreatePlayerCoroutine:CharacterParameter is null");
				yield break;
			}

			var self = CharacterCreator.Instance;
		
			GameObject gameObject = null;
			string filePath = Common.GetCharacterPath( charaParam.playerParams.model);
			yield return Instance.StartCoroutine(CreateModelCoroutine(filePath, delegate(GameObject model){gameObject = model;} ));
						
				if( !gameObject ){
					Debug.LogError("プレイヤーモデルのロードに失敗しました。:" + filePath);
					yield break;
				}
			
			// The model sits at y = -1000 until the caller places it.
			gameObject.transform.position = new Vector3 (0f, -1000f, 0f);
			PlayerControl playerControl = PlayerSetup (gameObject, charaParam.playerParams, charaParam);

			// The weapon step needs the PlayerControl and charaParam that PlayerSetup attaches, so
			// it must come after setup.
			yield return self.StartCoroutine(CreateWeaponCoroutine(playerControl));

			if (!string.IsNullOrEmpty(charaParam.playerParams.se))
			{
				// The se string is passed as both AddCueSheet arguments; a null or empty value
				// skips registration.
				SoundManager.AddCueSheet(charaParam.playerParams.se, charaParam.playerParams.se);
			}

			retGameObject (gameObject);
		}

		/// <summary>
		/// NPCキャラを作成する関数
		/// </summary>
		public static IEnumerator CreateNPCCoroutine(NPCGroup npcGroup, NPCObjectParams objctInfo, System.Action<GameObject> retGameObject)
		{
			NPCCharacter npcInfo;
			if (!ParameterManager.GetNPCCharacter(Common.IntTryParse(objctInfo.id), out npcInfo))
			{
				Debug.LogWarning("キャラデータからNPC情報が取得できませんでした。ID:" + objctInfo.id);
				yield break;
			}

			string filePath = Common.GetCharacterPath( npcInfo.model);
			GameObject gameObject = null;
			
			// キャラクターデータの生成
			if (npcInfo.model != "None")
			{
				yield return  Instance.StartCoroutine(CreateModelCoroutine(filePath, delegate(GameObject model){gameObject = model;} ));
				if (gameObject != null)
				{
					// The renderer is added before NPCSetup and only in the model branch; the
					// "None" branch gets no CharacterRenderer.
					gameObject.AddComponent<CharacterRenderer>();
					gameObject.GetComponent<CharacterRenderer>().DrawLayer = CharacterRenderer.Layer.NPC;
					NPCControl npcCtrl = NPCSetup(gameObject, npcInfo, ref objctInfo);
	
					retGameObject (gameObject);
				}
				else
				{
					Debug.LogError("キャラクターモデルのロードに失敗しました。:" + filePath);
				}
			}
			else
			{
				//モデルが不可視の場合の処理（例：寿限無・・・餅つきモデル無しのキャラを表示するとき等）
				gameObject = new GameObject(objctInfo.id);
				// NPCControl is added here because NPCSetup only adds one for names containing
				// "ce" or "cp". There, the name becomes "None" and then the unique id, if one is
				// set.
				gameObject.AddComponent<NPCControl>();
				NPCSetup(gameObject, npcInfo, ref objctInfo);

				retGameObject (gameObject);
			}
		}
		
		/// <summary>
		/// 敵キャラを作成する関数
		/// </summary>
		public static IEnumerator CreateEnemyCoroutine(int objectID, CharacterParameter charaParam, EnemyObjectParams enemyParam, System.Action<GameObject> retGameObject)
		{
			if( charaParam == null ){
				Debug.LogError("CreateEnemyCoroutine:CharacterParameter is null");
				yield break;
			}
			EnemyCharacter enemyInfo;
			if (!ParameterManager.GetEnemyCharacter(objectID, out enemyInfo))
			{
				Debug.LogWarning("キャラデータから敵情報が取得できませんでした。ID:" + objectID);
				yield break;
			}

			//プレイヤー情報だけを生成してセット
			charaParam.playerParams = new PlayerCharacter ();
			charaParam.playerParams.SetParameter (enemyInfo);

			string filePath = Common.GetCharacterPath( enemyInfo.model );
			GameObject gameObject = null;

			// キャラクターデータの生成

			yield return Instance.StartCoroutine(CreateModelCoroutine(filePath, delegate(GameObject model){gameObject = model;} ));
			if( !gameObject ){
					Debug.LogError("敵モデルのロードに失敗しました。:" + filePath);
					yield break;
				}
			// The returned EnemyControl is not kept; the special-model branch below fetches it
			// again with GetComponent.
			EnemySetup(gameObject, enemyInfo, ref enemyParam, charaParam);

			if (!string.IsNullOrEmpty(charaParam.playerParams.se))
			{
				SoundManager.AddCueSheet(charaParam.playerParams.se, charaParam.playerParams.se);
			}
		

			//メデューサだけここで武器を持たせる
			if( enemyInfo.model == "cp_0007_01" ){
				string modelName = "wp_0007_01";
				string weaponResPath = Common.GetWeaponPath(modelName);
				GameObject weaponPrefab = null;

				if (weaponResPath != null && !weaponResPath.IsNullOrEmpty())
				{
					yield return Instance.StartCoroutine(LoadResource(weaponResPath, delegate(GameObject retPrefab){weaponPrefab = retPrefab;} ));
				}
			
				if (weaponPrefab != null)
				{
					EnemyControl enemyControl = gameObject.GetComponent<EnemyControl>();
					Transform pareant = enemyControl.gameObject.transform.FindInChildren("PG_WEAPON_RIGHT_01");
					if (pareant != null)
					{
						GameObject goWeapon1 = UnityEngine.Object.Instantiate(weaponPrefab);
					
						if (goWeapon1 != null)
						{
							goWeapon1.AddComponent<ShadowCaster>();
							goWeapon1.transform.SetParent(pareant, false);
						}
					}
					weaponPrefab = null;
					enemyControl.Renderer.SetDirtyRendererList();
				}
			}

			retGameObject( gameObject );
		}
		
		/// <summary>
		/// プレイヤーのセットアップ
		/// </summary>
		public static PlayerControl PlayerSetup(GameObject gameObject, PlayerCharacter playerInfo, CharacterParameter charaParam)
		{
			if (gameObject != null)
			{
				PlayerControl comp = gameObject.AddComponent<PlayerControl>();
				comp.SetCharacterParameter(charaParam);

				//キャラが切り替わった場合はそのキャラの名前を変更
				gameObject.name = Common.IndexIdToCharacterId("" + charaParam.playerParams.id);

				// Scale multiplies the prefab's existing local scale, so 1 keeps its size and 2
				// doubles each axis.
				TransformExtension.SetLocalScale(gameObject.transform,				
				                 gameObject.transform.localScale.x * charaParam.playerParams.scale,
				                 gameObject.transform.localScale.y * charaParam.playerParams.scale,
				                 gameObject.transform.localScale.z * charaParam.playerParams.scale);
				
				gameObject.AddComponent<CharacterRenderer>();
				gameObject.GetComponent<CharacterRenderer>().DrawLayer = CharacterRenderer.Layer.Player;
				charaParam.displayName = playerInfo.name;

				CapsuleCollider collider = comp.Capsule;

				// The capsule is resized only when a FieldPartyManager instance exists, while the
				// spheres below read the static values regardless.
				if (collider != null && FieldPartyManager.Instance != null)
				{
					collider.radius = FieldPartyManager.CollisionRadius;
					collider.height = FieldPartyManager.CollisionHeight;
					collider.center = new Vector3(0f, FieldPartyManager.CollisionPositionY, 0f);
				}
		
				SphereCollider sphere = gameObject.AddComponent<SphereCollider> ();
				sphere.isTrigger = true;
				sphere.radius = FieldPartyManager.CollisionRadius + ParameterManager.GetGlobalData ().charaAccessRange;
				sphere.center = new Vector3 (0f, FieldPartyManager.CollisionPositionY, 0f);


		
				// The encounter sphere sits on its own child object together with EncountCollider,
				// which holds a reference back to this PlayerControl. Parenting with false keeps
				// its zero local offset.
				GameObject encountObject = new GameObject ("Encount_Collider");

				EncountCollider ec = encountObject.AddComponent<EncountCollider> ();
				ec.playerControl = comp;

				sphere = encountObject.AddComponent<SphereCollider> ();
				sphere.isTrigger = true;
				sphere.radius = FieldPartyManager.CollisionRadius + ParameterManager.GetGlobalData ().charaEncountRange;

				sphere.center = new Vector3 (0f, FieldPartyManager.CollisionPositionY, 0f);

				encountObject.transform.SetParent (gameObject.transform, false);

				Rigidbody rigidbody = comp.rigidbody;
				if (rigidbody)
				{
					rigidbody.useGravity = false;
				}
				
				return comp;
			}
			else
			{
				Debug.LogError("プレイヤーのセットアップに失敗しました。");
				return null;
			}
		}

		/// <summary>
		/// NPCのセットアップ
		/// </summary>
		public static NPCControl NPCSetup(GameObject gameObject, NPCCharacter npcInfo, ref NPCObjectParams objctInfo)
		{
			if (gameObject != null)
			{
				gameObject.name = npcInfo.model;
				gameObject.tag = "NPC";
				
				TransformExtension.SetLocalScale(gameObject.transform,
				                 gameObject.transform.localScale.x * npcInfo.scale,
				                 gameObject.transform.localScale.y * npcInfo.scale,
				                 gameObject.transform.localScale.z * npcInfo.scale);
				
				NPCControl comp = gameObject.GetComponent<NPCControl>();
				
				//エネミーNPCにNPCControlAIがされていない場合の対応。
				
				bool isEnemyNpc = (gameObject.name.Contains("ce") || gameObject.name.Contains("cp"));

				if (isEnemyNpc)
				{
					if(comp == null)
					{
						gameObject.AddComponent<NPCControl>();
						comp = gameObject.GetComponent<NPCControl>();
					}
				}
				
				if (comp != null)
				{
					// As in BGMCollider, a uniqueId of "-1" or empty means no unique id, and the
					// model name stays.
					if (objctInfo.uniqueId != "-1" && objctInfo.uniqueId != string.Empty)
					{
						// A child with the same name as the model, when present, is renamed along
						// with the root to the unique id.
						Transform sameNameChild = gameObject.transform.FindChild(gameObject.name);
						if (sameNameChild != null)
						{
							sameNameChild.name = objctInfo.uniqueId;
						}
						gameObject.name = objctInfo.uniqueId;
					}
					
					comp.charaName = npcInfo.name;
					comp.moveVelocity = npcInfo.moveSpeed;
					comp.npcChara = npcInfo;
					comp.npcParam.SetUp(ref objctInfo);
				}
				else
				{
					Debug.LogWarning(npcInfo.model + "にNPCCOntrol.csがAddされていません");
				}
				
				// The trigger sphere is added even when no NPCControl was found. Its radius is
				// range plus npcTalkRange; for example, 2 + 1 gives 3.
				SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
				sphere.isTrigger = true;
				sphere.radius = npcInfo.range;
				
				// Without an NPCControl there is no rigidbody to adjust; otherwise gravity is
				// turned off and every axis is frozen.
				Rigidbody rigidbody = (comp != null) ? comp.rigidbody : null;
				if (rigidbody)
				{
					rigidbody.useGravity = false;
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				//話しかける判定を大きくする
				sphere.radius += ParameterManager.GetGlobalData().npcTalkRange;

				return comp;
			}
			else
			{
				Debug.LogError("NPCのセットアップに失敗しました。");
				return null;
			}
		}

		/// <summary>
		/// 敵のセットアップ
		/// </summary>
		public static EnemyControl EnemySetup(GameObject gameObject, EnemyCharacter enemyInfo, ref EnemyObjectParams enemyParam, CharacterParameter charaParam)
		{
			if (gameObject != null)
			{
				EnemyControl comp = gameObject.AddComponent<EnemyControl>();
				NPCControl npcComp = gameObject.GetComponent<NPCControl>();
				if (npcComp != null)
				{
					Destroy(npcComp);
				}
				
				PlayerControl playerComp = gameObject.GetComponent<PlayerControl>();
				if (playerComp != null)
				{
					Destroy(playerComp);
				}
				
				comp.SetCharacterParameter(charaParam);
				
				TransformExtension.SetLocalScale(gameObject.transform,
				                 gameObject.transform.localScale.x * enemyInfo.scale,
				                 gameObject.transform.localScale.y * enemyInfo.scale,
				                 gameObject.transform.localScale.z * enemyInfo.scale);
				charaParam.displayName = enemyInfo.name;
				gameObject.name = enemyInfo.model;

				// The trigger radius starts at range, and encounter enemies add enemyEncountRange;
				// for example, 3 + 2 gives 5.
				charaParam.range = enemyInfo.range;
				charaParam.attackDistance = enemyInfo.attackDistance;
				charaParam.charaStatus.exp = enemyInfo.exp;
				charaParam.dropItemId = enemyInfo.dropItemId;
				gameObject.AddComponent<CharacterRenderer>();
				gameObject.GetComponent<CharacterRenderer>().DrawLayer = CharacterRenderer.Layer.Enemy;

				SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
				sphere.isTrigger = true;
				sphere.radius = charaParam.range;
				
				Rigidbody rigidbody = comp.rigidbody;
				if (rigidbody)
				{
					rigidbody.useGravity = false;
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				
				comp.isEncount = enemyParam.isEncount;
				if (enemyParam.isEncount)
				{
					sphere.radius += ParameterManager.GetGlobalData().enemyEncountRange;
				}
				else
				{
					//後々の判定処理が楽になるように、エンカウントしないなら衝突判定半径を0にしておく
					//（これで判定を呼んでも探知半径と衝突判定半径がかぶっていればエンカウントしないようになる）
					sphere.radius = 0;
				}

				// A negative viewAngle becomes 0. A negative cautionRange also becomes 0;
				// otherwise it is added to enemyEncountRange, so 4 with an encounter range of 2
				// gives 6.
				charaParam.viewAngle = (enemyInfo.viewAngle < 0)	? 0	: enemyInfo.viewAngle;
				charaParam.cautionRange = (enemyInfo.cautionRange < 0) ?		0	: ParameterManager.GetGlobalData().enemyEncountRange + enemyInfo.cautionRange;

				//コマンドスキルを更新
				charaParam.UpdateCommandSkill();
				charaParam.UpdateSkillEffect();
				return comp;
			}
			else
			{
				Debug.LogError("敵のセットアップに失敗しました。");
				return null;
			}
		}

		/// <summary>
		/// プレイヤー情報の検索処理
		/// </summary>
		/// <param name="Binary"></param>
		public static bool SearchPlayer(out PlayerCharacter playerInfo, int objectID, ref byte[] Binary)
		{
			return ParameterManager.GetPlayerCharacter(objectID, out playerInfo);
		}

		/// <summary>
		/// キャラクターのレベルパラメータをセットする
		/// </summary>
		/// <param name="charaParam"></param>
		public static CharacterParameter CreateCharacterParameter(CharacterParameter charaParam, CharacterType type, int id, int level)
		{

		

			if (charaParam == null)
			{
				Debug.LogWarning("プレイヤーのレベルパラメータを取得できませんでした。 charaParam = null ID:" + id);
				return null; 
			}

			if (!Common.GetCharacterLvParameter(id, level, out charaParam.charaStatus.baseStatus))
			{
				Debug.LogWarning("プレイヤーのレベルパラメータを取得できませんでした。ID:" + id);
			}

			// キャラクターの流動値にmaxをセットする
			charaParam.charaStatus.fluStatus.hp = charaParam.charaStatus.baseStatus.maxHp;
			charaParam.charaStatus.fluStatus.mp = charaParam.charaStatus.baseStatus.maxMp;

			return charaParam;
		}

		/// <summary>
		/// NPC情報の検索処理
		/// </summary>
		/// <param name="Binary"></param>
		public static bool SearchNPC(out NPCCharacter npcInfo, int objectID, ref byte[] Binary)
		{
			// Returns ParameterManager's success flag for the NPC entry with this id.
			return ParameterManager.GetNPCCharacter(objectID, out npcInfo);
		}


		/// <summary>
		/// Enemyキャラ情報の検索処理
		/// </summary>
		/// <param name="Binary"></param>
		public static bool SearchEnemy(out EnemyCharacter enemyInfo, int objectID, ref byte[] Binary)
		{
			// Returns ParameterManager's success flag for the enemy entry with this id.
			return ParameterManager.GetEnemyCharacter(objectID, out enemyInfo);
		}


		/// <summary>
		/// イベントコリジョンの生成
		/// </summary>
		/// <param name="objectID"></param>
		public static GameObject CreateEventCollision(ref string objectID)
		{
			byte[] bin;
			if (!ParameterManager.GetParameter("EventCollisionSetParameter", out bin))
			{
				Debug.LogError("イベントコリジョンバイナリデータ読み込み失敗");
				return null;
			}

			int count = 0;
			
			GameObject gameObject = null;
			
			// The first two bytes are skipped, and the next two are read as a 16-bit record count;
			// records start at offset 4.
			count += 2;
			int max = System.BitConverter.ToInt16(bin, count);
			count += 2;
			
			EventColliderParameter parameter;
			parameter = new EventColliderParameter();
			// A single unmanaged buffer of one record's size is reused. Each record is copied into
			// it and marshalled back into the struct, so with a size of 16 the records start at
			// offsets 4, 20, 36 and so on.
			int size = System.Runtime.InteropServices.Marshal.SizeOf(parameter);
			System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
			
			for (int i = 0; i < max; i++)
			{
				System.Runtime.InteropServices.Marshal.Copy(bin, count, ptr, size);
				parameter = (EventColliderParameter)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(EventColliderParameter));
				count += size;
				
				if (objectID != parameter.id)
				{
					continue;
				}

				string modelName;
				// A model value of 1 selects the box prefab; every other value selects the sphere.
				if (parameter.model == 1)
				{
					modelName = ResourceManager.GetBoxName();
				}
				else
				{
					// Other is SPHERE
					modelName = ResourceManager.GetSphereName();
				}
				
				// モデルの取得
				string filePath_Model = "Prefabs/" + modelName;
				GameObject  goPrefab_Model = null;
				
				// Only the cached lookup is used here, with no asynchronous fallback, so a prefab
				// that is not yet loaded makes the method return null.
				if (ResourceManager.GetResource<GameObject>(filePath_Model, delegate(bool result, GameObject getPrefab) { goPrefab_Model = getPrefab; }, ResourceManager.loadCategory.loadCategoryDynamic))
				{
					gameObject = UnityEngine.Object.Instantiate(goPrefab_Model) as GameObject;
					TransformExtension.SetLocalScale(gameObject.transform,
						                 gameObject.transform.localScale.x * parameter.scale,
						                 gameObject.transform.localScale.y * parameter.scale,
						                 gameObject.transform.localScale.z * parameter.scale);
				
					// The instantiated prefab must carry an EventCollision component, which
					// receives the record id.
					gameObject.GetComponent<EventCollision>().param.id = parameter.id;
					gameObject.name = objectID;
					goPrefab_Model = null;
				}
				else
				{
					UnityEngine.Debug.LogError("モデルのロードに失敗しました。:" + filePath_Model);
					// The buffer is freed on this early return and on the normal exit after the
					// loop.
					System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
					return null;
				}
				
				break;
			}
			
			System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
			
			return gameObject;
		}
	}
}
