namespace Elvezo
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// バトルアクションシーケンス: plays one action's sequence data (BatActSeqData, the sequence
	/// id is the skill id) for BattleActionControl.
	/// The SKILL_START methods run one after another; a waiting method (WAIT_TIME, or a move,
	/// motion, fade or effect that asks to be waited for) holds the ones after it. The collisions
	/// the sequence creates report back through the Collision*Event methods, and each event timing
	/// whose argument1 names that collision id (or is empty) runs its methods in a coroutine of its
	/// own. The sequence ends once the SKILL_START methods are done and no collision or event
	/// method is left running.
	///
	/// Method arguments: argument1 and argument2 are texts (argument1 is the id a method works on:
	/// collision, effect, SE, message, skill or character; a character is named by its id or by one
	/// of BattleActionSequenceData's member names, and an empty name is the acting character),
	/// argument3 onward are numbers, listed with each method in RunMethodCoroutine. Colours are
	/// given 0-255 per channel.
	/// </summary>
	public class BattleActionSequence : BaseMonoBehaviour
	{
		/// <summary>
		/// Voice cue of each BattleActionSequenceData.VOICE_ID: the character voice sheet holds, for
		/// every voice kind in SoundManager.VoiceType order, the cues FieldCharacter picks from.
		/// </summary>
		private static readonly int[] VOICE_ID_CUE = new int[]
		{
			0,
			101, 102,			// BATTLE_START
			103,				// BOSSBATTLE_START
			104, 105, 124,		// DAMAGE
			106, 107, 125,		// LARGE_DAMAGE
			108, 109,			// THANKS
			110,				// DEAD
			111,				// WIN_EASY
			112,				// WIN_NORMAL
			113,				// WIN_HARD
			122, 123,			// ATTACK
			114, 115,			// SKILL
			129, 130,			// MIDDLE_SKILL
			116, 117,			// STRONG_SKILL
			118, 119,			// SUPPORT
			120, 121,			// STRONG_SUPPORT
			127, 128, 129,		// COOP
			131, 132,			// BEGIN_ACT
		};

		// キャラクター回転の標準速度(度/秒)
		private const float DEFAULT_SPIN_SPEED = 640.0f;

		private ActionInfo actInfo;

		private BattleActionSequenceData seqData;

		private bool hasSeqData;

		// 現在の行動キャラクター(CHANGE_USERで変わる)
		private BattleCharacter nowUser;

		// 現在のターゲット(CHANGE_TARGETで変わる)
		private BattleCharacter nowTarget;

		private bool isTargetChanged;

		private bool hasElvezoInputMethod;

		private bool startedElvezoInput;

		private int runningEventNum;

		private List<BattleHitCollision> collisionList = new List<BattleHitCollision>();

		// 1回だけ実行するイベントタイミング(COLLISION_HIT_TARGET_ONE)の実行済みインデックス
		private List<int> doneEventIndexList = new List<int>();

		// このシーケンスの当たり判定が当たったキャラクター
		private List<BattleCharacter> hitCharaList = new List<BattleCharacter>();

		/// <summary>
		/// 行動の使用者リスト(協力技なら全員)
		/// </summary>
		public List<BattleCharacter> skillUserList;

		#region property

		/// <summary>
		/// セツナシステムの使用者(キャラクターID)
		/// </summary>
		public int ElvezoUserId
		{
			get { return this.actInfo.elvezoCharaId; }
		}

		/// <summary>
		/// 行動の持ち主(CHANGE_USERで行動キャラクターが変わっても変わらない)
		/// </summary>
		public BattleCharacter OrgUserChara
		{
			get { return this.actInfo.ownerChara; }
		}

		public ACTION_TYPE SelectActiontype
		{
			get { return this.actInfo.actionType; }
		}

		public ELEMENT SelectElement
		{
			get { return this.actInfo.selectElement; }
		}

		public bool IsElvezoSysAction
		{
			get { return this.actInfo.isElvezoSysAction; }
		}

		public bool IsSublimateElvezoAttack
		{
			get { return this.actInfo.isSublimateElvezoAttack; }
		}

		#endregion

		#region public

		/// <summary>
		/// シーケンス開始. Runs until the sequence has ended; an id without sequence data ends at
		/// once.
		/// </summary>
		public IEnumerator ActionSequenceStartCotroutine(ActionInfo actInfo)
		{
			this.actInfo = actInfo;
			this.skillUserList = actInfo.userList;
			this.nowUser = actInfo.ownerChara;
			this.nowTarget = OtherExtention.IsNullOrEmpty(actInfo.targetList) ? null : actInfo.targetList[0];
			this.isTargetChanged = false;
			this.startedElvezoInput = false;
			this.runningEventNum = 0;
			this.collisionList.Clear();
			this.doneEventIndexList.Clear();
			this.hitCharaList.Clear();

			this.hasSeqData = ParameterManager.GetBattleActionSequenceData(actInfo.useSkill.id, out this.seqData)
				&& this.seqData.eventTimingList != null;
			if (!this.hasSeqData)
			{
				Debug.LogWarning("行動データがありません skillId:" + actInfo.useSkill.id);
				yield break;
			}

			this.hasElvezoInputMethod = this.HasMethod(BattleActionSequenceData.METHOD.ELVEZO_INPUT);

			// A divided sequence runs its SKILL_START methods up to DIVIDE_SEQUENCE on the first
			// call, and the ones after it when the owner resumes (isResumeDivide).
			bool skipToDivide = actInfo.isResumeDivide && this.HasMethod(BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE);
			bool divided = false;

			var eventTimingList = this.seqData.eventTimingList;
			for (int i = 0; i < eventTimingList.Count && !divided; ++i)
			{
				if (eventTimingList[i].eventTimingName != (short)BattleActionSequenceData.TIMING.SKILL_START
					|| eventTimingList[i].methodList == null)
				{
					continue;
				}

				var methodList = eventTimingList[i].methodList;
				for (int j = 0; j < methodList.Count; ++j)
				{
					var method = methodList[j];
					bool isDivide = method.methodName == (short)BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE;
					if (skipToDivide)
					{
						skipToDivide = !isDivide;
						continue;
					}
					if (isDivide)
					{
						this.actInfo.ownerChara.SetDivideSequence(new DivideSequenceData(this.actInfo, (int)method.argument3));
						divided = true;
						break;
					}

					yield return this.StartCoroutine(this.RunMethodCoroutine(method, null));
				}
			}

			// Collisions and event methods still running hold the end, for at most
			// ACTION_TIME_OUT_SEC of unpaused time, so a stuck method cannot stop the battle.
			float timeCount = 0.0f;
			while (this.IsCollisionOrEventRunning())
			{
				yield return 0;
				if (Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE))
				{
					continue;
				}
				timeCount += Time.deltaTime;
				if (timeCount >= BattleCommon.ACTION_TIME_OUT_SEC)
				{
					Debug.LogWarning("行動データの終了待ちがタイムアウトしました skillId:" + this.actInfo.useSkill.id);
					break;
				}
			}
		}

		/// <summary>
		/// シーケンス情報のクリア. The enabled elvezo system types go with the action.
		/// </summary>
		public void Clear()
		{
			this.actInfo = new ActionInfo();
			this.actInfo.elvezoCharaId = -1;
			this.seqData = new BattleActionSequenceData();
			this.hasSeqData = false;
			this.skillUserList = null;
			this.nowUser = null;
			this.nowTarget = null;
			this.isTargetChanged = false;
			this.hasElvezoInputMethod = false;
			this.startedElvezoInput = false;
			this.runningEventNum = 0;
			this.collisionList.Clear();
			this.doneEventIndexList.Clear();
			this.hitCharaList.Clear();
		}

		/// <summary>
		/// 指定時間待つ(バトルのポーズ中はカウントしない)
		/// </summary>
		public IEnumerator WaitTimeCoroutine(float waitTime)
		{
			return BattleManager.WaitTimeCoroutine(waitTime);
		}

		/// <summary>
		/// セツナシステムの効果が有効か: the action carries the type and the player has put the
		/// elvezo system in motion for it.
		/// </summary>
		public bool IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE type)
		{
			if (!BattleManager.IsElvezoSysValueEnable || OtherExtention.IsNullOrEmpty(this.actInfo.elvezoList))
			{
				return false;
			}
			return this.actInfo.elvezoList.FindIndex(x => x.type == (short)type) >= 0;
		}

		/// <summary>
		/// 有効なセツナシステムの効果値(無効なら0)
		/// </summary>
		public float GetElvezoSysValue(ELVEZO_SYSTEM_TYPE type)
		{
			if (!this.IsElvezoSysTypeEnable(type))
			{
				return 0.0f;
			}
			return this.actInfo.elvezoList.Find(x => x.type == (short)type).value;
		}

		/// <summary>
		/// このシーケンスでまだ当たっていないキャラクターか (a hit counts once its damage is dealt,
		/// so during the damage of the first hit this is still true).
		/// </summary>
		public bool IsFirstHit(BattleCharacter target)
		{
			return !this.hitCharaList.Contains(target);
		}

		/// <summary>
		/// IDかメンバー名からキャラクターを取得. Empty is the given user; TARGET the current target
		/// (the action's first target outside a sequence); OTHER_MEMBER_n the n-th other member of
		/// the user's side in battle order; COOP_MEMBER_n the n-th user of the action; any other text
		/// a character id. Null when there is no such character.
		/// </summary>
		public BattleCharacter GetBattleCharaFromIdOrMemberConst(string id, BattleCharacter user, ActionInfo actInfo)
		{
			if (OtherExtention.IsNullOrEmpty(id))
			{
				return user;
			}

			switch (id)
			{
			case BattleActionSequenceData.TARGET:
				if (this.nowTarget != null)
				{
					return this.nowTarget;
				}
				return OtherExtention.IsNullOrEmpty(actInfo.targetList) ? null : actInfo.targetList[0];
			case BattleActionSequenceData.OTHER_MEMBER_1:
				return GetOtherMember(user, 0);
			case BattleActionSequenceData.OTHER_MEMBER_2:
				return GetOtherMember(user, 1);
			case BattleActionSequenceData.COOP_MEMBER_1:
				return GetListChara(actInfo.userList, 0);
			case BattleActionSequenceData.COOP_MEMBER_2:
				return GetListChara(actInfo.userList, 1);
			case BattleActionSequenceData.COOP_MEMBER_3:
				return GetListChara(actInfo.userList, 2);
			}

			int charaId;
			if (!int.TryParse(id, out charaId))
			{
				return null;
			}
			return BattleManager.GetBattleChara(charaId);
		}

		#endregion

		#region collision event

		public void CollisionStartEvent(int collisionId)
		{
			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_START, collisionId, null);
		}

		public void CollisionEndEvent(int collisionId)
		{
			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_END, collisionId, null);
		}

		public void CollisionHitMissEvent(int collisionId, Transform hitTrans)
		{
			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_HIT_MISS, collisionId, hitTrans);
		}

		/// <summary>
		/// 当たり判定が当たった (not missed): the hit is handed to BattleManager for the action's
		/// counter and chase checks, then the hit events run.
		/// </summary>
		public void CollisionHitEvent(int collisionId, Transform hitTrans, bool isEnemy, short colManageValType, BattleCharacter hitChara)
		{
			if (!this.hitCharaList.Contains(hitChara))
			{
				this.hitCharaList.Add(hitChara);
			}
			BattleManager.CollisionHit(colManageValType);

			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_HIT_ALL, collisionId, hitTrans);
			this.DispatchEvent(isEnemy ? BattleActionSequenceData.TIMING.COLLISION_HIT_ENEMY
				: BattleActionSequenceData.TIMING.COLLISION_HIT_PLAYER, collisionId, hitTrans);
		}

		/// <summary>
		/// 当たり判定が自分のターゲットに当たった. COLLISION_HIT_TARGET runs on every such hit,
		/// COLLISION_HIT_TARGET_ONE once in the sequence.
		/// </summary>
		public void CollisionHitTargetEvent(int collisionId, Transform hitTrans)
		{
			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_HIT_TARGET, collisionId, hitTrans);
			this.DispatchEvent(BattleActionSequenceData.TIMING.COLLISION_HIT_TARGET_ONE, collisionId, hitTrans);
		}

		private void DispatchEvent(BattleActionSequenceData.TIMING timing, int collisionId, Transform hitTrans)
		{
			if (!this.hasSeqData)
			{
				return;
			}

			string colIdText = collisionId.ToString();
			var eventTimingList = this.seqData.eventTimingList;
			for (int i = 0; i < eventTimingList.Count; ++i)
			{
				var eventTiming = eventTimingList[i];
				if (eventTiming.eventTimingName != (short)timing || OtherExtention.IsNullOrEmpty(eventTiming.methodList))
				{
					continue;
				}
				// An empty argument1 reacts to every collision of the sequence.
				if (!OtherExtention.IsNullOrEmpty(eventTiming.argument1) && eventTiming.argument1.Trim() != colIdText)
				{
					continue;
				}
				if (timing == BattleActionSequenceData.TIMING.COLLISION_HIT_TARGET_ONE)
				{
					if (this.doneEventIndexList.Contains(i))
					{
						continue;
					}
					this.doneEventIndexList.Add(i);
				}

				++this.runningEventNum;
				this.StartCoroutine(this.EventCoroutine(eventTiming.methodList, hitTrans));
			}
		}

		private IEnumerator EventCoroutine(List<BattleActionMethod> methodList, Transform hitTrans)
		{
			for (int i = 0; i < methodList.Count; ++i)
			{
				yield return this.StartCoroutine(this.RunMethodCoroutine(methodList[i], hitTrans));
			}
			--this.runningEventNum;
		}

		private bool IsCollisionOrEventRunning()
		{
			// A collision destroys itself right after its end event.
			this.collisionList.RemoveAll(x => x == null);
			return this.runningEventNum > 0 || this.collisionList.Count > 0;
		}

		#endregion

		#region method

		/// <summary>
		/// メソッド実行. hitTrans is where the collision of an event hit (null outside hit events).
		/// </summary>
		private IEnumerator RunMethodCoroutine(BattleActionMethod method, Transform hitTrans)
		{
			BattleCharacter chara;
			switch ((BattleActionSequenceData.METHOD)method.methodName)
			{
			case BattleActionSequenceData.METHOD.CHARA_MOVE:
				// argument2 motion, 3 MOVE_TYPE, 4 speed, 5 distance, 6 WAIT_ACTION_TYPE,
				// 7 BOOL_VAL leave the battle area
				chara = this.GetChara(method.argument1);
				if (chara != null && chara.IsLive)
				{
					yield return this.StartCoroutine(this.CharaMoveCoroutine(chara, method));
				}
				break;

			case BattleActionSequenceData.METHOD.CHARA_ROTATE:
				// argument2 motion, 3 ROT_TYPE, 4 speed, 5 WAIT_ACTION_TYPE
				chara = this.GetChara(method.argument1);
				if (chara != null && chara.IsLive)
				{
					yield return this.StartCoroutine(this.CharaRotateCoroutine(chara, method));
				}
				break;

			case BattleActionSequenceData.METHOD.CHARA_MOTION_PLAY:
			case BattleActionSequenceData.METHOD.CHARA_MOTION_PLAY_NEXT:
				// argument2 motion, 3 MOTION_CHARA_TYPE, 4 speed, 5 WAIT_ACTION_TYPE, 6 BOOL_VAL replay
				yield return this.StartCoroutine(this.CharaMotionCoroutine(method,
					method.methodName == (short)BattleActionSequenceData.METHOD.CHARA_MOTION_PLAY_NEXT));
				break;

			case BattleActionSequenceData.METHOD.CHARA_MOTION_LOCK:
				// argument3 MOTION_CHARA_TYPE, 4 turns, 5 BUFF_TYPE, 6 DEBUFF_TYPE
				foreach (var c in this.GetMotionCharaList(method))
				{
					c.LockIdleMotion((int)method.argument4, (BUFF_TYPE)(int)method.argument5, (DEBUFF_TYPE)(int)method.argument6);
				}
				break;

			case BattleActionSequenceData.METHOD.CHARA_MOTION_PAUSE:
				// argument3 MOTION_CHARA_TYPE
				foreach (var c in this.GetMotionCharaList(method))
				{
					c.MotionPause();
				}
				break;

			case BattleActionSequenceData.METHOD.CHARA_MOTION_RESUME:
				foreach (var c in this.GetMotionCharaList(method))
				{
					c.MotionResume();
				}
				break;

			case BattleActionSequenceData.METHOD.CREATE_COLLISION:
				// argument1 collision id, 2 the character the collision starts from, 3 delay
				this.CreateCollision(method);
				break;

			case BattleActionSequenceData.METHOD.EFFECT_PLAY:
				// argument1 effect id, 2 character, 3 POINT, 4 CHARA_NODE_TYPE, 5-7 offset,
				// 8 ANGLE, 9 added Y angle, 10 scale, 11 BOOL_VAL wait, 12 SCALE_COLLISION_TYPE
				EffectUnit efUnit = this.PlayEffect(method, hitTrans);
				if (efUnit != null && (int)method.argument11 == (int)BattleActionSequenceData.BOOL_VAL.TRUE)
				{
					while (efUnit != null && efUnit.IsPlaying)
					{
						yield return 0;
					}
				}
				break;

			case BattleActionSequenceData.METHOD.EFFECT_STOP:
				EffectManager.StopEffect(method.argument1);
				break;

			case BattleActionSequenceData.METHOD.SCREEN_FADE:
				// argument3 time, 4-6 colour, 7 alpha to reach (0 clears the screen), 8 BOOL_VAL wait
				Color fadeColor = ToColor(method.argument4, method.argument5, method.argument6, 255.0f);
				IEnumerator fade = GuiManager.ColorAlphaFadeCoroutine(method.argument3, fadeColor, (byte)Mathf.Clamp(method.argument7, 0.0f, 255.0f));
				if ((int)method.argument8 == (int)BattleActionSequenceData.BOOL_VAL.TRUE)
				{
					yield return this.StartCoroutine(fade);
				}
				else
				{
					this.StartCoroutine(fade);
				}
				break;

			case BattleActionSequenceData.METHOD.WAIT_TIME:
				// argument3 seconds
				yield return this.StartCoroutine(this.WaitTimeCoroutine(method.argument3));
				break;

			case BattleActionSequenceData.METHOD.SE_PLAY:
				// argument1 SE name (SE_<sheet>_<cue>; SKL is the skill's own sheet), 2 character
				chara = this.GetChara(method.argument2);
				if (chara != null && chara.fieldCharacter != null)
				{
					chara.fieldCharacter.PlaySE(method.argument1, this.actInfo.useSkill.sound);
				}
				break;

			case BattleActionSequenceData.METHOD.SE_STOP:
				chara = this.GetChara(method.argument2);
				if (chara != null && chara.fieldCharacter != null)
				{
					chara.fieldCharacter.StopSE(method.argument1, this.actInfo.useSkill.sound);
				}
				break;

			case BattleActionSequenceData.METHOD.SHAKE_CAMERA:
				// argument3-12 as MainCameraControl.SetShake takes them
				MainCameraControl.SetShake(method.argument3, method.argument4, method.argument5, method.argument6,
					method.argument7, method.argument8, method.argument9, method.argument10, method.argument11, method.argument12);
				break;

			case BattleActionSequenceData.METHOD.HIDE_WEAPON:
			case BattleActionSequenceData.METHOD.SHOW_WEAPON:
				chara = this.GetChara(method.argument1);
				if (chara != null)
				{
					chara.SetActiveWeapon(method.methodName == (short)BattleActionSequenceData.METHOD.SHOW_WEAPON);
				}
				break;

			case BattleActionSequenceData.METHOD.HIDE_CHARA:
			case BattleActionSequenceData.METHOD.SHOW_CHARA:
				// argument3 ENEMY_OR_PLAYER: a whole side instead of the named character
				bool visible = method.methodName == (short)BattleActionSequenceData.METHOD.SHOW_CHARA;
				foreach (var c in this.GetSideOrChara(method.argument1, (BattleActionSequenceData.ENEMY_OR_PLAYER)(int)method.argument3))
				{
					c.SetVisibleChara(visible);
				}
				break;

			case BattleActionSequenceData.METHOD.SHOW_SYSTEM_TEXT:
				// argument1 message id, 3 SHOW_TEXT_TYPE, 4 seconds shown
				this.ShowSystemText(method);
				break;

			case BattleActionSequenceData.METHOD.ESCAPE:
				this.Escape();
				break;

			case BattleActionSequenceData.METHOD.ELVEZO_INPUT:
				this.StartElvezoInput();
				break;

			case BattleActionSequenceData.METHOD.RESERVE_SKILL:
				// argument1 skill id the acting enemy uses next
				int skillId;
				if (this.nowUser != null && this.nowUser.IsEnemy && int.TryParse(method.argument1, out skillId))
				{
					this.nowUser.SetNextUseSkillEnemy(skillId);
				}
				break;

			case BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE:
				// Handled where the SKILL_START methods run; in an event it does nothing.
				break;

			case BattleActionSequenceData.METHOD.SUMMON_ENEMY:
				// argument1 character id of a defeated enemy of this battle
				int summonId;
				if (int.TryParse(method.argument1, out summonId))
				{
					var summonChara = BattleManager.BattleCharaList.Find(x => x.IsDeadEnemy && x.charaParam.CharaId == summonId);
					if (summonChara != null)
					{
						summonChara.SummonEnemy();
					}
				}
				break;

			case BattleActionSequenceData.METHOD.COLOR_FILTER:
				// argument3 filter index, 4 COLOR_FILTER_TYPE, 5-8 from, 9 time, 10-13 to
				BattleManager.ColorFilterFade((int)method.argument3, (BattleActionSequenceData.COLOR_FILTER_TYPE)(int)method.argument4,
					ToColor(method.argument5, method.argument6, method.argument7, method.argument8), method.argument9,
					ToColor(method.argument10, method.argument11, method.argument12, method.argument13));
				break;

			case BattleActionSequenceData.METHOD.SCREEN_FILTER:
				// argument3 filter index, 4 SCREEN_FILTER_TYPE, 5 from, 6 time, 7 to
				BattleManager.ScreenFilterFade((int)method.argument3, (BattleActionSequenceData.SCREEN_FILTER_TYPE)(int)method.argument4,
					method.argument5, method.argument6, method.argument7);
				break;

			case BattleActionSequenceData.METHOD.CLEAR_FILTER:
				ColorCorrectionManager.ClearEffectFilter((int)method.argument3);
				break;

			case BattleActionSequenceData.METHOD.CHANGE_TARGET:
				// argument1 character id (CHARA_ID), 3 CHANGE_TARGET_TYPE
				this.ChangeTarget(method);
				break;

			case BattleActionSequenceData.METHOD.FORCE_CHANGE_AUTO_ELVEZO:
				// argument1 auto elvezo system id
				int autoElvezoId;
				AutoElvezoSystemData autoElvezoData;
				if (int.TryParse(method.argument1, out autoElvezoId)
					&& ParameterManager.GetAutoElvezoSystemData(autoElvezoId, out autoElvezoData))
				{
					BattleManager.SetAutoElvezoSystemData(autoElvezoData);
				}
				break;

			case BattleActionSequenceData.METHOD.CHANGE_USER:
				chara = this.GetChara(method.argument1);
				if (chara != null)
				{
					this.nowUser = chara;
				}
				break;

			case BattleActionSequenceData.METHOD.VOICE_PLAY:
			case BattleActionSequenceData.METHOD.VOICE_PLAY_ID:
				// argument3 VOICE_CHARA_TYPE, 4 SoundManager.VoiceType (VOICE_PLAY) or
				// BattleActionSequenceData.VOICE_ID (VOICE_PLAY_ID)
				chara = this.GetVoiceChara(method);
				if (chara != null)
				{
					if (method.methodName == (short)BattleActionSequenceData.METHOD.VOICE_PLAY)
					{
						chara.PlayVoice((SoundManager.VoiceType)(int)method.argument4);
					}
					else if ((int)method.argument4 > 0 && (int)method.argument4 < VOICE_ID_CUE.Length)
					{
						chara.PlayVoice(VOICE_ID_CUE[(int)method.argument4]);
					}
				}
				break;

			case BattleActionSequenceData.METHOD.SET_CHARA_COLOR:
				// argument3 COLOR_CHARA_TYPE, 4-7 from, 8 time, 9-12 to
				Color from = ToColor(method.argument4, method.argument5, method.argument6, method.argument7);
				Color to = ToColor(method.argument9, method.argument10, method.argument11, method.argument12);
				foreach (var c in this.GetColorCharaList(method))
				{
					c.SetColorFade(ref from, ref to, method.argument8);
				}
				break;

			case BattleActionSequenceData.METHOD.CLEAR_CHARA_COLOR:
				foreach (var c in this.GetColorCharaList(method))
				{
					c.ClearColorFade();
				}
				break;
			}
		}

		private IEnumerator CharaMoveCoroutine(BattleCharacter chara, BattleActionMethod method)
		{
			// The first move of the action keeps where the character stood, for RETURN.
			if (chara.keepPos == null)
			{
				chara.keepPos = chara.transform.position;
			}
			if (chara.keepAngle == null)
			{
				chara.keepAngle = chara.transform.eulerAngles;
			}

			Vector3 from = chara.transform.position;
			Vector3 toPos = from;
			float distance = method.argument5;
			BattleCharacter target = this.nowTarget;
			var moveType = (BattleActionSequenceData.MOVE_TYPE)(int)method.argument3;
			switch (moveType)
			{
			case BattleActionSequenceData.MOVE_TYPE.RETURN:
				toPos = chara.keepPos.Value;
				break;
			case BattleActionSequenceData.MOVE_TYPE.STRAIGHT:
				toPos = from + chara.transform.forward * distance;
				break;
			case BattleActionSequenceData.MOVE_TYPE.BACK:
				toPos = from - chara.transform.forward * distance;
				break;
			default:
				if (target == null || target == chara)
				{
					yield break;
				}
				Vector3 targetPos = target.transform.position;
				Vector3 toTarget = targetPos - from;
				toTarget.y = 0.0f;
				toTarget = toTarget.normalized;
				switch (moveType)
				{
				case BattleActionSequenceData.MOVE_TYPE.TARGET:
					// distance short of the target, on the side the character comes from
					toPos = targetPos - toTarget * distance;
					break;
				case BattleActionSequenceData.MOVE_TYPE.TARGET_BACK:
					toPos = targetPos + toTarget * distance;
					break;
				default:
					toPos = targetPos + GetCompassDirection(moveType) * distance;
					break;
				}
				chara.movingTransCtrl.SpinToPos(DEFAULT_SPIN_SPEED, toPos, targetPos.x, targetPos.z);
				break;
			}

			this.PlayMotion(chara, method.argument2, 1.0f, false, false);

			bool ignoreBattleRange = (int)method.argument7 == (int)BattleActionSequenceData.BOOL_VAL.TRUE;
			chara.MoveToPos(method.argument4, toPos.x, toPos.z, true, ignoreBattleRange);

			// The wait also keeps the character inside the battle area, so it runs even when the
			// sequence does not wait for it.
			IEnumerator waitMove = chara.WaitForEndOfMoveCoroutine(Common.STOP_LAYER_MASK_BATTLE, true);
			switch ((BattleActionSequenceData.WAIT_ACTION_TYPE)(int)method.argument6)
			{
			case BattleActionSequenceData.WAIT_ACTION_TYPE.MOVE:
				yield return this.StartCoroutine(waitMove);
				break;
			case BattleActionSequenceData.WAIT_ACTION_TYPE.MOTION:
				this.StartCoroutine(waitMove);
				yield return this.StartCoroutine(chara.WaitForEndOfMotionCoroutine(method.argument2));
				break;
			default:
				this.StartCoroutine(waitMove);
				break;
			}
		}

		private IEnumerator CharaRotateCoroutine(BattleCharacter chara, BattleActionMethod method)
		{
			if (chara.keepAngle == null)
			{
				chara.keepAngle = chara.transform.eulerAngles;
			}

			float speed = method.argument4 > 0.0f ? method.argument4 : DEFAULT_SPIN_SPEED;
			switch ((BattleActionSequenceData.ROT_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.ROT_TYPE.RETURN:
				chara.movingTransCtrl.SpinToAngle(speed, chara.keepAngle.Value.y);
				break;
			case BattleActionSequenceData.ROT_TYPE.TARGET:
				if (this.nowTarget != null && this.nowTarget != chara)
				{
					Vector3 pos = this.nowTarget.transform.position;
					chara.movingTransCtrl.SpinToPos(speed, pos.x, pos.z);
				}
				break;
			case BattleActionSequenceData.ROT_TYPE.TARGET_ENEMY:
				// the nearest opponent of the character
				Transform near = BattleManager.GetNearCharaTransform(chara.transform, true, chara.IsEnemy, chara.IsPlayer);
				if (near != null)
				{
					chara.movingTransCtrl.SpinToPos(speed, near.position.x, near.position.z);
				}
				break;
			}

			this.PlayMotion(chara, method.argument2, 1.0f, false, false);

			switch ((BattleActionSequenceData.WAIT_ACTION_TYPE)(int)method.argument5)
			{
			case BattleActionSequenceData.WAIT_ACTION_TYPE.MOVE:
				while (chara.movingTransCtrl.spinning && chara.IsLive)
				{
					yield return 0;
				}
				break;
			case BattleActionSequenceData.WAIT_ACTION_TYPE.MOTION:
				yield return this.StartCoroutine(chara.WaitForEndOfMotionCoroutine(method.argument2));
				break;
			}
		}

		private IEnumerator CharaMotionCoroutine(BattleActionMethod method, bool afterPrevMotion)
		{
			string motion = method.argument2;
			float speed = method.argument4 > 0.0f ? method.argument4 : 1.0f;
			bool replay = (int)method.argument6 == (int)BattleActionSequenceData.BOOL_VAL.TRUE;
			var charaList = this.GetMotionCharaList(method);
			for (int i = 0; i < charaList.Count; ++i)
			{
				this.PlayMotion(charaList[i], motion, speed, afterPrevMotion, replay);
			}

			if ((int)method.argument5 == (int)BattleActionSequenceData.WAIT_ACTION_TYPE.MOTION && charaList.Count > 0)
			{
				if (afterPrevMotion)
				{
					// the motion starts only once the one before it has ended
					yield return this.StartCoroutine(charaList[0].WaitForEndOfMotionCoroutine());
				}
				yield return this.StartCoroutine(charaList[0].WaitForEndOfMotionCoroutine(motion));
			}
		}

		/// <summary>
		/// モーション再生. With no ELVEZO_INPUT method in the sequence, the elvezo input opens when
		/// the action's owner starts one of the default motions (attack, magic, ...).
		/// </summary>
		private void PlayMotion(BattleCharacter chara, string motion, float speed, bool afterPrevMotion, bool replay)
		{
			if (OtherExtention.IsNullOrEmpty(motion) || !chara.gameObject.activeInHierarchy)
			{
				return;
			}
			GameManager.StartIE(chara.ChangeMotionCoroutine(motion, speed, afterPrevMotion, replay));

			if (!this.hasElvezoInputMethod && chara == this.actInfo.ownerChara)
			{
				var names = BattleCommon.DEFAULT_ELVEZO_SYSTEM_INPUT_START_ANIM_NAME;
				for (int i = 0; i < names.Length; ++i)
				{
					if (motion.Contains(names[i]))
					{
						this.StartElvezoInput();
						break;
					}
				}
			}
		}

		/// <summary>
		/// セツナシステム入力開始: once a sequence, for an action that carries elvezo systems and
		/// whose elvezo user can still use them; the first half of a divided action opens none (its
		/// systems run with the resumed half).
		/// </summary>
		private void StartElvezoInput()
		{
			if (this.startedElvezoInput || OtherExtention.IsNullOrEmpty(this.actInfo.elvezoList)
				|| this.actInfo.isElvezoSysAction || BattleManager.IsElvezoSysActioning
				|| (this.actInfo.useSkill.HasDivideSequence && !this.actInfo.isResumeDivide))
			{
				return;
			}
			var elvezoUser = BattleManager.GetBattleChara(this.actInfo.elvezoCharaId);
			if (elvezoUser == null || !elvezoUser.IsLive || elvezoUser.atParam.elvezoGaugeStock <= 0)
			{
				return;
			}
			this.startedElvezoInput = true;
			GuiManager.BattleWindow.StartElvezoSystemInput(elvezoUser.transform);
		}

		private void CreateCollision(BattleActionMethod method)
		{
			int collisionId;
			if (!int.TryParse(method.argument1, out collisionId))
			{
				return;
			}
			var user = this.GetChara(method.argument2);
			if (user == null)
			{
				return;
			}

			// A collision that starts at the target is made for each target of the action, unless
			// the sequence has changed its target.
			List<BattleCharacter> targetList = new List<BattleCharacter>();
			if (!this.isTargetChanged && BattleCommon.IsCollisionStartPointTarget(collisionId)
				&& !OtherExtention.IsNullOrEmpty(this.actInfo.targetList))
			{
				targetList.AddRange(this.actInfo.targetList);
			}
			else if (this.nowTarget != null)
			{
				targetList.Add(this.nowTarget);
			}

			for (int i = 0; i < targetList.Count; ++i)
			{
				var go = new GameObject("BattleHitCollision_" + collisionId);
				var hitCollision = go.AddComponent<BattleHitCollision>();
				if (hitCollision.Create(this, user, targetList[i], collisionId, this.actInfo.useSkill.id, method.argument3,
					this.actInfo.colValueRatio, this.actInfo.phaseShiftDamage, this.actInfo.isExtraAttack))
				{
					this.collisionList.Add(hitCollision);
				}
				else
				{
					Destroy(go);
				}
			}
		}

		private EffectUnit PlayEffect(BattleActionMethod method, Transform hitTrans)
		{
			if (OtherExtention.IsNullOrEmpty(method.argument1))
			{
				return null;
			}
			var chara = this.GetChara(method.argument2);
			Transform charaNode = GetCharaNode(chara, (BattleActionSequenceData.CHARA_NODE_TYPE)(int)method.argument4);
			Transform targetNode = GetCharaNode(this.nowTarget, (BattleActionSequenceData.CHARA_NODE_TYPE)(int)method.argument4);
			Transform hitNode = hitTrans != null ? hitTrans : targetNode;
			Vector3 offset = new Vector3(method.argument5, method.argument6, method.argument7);

			// The point: where the effect is, and whether it hangs under (parent) or follows (trace)
			// a transform.
			Transform point = null;
			Transform parent = null;
			bool trace = false;
			switch ((BattleActionSequenceData.POINT)(int)method.argument3)
			{
			case BattleActionSequenceData.POINT.CHARA_CHILD:
				parent = charaNode;
				break;
			case BattleActionSequenceData.POINT.TARGET:
				point = targetNode;
				break;
			case BattleActionSequenceData.POINT.TARGET_CHILD:
				parent = targetNode;
				break;
			case BattleActionSequenceData.POINT.HIT_POS:
				point = hitNode;
				break;
			case BattleActionSequenceData.POINT.HIT_POS_CHILD:
				parent = hitNode;
				break;
			case BattleActionSequenceData.POINT.CHARA_TRACE_POS:
				point = charaNode;
				trace = true;
				break;
			case BattleActionSequenceData.POINT.TARGET_TRACE_POS:
				point = targetNode;
				trace = true;
				break;
			case BattleActionSequenceData.POINT.HIT_POS_TRACE_POS:
				point = hitNode;
				trace = true;
				break;
			case BattleActionSequenceData.POINT.CENTER:
			case BattleActionSequenceData.POINT.BATTLE_CENTER:
				break;
			default:
				point = charaNode;
				break;
			}

			Vector3 pos;
			switch ((BattleActionSequenceData.POINT)(int)method.argument3)
			{
			case BattleActionSequenceData.POINT.CENTER:
				pos = MainCameraControl.ScreenCenterWorldPosition + offset;
				break;
			case BattleActionSequenceData.POINT.BATTLE_CENTER:
				pos = BattleManager.BattleCenterPos + offset;
				break;
			default:
				if (parent != null)
				{
					pos = offset;
				}
				else if (point != null)
				{
					// the offset is in the axes of the character the point belongs to
					pos = point.position + point.rotation * offset;
				}
				else
				{
					return null;
				}
				break;
			}

			Vector3 angle = Vector3.zero;
			switch ((BattleActionSequenceData.ANGLE)(int)method.argument8)
			{
			case BattleActionSequenceData.ANGLE.CHARA:
				angle = chara != null ? chara.transform.eulerAngles : Vector3.zero;
				break;
			case BattleActionSequenceData.ANGLE.TARGET:
				angle = this.nowTarget != null ? this.nowTarget.transform.eulerAngles : Vector3.zero;
				break;
			case BattleActionSequenceData.ANGLE.HIT_POS:
				angle = hitNode != null ? hitNode.eulerAngles : Vector3.zero;
				break;
			case BattleActionSequenceData.ANGLE.RANDOM:
				angle.y = Random.Range(0.0f, 360.0f);
				break;
			}
			if (parent != null)
			{
				// under a parent the angle is local, so only the added angle is used
				angle = Vector3.zero;
			}
			angle.y += method.argument9;

			float scale = method.argument10 > 0.0f ? method.argument10 : 1.0f;
			scale *= 1.0f + this.GetCollisionRangeAddRate((BattleActionSequenceData.SCALE_COLLISION_TYPE)(int)method.argument12) / 100.0f;

			EffectUnit efUnit = EffectManager.PlayEffect(method.argument1, pos, angle, Vector3.one * scale, parent);
			if (efUnit != null && trace && point != null)
			{
				TransformTracer tr = efUnit.gameObject.AddComponent<TransformTracer>();
				tr.StartTrace(point, pos - point.position, Vector3.zero, Vector3.zero, true, false, false, true);
			}
			return efUnit;
		}

		/// <summary>
		/// 当たり判定範囲の追加率(%) of the action's owner, as BattleHitCollision sizes its areas.
		/// </summary>
		private float GetCollisionRangeAddRate(BattleActionSequenceData.SCALE_COLLISION_TYPE type)
		{
			var owner = this.actInfo.ownerChara;
			if (owner == null)
			{
				return 0.0f;
			}
			switch (type)
			{
			case BattleActionSequenceData.SCALE_COLLISION_TYPE.ATTACK:
				return owner.charaParam.AttackRange;
			case BattleActionSequenceData.SCALE_COLLISION_TYPE.HEAL:
				return owner.charaParam.HealRange;
			case BattleActionSequenceData.SCALE_COLLISION_TYPE.SUPPORT:
				return owner.charaParam.SupportRange;
			}
			return 0.0f;
		}

		private void ShowSystemText(BattleActionMethod method)
		{
			string text;
			if (!ParameterManager.GetUIMessageData(method.argument1, out text))
			{
				return;
			}
			float showTime = method.argument4 > 0.0f ? method.argument4 : -1.0f;
			switch ((BattleActionSequenceData.SHOW_TEXT_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.SHOW_TEXT_TYPE.PLAYER_TEXT:
				GuiManager.BattleWindow.ShowSkillName(text, false, showTime);
				break;
			case BattleActionSequenceData.SHOW_TEXT_TYPE.ENEMY_TEXT:
				GuiManager.BattleWindow.ShowSkillName(text, true, showTime);
				break;
			default:
				GuiManager.BattleWindow.ShowSkillMessage(text, showTime);
				break;
			}
		}

		/// <summary>
		/// 逃走: a player runs the party away (event and boss battles say it cannot be done); an
		/// enemy leaves the battle.
		/// </summary>
		private void Escape()
		{
			var user = this.nowUser;
			if (user == null)
			{
				return;
			}
			if (user.IsEnemy)
			{
				user.Escape();
				return;
			}
			if (BattleManager.IsEventBattle || BattleManager.IsBossBattle)
			{
				string text;
				if (ParameterManager.GetUIMessageData(BattleCommon.MSG_ID_CAN_NOT_ESCAPE, out text))
				{
					GuiManager.ShowSystemTextBattle(text);
				}
				return;
			}
			BattleManager.EscapePlayer();
		}

		private void ChangeTarget(BattleActionMethod method)
		{
			BattleCharacter newTarget = null;
			var list = BattleManager.BattleCharaList;
			switch ((BattleActionSequenceData.CHANGE_TARGET_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.RETURN:
				newTarget = OtherExtention.IsNullOrEmpty(this.actInfo.targetList) ? null : this.actInfo.targetList[0];
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.OTHER:
				// another live character on the current target's side
				if (this.nowTarget != null)
				{
					var others = BattleManager.GetOtherBattleChara(this.nowTarget, this.nowTarget.IsEnemy, true);
					newTarget = OtherExtention.IsNullOrEmpty(others) ? null : Common.RandomFromList(others);
				}
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.PLAYER:
				var players = list.FindAll(x => x.IsLivePlayer && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
				newTarget = OtherExtention.IsNullOrEmpty(players) ? null : Common.RandomFromList(players);
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.ENEMY:
				var enemies = list.FindAll(x => x.IsLiveEnemy && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
				newTarget = OtherExtention.IsNullOrEmpty(enemies) ? null : Common.RandomFromList(enemies);
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.CHARA_ID:
				newTarget = this.GetChara(method.argument1);
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.PLAYER_1:
				newTarget = GetListChara(list.FindAll(x => x.IsPlayer), 0);
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.PLAYER_2:
				newTarget = GetListChara(list.FindAll(x => x.IsPlayer), 1);
				break;
			case BattleActionSequenceData.CHANGE_TARGET_TYPE.PLAYER_3:
				newTarget = GetListChara(list.FindAll(x => x.IsPlayer), 2);
				break;
			}

			// With no such character the target stays as it was.
			if (newTarget != null)
			{
				this.nowTarget = newTarget;
				this.isTargetChanged = (int)method.argument3 != (int)BattleActionSequenceData.CHANGE_TARGET_TYPE.RETURN;
			}
		}

		#endregion

		#region chara

		private BattleCharacter GetChara(string id)
		{
			return this.GetBattleCharaFromIdOrMemberConst(id, this.nowUser, this.actInfo);
		}

		/// <summary>
		/// MOTION_CHARA_TYPE (argument3; 0 is CHARA) on the character named in argument1.
		/// </summary>
		private List<BattleCharacter> GetMotionCharaList(BattleActionMethod method)
		{
			var chara = this.GetChara(method.argument1);
			var list = new List<BattleCharacter>();
			switch ((BattleActionSequenceData.MOTION_CHARA_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.MOTION_CHARA_TYPE.TARGET:
				if (this.nowTarget != null) list.Add(this.nowTarget);
				break;
			case BattleActionSequenceData.MOTION_CHARA_TYPE.TARGET_ALL:
				list.AddRange(this.GetTargetAll());
				break;
			case BattleActionSequenceData.MOTION_CHARA_TYPE.PARTY_ALL:
				if (chara != null) list.AddRange(BattleManager.BattleCharaList.FindAll(x => x.IsEnemy == chara.IsEnemy));
				break;
			case BattleActionSequenceData.MOTION_CHARA_TYPE.PLAYER_ALL:
				list.AddRange(BattleManager.BattleCharaList.FindAll(x => x.IsPlayer));
				break;
			case BattleActionSequenceData.MOTION_CHARA_TYPE.ENEMY_ALL:
				list.AddRange(BattleManager.BattleCharaList.FindAll(x => x.IsEnemy));
				break;
			default:
				if (chara != null) list.Add(chara);
				break;
			}
			list.RemoveAll(x => !x.IsLive);
			return list;
		}

		/// <summary>
		/// COLOR_CHARA_TYPE (argument3; 0 is CHARA) on the character named in argument1.
		/// </summary>
		private List<BattleCharacter> GetColorCharaList(BattleActionMethod method)
		{
			var chara = this.GetChara(method.argument1);
			var list = new List<BattleCharacter>();
			switch ((BattleActionSequenceData.COLOR_CHARA_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.COLOR_CHARA_TYPE.TARGET:
				if (this.nowTarget != null) list.Add(this.nowTarget);
				break;
			case BattleActionSequenceData.COLOR_CHARA_TYPE.TARGET_ALL:
				list.AddRange(this.GetTargetAll());
				break;
			case BattleActionSequenceData.COLOR_CHARA_TYPE.PARTY_ALL:
				if (chara != null) list.AddRange(BattleManager.BattleCharaList.FindAll(x => x.IsEnemy == chara.IsEnemy));
				break;
			default:
				if (chara != null) list.Add(chara);
				break;
			}
			return list;
		}

		/// <summary>
		/// VOICE_CHARA_TYPE (argument3; 0 is CHARA): who of the action speaks.
		/// </summary>
		private BattleCharacter GetVoiceChara(BattleActionMethod method)
		{
			List<BattleCharacter> list = null;
			switch ((BattleActionSequenceData.VOICE_CHARA_TYPE)(int)method.argument3)
			{
			case BattleActionSequenceData.VOICE_CHARA_TYPE.TARGET:
				return this.nowTarget;
			case BattleActionSequenceData.VOICE_CHARA_TYPE.TARGET_ALL:
			case BattleActionSequenceData.VOICE_CHARA_TYPE.TARGET_RANDOM:
				list = this.GetTargetAll();
				break;
			case BattleActionSequenceData.VOICE_CHARA_TYPE.COOP_RANDOM:
				list = this.actInfo.userList;
				break;
			default:
				return this.GetChara(method.argument1);
			}
			if (OtherExtention.IsNullOrEmpty(list))
			{
				return null;
			}
			list = list.FindAll(x => x.IsLive);
			return OtherExtention.IsNullOrEmpty(list) ? null : Common.RandomFromList(list);
		}

		private List<BattleCharacter> GetTargetAll()
		{
			var list = new List<BattleCharacter>();
			if (!OtherExtention.IsNullOrEmpty(this.actInfo.targetList))
			{
				list.AddRange(this.actInfo.targetList);
			}
			if (this.nowTarget != null && !list.Contains(this.nowTarget))
			{
				list.Add(this.nowTarget);
			}
			return list;
		}

		private List<BattleCharacter> GetSideOrChara(string id, BattleActionSequenceData.ENEMY_OR_PLAYER side)
		{
			switch (side)
			{
			case BattleActionSequenceData.ENEMY_OR_PLAYER.ENEMY:
				return BattleManager.BattleCharaList.FindAll(x => x.IsEnemy);
			case BattleActionSequenceData.ENEMY_OR_PLAYER.PLAYER:
				return BattleManager.BattleCharaList.FindAll(x => x.IsPlayer);
			}
			var list = new List<BattleCharacter>();
			var chara = this.GetChara(id);
			if (chara != null)
			{
				list.Add(chara);
			}
			return list;
		}

		private bool HasMethod(BattleActionSequenceData.METHOD methodName)
		{
			var eventTimingList = this.seqData.eventTimingList;
			for (int i = 0; i < eventTimingList.Count; ++i)
			{
				if (eventTimingList[i].methodList != null
					&& eventTimingList[i].methodList.FindIndex(x => x.methodName == (short)methodName) >= 0)
				{
					return true;
				}
			}
			return false;
		}

		private static BattleCharacter GetOtherMember(BattleCharacter user, int index)
		{
			if (user == null)
			{
				return null;
			}
			return GetListChara(BattleManager.GetOtherBattleChara(user, user.IsEnemy), index);
		}

		private static BattleCharacter GetListChara(List<BattleCharacter> list, int index)
		{
			if (list == null || index < 0 || index >= list.Count)
			{
				return null;
			}
			return list[index];
		}

		/// <summary>
		/// Model node of a CHARA_NODE_TYPE: the PG_&lt;name&gt;_01 node; ROOT is the character
		/// itself, NONE, TARGET_POS and a missing node its target point.
		/// </summary>
		private static Transform GetCharaNode(BattleCharacter chara, BattleActionSequenceData.CHARA_NODE_TYPE node)
		{
			if (chara == null)
			{
				return null;
			}
			switch (node)
			{
			case BattleActionSequenceData.CHARA_NODE_TYPE.NONE:
			case BattleActionSequenceData.CHARA_NODE_TYPE.TARGET_POS:
				return chara.transformTarget;
			case BattleActionSequenceData.CHARA_NODE_TYPE.ROOT:
				return chara.transform;
			}
			Transform found = chara.transform.FindInChildren("PG_" + node.ToString() + "_01");
			return found != null ? found : chara.transformTarget;
		}

		/// <summary>
		/// 方角: north is +Z, east is +X.
		/// </summary>
		private static Vector3 GetCompassDirection(BattleActionSequenceData.MOVE_TYPE moveType)
		{
			switch (moveType)
			{
			case BattleActionSequenceData.MOVE_TYPE.TARGET_NORTH:		return Vector3.forward;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_SOUTH:		return Vector3.back;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_EAST:		return Vector3.right;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_WEST:		return Vector3.left;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_NORTH_EAST:	return (Vector3.forward + Vector3.right).normalized;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_NORTH_WEST:	return (Vector3.forward + Vector3.left).normalized;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_SOUTH_EAST:	return (Vector3.back + Vector3.right).normalized;
			case BattleActionSequenceData.MOVE_TYPE.TARGET_SOUTH_WEST:	return (Vector3.back + Vector3.left).normalized;
			}
			return Vector3.zero;
		}

		private static Color ToColor(float r, float g, float b, float a)
		{
			return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
		}

		#endregion
	}
}
