/*
 * Turns an area's binary placement data into scene objects. CreatePlacementParameter splits the
 * byte array into typed records and marshals each group header and its member structs into the
 * static placementParameter. CoroutinePlacement then starts one creation coroutine per object
 * type, and each builds GameObjects from those arrays. The per-type coroutines check groups with
 * IsPlacement against event flags and story progression, and get each group's root object through
 * IsRelocation, which reuses a root recorded in placementID by an earlier run or creates and
 * records a new one. Each coroutine sets its own Initialized flag when it ends, and
 * CoroutinePlacement polls IsPlacementFinished until the checked flags are set, keeping isDuring
 * true meanwhile; the parse must therefore run first, and IsStopPlacement cuts the distance-sorted
 * loops short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// マップオブジェクトの配置を管理。
	/// </summary>
	public class ObjectPlacementManager : SingletonMonoBehaviour<ObjectPlacementManager>
	{
		#region Constants

		private const int OBJECT_ARGUMENT_MAX = 4;	//!< 略称の引数(最大数)

		#endregion
		#region Enums

		/// <summary>
		/// 配置分類種別。
		/// </summary>
		public enum ARRANGETYPE : short
		{
			/// <summary>
			/// マップジャンプ。
			/// </summary>
			MAPJUMP = 0,
			/// <summary>
			/// ギミック。
			/// </summary>
			GIMMICK,
			/// <summary>
			/// アイテムボックス。
			/// </summary>
			ITEMBOX,
			/// <summary>
			/// セーブポイント。
			/// </summary>
			SAVEPOINT,
			/// <summary>
			/// 光ってる何か。
			/// </summary>
			SHININGPOINT,
			/// <summary>
			/// エネミー。
			/// </summary>
			ENEMY,
			/// <summary>
			/// NPC。
			/// </summary>
			NPC,
			/// <summary>
			/// イベントコリジョン。
			/// </summary>
			EVENT,
			/// <summary>
			/// BGMコリジョン。
			/// </summary>
			BGMCOLLISION,
			/// <summary>
			/// ギミックカメラ。
			/// </summary>
			GIMMICK_CAMERA,
			/// <summary>
			/// 不明。
			/// </summary>
			UNKNOWN = 100,
		}

		#endregion
		#region Structures

		/// <summary>
		/// プレースメントのパラメーター。
		/// </summary>
		public struct PlacementParameter
		{
			/// <summary>
			/// One array per object type, each entry a group header plus its member structs in file
			/// order. An array stays null when the data has no record of that type, and the
			/// creation coroutines treat null as nothing to place.
			/// </summary>
			public EventColliderParameter[]			eventColliderParameter;			//!< イベントコリジョン
			public MapJumpParameter[]				mapJumpParameter;				//!< マップジャンプ
			public GimmickParameter[]				gimmickParameter;				//!< ギミック
			public SavePointParameter[]				savePointParameter;				//!< セーブポイント
			public ShiningPointParameter[]			shiningPointParameter;			//!< シャイニング
			public ItemBoxParameter[]				itemBoxParameter;				//!< アイテムボックス
			public EnemyParameter[]					enemyParameter;					//!< エネミー
			public NPCParameter[]					npcParameter;					//!< NPC
			public BGMColliderParameter[]			bgmColliderParameter;			//!< BGMコリジョン
			public GimmickCameraParameter[]			gimmickCameraParameter;			//!< ギミックカメラ

			/// <summary>
			/// Completion flags, cleared by ResetInitialize and set by each creation coroutine when
			/// it ends; IsPlacementFinished reads a subset of them to decide when
			/// CoroutinePlacement may finish.
			/// </summary>
			public bool eventColliderInitialized;
			public bool mapJumpInitialized;
			public bool gimmickInitialized;
			public bool savePointInitialized;
			public bool shiningPointInitialized;
			public bool itemBoxInitialized;
			public bool enemyInitialized;
			public bool npcInitialized;
			public bool bgmColliderInitialized;
			public bool gimmickCameraInitialized;
			public bool airShipInitialized;

			/// <summary>
			/// Rare-pop bookkeeping filled while enemy records are parsed: the chosen group's id,
			/// the member's id before it was swapped, and the group and member indices into
			/// enemyParameter that CreateEnemy later uses to raise that member's experience.
			/// isRarePop limits the swap to one member per parse.
			/// </summary>
			public string rarePopPartyId;
			public string rarePopBaseEnemyId;
			public int rarePopPartyIndex;
			public int rarePopMemberIndex;
			public bool isRarePop;
		};

		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct MapJumpParameter
		{
			/// <summary>
			/// Map jump, event collider, NPC, BGM collider and gimmick camera records store an
			/// Int32 member count after each group header, so their parsers read the count from the
			/// byte array rather than from the group.
			/// </summary>
			public MapJumpGroup mapJumpGroup;			//!< マップジャンプグループ
			public MapJumpObjectParams[] mapJumpParam;	//!< マップジャンプパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct GimmickParameter
		{
			/// <summary>
			/// Gimmick, save point, shining point, item box and enemy records have no separate
			/// count; the number of member structs comes from the header's memberCount field.
			/// </summary>
			public GimmickGroup gimmickGroup;			//!< ギミック
			public GimmickObjectParams[] gimmickParam;	//!< ギミックパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct SavePointParameter
		{
			public SavePointGroup savePointGroup;			//!< セーブポイントグループ
			public SavePointObjectParams[] savePointParam;	//!< セーブポイントパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct ShiningPointParameter
		{
			public ShiningPointGroup shiningPointGroup;			//!< シャイニンググループ
			public ShiningPointObjectParams[] shiningPointParam;//!< シャイニングパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct ItemBoxParameter
		{
			public ItemBoxGroup itemBoxGroup;			//!< アイテムボックス
			public ItemBoxObjectParams[] itemBoxParam;	//!< アイテムボックスパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct EnemyParameter
		{
			public EnemyGroup enemyGroup;			//!< エネミーグループ
			public EnemyObjectParams[] enemyParam;	//!< エネミーパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct NPCParameter
		{
			public NPCGroup npcGroup;			//!< NPCグループ
			public NPCObjectParams[] npcParam;	//!< NPCパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct EventColliderParameter
		{
			public EventColliderGroup eventGroup;			//!< イベントグループ
			public EventColliderObjectParams[] eventParam;	//!< イベントパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct BGMColliderParameter
		{
			public BGMColliderGroup bgmColGroup;			//!< BGMグループ
			public BGMColliderObjectParams[] bgmColParam;	//!< BGMパラメーター
		}
		/// <summary>
		/// 配置物更新処理内で使用するパラメータ。
		/// </summary>
		public struct GimmickCameraParameter
		{
			public GimmickCameraGroup gimmickCameraGroup;			//!< ギミックグループ
			public GimmickCameraParams[] gimmickCameraParam;		//!< ギミックカメラパラメーター
		}

		#endregion
		#region Fields

		/// <summary>
		/// BGM name chosen by PlaySound from BGM_IN entries during one placement run;
		/// CreateBGMColliderObject plays or stops music based on it and then resets it to null, so
		/// the next run starts with no choice.
		/// </summary>
		private string								floorBGM;
		/// <summary>
		/// Values are group root objects made by IsRelocation; IsPlacement removes and destroys an
		/// entry when its group no longer qualifies, and ResetPlacementID empties the table without
		/// destroying the objects.
		/// </summary>
		private Dictionary<string, GameObject>		placementID;	//<! このディクショナリにIDが記録されていたら使いまわす
		/// <summary>
		/// True from the start of CoroutinePlacement until its completion wait ends.
		/// </summary>
		private bool								isDuring;
		/// <summary>
		/// Checked by the map jump, NPC and shining point loops between groups, so setting it
		/// mid-run stops them before the next group; CoroutinePlacement clears it when a run
		/// begins.
		/// </summary>
		private bool								isStopPlacement;
		/// <summary>
		/// Static, so the parsed data and its flags outlive any one coroutine;
		/// CreatePlacementParameter replaces it wholesale and the creation coroutines read it.
		/// </summary>
		public static PlacementParameter			placementParameter;
		private static Dictionary<string, int>		adn;
		private static Dictionary<string, int>		ado;

		#endregion
		#region Inspector

		protected override void Awake()
		{
			base.Awake();

			// The table is built here, so the static accessors below need the singleton to have
			// woken before they are used.
			placementID = new Dictionary<string, GameObject>();
		}

		#endregion
		#region Methods

		/// <summary>
		/// 配置管理テーブルクリア。
		/// </summary>
		public static void ResetPlacementID()
		{
			// Only forgets the recorded groups; after this, IsRelocation creates new root objects
			// even if the old ones are still in the scene.
			SingletonMonoBehaviour<ObjectPlacementManager>.Instance.placementID.Clear();
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Elvezo.ObjectPlacementManager"/> is during.
		/// </summary>
		/// <value><c>true</c> if is during; otherwise, <c>false</c>.</value>
		public static bool IsDuring
		{
			// Both accessors go through the singleton instance, so this is per-instance state
			// exposed statically.
			get { return SingletonMonoBehaviour<ObjectPlacementManager>.Instance.isDuring; }
			set { SingletonMonoBehaviour<ObjectPlacementManager>.Instance.isDuring = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Elvezo.ObjectPlacementManager"/> is stop placement.
		/// </summary>
		/// <value><c>true</c> if is stop placement; otherwise, <c>false</c>.</value>
		public static bool IsStopPlacement
		{
			get { return SingletonMonoBehaviour<ObjectPlacementManager>.Instance.isStopPlacement; }
			set { SingletonMonoBehaviour<ObjectPlacementManager>.Instance.isStopPlacement = value; }
		}

		private static void ResetInitialize()
		{
			ObjectPlacementManager self = ObjectPlacementManager.Instance;

			// Clears the completion flags so the next IsPlacementFinished poll waits for a fresh
			// set of coroutines; called at the start of CoroutinePlacement before any creation
			// coroutine runs.
			ObjectPlacementManager.placementParameter.eventColliderInitialized	= false;
			ObjectPlacementManager.placementParameter.mapJumpInitialized		= false;
			ObjectPlacementManager.placementParameter.gimmickInitialized		= false;
			ObjectPlacementManager.placementParameter.savePointInitialized	= false;
			ObjectPlacementManager.placementParameter.shiningPointInitialized	= false;
			ObjectPlacementManager.placementParameter.itemBoxInitialized		= false;
			ObjectPlacementManager.placementParameter.enemyInitialized		= false;
			ObjectPlacementManager.placementParameter.npcInitialized			= false;
			ObjectPlacementManager.placementParameter.bgmColliderInitialized	= false;
			ObjectPlacementManager.placementParameter.gimmickCameraInitialized	= false;
			ObjectPlacementManager.placementParameter.airShipInitialized		= false;
		}

		private static bool IsPlacementFinished()
		{
			// All listed flags must be true. mapJumpInitialized and shiningPointInitialized are
			// not part of the check, so placement can be reported done while those two coroutines
			// are still running.
			bool	bRet		= ObjectPlacementManager.placementParameter.eventColliderInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.gimmickInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.savePointInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.itemBoxInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.enemyInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.npcInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.bgmColliderInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.gimmickCameraInitialized;
			bRet = bRet && ObjectPlacementManager.placementParameter.airShipInitialized;
			return bRet;
		}

		/// <summary>
		/// エリアに配置されている各オブジェクトの生成を開始する。
		/// </summary>
		public static void CreatePlacementParameter(string binaryName)
		{
			byte[]	BinaryArray;
			
			// The named binary comes from ParameterManager; if it yields null the parser returns
			// at once and placementParameter stays as the new empty struct.
			ParameterManager.GetParameter(binaryName, out BinaryArray);

			// A new struct resets every array, flag and the rare-pop state, so each parse rolls
			// the rare pop afresh.
			ObjectPlacementManager.placementParameter	= new ObjectPlacementManager.PlacementParameter();
			ObjectPlacementManager.CreatePlacementParameter(ref BinaryArray, ref ObjectPlacementManager.placementParameter);
		}

		/// <summary>
		/// エリアに配置データの作成。
		/// </summary>
		public static void CreatePlacementParameter(ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			bool	bUnknown	= false;

			// No data means nothing is parsed; outParameter keeps whatever it already held.
			if (BinaryArray == null)
			{
				return;
			}

			// The data is a run of records, each starting with an Int16 arrange type and an Int16
			// group count. The Create helpers move i past the whole record, so the loop has no
			// increment of its own.
			for (int i = 0; i < BinaryArray.Length; )
			{
				ARRANGETYPE	nArrangeType	= (ARRANGETYPE)BitConverter.ToInt16(BinaryArray, i);
				// Both header fields are read at i; the helpers read them again themselves, so i
				// must still point at the record start when a helper is called.
				Int16		nObjectNum		= BitConverter.ToInt16(BinaryArray, i + sizeof(Int16));

				// The header is 4 bytes, so an empty record is skipped in place. The UNKNOWN end
				// code therefore only stops parsing when its count field is positive; with a zero
				// count it is skipped like any other empty record.
				if (nObjectNum <= 0)
				{
					//  オブジェクト数が0以下だったら飛ばす。
					i	= i + sizeof(Int16)	//  arrange type
						+ sizeof(Int16);	//  object num
					continue;
				}

				switch (nArrangeType)
				{
					case ARRANGETYPE.MAPJUMP:		//  マップジャンプ
						// Example record: type 0, count 1, then one MapJumpGroup, an Int32 of 2
						// and two MapJumpObjectParams; i advances by 4 + group size + 4 + 2 ×
						// member size.
						ObjectPlacementManager.CreateMapJumpParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.GIMMICK:		//  ギミック
						ObjectPlacementManager.CreateGimmickParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.SAVEPOINT:		//  セーブポイント
						ObjectPlacementManager.CreateSavePointParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.SHININGPOINT:	//  キラキラポイント
						ObjectPlacementManager.CreateShiningPointParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.ITEMBOX:		//  ボックス
						ObjectPlacementManager.CreateItemBoxParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.ENEMY:			//  エネミー
						ObjectPlacementManager.CreateEnemyParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.NPC:			//  NPC
						ObjectPlacementManager.CreateNPCParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.EVENT:			//  イベントコリジョン
						ObjectPlacementManager.CreateEventColliderParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.BGMCOLLISION:	//  BGMコリジョン
						ObjectPlacementManager.CreateBGMColliderParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					case ARRANGETYPE.GIMMICK_CAMERA://  ギミックカメラ
						ObjectPlacementManager.CreateGimmcikCameraParameter(ref i, ref BinaryArray, ref outParameter);
						break;
					// End code: the flag breaks the for loop right after the switch, leaving any
					// later bytes unread.
					case ARRANGETYPE.UNKNOWN:		//  終了コード
						bUnknown	= true;
						break;
				}	//  switch(...) {}

				if (bUnknown == true)
				{
					break;
				}
			}	//  for(int i = 0; i < BinaryArray.Length; ) {}

			// Because the array is passed by ref, this clears the caller's variable too, releasing
			// the bytes once the structs have been built.
			BinaryArray	 = null;
			UnityEngine.Debug.Log("CreatePlacementParameter");
		}

		/// <summary>
		/// マップジャンプオブジェクトを生成して配置する 
		/// </summary>
		private static void CreateMapJumpParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			// The group count lives right after the type; index then points at the first group
			// header.
			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(MapJumpGroup));
			// One unmanaged buffer per struct type is allocated once and reused for every group
			// and member, since each struct is copied out before the next overwrite.
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(MapJumpObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.mapJumpParameter	= new MapJumpParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.mapJumpParameter[i].mapJumpGroup	= new MapJumpGroup();
				// Bytes are copied from the managed array into the buffer and PtrToStructure
				// builds the managed struct from them, so the file layout must match the marshaled
				// layout of MapJumpGroup exactly.
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.mapJumpParameter[i].mapJumpGroup	= (MapJumpGroup)Marshal.PtrToStructure(GroupPs, typeof(MapJumpGroup));
				index		= index + GroupSize;

				// Per-group member count written as Int32 after the header; index then points at
				// the first member.
				Int32 num	= BitConverter.ToInt32(BinaryArray, index);
				index		= index + sizeof(Int32);

				outParameter.mapJumpParameter[i].mapJumpParam	= new MapJumpObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.mapJumpParameter[i].mapJumpParam[j]	= (MapJumpObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(MapJumpObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// イベントコリジョンを生成して配置する 
		/// </summary>
		private static void CreateEventColliderParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(EventColliderGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(EventColliderObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			// Same layout as map jump records: header, Int32 count, then members.
			outParameter.eventColliderParameter	= new EventColliderParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.eventColliderParameter[i].eventGroup	= new EventColliderGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.eventColliderParameter[i].eventGroup	= (EventColliderGroup)Marshal.PtrToStructure(GroupPs, typeof(EventColliderGroup));
				index		= index + GroupSize;

				Int32 num	= BitConverter.ToInt32(BinaryArray, index);
				index		= index + sizeof(Int32);

				outParameter.eventColliderParameter[i].eventParam	= new EventColliderObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.eventColliderParameter[i].eventParam[j]	= (EventColliderObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(EventColliderObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// NPCの生成をして配置する 
		/// </summary>
		private static void CreateNPCParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;
			
			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);
			
			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);
			
			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			IntSize		= Marshal.SizeOf(typeof(NPCObjectParams));
			// The member buffer is allocated before the group buffer here, but the record layout
			// and read order match the map jump parser.
			ObjectPs	= Marshal.AllocHGlobal(IntSize);
			
			outParameter.npcParameter	= new NPCParameter[size];
			
			//構造体の配列型を扱っているため一個ずつ取り出します。
			GroupSize	= Marshal.SizeOf(typeof(NPCGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.npcParameter[i].npcGroup	= new NPCGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.npcParameter[i].npcGroup	= (NPCGroup)Marshal.PtrToStructure(GroupPs, typeof(NPCGroup));
				index		= index + GroupSize;
				
				Int32 num	= BitConverter.ToInt32(BinaryArray, index);
				index		= index + sizeof(Int32);
				
				outParameter.npcParameter[i].npcParam	= new NPCObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.npcParameter[i].npcParam[j]	= (NPCObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(NPCObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}
			
			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// ギミックを生成して配置する。
		/// </summary>
		private static void CreateGimmickParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(GimmickGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(GimmickObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.gimmickParameter	= new GimmickParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.gimmickParameter[i].gimmickGroup	= new GimmickGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.gimmickParameter[i].gimmickGroup	= (GimmickGroup)Marshal.PtrToStructure(GroupPs, typeof(GimmickGroup));
				index		= index + GroupSize;

				// The count comes from the header just read, so index still points at the first
				// member and no extra 4 bytes are skipped.
				Int32 num	= outParameter.gimmickParameter[i].gimmickGroup.memberCount;

				outParameter.gimmickParameter[i].gimmickParam	= new GimmickObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.gimmickParameter[i].gimmickParam[j]	= (GimmickObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(GimmickObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// セーブポイントを生成して配置する。
		/// </summary>
		private static void CreateSavePointParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(SavePointGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(SavePointObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.savePointParameter	= new SavePointParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.savePointParameter[i].savePointGroup	= new SavePointGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.savePointParameter[i].savePointGroup	= (SavePointGroup)Marshal.PtrToStructure(GroupPs, typeof(SavePointGroup));
				index		= index + GroupSize;

				Int32 num	= outParameter.savePointParameter[i].savePointGroup.memberCount;

				outParameter.savePointParameter[i].savePointParam	= new SavePointObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.savePointParameter[i].savePointParam[j]	= (SavePointObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(SavePointObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// シャイニングポイントを生成して配置する。
		/// </summary>
		private static void CreateShiningPointParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(ShiningPointGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(ShiningPointObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.shiningPointParameter	= new ShiningPointParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.shiningPointParameter[i].shiningPointGroup	= new ShiningPointGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.shiningPointParameter[i].shiningPointGroup	= (ShiningPointGroup)Marshal.PtrToStructure(GroupPs, typeof(ShiningPointGroup));
				index		= index + GroupSize;

				Int32 num	= outParameter.shiningPointParameter[i].shiningPointGroup.memberCount;

				outParameter.shiningPointParameter[i].shiningPointParam	= new ShiningPointObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.shiningPointParameter[i].shiningPointParam[j]		= (ShiningPointObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(ShiningPointObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// アイテムボックスを生成して配置する。
		/// </summary>
		private static void CreateItemBoxParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(ItemBoxGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(ItemBoxObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.itemBoxParameter	= new ItemBoxParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.itemBoxParameter[i].itemBoxGroup	= new ItemBoxGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.itemBoxParameter[i].itemBoxGroup	= (ItemBoxGroup)Marshal.PtrToStructure(GroupPs, typeof(ItemBoxGroup));
				index		= index + GroupSize;

				Int32 num	= outParameter.itemBoxParameter[i].itemBoxGroup.memberCount;

				outParameter.itemBoxParameter[i].itemBoxParam		= new ItemBoxObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.itemBoxParameter[i].itemBoxParam[j]		= (ItemBoxObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(ItemBoxObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// エネミー生成をして配置する。
		/// </summary>
		private static void CreateEnemyParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int16			size		= 0;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			IntSize		= Marshal.SizeOf(typeof(EnemyObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.enemyParameter		= new EnemyParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.enemyParameter[i].enemyGroup	= new EnemyGroup();
				{
					// The group header goes through its own temporary buffer, allocated and freed
					// for every group.
					Int32	_nSize		= Marshal.SizeOf(typeof(EnemyGroup));
					IntPtr	_ObjectPs	= Marshal.AllocHGlobal(_nSize);
					Marshal.Copy(BinaryArray, index, _ObjectPs, _nSize);
					outParameter.enemyParameter[i].enemyGroup	= (EnemyGroup)Marshal.PtrToStructure(_ObjectPs, typeof(EnemyGroup));
					Marshal.FreeHGlobal(_ObjectPs);
					index		= index + _nSize;
				}

				// Member count taken from the header, so no Int32 follows it.
				Int32 num	= outParameter.enemyParameter[i].enemyGroup.memberCount;

				outParameter.enemyParameter[i].enemyParam	= new EnemyObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					// Each enemy struct is marshaled before the rare-pop test so its id and the
					// group's common block are available; its uniqueId then has NUL padding
					// stripped, so comparisons with "-1" and child-name lookups see the plain
					// text.
					outParameter.enemyParameter[i].enemyParam[j]	= (EnemyObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(EnemyObjectParams));

					//  文字列終端(\0)を削除
					outParameter.enemyParameter[i].enemyParam[j].uniqueId = outParameter.enemyParameter[i].enemyParam[j].uniqueId.Replace("\0", string.Empty);
				
					// レアポップ設定
					if (true == ObjectPlacementManager.IsPlacement(ref outParameter.enemyParameter[i].enemyGroup.common))
					{
						// The rare-pop roll applies only to groups that pass IsPlacement at parse
						// time and are marked isRarePop, and only until one member has been
						// chosen; every member of such a group is a candidate in turn until one
						// wins.
						if (true == outParameter.enemyParameter[i].enemyGroup.isRarePop)
						{
							if (outParameter.isRarePop == false)
							{
								// The ratio is a percentage: a roll from Random.Range(0, 100) at
								// or below it wins, so a ratio of 5 gives about a 5% chance per
								// candidate member.
								float f = ParameterManager.GetGlobalData().enemyRarePopRatio;
								if (UnityEngine.Random.Range(0.0f, 100.0f) <= f)
								{
									string[] enemyReare = new string[] { "1010000", "1010001", "1010002" };
									// The group id, the member's original id and both indices are
									// saved before the id is swapped, so CreateEnemy can find the
									// member and look up the base enemy's experience.
									outParameter.rarePopPartyId = outParameter.enemyParameter[i].enemyGroup.common.id;
									outParameter.rarePopBaseEnemyId = outParameter.enemyParameter[i].enemyParam[j].id;
									outParameter.rarePopPartyIndex = i;
									outParameter.rarePopMemberIndex = j;
									outParameter.isRarePop = true;

									// Random.Range with int bounds excludes the upper one, so each
									// of the three entries can be chosen with equal chance.
									outParameter.enemyParameter[i].enemyParam[j].id = enemyReare[UnityEngine.Random.Range(0, enemyReare.Length)];
								}
							}
						}
					}

					// index advances after the rare-pop step, which reads only the struct already
					// built.
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
		}

		/// <summary>
		/// BGMコリジョンを生成して配置する。
		/// </summary>
		private static void CreateBGMColliderParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(BGMColliderGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(BGMColliderObjectParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.bgmColliderParameter	= new BGMColliderParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.bgmColliderParameter[i].bgmColGroup	= new BGMColliderGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.bgmColliderParameter[i].bgmColGroup	= (BGMColliderGroup)Marshal.PtrToStructure(GroupPs, typeof(BGMColliderGroup));
				index		= index + GroupSize;

				// BGM collider records carry an Int32 member count after the header, like map
				// jumps.
				Int32 num	= BitConverter.ToInt32(BinaryArray, index);
				index		= index + sizeof(Int32);

				outParameter.bgmColliderParameter[i].bgmColParam	= new BGMColliderObjectParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.bgmColliderParameter[i].bgmColParam[j]		= (BGMColliderObjectParams)Marshal.PtrToStructure(ObjectPs, typeof(BGMColliderObjectParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// ギミックカメラを生成して配置する
		/// </summary>
		private static void CreateGimmcikCameraParameter(ref Int32 index, ref byte[] BinaryArray, ref PlacementParameter outParameter)
		{
			Int32			IntSize		= 0;
			Int32			GroupSize	= 0;
			Int16			size		= 0;
			IntPtr			GroupPs		= IntPtr.Zero;
			IntPtr			ObjectPs	= IntPtr.Zero;

			//  arrangeTypeの分を進める。
			index = index + sizeof(ARRANGETYPE);

			size	= BitConverter.ToInt16(BinaryArray, index);
			index	= index + sizeof(Int16);

			//構造体のバイトサイズを取得して、ポインタ分の領域をアンマネージ領域に確保
			GroupSize	= Marshal.SizeOf(typeof(GimmickCameraGroup));
			GroupPs		= Marshal.AllocHGlobal(GroupSize);

			IntSize		= Marshal.SizeOf(typeof(GimmickCameraParams));
			ObjectPs	= Marshal.AllocHGlobal(IntSize);

			outParameter.gimmickCameraParameter	= new GimmickCameraParameter[size];

			//構造体の配列型を扱っているため一個ずつ取り出します。
			for (Int16 i = 0; i < size; i++)
			{
				outParameter.gimmickCameraParameter[i].gimmickCameraGroup	= new GimmickCameraGroup();
				Marshal.Copy(BinaryArray, index, GroupPs, GroupSize);
				outParameter.gimmickCameraParameter[i].gimmickCameraGroup	= (GimmickCameraGroup)Marshal.PtrToStructure(GroupPs, typeof(GimmickCameraGroup));
				index		= index + GroupSize;

				Int32 num	= BitConverter.ToInt32(BinaryArray, index);
				index		= index + sizeof(Int32);

				outParameter.gimmickCameraParameter[i].gimmickCameraParam	= new GimmickCameraParams[num];
				for (Int16 j = 0; j < num; j++)
				{
					Marshal.Copy(BinaryArray, index, ObjectPs, IntSize);
					outParameter.gimmickCameraParameter[i].gimmickCameraParam[j]	= (GimmickCameraParams)Marshal.PtrToStructure(ObjectPs, typeof(GimmickCameraParams));
					index		= index + IntSize;
				}
			}	//  for (Int16 i = 0; i < size; i++) {}

			//アンマネージ領域に確保した領域を開放。
			Marshal.FreeHGlobal(ObjectPs);
			Marshal.FreeHGlobal(GroupPs);
		}

		/// <summary>
		/// 配置するオブジェクトの生成をコールチンから行う。
		/// </summary>
		public static IEnumerator	CoroutinePlacement(string binaryName, bool floorEvent = false)
		{
			UnityEngine.Debug.LogWarning("ObjectPlacementManager::Start");

			ObjectPlacementManager	self	= ObjectPlacementManager.Instance;

			// Clearing the stop request first lets a new run proceed after an earlier run was
			// stopped.
			ObjectPlacementManager.IsStopPlacement	= false;
			ObjectPlacementManager.ResetInitialize();

			// Set on the instance field directly; it stays true until the completion wait below
			// ends.
			self.isDuring	= true;
			// Map jumps start first: PrepareCreateMapJumpObject may move SceneManager.PlayerPos to
			// the arrival point before the coroutine's first yield, and the NPC and shining point
			// coroutines sort by distance to that position, so they must start after it.
			self.StartCoroutine(ObjectPlacementManager.CreateMapJumpObject());
			// The other types wait until ResourceManager reports no loading in progress, checked
			// once per frame.
			while (ResourceManager.IsResourceLoading())
			{
				yield return 0;
			}

			// These start together and run side by side; each sets its own flag when it ends.
			self.StartCoroutine(ObjectPlacementManager.CreateSavePoint());
			self.StartCoroutine(ObjectPlacementManager.CreateShiningPoint());
			self.StartCoroutine(ObjectPlacementManager.CreateItemBox());
			self.StartCoroutine(ObjectPlacementManager.CreateEventColliderObject());
			self.StartCoroutine(ObjectPlacementManager.CreateBGMColliderObject());
			self.StartCoroutine(ObjectPlacementManager.CreateGimmickCamera());
			self.StartCoroutine(ObjectPlacementManager.CreateGimmick());
			self.StartCoroutine(ObjectPlacementManager.CreateAirShip());
			self.StartCoroutine(ObjectPlacementManager.CreateEnemy());
			// The NPC delay is on except for floor events; with it, CreateNPC may report done once
			// it reaches groups more than 10 units away, letting placement finish while farther
			// NPCs are still being built.
			self.StartCoroutine(ObjectPlacementManager.CreateNPC(!floorEvent));

			// Polled once per frame until the flags IsPlacementFinished checks are all true.
			while (ObjectPlacementManager.IsPlacementFinished() == false)
			{
				yield return 0;
			}

			UnityEngine.Debug.LogWarning("ObjectPlacementManager::Finish");

			self.isDuring	= false;
		}

		#region MapJump

		/// <summary>
		/// Orders groups nearer the player first by their first member's position, so every group
		/// passed in needs at least one member.
		/// </summary>
		private static int CompareMapJump(MapJumpParameter a, MapJumpParameter b)
		{
			float	fDistA	= (a.mapJumpParam[0].pos - SceneManager.PlayerPos).magnitude;
			float	fDistB	= (b.mapJumpParam[0].pos - SceneManager.PlayerPos).magnitude;
			if (fDistA < fDistB)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// マップジャンプオブジェクトを作成。
		/// </summary>
		private static IEnumerator	CreateMapJumpObject()
		{
			// Without map jump data only the completion flag is set.
			if (ObjectPlacementManager.placementParameter.mapJumpParameter != null)
			{
				List<MapJumpParameter>	mapJumpParameterList	= new List<MapJumpParameter>(256);

				// Filters and collects the groups to build, updating the player's start pose as a
				// side effect.
				ObjectPlacementManager.PrepareCreateMapJumpObject(mapJumpParameterList);

				// Sorting happens after the prepare step so distances use the arrival position
				// just set.
				mapJumpParameterList.Sort(CompareMapJump);

				int		_nCount			= mapJumpParameterList.Count;
				int		nFinishCount	= 0;

				for (int i = 0; i < _nCount; i++)
				{
					// A stop request leaves the remaining groups unbuilt, but the flag below is
					// still set.
					if (ObjectPlacementManager.IsStopPlacement == true)
					{
						break;
					}

					// Groups are built one after another; the callback only counts completions.
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateMapJumpObjectCoroutine(
							mapJumpParameterList[i].mapJumpGroup,
							mapJumpParameterList[i].mapJumpParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				mapJumpParameterList.Clear();
				mapJumpParameterList	= null;
			}

			// Set even when stopped early or when no data exists.
			ObjectPlacementManager.placementParameter.mapJumpInitialized	= true;
		}

		/// <summary>
		/// マップジャンプオブジェクト描画前に準備。
		/// </summary>
		public static void	PrepareCreateMapJumpObject(List<MapJumpParameter> mapJumpParameterList)
		{
			// Reads placementParameter.mapJumpParameter directly, so callers must have checked
			// that it is not null.
			int		_nCount		= ObjectPlacementManager.placementParameter.mapJumpParameter.Length;

			for (int i = 0; i < _nCount; i++)
			{
				MapJumpGroup		mapJumpGroup		= ObjectPlacementManager.placementParameter.mapJumpParameter[i].mapJumpGroup;
				MapJumpObjectParams[]	mapJumpParam	= ObjectPlacementManager.placementParameter.mapJumpParameter[i].mapJumpParam;

				// Groups that fail IsPlacement are neither built nor used for the arrival
				// position.
				if (ObjectPlacementManager.IsPlacement(ref mapJumpGroup.common) == false)
				{
					continue;
				}

				bool	bJumpArea	= false;

				for (Int16 j = 0; j < mapJumpParam.Length; j++)
				{
					// A member id containing MJA marks the group for creation. A member containing
					// MJP whose uniqueId matches SceneManager.jumpToTransform sets the player's
					// position and rotation; if several match, the last one wins.
					if (mapJumpParam[j].id.IndexOf("MJA") >= 0)
					{
						bJumpArea	= true;
					}
					else if (mapJumpParam[j].id.IndexOf("MJP") >= 0 && SceneManager.jumpToTransform == mapJumpParam[j].uniqueId)
					{
						SceneManager.PlayerPos	= mapJumpParam[j].pos;
						SceneManager.PlayerRot	= mapJumpParam[j].rot;
					}
				}

				// Groups with only MJP members are used for the arrival pose but are not built.
				if (bJumpArea == true)
				{
					mapJumpParameterList.Add(ObjectPlacementManager.placementParameter.mapJumpParameter[i]);
				}
			}
		}

		public static IEnumerator	CreateMapJumpObjectCoroutine(MapJumpGroup mapJumpGroup, MapJumpObjectParams[] mapJumpParam, System.Action<bool> result)
		{
			GameObject	groupObj		= null;
			bool		isRelocation	= false;

			// Reuses the group's root object from a previous run or makes a new one; only a new
			// root gets its parameter component added.
			isRelocation = IsRelocation(mapJumpGroup.common.id, out groupObj);
			MapJumpGroupParameter groupScript;
			if (!isRelocation)
			{
				groupScript = groupObj.AddComponent<MapJumpGroupParameter>();
			}
			else
			{
				groupScript = groupObj.GetComponent<MapJumpGroupParameter>();
			}
			// Parameters are applied on reuse as well, so a relocated group picks up the current
			// data.
			groupScript.SetParameter(ref mapJumpGroup, null, null);

			for (Int16 i = 0; i < mapJumpParam.Length; i++)
			{
				GameObject mapjump = null;

				// On reuse a child named after the member's uniqueId is kept and updated;
				// otherwise a new object is made.
				if (isRelocation)
				{
					Transform child = groupObj.transform.FindChild(mapJumpParam[i].uniqueId);
					if (child != null)
					{
						mapjump = child.gameObject;
					}
				}
				if (mapjump == null)
				{
					mapjump = new GameObject(mapJumpParam[i].uniqueId);
				}
				// The MapJump component is added only when missing, so a reused child keeps its
				// component instance.
				MapJump mapJumpCtl = mapjump.GetComponent<MapJump>();
				if (mapJumpCtl == null)
				{
					mapJumpCtl = mapjump.AddComponent<MapJump>();
				}
				mapJumpCtl.SetParameter(ref mapJumpParam[i], string.Empty);

				// Every member, MJA or MJP, gets a MapJump, the MapJump tag and the group as
				// parent.
				mapjump.name		= mapJumpParam[i].uniqueId;
				mapjump.tag			= "MapJump";
				mapjump.transform.parent	= groupObj.transform;
			}   //  for (Int16 i = 0; i < mapJumpParam.Length; i++) {}

			// Reports success on every path; the coroutine never waits, so it finishes in the
			// frame it starts.
			result(true);

			yield break;
		}

		/// <summary>
		/// デバッグ用マップジャンプオブジェクト作成。
		/// </summary>
		public static void CreateMapJumpObject_Debug
		(
				MapJumpGroup mapJumpGroup,
				MapJumpObjectParams[] mapJumpParam,
				string comment1 = "",
				string comment2 = "",
				string[] comment3 = null
		)
		{
			// Builds a fresh hierarchy without consulting or updating placementID, so repeated
			// calls make duplicate groups.
			GameObject	groupObj		= new GameObject(mapJumpGroup.common.id);
			MapJumpGroupParameter	groupScript		= groupObj.AddComponent<MapJumpGroupParameter>();
			groupScript.SetParameter(ref mapJumpGroup, comment1, comment2);

			for (Int16 i = 0; i < mapJumpParam.Length; i++)
			{
				GameObject mapjump = new GameObject(mapJumpParam[i].uniqueId);

				// Only MJA members get a MapJump with an optional label here; MJP members get a
				// start-point gizmo placed at their stored position, rotation and scale.
				if (mapJumpParam[i].id.IndexOf("MJA") >= 0)
				{
					MapJump mapJumpCtl = mapjump.AddComponent<MapJump>();
					string dispLabel = null;
					if (comment3 != null)
					{
						// comment3 is indexed by member position, so when given it needs at least
						// as many entries as mapJumpParam.
						dispLabel = comment3[i];
					}
					mapJumpCtl.SetParameter(ref mapJumpParam[i], dispLabel);
				}
				else if(mapJumpParam[i].id.IndexOf("MJP") >= 0)
				{
					mapjump.AddComponent<GizmoPlayerStartPoint>();

					mapjump.transform.position			= mapJumpParam[i].pos;
					mapjump.transform.eulerAngles		= mapJumpParam[i].rot;
					mapjump.transform.localScale		= mapJumpParam[i].scale;
				}

				mapjump.name					= mapJumpParam[i].uniqueId;
				mapjump.transform.parent		= groupObj.transform;
			}
		}
		#endregion

		#region EventCollider

		/// <summary>
		/// エレベントコリジョンオブジェクトを作成。
		/// </summary>
		private static IEnumerator	CreateEventColliderObject()
		{
			// Builds every group synchronously in array order and finishes without waiting.
			if (ObjectPlacementManager.placementParameter.eventColliderParameter != null)
			{
				int		_nCount		= ObjectPlacementManager.placementParameter.eventColliderParameter.Length;
				for (int i = 0; i < _nCount; i++)
				{
					ObjectPlacementManager.CreateEventColliderObject(
						ObjectPlacementManager.placementParameter.eventColliderParameter[i].eventGroup,
						ObjectPlacementManager.placementParameter.eventColliderParameter[i].eventParam);
				}
			}

			ObjectPlacementManager.placementParameter.eventColliderInitialized	= true;

			yield break;
		}

		/// <summary>
		/// イベントコリジョンオブジェクトを作成。
		/// </summary>
		public static void	CreateEventColliderObject(EventColliderGroup eventColgroup, EventColliderObjectParams[] eventParam)
		{
			// A group that fails IsPlacement is skipped; IsPlacement also destroys its earlier
			// root object if one was recorded.
			if (ObjectPlacementManager.IsPlacement(ref eventColgroup.common) == false)
			{
				return;
			}

			GameObject	groupObj;
			bool		isRelocation	= IsRelocation(eventColgroup.common.id, out groupObj);

			EventCollisionGroupParameter	groupScript;
			if (!isRelocation)
			{
				groupScript	= groupObj.AddComponent<EventCollisionGroupParameter>();
			}
			else
			{
				groupScript	= groupObj.GetComponent<EventCollisionGroupParameter>();
			}

			groupScript.SetParameter(ref eventColgroup, null, null);

			for (Int16 j = 0; j < eventParam.Length; j++)
			{
				GameObject	obj;
				// On reuse a child named after the member id is kept; a missing child is created
				// anew, as is every member of a new group.
				if (isRelocation)
				{
					Transform child = groupObj.transform.FindChild(eventParam[j].id);
					obj = (child != null) ? child.gameObject : null;
					if (obj == null)
					{
						obj = CharacterCreator.CreateEventCollision(ref eventParam[j].id);
					}
				}
				else
				{
					obj = CharacterCreator.CreateEventCollision(ref eventParam[j].id);
				}

				// A member whose collision cannot be created is logged and skipped; the others
				// still go on.
				if (obj == null)
				{
					UnityEngine.Debug.LogError("イベントコリジョンが生成できません object id : " + eventParam[j].id);
					continue;
				}

				// Parameters are applied only when the created object carries an EventCollision
				// component.
				EventCollision eventCol = obj.GetComponent<EventCollision>();
				if (eventCol != null)
				{
					eventCol.SetParameter(ref eventParam[j], null);
				}

				obj.transform.parent = groupObj.transform;
			}   //  for (Int16 i = 0; i < eventParam.Length; i++) {}
		}
		#endregion

		#region NPC

		/// <summary>
		/// Nearest-first ordering by first member position, as for map jumps; every NPC group needs
		/// at least one member.
		/// </summary>
		private static int CompareNPC(NPCParameter a, NPCParameter b)
		{
			float fDistA = (a.npcParam[0].pos - SceneManager.PlayerPos).magnitude;
			float fDistB = (b.npcParam[0].pos - SceneManager.PlayerPos).magnitude;
			if(fDistA < fDistB)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// NPCを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateNPC(bool delay = false)
		{
			// All NPC groups are copied and sorted, placed or not; IsPlacement is applied per
			// group in CreateNPCCoroutine.
			if (ObjectPlacementManager.placementParameter.npcParameter != null)
			{
				int count = ObjectPlacementManager.placementParameter.npcParameter.Length;
				List<NPCParameter> npcParameterList = new List<NPCParameter>(256);

				for (int i = 0; i < count; i++)
				{
					npcParameterList.Add(ObjectPlacementManager.placementParameter.npcParameter[i]);
				}

				npcParameterList.Sort(CompareNPC);
				count = npcParameterList.Count;

				for (int i = 0; i < count; i++)
				{
					if(ObjectPlacementManager.IsStopPlacement == true)
					{
						break;
					}

					// Because the list is nearest-first, once one group's first member is over 10
					// units away the flag is raised early; the loop still builds this group and
					// all later ones.
					if (delay == true)
					{
						if (10.0f < (npcParameterList[i].npcParam[0].pos - SceneManager.PlayerPos).magnitude)
						{
							ObjectPlacementManager.placementParameter.npcInitialized = true;
						}
					}

					// Each group is awaited before the next, so NPCs appear in distance order.
					yield return ObjectPlacementManager.Instance.StartCoroutine(CreateNPCCoroutine(npcParameterList[i].npcGroup, npcParameterList[i].npcParam));
				}

				npcParameterList.Clear();
				npcParameterList = null;

			}
			// Set again after the loop, covering the no-data, stopped and near-only cases.
			ObjectPlacementManager.placementParameter.npcInitialized = true;

			yield break;
		}

		/// <summary>
		/// Turns a player-character model into a standing NPC: switches its control state, copies
		/// ids and script from npcParam, tags it, freezes its rigidbody, widens its talk sphere and
		/// starts its configured or idle motion. The steps after the first block use pc, so the
		/// object is expected to carry a PlayerControl.
		/// </summary>
		public static void PlayerToNPC(GameObject gameObject,ref NPCObjectParams npcParam)
		{
			//  プレーヤーの時はスクリプトを入れ替え
			PlayerControl pc = gameObject.GetComponent<PlayerControl>();
			if (pc != null)
			{
				pc.ChangeState(pc.NpcUpdate, "NPC");

				// A real uniqueId renames both the object and its same-named child, so the object
				// must have a child carrying its current name.
				if (npcParam.uniqueId != string.Empty && npcParam.uniqueId != "-1")
				{
					pc.param.uniqueId = npcParam.uniqueId;
					gameObject.transform.FindChild(gameObject.name).gameObject.name = npcParam.uniqueId;
					gameObject.name = pc.param.uniqueId;
				}
				pc.param.id = npcParam.id;
				pc.param.script = npcParam.common.script;
			}

			gameObject.tag = "NPC";

			//  移動・回転ロックをかける
			Rigidbody rigidbody = pc.gameObject.GetComponent<Rigidbody>();
			if (rigidbody != null)
			{
				rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			}

			// The talk range is added to the collider's current radius: radius 1 with npcTalkRange
			// 2 gives 3.
			SphereCollider sphereCollider = gameObject.GetComponent<SphereCollider>();
			if (sphereCollider != null)
			{
				//  会話時のコビルダーサイズにしておく
				sphereCollider.radius += ParameterManager.GetGlobalData().npcTalkRange;
			}

			//  初期モーションの再生
			//  プレイヤーの場合、ウエポンモーションまで合わせる必要がある
			if(pc.animOverrideCtrl.overrideController != null)
			{
				// "-1" in initState means no initial state, and the default idle loop plays
				// instead.
				if (npcParam.initState != "-1")
				{
					pc.ChangeMotion(npcParam.initState, "Player", 0.1f);
				}
				else
				{
					pc.ChangeMotion("f_idleLoop", "Player", 0.1f);
				}
			}
		}

		/// <summary>
		/// Prepare script of NPC.
		/// </summary>
		/// <returns><c>true</c>, if script was successfully setup, <c>false</c> otherwise.</returns>
		/// <param name="npcObject">Npc object.</param>
		/// <param name="group">Group.</param>
		/// <param name="npcParam">Npc parameter.</param>
		public static bool NPCScriptSetup(GameObject npcObject, NPCGroupParameter group, ref NPCObjectParams npcParam)
		{
			// Returns false and does nothing for a null object, which CreateNPCCoroutine can pass
			// when creation gave nothing.
			if (npcObject != null)
			{
				Vector3 tmpScale        = npcObject.transform.localScale;
				npcObject.transform.localScale = tmpScale;
				// Moves the object to the NPC layer by name.
				npcObject.layer = LayerMask.NameToLayer("NPC");
				// 配置物に名前が設定されていれば設定する
				if (npcParam.uniqueId != string.Empty && npcParam.uniqueId != "-1")
				{
					// モデルのオブジェクト名を変更する
					string oldObjName = npcObject.name;
					npcObject.name = npcParam.uniqueId;
					// As in PlayerToNPC, the object needs a child named after its old name, since
					// that child is renamed to match.
					npcObject.transform.FindChild(oldObjName).name = npcParam.uniqueId;

				}
				else
				{
					// Without a uniqueId the object is named from the member's character id, which
					// is also the fallback name CreateNPCCoroutine searches for on reuse.
					npcObject.name = Common.IndexIdToCharacterId(npcParam.id);
				}
				npcObject.transform.position		= npcParam.pos;
				npcObject.transform.eulerAngles		= npcParam.rot;
				npcObject.transform.parent			= group.gameObject.transform;
				NPCControl npc = npcObject.GetComponent<NPCControl>();
				if (npc != null)
				{
					// Links the control back to its group parameter when the model has an
					// NPCControl.
					npc.group			= group;
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// NPC生成をして配置する。
		/// </summary>
		public static IEnumerator CreateNPCCoroutine(NPCGroup npcGroup, NPCObjectParams[] npcParam)
		{
			// A group failing IsPlacement ends the coroutine at once; unlike enemies, nothing else
			// is notified.
			if (ObjectPlacementManager.IsPlacement(ref npcGroup.common) != true)
			{
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(npcGroup.common.id, out groupObj);

			NPCGroupParameter GroupScript;
			if (!isRelocation)
			{
				GroupScript = groupObj.AddComponent<NPCGroupParameter>();
			}
			else
			{
				GroupScript = groupObj.GetComponent<NPCGroupParameter>();
			}
			GroupScript.SetParameter(ref npcGroup, null, null);

			for (Int16 i = 0; i < npcParam.Length; i++)
			{
				GameObject model	= null;

				// On reuse the child is found by uniqueId first, then by the character-id name
				// NPCScriptSetup gives unnamed NPCs.
				if (isRelocation == true)
				{
					Transform transform;
					transform	= groupObj.transform.FindChild(npcParam[i].uniqueId);
					if (transform != null)
					{
						model	= transform.gameObject;
					}
					else
					{
						transform	= groupObj.transform.FindChild(Common.IndexIdToCharacterId(npcParam[i].id));
						if (transform != null)
						{
							model	= transform.gameObject;
						}
					}
				}

				if (model == null)
				{
					// Ids that parse to a player id are built as player characters and converted
					// by PlayerToNPC; all others go through CharacterCreator.CreateNPCCoroutine.
					Int32	indexId		= Common.IntTryParse(npcParam[i].id);
					if (Common.IsPlayerId(indexId))
					{
						CharacterParameter 	charaParam	= ParameterManager.GetCharacterParameter(indexId);
						yield return	ObjectPlacementManager.Instance.StartCoroutine(CharacterCreator.CreatePlayerCoroutine(indexId, charaParam, (retGameObject) =>
								{
									model		= retGameObject;
								}));

						// PlayerToNPC runs after the creation coroutine has finished and assigned
						// model through its callback.
						ObjectPlacementManager.PlayerToNPC(model, ref npcParam[i]);
					}
					else
					{

						yield return	ObjectPlacementManager.Instance.StartCoroutine(CharacterCreator.CreateNPCCoroutine(npcGroup, npcParam[i], (retModel) =>
												{
													model	= retModel;
												}));
					}
				}

				// Applied to reused and newly created models alike, so a relocated NPC is moved
				// back to its stored position.
				ObjectPlacementManager.NPCScriptSetup(model, GroupScript, ref npcParam[i]);

				BaseCharacter	baseChara	= null;
				baseChara	= model.GetComponent<BaseCharacter>();
				// For members flagged invalidCol, height updates and the capsule are turned off
				// and only the sphere stays on; the loop then waits for the NPC's initial
				// animation to load before the next member.
				if (baseChara != null && npcParam[i].invalidCol == true)
				{
					baseChara.DisableUpdateHeight	= npcParam[i].invalidCol;
					baseChara.EnableColliderFromSystem(false);
					baseChara.Capsule.enabled		= false;
					baseChara.Sphere.enabled		= true;

					NPCControl	npcControl	= model.GetComponent<NPCControl>();
					if (npcControl != null)
					{
						yield return	npcControl.StartCoroutine(npcControl.LoadInitiAnimationCoroutine());
					}
				}
			}	//  for (Int16 i = 0; i < npcParam.Length; i++) {}
		}
		#endregion

		#region Enemy

		/// <summary>
		/// エネミーを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateEnemy()
		{
			// Groups are built one at a time in array order, which keeps rarePopPartyIndex valid
			// for the lookup below.
			if (ObjectPlacementManager.placementParameter.enemyParameter != null)
			{
				int		_nCount		= ObjectPlacementManager.placementParameter.enemyParameter.Length;
				for (int i = 0; i < _nCount; i++)
				{
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateEnemyCoroutine(
							ObjectPlacementManager.placementParameter.enemyParameter[i].enemyGroup,
							ObjectPlacementManager.placementParameter.enemyParameter[i].enemyParam));
				}
			}

			// This runs after every enemy group has been placed, so the rare party's group
			// parameter can be fetched; a group that was not placed is skipped. It relies on
			// partyMembers being in the same order as the group's enemyParam, which is the order
			// CreateEnemyCoroutine adds them.
			if (ObjectPlacementManager.placementParameter.isRarePop == true)
			{
				string enemyGroupID = ObjectPlacementManager.placementParameter.enemyParameter[ObjectPlacementManager.placementParameter.rarePopPartyIndex].enemyGroup.common.id;
				EnemyGroupParameter enemyGroupParameter = FieldEnemyManager.GetGroupParameter(enemyGroupID);
				// The saved base id, not the swapped rare id, is looked up, so the rare member
				// gets three times the experience of the enemy it replaced: a base exp of 40
				// becomes 120.
				int enemyId = Common.IntTryParse(ObjectPlacementManager.placementParameter.rarePopBaseEnemyId);
				EnemyCharacter enemyCharacter = null;
				if (enemyGroupParameter != null && ParameterManager.GetEnemyCharacter(enemyId, out enemyCharacter))
				{
					enemyGroupParameter.partyMembers[ObjectPlacementManager.placementParameter.rarePopMemberIndex].charaParam.charaStatus.exp = (int)(enemyCharacter.exp * 3.0f);
				}
			}
			ObjectPlacementManager.placementParameter.enemyInitialized		= true;

			yield break;
		}

		/// <summary>
		/// Applies the group parameters and derives the centre point stored on the group parameter.
		/// </summary>
		public static void EnemyGroupSetup(ref EnemyGroup enemyGroup, ref EnemyObjectParams[] enemyParams, ref EnemyGroupParameter groupParam, string comment1 = "", string comment2 = "")
		{
			groupParam.SetParameter(ref enemyGroup, comment1, comment2);

			Vector3	moveCenterPos	= Vector3.zero;
			// A stored centre counts only when it is neither zero nor (-1,-1,-1); otherwise the
			// mean of the member positions is used, e.g. members at (0,0,0) and (4,0,2) give
			// (2,0,1).
			if (enemyGroup.moveCenterPos != Vector3.zero && enemyGroup.moveCenterPos != Common.VECTOR3_MINUS_ONE)
			{
				moveCenterPos	= enemyGroup.moveCenterPos;
			}
			else
			{
				for (Int32 i = 0; i < enemyParams.Length; i++)
				{
					moveCenterPos	+= enemyParams[i].pos;
				}
				moveCenterPos	/= enemyParams.Length;
			}

			groupParam.moveCenterPos	= moveCenterPos;
			if (enemyGroup.aimPos != Vector3.zero && enemyGroup.aimPos != Common.VECTOR3_MINUS_ONE)
			{
				enemyGroup.aimPos	= Common.DEFAULT_ENEMY_BATTLE_CAMERA_OFFSET;
			}
		}

		/// <summary>
		/// エネミーを生成して配置する。
		/// </summary>
		public static bool EnemyScriptSetup(EnemyControl enemyControl, GameObject groupObj, EnemyGroupParameter groupParam, ref EnemyObjectParams enemyParam)
		{
			// Copies ids and parameters onto the control, places the object under its group and
			// resolves its strength level; returns false for a null control.
			if (enemyControl != null)
			{
				enemyControl.param.id				= enemyParam.id;
				enemyControl.param.uniqueId			= enemyParam.uniqueId;
				// A real uniqueId renames the object and its same-named child, which
				// CreateEnemyCoroutine relies on when it looks children up by uniqueId on reuse.
				if (enemyParam.uniqueId != string.Empty && enemyParam.uniqueId != "-1")
				{
					// モデルのオブジェクト名を変更する
					string oldObjName = enemyControl.gameObject.name;
					enemyControl.gameObject.name = enemyControl.param.uniqueId;
					enemyControl.gameObject.transform.FindChild(oldObjName).name = enemyControl.param.uniqueId;

				}
				enemyControl.enemyParam.SetUp(ref enemyParam);
				enemyControl.group					= groupParam;
				enemyControl.defaultPos				= enemyParam.pos;

				GameObject	obj = enemyControl.gameObject;

				Vector3	tmpScale	= obj.transform.localScale;
				obj.transform.localScale	= tmpScale;
				obj.transform.position		= enemyParam.pos;
				obj.transform.eulerAngles	= enemyParam.rot;
				obj.transform.parent		= groupObj.transform;

				//  パーティレベル補正
				bool	bEnemyLevelToPlayerAverageLevel	= Common.IsEnemyLevelToPlayerAverageLevel();
				Int32	nStrengthLv	= enemyControl.enemyParam.strengthLv;
				if (nStrengthLv < 0)
				{
					//  絶対補正
					Int32 level = ((nStrengthLv + 1) * -1);
					// Negative values step by 10 from the average: -1 gives the average, -3 gives
					// average + 20.
					nStrengthLv = Common.GetAverageLevel() + (10 * level);
				}
				else if(bEnemyLevelToPlayerAverageLevel == true)
				{
					//  相対補正
					Int32	nAverageLevel = Common.GetAverageLevel();
					// Example: average 15 and strengthLv 10 give 15, while strengthLv 20 stays 20.
					nStrengthLv = Math.Max(nAverageLevel, nStrengthLv);
				}
				// A failed lookup only logs a warning; RecalcParameter still runs on whatever
				// baseStatus now holds.
				if(Common.GetCharacterLvParameter(Common.IntTryParse(enemyControl.enemyParam.id), nStrengthLv, out enemyControl.charaParam.charaStatus.baseStatus) == false)
				{
					UnityEngine.Debug.LogWarning("敵のレベルパラメータを取得できませんでした。ID:" + enemyControl.enemyParam.id);
				}
				CalcParameter.RecalcParameter(enemyControl.charaParam);

				return true;
			}
			return false;
		}

		/// <summary>
		/// エネミーを生成して配置する。
		/// </summary>
		public static IEnumerator	CreateEnemyCoroutine(EnemyGroup enemyGroup, EnemyObjectParams[] enemyParams)
		{
			// Unplaced groups are removed from FieldEnemyManager as well as skipped, so no group
			// parameter stays registered for them.
			if (ObjectPlacementManager.IsPlacement(ref enemyGroup.common) != true)
			{
				FieldEnemyManager.Remove(enemyGroup.common.id);
				yield break;
			}

			// Groups with respawnOff are dropped the same way unless Common.IsEnemyRepop says they
			// may appear again.
			if (enemyGroup.respawnOff && !Common.IsEnemyRepop(enemyGroup.common.id))
			{
				FieldEnemyManager.Remove(enemyGroup.common.id);
				yield break;
			}

			GameObject		groupObj;
			bool	isRelocation	= IsRelocation(enemyGroup.common.id, out groupObj);

			EnemyGroupParameter	groupParam;
			if (!isRelocation)
			{
				groupParam = groupObj.AddComponent<EnemyGroupParameter>();
				// Registration happens only for a newly created root; a reused root is not
				// registered again here.
				FieldEnemyManager.Add(enemyGroup.common.id, groupParam);
			}
			else
			{
				groupParam = groupObj.GetComponent<EnemyGroupParameter>();
			}
			groupObj.tag = "Enemy";

			// Runs on every call, reused or not, so the centre is recomputed from current data.
			EnemyGroupSetup(ref enemyGroup, ref enemyParams, ref groupParam);

			for (Int16 i = 0; i < enemyParams.Length; i++)
			{
				CharacterParameter	charaParam	= new CharacterParameter();
				GameObject	model	= null;
				Int32 indexId = Common.IntTryParse(enemyParams[i].id);

				// On reuse the child is searched by uniqueId, then by character-id name, and
				// created anew if neither exists; a new group creates every member.
				if (isRelocation)
				{
					Transform	transform;
					transform	= groupObj.transform.FindChild(enemyParams[i].uniqueId);
					if (transform != null)
					{
						model	= transform.gameObject;
					}
					else
					{
						transform	= groupObj.transform.FindChild(Common.IndexIdToCharacterId(enemyParams[i].id));
						if (transform != null)
						{
							model	= transform.gameObject;
						}
						else
						{
							yield return ObjectPlacementManager.Instance.StartCoroutine(CharacterCreator.CreateEnemyCoroutine(indexId, charaParam, enemyParams[i], (retGameObject) =>
								{
									model		= retGameObject;
								}));
						}
					}
				}
				else
				{
					yield return ObjectPlacementManager.Instance.StartCoroutine(CharacterCreator.CreateEnemyCoroutine(indexId, charaParam, enemyParams[i], (retGameObject) =>
					{
						model		= retGameObject;
					}));
				}

				// A failed creation stops the whole group; members after it are not built and not
				// added to partyMembers.
				if (!model)
				{
					UnityEngine.Debug.LogWarning("エネミーパラメータからエネミーを生成できませんでした ID : " + enemyParams[i].id);
					yield break;
				}

				//	スクリプト取得
				EnemyControl enemyCtrl	= model.GetComponent<EnemyControl>();

				//	セットアップ
				ObjectPlacementManager.EnemyScriptSetup(enemyCtrl, groupObj, groupParam, ref enemyParams[i]);

				//  グループメンバーに登録
				groupParam.partyMembers	= groupParam.partyMembers.SafeAdd(enemyCtrl);
			}
		}
		#endregion

		#region Gimmick

		/// <summary>
		/// ギミックを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateGimmick()
		{
			// Groups are awaited one by one in array order before the flag is set.
			if (ObjectPlacementManager.placementParameter.gimmickParameter != null)
			{
				int		_nCount		= ObjectPlacementManager.placementParameter.gimmickParameter.Length;
				for (int i = 0; i < _nCount; i++)
				{
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateGimmickCoroutine(
							ObjectPlacementManager.placementParameter.gimmickParameter[i].gimmickGroup,
							ObjectPlacementManager.placementParameter.gimmickParameter[i].gimmickParam));
				}
			}

			ObjectPlacementManager.placementParameter.gimmickInitialized		= true;

			yield break;
		}

		/// <summary>
		/// Maps a gimmick id to the effect prefab paths it needs; an id not listed yields an empty
		/// list rather than null.
		/// </summary>
		public static List<string> GetGimmickEffect(string id)
		{
			List<string> effList	= new List<string>();

			switch(id)
			{
			case "mg_swtc_03":
				effList.Add("Effect/Prefab/eff_magim_0002_01");
				effList.Add("Effect/Prefab/eff_magim_0025_01");
				break;
			case "eff_magim_0003_01":
				effList.Add("Effect/Prefab/eff_magim_0026_01");
				break;

			case "mg_arct_03":
				effList.Add("Effect/Prefab/eff_magim_0012_01");
				effList.Add("Effect/Prefab/eff_magim_0012_02");
				break;
			case "mg_arct_03_v1":
				effList.Add("Effect/Prefab/eff_magim_0012_01");
				effList.Add("Effect/Prefab/eff_magim_0012_02");
				break;
			case "mg_arct_04":
				effList.Add("Effect/Prefab/eff_magim_0013_01");
				break;
			case "mg_arct_04_v1":
				effList.Add("Effect/Prefab/eff_magim_0013_01");
				break;
			case "mg_arct_05":
				effList.Add("Effect/Prefab/eff_magim_0014_01");
				break;
			case "mg_arct_05_v1":
				effList.Add("Effect/Prefab/eff_magim_0014_01");
				break;
			case "mg_arct_06":
				effList.Add("Effect/Prefab/eff_magim_0023_01");
				break;
			case "mg_arct_07":
				effList.Add("Effect/Prefab/eff_magim_0024_01");
				break;

			case "mg_door_03":
				effList.Add("Effect/Prefab/eff_magim_0022_01");
				break;

			}

			return effList;
		}

		/// <summary>
		/// Same lookup pattern for sound effect names; unknown ids give an empty list.
		/// </summary>
		public static List<string> GetGimmickSE(string id)
		{
			List<string> seList	= new List<string>();

			switch(id)
			{
			case "mg_swtc_01":		// 乗ったら落ちます
				seList.Add("se_eve_gimmick_03");
				break;
			case "mg_brge_01":		// 乗ったら落ちます
				seList.Add("se_eve_gimmick_03");
				break;
			case "mg_swtc_03":		// 乗ったら爆発
				seList.Add("se_eve_gimmick_01");
				break;
			case "eff_magim_0003_01":		// 虹色の光
				seList.Add("se_eve_gimmick_02");
				break;

			case "mg_arct_03":		// 乗ったら爆発
				seList.Add("se_eve_gimmick_04");
				break;
			case "mg_arct_03_v1":		// 乗ったら爆発
				seList.Add("se_eve_gimmick_04");
				break;
			case "mg_arct_04":		// 虹色の光
				seList.Add("se_eve_gimmick_05");
				break;
			case "mg_arct_04_v1":		// 虹色の光
				seList.Add("se_eve_gimmick_05");
				break;
			case "mg_arct_05":		// 虹色の光
				seList.Add("se_eve_gimmick_05");
				break;
			case "mg_arct_05_v1":		// 虹色の光
				seList.Add("se_eve_gimmick_05");
				break;

			case "mg_door_09":
				seList.Add("se_eve_gimmick_06");
				break;

			case "mg_door_14":		// 扉が開くSE
				seList.Add("se_eve_gimmick_08");
				break;

			case "mg_door_12":		// 扉が開くSE
				seList.Add("se_eve_gimmick_08");
				break;
			case "mg_door_16":		// 扉が開くSE
				seList.Add("se_eve_gimmick_09");
				break;

			}

			return seList;
		}

		/// <summary>
		/// Configures a loaded or reused gimmick model and parents it under its group; returns
		/// false only for a null model.
		/// </summary>
		public static bool GimmickScriptSetup(GameObject gimmickObject, GameObject groupObject, ref GimmickObjectParams gimmickParam)
		{
			if (gimmickObject != null)
			{
				gimmickObject.tag = "Gimmick";
				// A BaseGimmickObject takes the member parameters; a model without one but with an
				// Animator in its children gets a BaseObject added, and one with neither is left
				// as is.
				BaseGimmickObject	script	= gimmickObject.GetComponent<BaseGimmickObject>();
				if (script != null)
				{
					script.gimmickParam.SetUp(ref gimmickParam);
				}
				else
				{
					if (gimmickObject.GetComponentInChildren<Animator>() != null)
					{
						gimmickObject.AddComponent<BaseObject>();
					}
				}
				// The object is renamed to the member id, which is the name CreateGimmickCoroutine
				// searches for on reuse.
				gimmickObject.transform.name		= gimmickParam.id;
				gimmickObject.transform.position	= gimmickParam.pos;
				gimmickObject.transform.eulerAngles	= gimmickParam.rot;
				gimmickObject.transform.parent		= groupObject.transform;
				Vector3 vScale	= gimmickObject.transform.localScale;
				// The prefab's scale is kept unless a stored scale other than zero or (-1,-1,-1)
				// is given.
				if (gimmickParam.scale != Vector3.zero && gimmickParam.scale != Common.VECTOR3_MINUS_ONE)
				{
					vScale	= gimmickParam.scale;
				}
				gimmickObject.transform.localScale	= vScale;

				// A positive reactionRange replaces the sphere collider's radius; zero or less
				// keeps the prefab's radius.
				SphereCollider collider		= gimmickObject.GetComponent<SphereCollider>();
				if (collider != null)
				{
					//  反応範囲を取得
					if(gimmickParam.reactionRange > 0.0f)
					{
						collider.radius = gimmickParam.reactionRange;
					}
				}

				// 影描画
				gimmickObject.AddComponent<ShadowCaster>();
				return true;
			}
			return false;
		}

		/// <summary>
		/// ギミック生成をして配置する。
		/// </summary>
		public static IEnumerator	CreateGimmickCoroutine(GimmickGroup gimmickGroup, GimmickObjectParams[] gimmickParams)
		{
			// Group ids containing COL skip the IsPlacement check and are always built.
			bool	isCol	= false;
			if (gimmickGroup.common.id.IndexOf("COL") >= 0)
			{
				isCol	= true;
			}

			if (isCol == false && ObjectPlacementManager.IsPlacement(ref gimmickGroup.common) != true)
			{
				yield break;
			}

			GameObject		groupObj;
			// The root is tagged Gimmick whether new or reused.
			bool			isRelocation	= IsRelocation(gimmickGroup.common.id, out groupObj);
			groupObj.tag = "Gimmick";

			GimmickGroupParameter		groupScript;
			if (!isRelocation)
			{
				groupScript = groupObj.AddComponent<GimmickGroupParameter>();
			}
			else
			{
				groupScript = groupObj.GetComponent<GimmickGroupParameter>();
			}
			groupScript.SetParameter(ref gimmickGroup, null, null);

			for (Int16 i = 0; i < gimmickParams.Length; i++)
			{
				GameObject model = null;
				// On reuse only existing children named by member id are kept; a missing one is
				// not recreated.
				if (isRelocation == true)
				{
					Transform transform;
					transform = groupObj.transform.FindChild(gimmickParams[i].id);
					if (transform != null)
					{
						model	= transform.gameObject;
					}
				}
				else
				{
					// On a new group, ids containing eff are played as effects at the stored
					// position without waiting and without a child object, so they are neither set
					// up nor parented.
					if (gimmickParams[i].id.IndexOf("eff") >= 0)
					{
						ObjectPlacementManager.Instance.StartCoroutine(
							EffectManager.PlayEffectCoroutine(gimmickParams[i].id, gimmickParams[i].pos, null, null, false));
						continue;
					}
					// An id without a known path is logged and skipped.
					string filePath	= Common.GetGimmickPath(gimmickParams[i].id);
					if (filePath == string.Empty)
					{
						UnityEngine.Debug.LogWarning("ギミック[" + gimmickParams[i].id + "]のロードに失敗しました。");
						continue;
					}
					// The load is awaited, so gimmicks in a group are created one after another.
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						CharacterCreator.CreateModelCoroutine(
							filePath,
							(retModel) =>
							{
								model	= retModel;
							}));
				}

				// Null covers both a failed load and a child missing on reuse.
				if (model != null)
				{
					ObjectPlacementManager.GimmickScriptSetup(model, groupObj, ref gimmickParams[i]);
				}
			}   //  for (Int16 i = 0; i < gimmickParams.Length; i++) {}
		}
		#endregion

		#region SavePoint

		/// <summary>
		/// セーブポイントオブジェクトを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateSavePoint()
		{
			// Group coroutines all start in the same frame and report back through the callback;
			// the loop below waits until every one has reported.
			if (ObjectPlacementManager.placementParameter.savePointParameter != null)
			{
				int		_nCount			= ObjectPlacementManager.placementParameter.savePointParameter.Length;
				int		nFinishCount	= 0;
				for (int i = 0; i < _nCount; i++)
				{
					ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateSavePointCoroutine(
							ObjectPlacementManager.placementParameter.savePointParameter[i].savePointGroup,
							ObjectPlacementManager.placementParameter.savePointParameter[i].savePointParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				// Each group coroutine must call result exactly once on every path, or this wait
				// never ends.
				while (_nCount != nFinishCount)
				{
					yield return 0;
				}
			}

			ObjectPlacementManager.placementParameter.savePointInitialized	= true;

			yield break;
		}

		/// <summary>
		/// セーブポイントオブジェクトを生成して配置する。
		/// </summary>
		public static IEnumerator	CreateSavePointCoroutine(SavePointGroup savePointGroup, SavePointObjectParams[] savePointParams, System.Action<bool> result)
		{
			// A skipped group still reports, so CreateSavePoint's count reaches the total.
			if (ObjectPlacementManager.IsPlacement(ref savePointGroup.common) != true)
			{
				result(false);
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(savePointGroup.common.id, out groupObj);
			groupObj.tag = "SavePoint";

			SavePointGroupParameter		groupScript;
			if (!isRelocation)
			{
				groupScript = groupObj.AddComponent<SavePointGroupParameter>();
			}
			else
			{
				groupScript = groupObj.GetComponent<SavePointGroupParameter>();
			}
			groupScript.SetParameter(ref savePointGroup, null, null);

			for (Int16 i = 0; i < savePointParams.Length; i++)
			{
				GameObject model	= null;
				if (isRelocation == true)
				{
					// On reuse the child is looked up by member id only.
					Transform child = groupObj.transform.FindChild(savePointParams[i].id);
					if (child != null)
					{
						model	= child.gameObject;
					}
				}
				else
				{
					string filePath = Common.GetGimmickPath(savePointParams[i].id);
					if (filePath == string.Empty)
					{
						UnityEngine.Debug.LogWarning("ギミック[" + savePointParams[i].id + "]のロードに失敗しました。");
						continue;
					}
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						CharacterCreator.CreateModelCoroutine(
							filePath,
							(retModel) =>
							{
								model	= retModel;
							}));
				}

				// A model that failed to load, or is missing on relocation, is skipped.
				if (model == null)
				{
					continue;
				}

				SavePoint savePointParam = model.GetComponent<SavePoint>();
				if (savePointParam != null)
				{
					savePointParam.SetUp(ref savePointParams[i], null);
				}
				model.transform.parent       = groupObj.transform;
			}
			// Reports true even when some members were skipped.
			result(true);
		}

		/// <summary>
		/// デバッグ用セーブポイントを生成して配置する。
		/// </summary>
		public static void CreateSavePoint_Debug
		(
				SavePointGroup savePointGroup,
				SavePointObjectParams[] savePointParams,
				string comment1 = "",
				string comment2 = "",
				string[] comment3 = null
		)
		{
			// Builds outside placementID, like the map jump debug helper, and loads prefabs
			// synchronously through Resources.Load.
			GameObject		groupObj	= new GameObject(savePointGroup.common.id);

			SavePointGroupParameter	groupScript		= groupObj.AddComponent<SavePointGroupParameter>();
			groupScript.SetParameter(ref savePointGroup, comment1, comment2);
			groupObj.tag = "SavePoint";

			for (Int16 i = 0; i < savePointParams.Length; i++)
			{
				GameObject model	= null;
				string filePath = Common.GetGimmickPath(savePointParams[i].id);
				if (filePath == string.Empty)
				{
					UnityEngine.Debug.LogWarning("ギミック[" + savePointParams[i].id + "]のロードに失敗しました。");
					continue;
				}

				model = GameObject.Instantiate(Resources.Load(filePath)) as GameObject;
				SavePoint script = model.GetComponent<SavePoint>();
				string dispLabel = null;
				// comment3, when given, needs an entry for each member index.
				if (comment3 != null)
				{
					dispLabel = comment3[i];
				}
				if (script != null)
				{
					script.SetUp(ref savePointParams[i], dispLabel);
				}

				model.transform.parent       = groupObj.transform;
			}
		}
		#endregion

		#region ShiningPoint

		/// <summary>
		/// Nearest-first by first member; each shining point group needs at least one member.
		/// </summary>
		private static int CompareShiningPoint(ShiningPointParameter a, ShiningPointParameter b)
		{
			float	fDistA	= (a.shiningPointParam[0].pos - SceneManager.PlayerPos).magnitude;
			float	fDistB	= (b.shiningPointParam[0].pos - SceneManager.PlayerPos).magnitude;
			if (fDistA < fDistB)
			{
				return -1;
			}
			return 1;
		}
		
		/// <summary>
		/// シャイニングポイントを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateShiningPoint()
		{
			// Groups are copied, sorted by distance and then awaited one at a time, so nearer ones
			// appear first.
			if (ObjectPlacementManager.placementParameter.shiningPointParameter != null)
			{
				List<ShiningPointParameter>	shiningPointParameter	= new List<ShiningPointParameter>(64);

				int		_nCount			= ObjectPlacementManager.placementParameter.shiningPointParameter.Length;
				for (int i = 0; i < _nCount; i++)
				{
					shiningPointParameter.Add(ObjectPlacementManager.placementParameter.shiningPointParameter[i]);
				}

				shiningPointParameter.Sort(CompareShiningPoint);

				int		nFinishCount	= 0;
				for (int i = 0; i < shiningPointParameter.Count; i++)
				{
					// A stop request ends the loop; the completion flag is still set after it.
					if (ObjectPlacementManager.IsStopPlacement == true)
					{
						break;
					}
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateShiningPointCoroutine(
							shiningPointParameter[i].shiningPointGroup,
							shiningPointParameter[i].shiningPointParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				shiningPointParameter	= null;
			}

			ObjectPlacementManager.placementParameter.shiningPointInitialized	= true;
		}

		/// <summary>
		/// シャイニングポイントを生成して配置する。
		/// </summary>
		public static IEnumerator	CreateShiningPointCoroutine(ShiningPointGroup shiningPointGroup, ShiningPointObjectParams[] shiningPointParams, System.Action<bool> result)
		{
			// Skipped groups report false so the caller's count still advances.
			if (ObjectPlacementManager.IsPlacement(ref shiningPointGroup.common) != true)
			{
				result(false);
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(shiningPointGroup.common.id, out groupObj);
			groupObj.tag = "ShiningPoint";

			ShiningPointGroupParameter		groupScript;
			if (!isRelocation)
			{
				groupScript = groupObj.AddComponent<ShiningPointGroupParameter>();
			}
			else
			{
				groupScript = groupObj.GetComponent<ShiningPointGroupParameter>();
			}
			groupScript.SetParameter(ref shiningPointGroup, null, null);

			for (Int16 i = 0; i < shiningPointParams.Length; i++)
			{
				GameObject model	= null;
				if (isRelocation == true)
				{
					Transform transform;
					// On reuse the child is found by uniqueId, then by id.
					transform = groupObj.transform.FindChild(shiningPointParams[i].uniqueId);
					if (transform == null)
					{
						transform	= groupObj.transform.FindChild(shiningPointParams[i].id);
					}
					if (transform != null)
					{
						model	= transform.gameObject;
					}
				}
				else
				{
					// The path lookup only checks that the id is known; the object itself is taken
					// from GameObjectCacheManager rather than loaded, and an empty cache skips the
					// member.
					string filePath = Common.GetGimmickPath(shiningPointParams[i].id);
					if (filePath == string.Empty)
					{
						UnityEngine.Debug.LogWarning("ギミック[" + shiningPointParams[i].id + "]のロードに失敗しました。");
						continue;
					}
					model = GameObjectCacheManager.ScoopShiningPoint();
					if (model == null)
					{
						continue;
					}
				}

				// A model that failed to load, or is missing on relocation, is skipped.
				if (model == null)
				{
					continue;
				}

				ShiningPoint shiningPoint = model.GetComponent<ShiningPoint>();
				if (shiningPoint != null)
				{
					shiningPoint.SetUp(ref shiningPointParams[i], null);
				}
				model.transform.parent       = groupObj.transform;
			}
			result(true);
		}
		#endregion

		#region ItemBox

		/// <summary>
		/// アイテムボックスを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateItemBox()
		{
			// Same parallel start and count-wait as save points.
			if (ObjectPlacementManager.placementParameter.itemBoxParameter != null)
			{
				int		_nCount			= ObjectPlacementManager.placementParameter.itemBoxParameter.Length;
				int		nFinishCount	= 0;
				for (int i = 0; i < _nCount; i++)
				{
					ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateItemBoxCoroutine(
							ObjectPlacementManager.placementParameter.itemBoxParameter[i].itemBoxGroup,
							ObjectPlacementManager.placementParameter.itemBoxParameter[i].itemBoxParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				while (_nCount != nFinishCount)
				{
					yield return 0;
				}
			}

			ObjectPlacementManager.placementParameter.itemBoxInitialized	= true;

			yield break;
		}

		/// <summary>
		/// アイテムボックスを生成して配置する。
		/// </summary>
		public static IEnumerator	CreateItemBoxCoroutine(ItemBoxGroup itemBoxGroup, ItemBoxObjectParams[] itemBoxParams, System.Action<bool> result)
		{
			if (ObjectPlacementManager.IsPlacement(ref itemBoxGroup.common) != true)
			{
				result(false);
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(itemBoxGroup.common.id, out groupObj);
			groupObj.tag = "ItemBox";

			ItemBoxGroupParameter		groupScript;
			if (!isRelocation)
			{
				groupScript = groupObj.AddComponent<ItemBoxGroupParameter>();
			}
			else
			{
				groupScript = groupObj.GetComponent<ItemBoxGroupParameter>();
			}
			groupScript.SetParameter(ref itemBoxGroup, null, null);

			for (Int16 i = 0; i < itemBoxParams.Length; i++)
			{
				GameObject model	= null;
				if (isRelocation == true)
				{
					Transform transform;
					// On reuse the child is found by uniqueId, then by id.
					transform = groupObj.transform.FindChild(itemBoxParams[i].uniqueId);
					if (transform == null)
					{
						transform	= groupObj.transform.FindChild(itemBoxParams[i].id);
					}
					if (transform != null)
					{
						model	= transform.gameObject;
					}
				}
				else
				{
					string filePath = Common.GetGimmickPath(itemBoxParams[i].id);
					if (filePath == string.Empty)
					{
						UnityEngine.Debug.LogWarning("ギミック[" + itemBoxParams[i].id + "]のロードに失敗しました。");
						continue;
					}
					yield return ObjectPlacementManager.Instance.StartCoroutine(
						CharacterCreator.CreateModelCoroutine(
							filePath,
							(retModel) =>
							{
								model	= retModel;
							}));
				}

				// A model that failed to load, or is missing on relocation, is skipped.
				if (model == null)
				{
					continue;
				}

				ItemBox itemBoxParam = model.GetComponent<ItemBox>();
				if (itemBoxParam != null)
				{
					itemBoxParam.SetParameter(ref itemBoxParams[i], null);
				}
				model.transform.parent       = groupObj.transform;
			}
			result(true);
		}
		#endregion

		#region BGMCollider

		/// <summary>
		/// BGMコリジョン生成を配置する。
		/// </summary>
		private static IEnumerator	CreateBGMColliderObject()
		{
			// Collider groups run in parallel; the music decision waits until all of them have
			// reported, since PlaySound fills floorBGM as they start.
			if (ObjectPlacementManager.placementParameter.bgmColliderParameter != null)
			{
				int		_nCount			= ObjectPlacementManager.placementParameter.bgmColliderParameter.Length;
				int		nFinishCount	= 0;
				for (int i = 0; i < _nCount; i++)
				{
					ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateBGMColliderObjectCoroutine(
							ObjectPlacementManager.placementParameter.bgmColliderParameter[i].bgmColGroup,
							ObjectPlacementManager.placementParameter.bgmColliderParameter[i].bgmColParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				while (_nCount != nFinishCount)
				{
					yield return 0;
				}
			}

			// A chosen BGM other than "-1" is played; otherwise music is stopped, so an area with
			// no BGM_IN entry ends the previous track.
			if (string.IsNullOrEmpty(ObjectPlacementManager.Instance.floorBGM) == false && ObjectPlacementManager.Instance.floorBGM != "-1")
			{
				SoundManager.PlayBGM(
					ObjectPlacementManager.Instance.floorBGM,
					true,
					0.0f,
					true,
					1.0f,
					true,
					0.5f,
					false,
					true);
			}
			else
			{
				SoundManager.StopBGM(true, 0.5f);
			}
			ObjectPlacementManager.Instance.floorBGM	= null;

			ObjectPlacementManager.placementParameter.bgmColliderInitialized	= true;

			yield break;
		}

		/// <summary>
		/// Handles entries that only play sound and returns true for them; false means the entry
		/// needs a collider object built by CreateBGMColliderObjectCoroutine.
		/// </summary>
		private bool PlaySound(BGMColliderGroup bgmColgroup, BGMColliderObjectParams param)
		{
			BGMCOLLIDER_TYPE	_soundType	= (BGMCOLLIDER_TYPE)param.soundType;
			string				_soundId	= null;
			Int32				_nSEId		= 0;
			// An entry whose bgm resolves through Common.GetSEParameter plays that SE right away
			// unless it is SE_TOUCH, and needs nothing more.
			if (Common.GetSEParameter(param.bgm, ref _soundId, ref _nSEId, false) && _soundType != BGMCOLLIDER_TYPE.SE_TOUCH)
			{
				SoundManager.PlaySE(_nSEId, AudioPlayerCri.seCategory.seCategoryMain);
				return true;
			}
			Int32 sheetId = 0;
			switch (_soundType)
			{
				case BGMCOLLIDER_TYPE.BGM_IN:
					// The first BGM_IN with a real name sets floorBGM. Later BGM_IN entries
					// override it only when their group has both progress bounds non-negative, so
					// a progress-limited group beats a map-wide one: a map-wide entry sets A, then
					// an entry in a group limited to progress 2 to 5 sets B, and B plays.
					if (this.floorBGM == null)
					{
						if (OtherExtention.IsNullOrEmpty(param.bgm) == false && param.bgm != "-1")
						{
							this.floorBGM	= param.bgm;
						}
					}
					else
					{
						//  プログレスがマイナス以下の場合はマップ指定
						if (bgmColgroup.common.minProgress >= 0 && bgmColgroup.common.maxProgress >= 0)
						{
							this.floorBGM	= param.bgm;
						}
					}
					return true;
				// 2D SEs play at once from the sheet with sheet id 0.
				case BGMCOLLIDER_TYPE.SE2D:
					SoundManager.PlaySEWithSheet(param.bgm, sheetId, AudioPlayerCri.seCategory.seCategoryMain);
					return true;
				// 3D SEs play at the entry's stored position.
				case BGMCOLLIDER_TYPE.SE3D:
					if (param.bgm == "se_amb_0009")
					{
						SoundManager.PlaySE(249, AudioPlayerCri.seCategory.seCategoryMain);
					}
					SoundManager.Play3DSEWithSheet(param.bgm, 0, ref param.pos);
					return true;
			}
			// BGM_TOUCH, SE_TOUCH and any other type fall through to here.
			return false;
		}

		/// <summary>
		/// BGMコリジョンオブジェクトを作成。
		/// </summary>
		public static IEnumerator	CreateBGMColliderObjectCoroutine(BGMColliderGroup bgmColgroup, BGMColliderObjectParams[] bgmColparam, System.Action<bool> result)
		{
			// A skipped group reports false so the parent count still advances.
			if (ObjectPlacementManager.IsPlacement(ref bgmColgroup.common) != true)
			{
				result(false);
				yield break;
			}

			int	createNum	= 0;

			// Every entry goes through PlaySound before the coroutine's first yield, so floorBGM
			// is decided in the order the groups are started.
			for (int i = 0; i < bgmColparam.Length; i++)
			{
				if (ObjectPlacementManager.Instance.PlaySound(bgmColgroup, bgmColparam[i]) == false)
				{
					createNum++;
				}
			}

			// A group made only of sound entries reports done without creating a root object.
			if (createNum <= 0)
			{
				result(true);
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(bgmColgroup.common.id, out groupObj);

			BGMColliderGroupParameter		GroupScript;
			if (!isRelocation)
			{
				GroupScript = groupObj.AddComponent<BGMColliderGroupParameter>();
			}
			else
			{
				GroupScript = groupObj.GetComponent<BGMColliderGroupParameter>();
			}
			GroupScript.SetParameter(ref bgmColgroup, null, null);

			for (Int16 i = 0; i < bgmColparam.Length; i++)
			{
				GameObject	collider;
				BGMCOLLIDER_TYPE type = (BGMCOLLIDER_TYPE)bgmColparam[i].soundType;
				// Only touch types get an object; entries handled by PlaySound were already
				// played.
				if (type != BGMCOLLIDER_TYPE.BGM_TOUCH && type != BGMCOLLIDER_TYPE.SE_TOUCH)
				{
					//  collider以外は飛ばします
					continue;
				}
				string filePath = Common.GetGimmickPath(bgmColparam[i].id);
				collider = null;
				yield return	ObjectPlacementManager.Instance.StartCoroutine(
					CharacterCreator.CreateModelCoroutine(
						filePath,
					    (retModel) =>
						{
							collider							= retModel;
						}));

				// A prefab that fails to load ends the group with false; later entries are not
				// built.
				if (collider == null)
				{
					UnityEngine.Debug.LogWarning("BGMコリジョンのプレハブ【" + filePath + "】が生成できませんでした。");
					result(false);
					yield break;
				}

				BGMCollider bgmCol = collider.GetComponent<BGMCollider>();
				if (bgmCol != null)
				{
					bgmCol.SetParameter(ref bgmColparam[i], null);
				}

				collider.transform.parent = groupObj.transform;
			}   //  for (Int16 i = 0; i < bgmColparam.Length; i++) {}
			result(true);
		}

		/// <summary>
		/// デバッグ用BGMコリジョンオブジェクトを作成。
		/// </summary>
		public static void	CreateBGMColliderObject_Debug
		(
				BGMColliderGroup bgmColgroup,
				BGMColliderObjectParams[] bgmColparam,
				string comment1 = "",
				string comment2 = "",
				string[] comment3 = null
		)
		{
			// Builds a fresh group outside placementID for display.
			GameObject		groupObj	= new GameObject(bgmColgroup.common.id);

			BGMColliderGroupParameter	groupScript		= groupObj.AddComponent<BGMColliderGroupParameter>();
			groupScript.SetParameter(ref bgmColgroup, comment1, comment2);

			for (Int16 i = 0; i < bgmColparam.Length; i++)
			{
				GameObject	collider;
				// Here non-touch types load their prefab by path and touch types get an empty
				// object named after the type; either way a BGMCollider is added when missing and
				// receives the entry and its label.
				if (bgmColparam[i].soundType != (Int32)BGMCOLLIDER_TYPE.BGM_TOUCH &&
					bgmColparam[i].soundType != (Int32)BGMCOLLIDER_TYPE.SE_TOUCH)
				{
					string filePath = Common.GetGimmickPath(bgmColparam[i].id);
					collider = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load(filePath));
					if (collider == null)
					{
						UnityEngine.Debug.LogError("BGMコリジョンのプレハブ【" + filePath + "】が生成できませんでした。");
						return;
					}
				}
				else
				{
					BGMCOLLIDER_TYPE type = (BGMCOLLIDER_TYPE)bgmColparam[i].soundType;
					collider = new GameObject(type.ToString());
				}

				BGMCollider bgmCol = collider.GetComponent<BGMCollider>();
				if (bgmCol == null)
				{
					bgmCol = collider.AddComponent<BGMCollider>();
				}

				string dispLabel = null;
				if (comment3 != null)
				{
					dispLabel = comment3[i];
				}
				bgmCol.SetParameter(ref bgmColparam[i], dispLabel);

				collider.transform.parent = groupObj.transform;
			}   //  for (Int16 i = 0; i < bgmColparam.Length; i++) {}
		}
		#endregion

		#region GimmickCamera

		/// <summary>
		/// ギミックカメラを生成して配置する。
		/// </summary>
		private static IEnumerator	CreateGimmickCamera()
		{
			// Same parallel start and count-wait as save points.
			if (ObjectPlacementManager.placementParameter.gimmickCameraParameter != null)
			{
				int		_nCount			= ObjectPlacementManager.placementParameter.gimmickCameraParameter.Length;
				int		nFinishCount	= 0;
				for (int i = 0; i < _nCount; i++)
				{
					ObjectPlacementManager.Instance.StartCoroutine(
						ObjectPlacementManager.CreateGimmickCameraCoroutine(
							ObjectPlacementManager.placementParameter.gimmickCameraParameter[i].gimmickCameraGroup,
							ObjectPlacementManager.placementParameter.gimmickCameraParameter[i].gimmickCameraParam,
							(result) =>
							{
								nFinishCount++;
							}));
				}

				while (_nCount != nFinishCount)
				{
					yield return 0;
				}
			}

			ObjectPlacementManager.placementParameter.gimmickCameraInitialized	= true;

			yield break;
		}

		/// <summary>
		/// ギミックカメラを生成して配置する。
		/// </summary>
		public static IEnumerator	CreateGimmickCameraCoroutine(GimmickCameraGroup gimmickCameraGroup, GimmickCameraParams[] gimmickCameraParam, System.Action<bool> result)
		{
			if (ObjectPlacementManager.IsPlacement(ref gimmickCameraGroup.common) != true)
			{
				result(false);
				yield break;
			}

			GameObject		groupObj;
			bool			isRelocation	= IsRelocation(gimmickCameraGroup.common.id, out groupObj);

			GimmickCameraGroupParameter		groupScript;
			if (!isRelocation)
			{
				groupScript	= groupObj.AddComponent<GimmickCameraGroupParameter>();
			}
			else
			{
				groupScript	= groupObj.GetComponent<GimmickCameraGroupParameter>();
			}

			groupScript.SetParameter(ref gimmickCameraGroup, null, null);

			for (Int16 j = 0; j < gimmickCameraParam.Length; j++)
			{
				// Each member becomes a new object named after its id; children are not reused
				// even when the root is.
				GameObject collider = new GameObject(gimmickCameraParam[j].id);
				Collider col = null;
				// The id selects the collider shape: BOX gives a box, SPHERE a sphere.
				if (gimmickCameraParam[j].id == "BOX")
				{
					col = collider.AddComponent<BoxCollider>();
				}
				if (gimmickCameraParam[j].id == "SPHERE")
				{
					col = collider.AddComponent<SphereCollider>();
				}

				// Any other id reports false and ends the group; members after it are not built.
				if (col == null)
				{
					result(false);
					UnityEngine.Debug.LogWarning("GimmickCamera【" + gimmickCameraGroup.common.id + "】が生成できませんでした。");
					yield break;
				}
				// Trigger colliders report overlaps without blocking movement.
				col.isTrigger = true;

				GimmickCamera gimmickCamera = collider.AddComponent<GimmickCamera>();
				gimmickCamera.SetParameter(ref gimmickCameraParam[j], null);
				gimmickCamera.transform.parent = groupObj.transform;
			}   //  for (Int16 i = 0; i < gimmickCameraParam.Length; i++) {}
			result(true);
		}

		/// <summary>
		/// デバッグ用ギミックカメラを生成して配置する。
		/// </summary>
		public static void CreateGimmickCamera_Debug
		(GimmickCameraGroup gimmickCameraGroup,
				GimmickCameraParams[] gimmickCameraParam,
				string comment1 = "",
				string comment2 = "",
				string[] comment3 = null
		)
		{
			// Unlike the other debug helpers this one goes through IsRelocation, so it reuses and
			// records roots in placementID.
			GameObject		groupObj;
			bool			isRelocation		= IsRelocation(gimmickCameraGroup.common.id, out groupObj);

			GimmickCameraGroupParameter		GroupScript;
			if (!isRelocation)
			{
				GroupScript		= groupObj.AddComponent<GimmickCameraGroupParameter>();
			}
			else
			{
				GroupScript		= groupObj.GetComponent<GimmickCameraGroupParameter>();
			}

			GroupScript.SetParameter(ref gimmickCameraGroup, comment1, comment2);

			for (Int16 i = 0; i < gimmickCameraParam.Length; i++)
			{
				GameObject collider = new GameObject(gimmickCameraParam[i].id);
				Collider col = null;
				if (gimmickCameraParam[i].id == "BOX")
				{
					col = collider.AddComponent<BoxCollider>();
				}
				if (gimmickCameraParam[i].id == "SPHERE")
				{
					col = collider.AddComponent<SphereCollider>();
				}

				// An unknown shape is logged and skipped, and the loop continues with the next
				// member.
				if(col == null)
				{
					UnityEngine.Debug.LogWarning("GimmickCamera【" + gimmickCameraGroup.common.id + "】が生成できませんでした。");
					continue;
				}
				col.isTrigger = true;

				string dispLabel = null;
				if(comment3 != null)
				{
					dispLabel = comment3[i];
				}
				GimmickCamera gimmickCamera = collider.AddComponent<GimmickCamera>();
				gimmickCamera.SetParameter(ref gimmickCameraParam[i], dispLabel);

				gimmickCamera.transform.parent = groupObj.transform;
			}   //  for (Int16 i = 0; i < gimmickCameraParam.Length; i++) {}
		}
		#endregion

		/// <summary>
		/// 配置データを読み込む。
		/// </summary>
		private static BaseGroupParams CommonParamsRead(ref Int32 index, ref byte[] BinaryArray)
		{
			// Reads one BaseGroupParams struct at index through a temporary unmanaged buffer and
			// moves index past it.
			BaseGroupParams		param	= new BaseGroupParams();

			Int32	IntSize				= Marshal.SizeOf(param);
			IntPtr	BasePs				= Marshal.AllocHGlobal(IntSize);
			Marshal.Copy(BinaryArray, index, BasePs, IntSize);
			param								= (BaseGroupParams)Marshal.PtrToStructure(BasePs, typeof(BaseGroupParams));
			index								= index + IntSize;

			Marshal.FreeHGlobal(BasePs);

			return param;
		}

		/// <summary>
		/// Decides from event flags and story progression whether a group is placed; when it is
		/// not, any root object recorded for the group id is destroyed and forgotten.
		/// </summary>
		public static bool	IsPlacement(ref BaseGroupParams param)
		{
			ObjectPlacementManager	self	= ObjectPlacementManager.Instance;
			
			bool	_bCreate	= true;
			
			//  無効フラッグが立っていたら配置無し
			if(param.invalidFlg != "-1" && EventManager.IsEventFlag(param.invalidFlg, true) == true)
			{
				// A set invalid flag other than "-1" blocks placement regardless of progression.
				_bCreate	= false;
			}
			else
			{
				//  プログレス指定しないなら配置確定
				if (param.minProgress < 0 && param.maxProgress < 0)
				{
					// Both bounds negative means no progress limit; returning here skips only the
					// destroy step, which applies just to a false result.
					return true;
				}

				//  プログレスが対象外だったら配置無し
				if (EventManager.EventProgression < param.minProgress ||
					EventManager.EventProgression > param.maxProgress)
				{
					// Progression must lie within [minProgress, maxProgress]. A single negative
					// bound still takes part: with -1 and 5, progression 2 passes and 6 fails.
					_bCreate	= false;
				}
				//  イベントフラグが立っていたら配置無し
				else if (param.enableFlg != string.Empty && 
				         param.enableFlg != "-1" && 
				         EventManager.IsEventFlag(param.enableFlg, true) == false)
				{
					_bCreate	= false;
				}
			}

			//  配置しない場合
			GameObject	obj;
			// Only on a false result with a non-empty, recorded id; the entry is removed before
			// the object is destroyed, so the next IsRelocation for that id builds a new root.
			if ((_bCreate == false) && (OtherExtention.IsNullOrEmpty(param.id) == false) && self.placementID.TryGetValue(param.id, out obj))
			{
				//  管理テーブルに記録されてたら削除
				self.placementID.Remove(param.id);
				UnityEngine.GameObject.Destroy(obj);
			}
			
			//  配置有り
			return _bCreate;
		}

		/// <summary>
		/// Returns true with the recorded root when the group was built before; otherwise creates
		/// an empty root named after the id, records it and returns false.
		/// </summary>
		private static bool	IsRelocation(string groupID, out GameObject groupObj)
		{
			ObjectPlacementManager	self	= ObjectPlacementManager.Instance;

			self.placementID.TryGetValue(groupID, out groupObj);
			// Unity objects destroyed elsewhere compare equal to null, so a recorded but destroyed
			// root is also replaced with a new one.
			if (groupObj == null)
			{
				groupObj = new GameObject(groupID);
				// The indexer overwrites any stale entry for the id.
				self.placementID[groupID] = groupObj;

				return false;
			}
			return true;
		}

		/// <summary>
		/// 乗り物の生成。(ワールドマップのみ)
		/// </summary>
		public static IEnumerator CreateAirShip()
		{
			// Runs only on the world map when the air ship should appear; otherwise only the flag
			// is set.
			if (Common.IsWorldMap() == true && Common.IsAppearAirShip() == true)
			{
				ObjectPlacementManager	self		= ObjectPlacementManager.Instance;
				string filePath							= Common.GetAirShipPath ();
				Vector3 pos								= Common.GetAirShipPosition ();
				Vector3 forward							= Common.GetAirShipForward ();

				GameObject		tmp	= null;
				// The prefab is loaded through ResourceManager in the field category, and the load
				// is awaited before instantiating.
				yield return self.StartCoroutine(
					ResourceManager.LoadResource<GameObject>(filePath,
			                                        (bool result, GameObject prebab) => {
			    tmp = prebab;
			}, ResourceManager.loadCategory.loadCategoryField));

				// The ship is not recorded in placementID, so each run instantiates a new one.
				if (tmp != null) {
					GameObject shipPrefab = UnityEngine.Object.Instantiate (tmp) as GameObject;
					shipPrefab.transform.SetPosition (pos.x, pos.y, pos.z);
					shipPrefab.transform.forward	= forward;
					shipPrefab.AddComponent<ShadowCaster> ();
				} else {
					UnityEngine.Debug.Log("乗り物の生成に失敗しました。");
				}
			}

			// Set on every path so IsPlacementFinished, which checks this flag, can complete.
			ObjectPlacementManager.placementParameter.airShipInitialized	= true;
		}

		#endregion
	}
}
