/*
 * Declares the fixed-layout parameter records used for groups, objects, collisions, battle
 * actions, buffs and debuffs, enemy AI and conversations. Each marshalable struct uses sequential
 * layout with Pack = 4, so its byte shape follows field order, and a 2-byte short followed by a
 * float picks up 2 bytes of padding. Structs without a CharSet marshal ByValTStr strings as one
 * byte per character; those with CharSet.Unicode use two, so the same SizeConst doubles the byte
 * count. BaseGroupParams and BaseObjectParameters are embedded as the common field of other
 * records, and BattleActionEventTiming gathers BattleActionMethod entries in a List.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo {
	//----------------------------------------------------------------------------
	// グループ共通パラメーター
	//----------------------------------------------------------------------------
	[System.Serializable]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BaseGroupParams
	{
		/// <summary>
		/// Three 20-byte ANSI strings and then two ints give 68 bytes. EnemyGroup,
		/// EventColliderGroup and GimmickCameraGroup put this block first, so their own fields
		/// start at offset 68.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string id;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string enableFlg;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string invalidFlg;
		public int minProgress;
		public int maxProgress;
	}

	//----------------------------------------------------------------------------
	// オブジェクト共通パラメーター
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BaseObjectParameters
	{
		/// <summary>
		/// 20 + 16 + 16 bytes of strings plus two floats make 60 bytes, the size this block takes
		/// inside EnemyObjectParams.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string script;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=16)]
		public string argument1;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=16)]
		public string argument2;
		public float argument3;
		public float argument4;
	}

	//----------------------------------------------------------------------------
	// 演出用コリジョン制御
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct CollisionControlParameter
	{
		/// <summary>
		/// CharSet.Unicode changes nothing here because no field is a string. Eight floats (32
		/// bytes) plus the closing short (2) round up to 36 bytes under Pack = 4.
		/// </summary>
		public float	startTime;
		public float	endTime;
		public float	changeScale;
		public float	moveArgument1;
		public float	moveArgument2;
		public float	moveArgument3;
		public float	moveArgument4;
		public float	moveArgument5;
		public short	moveType;
	}

	//----------------------------------------------------------------------------
	// バトルアクションのメソッド情報
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BattleActionMethod
	{
		/// <summary>
		/// Two 30-byte ANSI strings, twelve floats and a short: 60 + 48 + 2 = 110 bytes, padded to
		/// 112.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string argument1;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string argument2;
		public float	argument3;
		public float	argument4;
		public float	argument5;
		public float	argument6;
		public float	argument7;
		public float	argument8;
		public float	argument9;
		public float	argument10;
		public float	argument11;
		public float	argument12;
		public float	argument13;
		public float	argument14;
		/// <summary>
		/// methodName is a short number, not text.
		/// </summary>
		public short	methodName;
	}

	public struct BattleActionEventTiming
	{
		/// <summary>
		/// Has no StructLayout or MarshalAs attributes and holds a List, so it is a managed
		/// container rather than a fixed-size record; its argument1 is an ordinary string of any
		/// length.
		/// </summary>
		public short   eventTimingName;
		public string  argument1;
		/// <summary>
		/// Copies of this struct share one list instance, and a default value has methodList null.
		/// </summary>
		public System.Collections.Generic.List<BattleActionMethod> methodList;
	}

	//----------------------------------------------------------------------------
	// コリジョン親管理情報
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct CollisionManageParameter
	{
		/// <summary>
		/// Each short type field is followed by a float, so Pack = 4 inserts 2 padding bytes after
		/// it: buffType1 sits at offset 16 and buffAdvent1 at 20. The six type/advent pairs take 8
		/// bytes each, and the whole record is 84 bytes.
		/// </summary>
		public float	startTime;
		public float	endTime;
		public float	hitInterval;
		public float	hitRate;
		public short	buffType1;
		public float	buffAdvent1;
		public short	buffType2;
		public float	buffAdvent2;
		public short	buffType3;
		public float	buffAdvent3;
		public short	debuffType1;
		public float	debuffAdvent1;
		public short	debuffType2;
		public float	debuffAdvent2;
		public short	debuffType3;
		public float	debuffAdvent3;
		public float	argument1;
		public float	argument2;
		public float	argument3;
		public float	argument4;
		/// <summary>
		/// Two adjacent shorts share one 4-byte slot, at offsets 80 and 82.
		/// </summary>
		public short	maxHit;
		public short	valueType;
	}

	//----------------------------------------------------------------------------
	// コリジョンパラメーター
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct CollisionParameter
	{
		/// <summary>
		/// An int and nine floats (40 bytes) and then three shorts (6 bytes), padded to 48.
		/// </summary>
		public int		id;
		public float	offsetX;
		public float	offsetY;
		public float	offsetZ;
		public float	size1;
		public float	size2;
		public float	scale;
		public float	endTime;
		public float	range;
		public float	life;
		public short	startPoint;
		public short	startRot;
		public short	colType;
	}

	//----------------------------------------------------------------------------
	// バフ・デバフ共通データ
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct BuffDebuffGlobalData
	{
		/// <summary>
		/// These nested enums are int-based while fields such as timeType and overlapType are
		/// declared short, so reading such a field as an enum needs an explicit cast.
		/// </summary>
		public enum EFFECT_TYPE : int
		{
			NONE = 0,
			CHARA = 1,
			UI_COMMAND = 2,
			UI_STATUS = 3,
		}

		public enum OVERLAP_TYPE : int
		{
			NONE = 0,
			OVERLAP = 1,
			USE_SHORT_LIFE = 2,
		}

		public enum SKILLUP_TYPE : int
		{
			NONE = 0,
			VALUE = 1,
			TIME = 2,
			OTHER = 3,
		}

		public enum TIME_TYPE : int
		{
			NONE = 0,
			TURN = 1,
			SECOND = 2,
			COUNT = 3,
			DAMAGE = 4,
		}

		/// <summary>
		/// With CharSet.Unicode each character takes two bytes: the 20 characters of seCueName
		/// occupy 40 bytes, and each 30-character effect field occupies 60.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string seCueName;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string effectId1;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string effectParent1;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string effectId2;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=30)]
		public string effectParent2;
		/// <summary>
		/// SizeConst 7 includes the terminating null, so a message id keeps at most 6 characters
		/// (14 bytes).
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=7)]
		public string msgId;
		public float	value;
		public float	time;
		public float	removeTime;
		public float	removeTime2;
		public float	effectOffset1X;
		public float	effectOffset1Y;
		public float	effectOffset1Z;
		public float	effectOffset2X;
		public float	effectOffset2Y;
		public float	effectOffset2Z;
		public float	skillUpValue;
		public float	charaFlashTime;
		/// <summary>
		/// Eleven shorts in a row take 22 bytes, and 2 bytes of padding align the int block that
		/// follows.
		/// </summary>
		public short	type;
		public short	timeType;
		public short	timeType2;
		public short	overlapType;
		public short	effectType1;
		public short	effectType2;
		public short	skillUpType;
		public short	charaFlashR;
		public short	charaFlashG;
		public short	charaFlashB;
		public short	charaFlashA;
		public int		overWriteType;
		public int		overWriteType2;
		public int		overWriteType3;
		public int		overWriteType4;
		public int		overWriteType5;
		public int		unavailableType;
		public int		unavailableType2;
		public int		unavailableType3;
		public int		unavailableType4;
		public int		unavailableType5;
		/// <summary>
		/// bool fields marshal as 4-byte values by default, so these seven flags take 28 bytes at
		/// the end of the record.
		/// </summary>
		public bool		isNoDispel;
		public bool		disableWandering;
		public bool		stopMotion;
		public bool		effectTracePos1;
		public bool		effectTracePos2;
		public bool		effectTraceAngle1;
		public bool		effectTraceAngle2;
	}

	//----------------------------------------------------------------------------
	// 敵AIパラメーター
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct EnemyAIParameter
	{
		/// <summary>
		/// CharSet.Unicode makes each 20-character flag id 40 bytes.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string enableFlagId;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string disableFlagId;
		public int		skillId;
		public int		nextUseSkillId;
		public float	minRange;
		public float	maxRange;
		public float	minHpRate;
		public float	maxHpRate;
		public float	useRate;
		public float	useActiveTime;
		/// <summary>
		/// These three shorts take 6 bytes after the floats, and 2 bytes of padding align the
		/// 4-byte bools, giving 128 bytes in all.
		/// </summary>
		public short	useInterval;
		public short	buffType;
		public short	antiBuffType;
		public bool		isFinalAttack;
		public bool		onceAttack;
	}

	//----------------------------------------------------------------------------
	// 敵オブジェクトパラメーター
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct EnemyObjectParams
	{
		/// <summary>
		/// 20 + 16 bytes of ANSI strings, the 60-byte BaseObjectParameters, two 12-byte vectors, 4
		/// bytes each for strengthLv and isEncount and a 2-byte deadType make 130 bytes, padded to
		/// 132.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string id;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=16)]
		public string uniqueId;
		public BaseObjectParameters common;
		public Vector3 pos;
		public Vector3 rot;
		public int strengthLv;
		public bool isEncount;
		public short deadType;
	}

	//----------------------------------------------------------------------------
	// 会話情報
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
	public struct ConversationInfo
	{
		/// <summary>
		/// No field is a string, so CharSet.Unicode has no effect. An int (4), four ushorts (8) and
		/// a byte (1) make 13 bytes, padded to 16.
		/// </summary>
		public int		progress;
		public ushort	textID;
		/// <summary>
		/// ushort sizes allow values from 0 to 65535.
		/// </summary>
		public ushort	conversationDataSize_j;
		public ushort	conversationDataSize_e;
		public ushort	dataSize;
		public byte		faceImage;
	}
}
