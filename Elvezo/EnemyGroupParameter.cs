/*
 * Enemy group component. SetParameter copies the group record, replaces negative move ranges with
 * defaults and tags the GameObject "Enemy", and it looks up a repop id when respawn is off.
 * FixOverlapCharacter later passes the party members, gathered once, to Common.FixOverlapCharacter
 * together with the move centre and move range.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	public class EnemyGroupParameter : BaseGroupParameter
	{
		public	string		groupScript;						//< グループスクリプトパス

		public	float		battleMoveRange;					//< 戦闘中行動範囲

		public	float		moveRange;							//< 行動範囲
		public	Vector3		moveCenterPos;						//< 行動範囲の中心点

		public	Vector3		aimPos;								//< 敵の注視点

		public	bool		respawnOff;							//< 再出現しない

		public	bool		isRarePop;							//< レアモンスターか

		public	string		playBgm;							//< 戦闘中に流すBGM

		public	int			repopId;							//< 再出現IDになる（再出現ありの場合は-1）

		//移動するキャラの出現位置補正用
		private List<FieldCharacter> fieldCharaList;

		public	List<EnemyControl>	partyMembers = new List<EnemyControl>();

		public EnemyGroupParameter(){}

		public void SetParameter(ref EnemyGroup param, string _comment1=null, string _comment2=null)
		{
			this.id				= param.common.id;					// ID
			this.minProgress	= param.common.minProgress;			// MIN進行度
			this.maxProgress	= param.common.maxProgress;			// MAX進行度
			this.enableFlg		= param.common.enableFlg;			// 有効フラグ
			this.invalidFlg		= param.common.invalidFlg;			// 無効フラグ

			this.groupScript	= param.groupScript;				// グループスクリプトパス

			// A negative value selects the default: for example -1 gives 4.0, while 0 is kept as
			// 0.
			if( param.battleMoveRange < 0.0f ) this.battleMoveRange = 4.0f;
			else this.battleMoveRange = param.battleMoveRange;		// 戦闘中行動範囲

			// Same rule as above, with a default of 5.0.
			if( param.moveRange < 0.0f ) this.moveRange = 5.0f;		// 行動範囲
			else this.moveRange = param.moveRange;

			this.aimPos			= param.aimPos;						// 注視点
			this.respawnOff		= param.respawnOff;					// 再出現しない
			this.isRarePop		= param.isRarePop;					// レアモンスターか
			this.playBgm		= param.playBgm;					// 戦闘中に流すBGM

			this.gameObject.tag		= "Enemy";

			// repopId is written only when respawnOff is true; otherwise it keeps its current
			// value.
			if(this.respawnOff == true)
			{
				this.repopId		= Common.GetRepopID(id);		// 再出現IDを求める
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>重なり補正</summary>
		public void FixOverlapCharacter(EnemyControl notMoveChara)
		{
			// The list is built from partyMembers on the first call only and is reused afterwards,
			// so later changes to partyMembers are not seen. With no members it stays null, and
			// the build is tried again on the next call.
			if(fieldCharaList == null)
			{
				for(int i = 0; i < partyMembers.Count; i++)
				{
					fieldCharaList = fieldCharaList.SafeAdd(partyMembers[i]);
				}
			}

			if(!fieldCharaList.IsNullOrEmpty())
			{
				//精度を高める場合 true を指定
				Common.FixOverlapCharacter(fieldCharaList, notMoveChara, false, this.moveCenterPos, this.moveRange); 
			}
		}
	}
}
