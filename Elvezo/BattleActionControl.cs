/*
 * Runs one battle action at a time. SetActionInfo checks and retargets an ActionInfo, updates the
 * battle counters, stores the action and starts a skill or item coroutine. That coroutine preloads
 * effects, motions and sound, pays costs, plays the action through a BattleActionSequence
 * component, waits for any Elvezo system or extra attack to finish, and closes each user's action.
 * AfterActionCoroutine then waits for damage motions and effects before it releases the assets.
 * Follow-ups (replay, link combo, phase-shift returns, revival counter, counter and chase) are
 * queued after the main action. The stored actionInfo, colManageValType and isCollisionHit are
 * shared state that CollisionHit and UseElvezoSystemCoroutine read or set while a sequence plays.
 */
namespace Elvezo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Derives from BaseMonoBehaviour so it can host the coroutines and add BattleActionSequence
	/// components to its own GameObject.
	/// </summary>
	public class BattleActionControl : BaseMonoBehaviour
	{
		/// <summary>
		/// Sequence component for the main skill or item. It is cleared after each action, and
		/// GetMotionFilePathList also uses it to resolve which characters a sequence step refers
		/// to.
		/// </summary>
		private BattleActionSequence btlActSeq;

		/// <summary>
		/// Separate component for the sequence that an ADD_SEQUENCE Elvezo entry adds, so it keeps
		/// its own state apart from btlActSeq.
		/// </summary>
		private BattleActionSequence btlActSeqElvezoSys;
		
		/// <summary>
		/// Component for extra attacks; isExtraAttacking keeps it to one extra attack at a time.
		/// </summary>
		private BattleActionSequence btlActSeqExtraAtk;

		/// <summary>
		/// Two slots, indexed by attacker position in PhaseShiftAttackCoroutine; attackers past
		/// index 1 never use a slot.
		/// </summary>
		private BattleActionSequence[] btlActSeqPhaseShift;

		/// <summary>
		/// Component for the sublimation attack that SublimateElvezoSystemCoroutine plays.
		/// </summary>
		private BattleActionSequence btlActSeqSublimationElvezoSys;

		/// <summary>
		/// Action currently running. SetActionInfo writes it, and each coroutine and follow-up
		/// check in this class reads it until the skill or item coroutine clears it.
		/// </summary>
		private ActionInfo actionInfo;

		/// <summary>
		/// Kind of the first physical or magic hit of the current action, or -1 when none is
		/// recorded yet. The counter, chase and phase-shift checks read it after the sequence ends.
		/// </summary>
		private short colManageValType;

		/// <summary>
		/// Set by any CollisionHit call. The ADD_SEQUENCE branch of UseElvezoSystemCoroutine waits
		/// for it before playing the added skill.
		/// </summary>
		private bool isCollisionHit;

		/// <summary>
		/// True while ExtraAttackCoroutine runs. It blocks a second extra attack and holds
		/// UseSkillCoroutine before EndAction.
		/// </summary>
		private bool isExtraAttacking;

		/// <summary>
		/// Number of phase-shift return attacks not yet finished. Each start adds one, each exit
		/// removes one, and UseSkillCoroutine waits for it to reach 0.
		/// </summary>
		private int phaseShiftAttakingNum;

		/// <summary>
		/// Counts asset preloads. At 50 it forces a collection and unload, then returns to 0.
		/// </summary>
		private int skillUseCount;

		private List<short> itemValueList = new List<short>();

		private List<Vector3> keepPosList = new List<Vector3>();

		/// <summary>
		/// Revivals queued by SetAutoRaise and applied once by StartAutoRaise after damage motions
		/// end.
		/// </summary>
		private List<AutoRaiseInfo> autoRaiseList = new List<AutoRaiseInfo>();

		/// <summary>
		/// Set true by SetActionInfo when an action actually starts, and set false as the last step
		/// of the skill or item coroutine. A cancelled action never sets it.
		/// </summary>
		public bool isActioning
		{
			get; private set;
		}

		/// <summary>
		/// True only when chara is one of the current action's users. It is false when the user
		/// list is null or empty, for example after Clear.
		/// </summary>
		public bool IsActioningSkillUserChara(BattleCharacter chara)
		{
			if (OtherExtention.IsNullOrEmpty(this.actionInfo.userList))
			{
				return false;
			}

			return this.actionInfo.userList.IndexOf(chara) >= 0;
		}
		
		/// <summary>
		/// Adds each sequence component only when its field is still null, so repeated calls reuse
		/// the existing components. Clear and every coroutine call into these components, so this
		/// must run first.
		/// </summary>
		public void Initialize()
		{
			if (this.btlActSeq == null)
			{
				this.btlActSeq = this.gameObject.AddComponent<BattleActionSequence>();
			}
			if (this.btlActSeqElvezoSys == null)
			{
				this.btlActSeqElvezoSys = this.gameObject.AddComponent<BattleActionSequence>();
			}
			if (this.btlActSeqExtraAtk == null)
			{
				this.btlActSeqExtraAtk = this.gameObject.AddComponent<BattleActionSequence>();
			}
			if (this.btlActSeqPhaseShift == null)
			{
				// Fixed at two, matching the index limit in PhaseShiftAttackCoroutine.
				this.btlActSeqPhaseShift = new BattleActionSequence[2];

				for (int i = 0; i < this.btlActSeqPhaseShift.Length; ++i)
				{
					this.btlActSeqPhaseShift[i] = this.gameObject.AddComponent<BattleActionSequence>();
				}
			}
			if (this.btlActSeqSublimationElvezoSys == null)
			{
				this.btlActSeqSublimationElvezoSys = this.gameObject.AddComponent<BattleActionSequence>();
			}
		}

		/// <summary>
		/// Resets per-action flags and empties the lists. colManageValType goes back to the -1 "no
		/// hit" value that CollisionHit checks for.
		/// </summary>
		public void Clear()
		{
			this.isActioning = false;
			this.isCollisionHit = false;
			this.isExtraAttacking = false;
			this.phaseShiftAttakingNum = 0;
			this.skillUseCount = 0;
			this.colManageValType = -1;

			this.btlActSeq.Clear();
			this.btlActSeqElvezoSys.Clear();
			this.btlActSeqExtraAtk.Clear();
			for (int i = 0; i < this.btlActSeqPhaseShift.Length; ++i)
			{
				this.btlActSeqPhaseShift[i].Clear();
			}
			this.actionInfo.Clear();

			this.itemValueList.Clear();
			this.keepPosList.Clear();
			this.autoRaiseList.Clear();
		}

		/// <summary>
		/// Takes the action by ref because it writes the chosen elvezoList, elvezoCharaId and any
		/// retargeted targetList back into the caller's info. When the skill or item is
		/// unavailable, or no target remains, it calls CancelAction and returns before storing
		/// anything or touching isActioning.
		/// </summary>
		public void SetActionInfo(ref ActionInfo actInfo)
		{
			BattleCharacter user = actInfo.ownerChara;

			// Items roll their Elvezo list with ITEM timing from the item's own skill data, not
			// from actInfo.useSkill.
			if (actInfo.actionType == ACTION_TYPE.USE_ITEM)
			{
				SkillData sldTmp;
				ParameterManager.GetSkillData(actInfo.useItemSkillId, out sldTmp);
				actInfo.elvezoList = BattleCommon.GetElvezoList(user, ref sldTmp, ELVEZO_SYSTEM_TIMING.ITEM);
			}
			else if (user.IsPlayer)
			{
				// Follow-up actions (chase, counter, resumed divide, system, extra and phase-shift
				// attacks) keep any elvezoList already on actInfo instead of rolling a new one
				// for the player.
				if (!actInfo.isChase
					&& !actInfo.isCounter
					&& !actInfo.isResumeDivide
					&& !actInfo.isElvezoSysAction
					&& !actInfo.isExtraAttack
					&& !actInfo.isPhaseShiftAttack)
				{
					actInfo.elvezoList = BattleCommon.GetElvezoList(user, ref actInfo.useSkill, ELVEZO_SYSTEM_TIMING.USER);
				}
			}
			else if (user.IsEnemy)
			{
				// For an enemy action, each target rolls its own list with TARGET timing, and only
				// non-empty lists are kept as candidates.
				List<int> charaIdList = null;
				List<List<ElvezoSystemData>> elvezoDataList = null;

				for (int i = 0; i < actInfo.targetList.Count; ++i)
				{
					var setsData = BattleCommon.GetElvezoList(actInfo.targetList[i], ref actInfo.useSkill, ELVEZO_SYSTEM_TIMING.TARGET);
					if (!OtherExtention.IsNullOrEmpty(setsData))
					{
						elvezoDataList = OtherExtention.SafeAdd(elvezoDataList, setsData);
						charaIdList = OtherExtention.SafeAdd(charaIdList, actInfo.targetList[i].charaParam.CharaId);
					}
				}

				if (!OtherExtention.IsNullOrEmpty(elvezoDataList))
				{
					// Finds the highest priority over every candidate list; for example, lists
					// whose maxima are 2 and 5 give 5. The search starts at 0, so when all
					// priorities are negative it stays 0.
					short maxPriority = 0;
					for (int i = 0; i < elvezoDataList.Count; ++i)
					{
						maxPriority = (short)Mathf.Max(maxPriority, elvezoDataList[i].Max(x => x.priority));
					}

					List<int> canUseIndexList = null;
					
					// Candidates are the lists holding an entry at maxPriority. For example, lists
					// {1,5}, {5} and {2} give indices 0 and 1, and one of them is picked at
					// random.
					for (int i = 0; i < elvezoDataList.Count; ++i)
					{
						if (elvezoDataList[i].FindIndex(x => x.priority == maxPriority) >= 0)
						{
							canUseIndexList = OtherExtention.SafeAdd(canUseIndexList, i);
						}
					}

					int setsIndex;
					
					if (!OtherExtention.IsNullOrEmpty(canUseIndexList))
					{
						setsIndex = Common.RandomFromList(canUseIndexList);
					}
					else
					{
						// Reached only when no list has an entry equal to maxPriority, which needs
						// every priority to be below zero.
						setsIndex = Common.RandomRange(0, elvezoDataList.Count - 1);
					}

					// The chosen defender's list replaces whatever list the enemy's action
					// carried.
					actInfo.elvezoList = elvezoDataList[setsIndex];
					// elvezoDataList and charaIdList are filled together, only for targets with a
					// non-empty list, so the same index always pairs a list with the target that
					// owns it.
					actInfo.elvezoCharaId = charaIdList[setsIndex];
				}
			}

			// A resumed divided sequence skips the availability and target checks and plays with
			// the targets it already stored.
			if (!actInfo.isResumeDivide)
			{
				if (actInfo.actionType == ACTION_TYPE.USE_SKILL
				    && !BattleCommon.IsAvailableSkill(user, actInfo.useSkill.id, true, true, actInfo.isChase))
				{
					this.CancelAction(ref actInfo);
					return;
				}
				if (actInfo.actionType == ACTION_TYPE.USE_ITEM
				    && !BattleCommon.IsAvailableItem(user, actInfo.useItem.type, actInfo.useItem.param.id, true, true))
				{
					this.CancelAction(ref actInfo);
					return;
				}

				// Skills that hit every target are filtered instead of retargeted. Breakaway
				// characters are removed on both sides, and invisible ones only on the side
				// opposite the user; then the list is narrowed to live or dead characters as the
				// skill requires.
				if (actInfo.useSkill.IsTargetAllAny)
				{
					actInfo.targetList.RemoveAll(x => x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)
						|| (x.IsEnemy != user.IsEnemy && x.IsBuff(BUFF_TYPE.INVISIBLE)));
					if (actInfo.useSkill.IsTargetAllLive)
					{
						actInfo.targetList.RemoveAll(x => !x.IsLive);
					}
					else if (actInfo.useSkill.IsTargetAllDeadPlayer)
					{
						actInfo.targetList.RemoveAll(x => x.IsLive);
					}
				}
				else if (actInfo.useSkill.IsTargetDeadPlayer)
				{
					// Walks backwards so that removing an entry does not shift the indices still
					// to be visited.
					for (int i = actInfo.targetList.Count - 1; i >= 0; --i)
					{
						var target = actInfo.targetList[i];
						// A single dead-player skill whose target is alive swaps that target for a
						// random dead player who is not already targeted, or drops the target when
						// there is none.
						if (target.IsLive)
						{
							// A local copy is needed because the ref parameter actInfo cannot be
							// captured in the lambda; the same holds for the two loops below.
							var targetlist = actInfo.targetList;
							var changeableTargetlist =
								BattleManager.BattleCharaList.FindAll(x => !targetlist.Contains(x) && x.IsDeadPlayer);
							if (OtherExtention.IsNullOrEmpty(changeableTargetlist))
							{
								actInfo.targetList.Remove(target);
							}
							else
							{
								actInfo.targetList[i] = Common.RandomFromList(changeableTargetlist);
							}
						}
					}
				}
				else if (actInfo.useSkill.IsTargetLiveDeadPlayer)
				{
					for (int i = actInfo.targetList.Count - 1; i >= 0; --i)
					{
						var target = actInfo.targetList[i];
						// Live-or-dead player skills replace only breakaway targets, using any
						// player who is not targeted and not breakaway.
						if (target.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY))
						{
							var targetlist = actInfo.targetList;
							var changeableTargetlist =
								BattleManager.BattleCharaList.FindAll(
									x => !targetlist.Contains(x) && x.IsPlayer && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
							if (OtherExtention.IsNullOrEmpty(changeableTargetlist))
							{
								actInfo.targetList.Remove(target);
							}
							else
							{
								actInfo.targetList[i] = Common.RandomFromList(changeableTargetlist);
							}
						}
					}
				}
				else
				{
					// Default single targeting replaces a target that is dead, or one that is not
					// the user and is breakaway or an invisible opposite-side character. For
					// example, when an enemy's player target has died, a random live,
					// non-breakaway, non-invisible player who is not yet targeted takes its place;
					// with no such player the slot is dropped.
					for (int i = actInfo.targetList.Count - 1; i >= 0; --i)
					{
						var target = actInfo.targetList[i];
						if (!target.IsLive || (target != user && (target.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)
							|| (target.IsEnemy != user.IsEnemy && target.IsBuff(BUFF_TYPE.INVISIBLE)))))
						{
							var targetlist = actInfo.targetList;
							var changeableTargetlist = BattleManager.BattleCharaList.FindAll(
								x => !targetlist.Contains(x) && x.IsLive && x.IsEnemy == target.IsEnemy
								     && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)
								     && (x.IsEnemy == user.IsEnemy || !x.IsBuff(BUFF_TYPE.INVISIBLE)));
							if (OtherExtention.IsNullOrEmpty(changeableTargetlist))
							{
								actInfo.targetList.Remove(target);
							}
							else
							{
								actInfo.targetList[i] = Common.RandomFromList(changeableTargetlist);
							}
						}
					}	
				}

				// Every target was dropped, so the action is cancelled rather than started.
				if (OtherExtention.IsNullOrEmpty(actInfo.targetList))
				{
					this.CancelAction(ref actInfo);
					return;
				}
			}
			
			if (actInfo.actionType == ACTION_TYPE.USE_SKILL)
			{
				// Coop skills count the action and take a buff-count snapshot for every user;
				// other skills do this only for the owner.
				if (actInfo.useSkill.IsCoop)
				{
					var userList = actInfo.userList;
					for (int i = 0; i < userList.Count; ++i)
					{
						var userChara = userList[i];
						BattleManager.AddBattlePersonalCounter(userChara,
							BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE, 1, actInfo.useSkill.id);
						
						if (userChara.charaParam.charaStatus.buffList != null)
						{
							// Snapshot of how many buffs the user carries before the action plays.
							userChara.analyzeParam.buffNum = (short)userChara.charaParam.charaStatus.buffList.Count;
						}
						else
						{
							userChara.analyzeParam.buffNum = 0;
						}
					}
				}
				else
				{
					BattleManager.AddBattlePersonalCounter(user, BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE, 1,
						actInfo.useSkill.id);
					
					if (user.charaParam.charaStatus.buffList != null)
					{
						user.analyzeParam.buffNum = (short)user.charaParam.charaStatus.buffList.Count;
					}
					else
					{
						user.analyzeParam.buffNum = 0;
					}
				}
			}
			else if (actInfo.actionType == ACTION_TYPE.USE_ITEM)
			{
				// wasUseItemAction limits this counter to the first item action of each character.
				if (!user.analyzeParam.wasUseItemAction)
				{
					user.analyzeParam.wasUseItemAction = true;
					BattleManager.AddBattlePersonalCounter(user, BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE, 1, 0, true);
				}
			}

			// NOW_ALL_DEATH_COUNT is rebuilt on every action: it is reset, then one is added for
			// each dead character on either side.
			BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.NOW_ALL_DEATH_COUNT);
			for (int i = 0; i < BattleManager.BattleCharaList.Count; ++i)
			{
				var chara = BattleManager.BattleCharaList[i];
				if (chara.IsDeadEnemy || chara.IsDeadPlayer)
				{
					BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.NOW_ALL_DEATH_COUNT, 1);
				}
			}

			// A normal attack breaks the skill combo; UseSkillCoroutine adds to it only for
			// non-normal player skills.
			if (actInfo.useSkill.IsNormalAttack)
			{
				BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SKILL_COMBO);
			}
			
			BattleManager.AddBattlePersonalCounter(user, BattlePersonalCounterParam.COUNT_TYPE.ACTION_COUNT, 1);

			this.isActioning = true;
			this.isCollisionHit = false;
			this.colManageValType = -1;
			
			// Cleared on the owner here. UseElvezoSystemCoroutine and Sublimate set these flags on
			// the Elvezo user during the action.
			actInfo.ownerChara.analyzeParam.isUseElvezo = false;
			actInfo.ownerChara.analyzeParam.isSublimate = false;

			// The action is stored first because SetZoneBuff works on the stored user list by ref.
			actionInfo = actInfo;
			BattleCommon.SetZoneBuff(ref actionInfo.userList);

			// Only skills and items start a coroutine; each of those ends by setting isActioning
			// back to false.
			switch (actInfo.actionType)
			{
			case ACTION_TYPE.USE_SKILL:
				this.StartCoroutine(this.UseSkillCoroutine());
				break;
			case ACTION_TYPE.USE_ITEM:
				this.StartCoroutine(this.UseItemCoroutine());
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Ends enemy coop membership for coop skills, then lets each live user cancel; dead users
		/// are skipped. It leaves the stored actionInfo and isActioning unchanged.
		/// </summary>
		private void CancelAction(ref ActionInfo actInfo)
		{
			if (actInfo.useSkill.IsCoop)
			{
				for (int i = 0; i < actInfo.userList.Count; ++i)
				{
					if (actInfo.userList[i].IsEnemy)
					{
						actInfo.userList[i].EndEnemyCoopMember();
					}
				}
			}

			for (int i = 0; i < actInfo.userList.Count; ++i)
			{
				if (actInfo.userList[i].IsLive)
				{
					actInfo.userList[i].CancelAction(actInfo.isFinalAttack, actInfo.isChase);
				}
			}
		}

		/// <summary>
		/// Waits a frame, then waits until no character plays a damage or death motion. It then
		/// applies queued auto-raises, waits for the effects, and drives the users back to idle.
		/// Only after all that does it release the assets, followed by a 0.2 s pause.
		/// </summary>
		private IEnumerator AfterActionCoroutine(List<string> effectIdList, List<string> motionFilePathList, string soundName)
		{
			yield return new WaitForEndOfFrame();

			while (BattleManager.IsMotionPlayingAnyChara(new string[] { "b_damage",
				"b_deathStart", "b_deathEnd" }))
			{
				yield return new WaitForEndOfFrame();
			}

			this.StartAutoRaise();

			if (!OtherExtention.IsNullOrEmpty(effectIdList))
			{
				// timeCount advances only on unpaused frames, so pausing does not use up the 20 s
				// cap. For example, 12 s of play, a 30 s pause and 8 s more play breaks out at 20
				// s.
				float timeCount = 0f;
				
				while (EffectManager.IsPlayingEffectAny(effectIdList, true, true))
				{
					// Yielding 0 waits a single frame before the effects are checked again.
					yield return 0;
					if (Pauser.isPause)
					{
						continue;
					}
					timeCount += Time.deltaTime;
					if (timeCount >= 20f)
					{
						break;
					}
				}
			}
			
			// Loops once per frame until no eligible user is out of idle. Inactive, dead,
			// dividing, breakaway or motion-stopped characters are not waited for.
			bool waitingPlayIdle = true;
			while (waitingPlayIdle)
			{
				waitingPlayIdle = false;
				for (int i = 0; i < this.actionInfo.userList.Count; ++i)
				{
					var chara = this.actionInfo.userList[i];
					if (chara.gameObject.activeInHierarchy && chara.IsLive && !chara.IsDividingSequence
						&& !chara.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)
						&& !chara.IsStopMotion() && !chara.IsPlayingIdleMotion())
					{
						// Idle is not started during a layer-0 transition, but the flag still
						// keeps the loop going so the character is retried next frame.
						if (!chara.animator.IsInTransition(0))
						{
							chara.PlayIdleMotion();
						}
						waitingPlayIdle = true;
					}
				}

				yield return new WaitForEndOfFrame();
			}
			
			// Assets are released only after the effects finished or timed out and all waited-for
			// users are idle.
			this.RemoveSkillAssetResource(effectIdList, motionFilePathList, soundName);
			yield return new WaitForSeconds(0.2f);
		}

		/// <summary>
		/// Main skill path. It preloads assets, pays the cost, plays btlActSeq, waits for Elvezo
		/// and extra attacks, closes each user's action, and runs the after-action wait. For
		/// undivided or resumed actions it then starts the follow-ups, updates the party combos,
		/// clears the action and ends the turn for every character.
		/// </summary>
		private IEnumerator UseSkillCoroutine()
		{
			var effectIdList = this.GetEffectIdList();
			var motionFilePathList = this.GetMotionFilePathList(ref this.actionInfo);
			yield return this.StartCoroutine(
				this.CreateSkillAssetResourceCoroutine(effectIdList, motionFilePathList, this.actionInfo.useSkill.sound));
			
			// ignoreResource skips the cost; otherwise useResourceRatio scales it as a percentage.
			if (!this.actionInfo.ignoreResource)
			{
				this.PaySkillUseResource((short)this.actionInfo.useResourceRatio);
			}
			// A divided skill runs in two passes. The first pass clears the count-no-reset mark;
			// the resumed pass resets idle, stacks the link combo and runs the follow-ups. An
			// undivided skill does both sets of steps.
			bool hasDivideSequence = this.actionInfo.useSkill.HasDivideSequence;
			if (!this.actionInfo.isChase && !this.actionInfo.isCounter)
			{
				for (int i = 0; i < this.actionInfo.userList.Count; ++i)
				{
					if (!hasDivideSequence || this.actionInfo.isResumeDivide)
					{
						this.actionInfo.userList[i].ResetIdleMotion();
					}

					if (!hasDivideSequence || !this.actionInfo.isResumeDivide)
					{
						if (BattleManager.IsElvezoSysCountNoResetChara(this.actionInfo.userList[i]))
						{
							BattleManager.ClearElvezoSysCountNoResetChara();
						}
					}
				}
			}

			// Only the first target is used for the death check and the follow-ups. SetActionInfo
			// leaves at least one target unless the action was a resumed divide.
			var user = this.actionInfo.ownerChara;
			var target = this.actionInfo.targetList[0];
			user.IsChase = this.actionInfo.isChase;
			user.IsCounter = this.actionInfo.isCounter;

			// The name shows for 2 s. Players show the materia name linked to the skill id, and
			// enemies show the skill's own name.
			if (!this.actionInfo.useSkill.IsNormalAttack
				&& !OtherExtention.IsNullOrEmpty(this.actionInfo.useSkill.name) && !this.actionInfo.isResumeDivide)
			{
				string name;
				if (user.IsPlayer)
				{
					name = user.charaParam.GetMateriaNameFromSkillId(this.actionInfo.useSkill.id);
				}
				else
				{
					name = this.actionInfo.useSkill.name;
				}
				GuiManager.BattleWindow.ShowSkillName(name, user.IsEnemy, 2f);
			}

			if (!this.actionInfo.isChase && !this.actionInfo.isCounter)
			{
				if (!hasDivideSequence || this.actionInfo.isResumeDivide)
				{
					if (user.IsPlayer)
					{
						BattleManager.AddLinkComboStack(user, this.actionInfo.useSkill.id);
					}
				}
			}

			// Blocks until the whole main sequence has played.
			yield return this.StartCoroutine(this.btlActSeq.ActionSequenceStartCotroutine(this.actionInfo));
			
			// 重なったキャラの配置を正しくする
			BattleManager.FixOverlapCharacter(user);
			
			// Waits until any Elvezo system action and extra attack are done, so their hits land
			// before the last-hit voices and EndAction.
			while (BattleManager.IsElvezoSysActioning || this.isExtraAttacking)
			{
				yield return 0;
			}
			for (int i = 0; i < BattleManager.BattleCharaList.Count; ++i)
			{
				BattleManager.BattleCharaList[i].PlayLastHitDamageVoice(this.actionInfo.useSkill.damageMultiHit);
			}
			
			// Queried before btlActSeq.Clear below, since the check is made on that sequence.
			bool enableActiveAfterAction = false;
			if (this.btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.ACTIVE_AFTER_ACTION))
			{
				enableActiveAfterAction = true;
			}
			
			this.btlActSeq.Clear();

			if (this.actionInfo.useSkill.IsCoop)
			{
				for (int i = 0; i < this.actionInfo.userList.Count; ++i)
				{
					if (this.actionInfo.userList[i].IsEnemy)
					{
						this.actionInfo.userList[i].EndEnemyCoopMember();
					}
				}
			}

			// Checked after all hits, so EndAction learns whether the first target died during
			// this action.
			bool targetIsDead = !target.IsLive;
			bool sequenceDividing = hasDivideSequence && !this.actionInfo.isResumeDivide;
			for (int i = 0; i < this.actionInfo.userList.Count; ++i)
			{
				var member = this.actionInfo.userList[i];
				short activeInitValue = 0;
				short elvezoAddValue = 0;
				

				// ここだけパーティの場所をチェックしている
				if (member.IsEnemy)
				{
					// Enemy members pick their active value by list position: 1 uses ch2, 2 uses
					// ch3, and any other index uses ch1. Enemies get no Elvezo addition.
					if (i == 1)
					{
						activeInitValue = this.actionInfo.useSkill.ch2_activeInitialValue;
					}
					else if (i == 2)
					{
						activeInitValue = this.actionInfo.useSkill.ch3_activeInitialValue;
					}
					else
					{
						activeInitValue = this.actionInfo.useSkill.ch1_activeInitialValue;
					}
				}
				else
				{
					// Players are matched by CharaId to usedCharaId1..3; a member matching none
					// gets 0 for both values.
					int charaId = member.charaParam.CharaId;
					if (charaId == this.actionInfo.useSkill.usedCharaId1)
					{
						activeInitValue = this.actionInfo.useSkill.ch1_activeInitialValue;
						elvezoAddValue = this.actionInfo.useSkill.ch1_elvezoAdditionValue;
					}
					else if (charaId == this.actionInfo.useSkill.usedCharaId2)
					{
						activeInitValue = this.actionInfo.useSkill.ch2_activeInitialValue;
						elvezoAddValue = this.actionInfo.useSkill.ch2_elvezoAdditionValue;
					}
					else if (charaId == this.actionInfo.useSkill.usedCharaId3)
					{
						activeInitValue = this.actionInfo.useSkill.ch3_activeInitialValue;
						elvezoAddValue = this.actionInfo.useSkill.ch3_elvezoAdditionValue;
					}
				}

				// ACTIVE_AFTER_ACTION overrides every user's active value with 100.
				if (enableActiveAfterAction)
				{
					activeInitValue = 100;
				}

				// A member who used Elvezo this action gains no Elvezo addition.
				if (member.analyzeParam.isUseElvezo)
				{
					elvezoAddValue = 0;
				}

				member.EndAction(activeInitValue, elvezoAddValue, targetIsDead,
					this.actionInfo.isChase, this.actionInfo.isCounter, sequenceDividing, this.actionInfo.useSkill.IsAttackSkill);
			}
			
			yield return this.StartCoroutine(
				this.AfterActionCoroutine(effectIdList, motionFilePathList, this.actionInfo.useSkill.sound));
			
			// Runs after the after-action wait, so the final attack's effects and motions are done
			// first.
			if (this.actionInfo.isFinalAttack)
			{
				user.EnemyDeathFinish();
			}

			// Follow-ups run only for a main action that is not a chase or counter, and only on an
			// undivided skill or its resumed pass.
			if (!this.actionInfo.isChase && !this.actionInfo.isCounter)
			{
				if (!hasDivideSequence || this.actionInfo.isResumeDivide)
				{
					if (user.IsPlayer)
					{
						// Replay queues the same skill again with the same users and targets.
						this.CheckElvezoReplaySequence();

						// The link combo stack is emptied only when a link combo skill was
						// actually queued.
						if (this.CheckElvezoLinkCombo(user))
						{
							BattleManager.ClearLinkComboStack();
						}
					}
					if (user.IsLive)
					{
						// All phase-shift return attacks finish before the revival counter,
						// counter and chase checks run.
						if (this.CheckPhaseShift(user, this.actionInfo.targetList))
						{
							while (this.phaseShiftAttakingNum > 0)
							{
								yield return 0;
							}
						}
						// Each check returns at once unless the sides match. Revival counter and
						// counter need an enemy user and a player target, and chase needs a player
						// user and an enemy target, so at most one side's checks act.
						this.CheckElvezoRevivalCounter(user, target);
						this.CheckCounterAttack(user, target);
						this.CheckChaseAttack(this.actionInfo.userList, target);
					}

					if (user.IsPlayer)
					{
						BattleManager.UpdateAutoElvezoSystem(true);
						BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.TOTAL_TURN, 1);
					}
				}
			}

			// The skill combo grows on player non-normal skills and is reset by any enemy skill.
			if (user.IsPlayer)
			{
				if (!this.actionInfo.useSkill.IsNormalAttack)
				{
					BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SKILL_COMBO, 1);
					if (this.actionInfo.useSkill.IsCoop)
					{
						BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.COOP_SKILL_COUNT, 1);
					}
				}
			}
			else
			{
				BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SKILL_COMBO);
			}

			// Each player attack skill ORs the user's element into NowAttackElement.
			// BattleManager.CheckNowOldAttackElement decides which element combo grows while the
			// other resets, and the current value then becomes OldAttackElement.
			if (user.IsPlayer && this.actionInfo.useSkill.IsAttackSkill)
			{
				BattleManager.NowAttackElement |= user.charaParam.Element;
				if (BattleManager.CheckNowOldAttackElement)
				{
					BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SAME_ELEMENT_COMBO, 1);
					BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.DIFFERENT_ELEMENT_COMBO);
				}
				else
				{
					BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.DIFFERENT_ELEMENT_COMBO, 1);
					BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SAME_ELEMENT_COMBO);
				}
				BattleManager.OldAttackElement = BattleManager.NowAttackElement;
			}			
			
			// Passes false only for the first pass of a divided skill.
			this.actionInfo.Clear((!hasDivideSequence || this.actionInfo.isResumeDivide));
			
			// These turn-wide flags are reset after every skill action, including the coop flag
			// that UseElvezoSystemCoroutine set.
			BattleManager.CoopElvezoSysActioning = false;
			BattleManager.TurnElvezoSysActioning = false;
			BattleManager.IsAllElementElvezoSysActioning = false;
			BattleManager.IsCritical = false;
			for (int i = 0; i < BattleManager.BattleCharaList.Count; ++i)
			{
				BattleManager.BattleCharaList[i].EndTurn();
			}
			// Last step, so isActioning stays true through every follow-up wait above.
			this.isActioning = false;
		}

		/// <summary>
		/// Pays up to two resources for each of up to three users. Slot 1 charges userList[0];
		/// slots 2 and 3 charge only when their usedCharaId is above 0 and the user list is long
		/// enough.
		/// </summary>
		private void PaySkillUseResource(short useRatio)
		{
			// user is reassigned per slot and is also passed by ref to IsCoopOpenCharacter.
			var user = this.actionInfo.userList[0];
			this.PayResourceChara(this.actionInfo.useSkill.ch1_SpendRes1,
				BattleCommon.GetSpendValueAtBattle(
					user,
					this.actionInfo.useSkill.ch1_SpendValue1, ref this.actionInfo.useSkill, false,
					BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
				user,
				useRatio);
			this.PayResourceChara(this.actionInfo.useSkill.ch1_SpendRes2,
				BattleCommon.GetSpendValueAtBattle(
					user,
					this.actionInfo.useSkill.ch1_SpendValue2, ref this.actionInfo.useSkill, false,
					BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
				user,
				useRatio);
				
			if (this.actionInfo.useSkill.usedCharaId2 > 0 && this.actionInfo.userList.Count >= 2)
			{
				user = this.actionInfo.userList[1];
				this.PayResourceChara(this.actionInfo.useSkill.ch2_SpendRes1,
					BattleCommon.GetSpendValueAtBattle(
						user, 
						this.actionInfo.useSkill.ch2_SpendValue1, ref this.actionInfo.useSkill, false,
						BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
					user,
					useRatio);
				this.PayResourceChara(this.actionInfo.useSkill.ch2_SpendRes2,
					BattleCommon.GetSpendValueAtBattle(
						user,
						this.actionInfo.useSkill.ch2_SpendValue2, ref this.actionInfo.useSkill, false,
						BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
					user,
					useRatio);
			}
			
			if (this.actionInfo.useSkill.usedCharaId3 > 0 && this.actionInfo.userList.Count >= 3)
			{
				user = this.actionInfo.userList[2];
				this.PayResourceChara(this.actionInfo.useSkill.ch3_SpendRes1,
					BattleCommon.GetSpendValueAtBattle(
						user,
						this.actionInfo.useSkill.ch3_SpendValue1, ref this.actionInfo.useSkill, false,
						BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
					user,
					useRatio);
				this.PayResourceChara(this.actionInfo.useSkill.ch3_SpendRes2,
					BattleCommon.GetSpendValueAtBattle(
						user,
						this.actionInfo.useSkill.ch3_SpendValue2, ref this.actionInfo.useSkill, false,
						BattleCommon.IsCoopOpenCharacter(ref user, this.actionInfo.coopOpenuserList)),
					user,
					useRatio);
			}
		}

		/// <summary>
		/// Does nothing when the resource type or amount is 0, and ignores types other than MP and
		/// HP. A ratio other than 100 scales the cost and rounds up; for example, 15 at 50 gives
		/// ceil(7.5) = 8.
		/// </summary>
		private void PayResourceChara(short resType, int payValue, BattleCharacter user, short useRatio)
		{
			if (resType == 0 || payValue == 0)
			{
				return;
			}
			
			if (useRatio != 100)
			{
				payValue = Mathf.CeilToInt(payValue * (useRatio / 100f));
			}
			
			CharacterParameter cp = user.charaParam;
			switch ((SkillData.RES)resType)
			{
			case SkillData.RES.MP:
				// UseMp takes a short, so the amount is narrowed here.
				var mp = (short)payValue;
				cp.UseMp(mp);
				GuiManager.BattleWindow.UpdateMp(user.battleCharaIndex, cp.Mp, cp.MaxMp);
				break;

			case SkillData.RES.HP:
				user.UseHp(payValue);
				GuiManager.BattleWindow.UpdateHp(user.battleCharaIndex, cp.Hp, cp.MaxHp);
				break;

			default:
				break;
			}
		}

		/// <summary>
		/// Fires only when an enemy attacked a live, non-breakaway player holding PHYSICAL_COUNTER,
		/// and the recorded hit was physical. That player then aims the first entry of its command
		/// skill list back at the attacker. A magic or unrecorded hit returns early.
		/// </summary>
		private void CheckCounterAttack(BattleCharacter user, BattleCharacter target)
		{
			if (user.IsPlayer || target.IsEnemy || !target.IsLive || target.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY))
			{
				return;
			}

			BUFF_TYPE buffType;
			if (BattleCommon.IsPhysicalAttackCollision(this.colManageValType))
			{
				buffType = BUFF_TYPE.PHYSICAL_COUNTER;
			}
			else
			{
				return;
			}

			if (target.IsBuff(buffType))
			{
				SkillData skillData;
				if (!ParameterManager.GetSkillData(target.charaParam.commandSkillList[0].skillId, out skillData))
				{
					return;
				}

				var useUserList = new List<BattleCharacter>();
				useUserList.Add(target);
				if (!BattleCommon.IsAvailableSkill(target, skillData.id, true, true, true))
				{
					return;
				}

				var useTargetList = new List<BattleCharacter>();
				useTargetList.Add(user);
				target.SetUseSkillPlayer(useUserList, useTargetList, ref skillData, true, false, true, ELEMENT.NONE);
			}
		}

		/// <summary>
		/// After a player's action on an enemy, every other live, non-breakaway player outside the
		/// user list that holds the chase buff matching the recorded hit kind queues its first
		/// command skill on the same target. Each qualifying character queues separately.
		/// </summary>
		private void CheckChaseAttack(List<BattleCharacter> userList, BattleCharacter target)
		{
			if (OtherExtention.IsNullOrEmpty(userList) || userList[0].IsEnemy || target.IsPlayer)
			{
				return;
			}

			BUFF_TYPE buffType;
			if (BattleCommon.IsPhysicalAttackCollision(this.colManageValType))
			{
				buffType = BUFF_TYPE.PHYSICAL_CHASE;
			}
			else if (BattleCommon.IsMagicAttackCollision(this.colManageValType))
			{
				buffType = BUFF_TYPE.MAGIC_CHASE;
			}
			else
			{
				return;
			}

			for (int i = 0; i < BattleManager.BattleCharaList.Count; ++i)
			{
				var chara = BattleManager.BattleCharaList[i];
				if (chara.IsEnemy || !chara.IsLive || userList.Contains(chara)
				    || chara.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY))
				{
					continue;
				}

				if (chara.IsBuff(buffType))
				{
					SkillData skillData;
					if (!ParameterManager.GetSkillData(chara.charaParam.commandSkillList[0].skillId, out skillData))
					{
						continue;
					}
					if (!BattleCommon.IsAvailableSkill(chara, skillData.id, true, true, true))
					{
						continue;
					}

					var useUserList = new List<BattleCharacter>();
					useUserList.Add(chara);
					var useTargetList = new List<BattleCharacter>();
					useTargetList.Add(target);
					chara.SetUseSkillPlayer(useUserList, useTargetList, ref skillData, true, true, false, ELEMENT.NONE, true);
				}
			}
		}

		/// <summary>
		/// When the Elvezo system is enabled and the list holds REPLAY_SEQUENCE, the owner queues
		/// the same skill again if it is still available.
		/// </summary>
		private void CheckElvezoReplaySequence()
		{
			if (!BattleManager.IsElvezoSysValueEnable || OtherExtention.IsNullOrEmpty(this.actionInfo.elvezoList)
			    || this.actionInfo.elvezoList.FindIndex(x => x.type == (short)ELVEZO_SYSTEM_TYPE.REPLAY_SEQUENCE) < 0)
			{
				return;
			}

			var sysSkillData = this.actionInfo.useSkill;
			// Fresh lists are built so the queued action does not hold actionInfo's own list
			// objects.
			var useUserList = new List<BattleCharacter>();
			useUserList.AddRange(this.actionInfo.userList);
			if (!BattleCommon.IsAvailableSkill(this.actionInfo.ownerChara, sysSkillData.id, true, true, true))
			{
				return;
			}

			var useTargetList = new List<BattleCharacter>();
			useTargetList.AddRange(this.actionInfo.targetList);
			this.actionInfo.ownerChara.SetUseSkillPlayer(useUserList, useTargetList, ref sysSkillData, true, true, false, this.actionInfo.selectElement, true);
			for (int i = 0; i < useUserList.Count; ++i)
			{
				useUserList[i].EyeFlash();
			}
		}
		
		/// <summary>
		/// Returns true only when the LINK_COMBO skill was queued. It needs the system enabled, an
		/// available attack skill with coop users, and at least one default target.
		/// </summary>
		private bool CheckElvezoLinkCombo(BattleCharacter user)
		{
			if (!BattleManager.IsElvezoSysValueEnable || OtherExtention.IsNullOrEmpty(this.actionInfo.elvezoList)
			    || this.actionInfo.elvezoList.FindIndex(x => x.type == (short)ELVEZO_SYSTEM_TYPE.LINK_COMBO) < 0)
			{
				return false;
			}

			var elvezoData = this.actionInfo.elvezoList.Find(x => x.type == (short)ELVEZO_SYSTEM_TYPE.LINK_COMBO);
			if (!BattleCommon.IsAvailableSkill(user, elvezoData.skillId, true, true, true))
			{
				return false;
			}

			SkillData skillData;
			if (!ParameterManager.GetSkillData(elvezoData.skillId, out skillData) || !skillData.IsAttackSkill)
			{
				return false;
			}
			var coopUserList = skillData.GetCoopUserList();
			if (OtherExtention.IsNullOrEmpty(coopUserList))
			{
				return false;
			}
			
			var useTargetList = new List<BattleCharacter>();
			// -1 when the first target is no longer a live enemy; the value is passed by ref to
			// the target search.
			int targetIndex = this.actionInfo.targetList[0].IsLiveEnemy
				? this.actionInfo.targetList[0].battleCharaIndex : -1;
			var indexList = BattleCommon.GetDefaultSkillTargetIndexList(
				ref skillData, user.battleCharaIndex, ref targetIndex);
			if (!OtherExtention.IsNullOrEmpty(indexList))
			{
				for (int i = 0; i < indexList.Count; ++i)
				{
					useTargetList = OtherExtention.SafeAdd(useTargetList,
						BattleManager.BattleCharaList[indexList[i]]);
				}
			}
			if (OtherExtention.IsNullOrEmpty(useTargetList))
			{
				return false;
			}
			
			user.SetUseSkillPlayer(coopUserList, useTargetList, ref skillData, true, true, false, this.actionInfo.selectElement, true);
			// The gauge is paid here because UseElvezoSystemCoroutine held it back for LINK_COMBO.
			this.UseElvezoGauge();

			return true;
		}
		
		/// <summary>
		/// When an enemy hit a live, non-breakaway player and the list holds REVIVAL_COUNTER, that
		/// player side queues the entry's attack skill around the attacker. value2 is passed
		/// through to the availability check and the queued skill.
		/// </summary>
		private void CheckElvezoRevivalCounter(BattleCharacter user, BattleCharacter target)
		{
			if (user.IsPlayer || target.IsEnemy || !target.IsLive || target.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY))
			{
				return;
			}
			if (!BattleManager.IsElvezoSysValueEnable || OtherExtention.IsNullOrEmpty(this.actionInfo.elvezoList)
			    || this.actionInfo.elvezoList.FindIndex(x => x.type == (short)ELVEZO_SYSTEM_TYPE.REVIVAL_COUNTER) < 0)
			{
				return;
			}

			var elvezoData = this.actionInfo.elvezoList.Find(x => x.type == (short)ELVEZO_SYSTEM_TYPE.REVIVAL_COUNTER);
			if (!BattleCommon.IsAvailableSkill(target, elvezoData.skillId, true, true, false, true, (short)elvezoData.value2))
			{
				return;
			}

			SkillData skillData;
			if (!ParameterManager.GetSkillData(elvezoData.skillId, out skillData) || !skillData.IsAttackSkill)
			{
				return;
			}
			var coopUserList = skillData.GetCoopUserList();
			if (OtherExtention.IsNullOrEmpty(coopUserList))
			{
				return;
			}

			var useTargetList = new List<BattleCharacter>();
			// -1 when the first user is no longer a live enemy, for the same target search as the
			// link combo.
			int targetIndex = this.actionInfo.userList[0].IsLiveEnemy
				? this.actionInfo.userList[0].battleCharaIndex : -1;
			var indexList = BattleCommon.GetDefaultSkillTargetIndexList(
				ref skillData, target.battleCharaIndex, ref targetIndex);
			if (!OtherExtention.IsNullOrEmpty(indexList))
			{
				for (int i = 0; i < indexList.Count; ++i)
				{
					useTargetList = OtherExtention.SafeAdd(useTargetList,
						BattleManager.BattleCharaList[indexList[i]]);
				}
			}
			if (OtherExtention.IsNullOrEmpty(useTargetList))
			{
				return;
			}

			target.SetUseSkillPlayer(coopUserList, useTargetList, ref skillData, true, true, false, this.actionInfo.selectElement, false,
				(short)elvezoData.value2);
			// Paid here for the same reason as the link combo: REVIVAL_COUNTER held it back.
			this.UseElvezoGauge();

			// The sound and eye flash run once for each coop user.
			for (int i = 0; i < coopUserList.Count; ++i)
			{
				SoundManager.PlaySEWithSheet("SE_SYSTEM", 1043, AudioPlayerCri.seCategory.seCategoryMain);
				coopUserList[i].EyeFlash();
			}
		}

		/// <summary>
		/// Starts only for a player user with EXTRA_ATTACK hitting an enemy while no extra attack
		/// runs. The flag is set before the coroutine starts, so a second call in the same frame is
		/// refused.
		/// </summary>
		public void CheckExtraAttack(BattleCharacter userChara, BattleCharacter target)
		{
			if (userChara == null || target == null || this.isExtraAttacking
			    || userChara.IsEnemy || target.IsPlayer || !userChara.IsBuff(BUFF_TYPE.EXTRA_ATTACK))
			{
				return;
			}
			this.isExtraAttacking = true;
			this.StartCoroutine(this.ExtraAttackCoroutine(userChara));
		}

		/// <summary>
		/// Plays the user's first command skill against the current action's targets on its own
		/// sequence. The buff is counted and the flag cleared even when the skill data is missing.
		/// </summary>
		private IEnumerator ExtraAttackCoroutine(BattleCharacter userChara)
		{
			SkillData skillData;
			if (ParameterManager.GetSkillData(userChara.charaParam.commandSkillList[0].skillId, out skillData))
			{
				var effectIdList = skillData.GetEffectIdList();
				yield return this.StartCoroutine(this.CreateSkillAssetResourceCoroutine(effectIdList, null, skillData.sound));

				ActionInfo atkActInfo = new ActionInfo();
				atkActInfo.Create(userChara, this.actionInfo.targetList, this.actionInfo.userList, ref skillData, -1);
				atkActInfo.isExtraAttack = true;
				
				yield return this.StartCoroutine(this.btlActSeqExtraAtk.ActionSequenceStartCotroutine(atkActInfo));
			
				this.btlActSeqExtraAtk.Clear();
				this.RemoveSkillAssetResource(effectIdList, null, skillData.sound);
			}

			userChara.CountUpBuffUpdate(BUFF_TYPE.EXTRA_ATTACK);
			this.isExtraAttacking = false;
		}

		/// <summary>
		/// Returns true only when return attacks were started. It needs an enemy attacking a
		/// player-side first target, a target with PHASE_SHIFT, and a recorded physical, magic or
		/// special hit.
		/// </summary>
		private bool CheckPhaseShift(BattleCharacter user, List<BattleCharacter> targetList)
		{
			if (user.IsPlayer || targetList[0].IsEnemy)
			{
				return false;
			}

			int index = targetList.FindIndex(x => x.IsBuff(BUFF_TYPE.PHASE_SHIFT));
			if (index < 0)
			{
				return false;
			}

			var target = targetList[index];
			if (!BattleCommon.IsPhysicalAttackCollision(this.colManageValType)
			    && !BattleCommon.IsMagicAttackCollision(this.colManageValType)
			    && !BattleCommon.IsSpecialAttackCollision(this.colManageValType))
			{
				return false;
			}

			// The buff use is counted before the damage check, so it counts even when nothing is
			// returned.
			target.CountUpBuffUpdate(BUFF_TYPE.PHASE_SHIFT);
			int totalDamage = target.GetAndResetPhaseShiftReturnDamage();
			if (totalDamage <= 0)
			{
				return false;
			}

			// Attackers are live players other than the shift holder that are not breakaway,
			// stone, frozen or stopped.
			var attackerList = BattleManager.BattleCharaList.FindAll(

				x => x != target && x.IsLivePlayer
				&& !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)
				&& !x.IsDebuffAny(DEBUFF_TYPE.STONE, DEBUFF_TYPE.FREEZE, DEBUFF_TYPE.STOP));

			if (OtherExtention.IsNullOrEmpty(attackerList))
			{
				return false;
			}

			// Total damage is split evenly and rounded down; for example, 100 over 3 attackers
			// gives 33 each.
			int avaregeDamage = Mathf.FloorToInt((float)totalDamage / attackerList.Count);

			for (int i = 0; i < attackerList.Count; ++i)
			{
				// Counted before the start, so an attacker that exits at once during
				// StartCoroutine brings the count back without it ever going negative.
				this.phaseShiftAttakingNum++;
				this.StartCoroutine(this.PhaseShiftAttackCoroutine(attackerList[i], user, avaregeDamage, i));
			}

			return true;
		}

		/// <summary>
		/// Builds a one-user action carrying phaseShiftDamage, preloads its assets, plays it on
		/// slot index, and runs the after-action wait. On every exit path it releases its count in
		/// phaseShiftAttakingNum.
		/// </summary>
		private IEnumerator PhaseShiftAttackCoroutine(BattleCharacter chara, BattleCharacter target, int damage, int index)
		{
			// Only two sequence slots exist; attackers with index 2 or higher exit here and
			// release the count they took in phaseShiftAttakingNum.
			if (index > 1)
			{
				this.phaseShiftAttakingNum--;
				yield break;
			}

			SkillData skillData;
			if (ParameterManager.GetSkillData(chara.charaParam.commandSkillList[0].skillId, out skillData))
			{
				var userList = new List<BattleCharacter>();
				userList.Add(chara);

				var targetList = new List<BattleCharacter>();
				targetList.Add(target);

				ActionInfo actInfo = new ActionInfo();
				actInfo.Create(chara, targetList, userList, ref skillData, -1);
				actInfo.isPhaseShiftAttack = true;
				actInfo.phaseShiftDamage = damage;

				var effectIdList = skillData.GetEffectIdList();
				var mainPathList = this.GetMotionFilePathList(ref actInfo);

				yield return this.StartCoroutine(
					this.CreateSkillAssetResourceCoroutine(effectIdList, mainPathList, skillData.sound));
				yield return this.StartCoroutine(this.btlActSeqPhaseShift[index].ActionSequenceStartCotroutine(actInfo));
				this.btlActSeqPhaseShift[index].Clear();

				yield return this.StartCoroutine(
					this.AfterActionCoroutine(effectIdList, mainPathList, skillData.sound));
			}

			this.phaseShiftAttakingNum--;
		}

		/// <summary>
		/// Plays a fixed skill as a sublimation attack. On the player side it hits the current
		/// targets with the ELVEZO_UP bonus added to colValueRatio; on the enemy side it hits the
		/// current users. Nothing waits for it to finish.
		/// </summary>
		private IEnumerator SublimateElvezoSystemCoroutine(BattleCharacter user)
		{
			SkillData sublimateElvezoSkillData;
			if (ParameterManager.GetSkillData(16113, out sublimateElvezoSkillData))
			{
				ActionInfo sublimateElvezoActInfo = new ActionInfo();
				var sublimateElvezoUserList = new List<BattleCharacter>();
				sublimateElvezoUserList.Add(user);
				if (this.actionInfo.ownerChara.IsPlayer)
				{
					var elvezoTargetList = this.actionInfo.targetList;
					sublimateElvezoActInfo.Create(user, elvezoTargetList, sublimateElvezoUserList,
						ref sublimateElvezoSkillData, -1);
					if (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.ELVEZO_UP))
					{
						sublimateElvezoActInfo.colValueRatio += (short)BattleManager.AutoElvezoSystemData.value2;
					}
				}
				else
				{
					var elvezoTargetList = this.actionInfo.userList;
					sublimateElvezoActInfo.Create(user, elvezoTargetList, sublimateElvezoUserList,
						ref sublimateElvezoSkillData, -1);
				}
				sublimateElvezoActInfo.isElvezoSysAction = true;
				sublimateElvezoActInfo.isSublimateElvezoAttack = true;
				
				yield return this.StartCoroutine(this.btlActSeqSublimationElvezoSys.ActionSequenceStartCotroutine(sublimateElvezoActInfo));
				
				this.btlActSeqSublimationElvezoSys.Clear();
			}
		}

		/// <summary>
		/// Item path: loads assets, pays costs, may consume the item, and plays the sequence. It
		/// then waits for any Elvezo action, closes the owner's action, and ends the turn for every
		/// character.
		/// </summary>
		private IEnumerator UseItemCoroutine()
		{
			var effectIdList = this.GetEffectIdList();
			var mainPathList = this.GetMotionFilePathList(ref this.actionInfo);
			yield return this.StartCoroutine(
				this.CreateSkillAssetResourceCoroutine(effectIdList, mainPathList, this.actionInfo.useSkill.sound));

			// Unlike skills, items always reset idle and clear the count-no-reset mark.
			for (int i = 0; i < this.actionInfo.userList.Count; ++i)
			{
				this.actionInfo.userList[i].ResetIdleMotion();

				if (BattleManager.IsElvezoSysCountNoResetChara(this.actionInfo.userList[i]))
				{
					BattleManager.ClearElvezoSysCountNoResetChara();
				}
			}

			var user = this.actionInfo.ownerChara;
			var target = this.actionInfo.targetList[0];
			bool usedItem = false;

			if (!this.actionInfo.ignoreResource)
			{
				this.PaySkillUseResource((short)this.actionInfo.useResourceRatio);
				if (this.actionInfo.useItem.type == ITEM_TYPE.CONSUM)
				{
					// The item is removed only when the roll exceeds ItemSaving; with ItemSaving
					// 30, a roll of 30 or lower keeps it.
					int rand = Common.RandomRange(1, 100);
					if (rand > user.charaParam.ItemSaving)
					{
						ItemManager.RemoveHaveItem(this.actionInfo.useItem.param.id, 1);
						usedItem = true;
					}
				}
			}

			yield return this.StartCoroutine(this.btlActSeq.ActionSequenceStartCotroutine(this.actionInfo));

			while (BattleManager.IsElvezoSysActioning)
			{
				yield return 0;
			}

			// ITEM_NO_COST gives the item back only when one was actually removed.
			if (usedItem && this.btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.ITEM_NO_COST))
			{
				ItemManager.AddHaveItem(this.actionInfo.useItem.param.id, 1);
			}
			
			this.btlActSeq.Clear();

			bool targetIsDead = !target.IsLive;
			bool hasDivideSequence = this.actionInfo.useSkill.HasDivideSequence;
			bool sequenceDividing = hasDivideSequence && !this.actionInfo.isResumeDivide;
			// アイテム使用は反撃しないのでaddのチェック
			short elvezoAddValue = user.analyzeParam.isUseElvezo ? (short)0 : this.actionInfo.useSkill.ch1_elvezoAdditionValue;

			// The owner is the only user closed here, with the skill's slot 1 values.
			user.EndAction(this.actionInfo.useSkill.ch1_activeInitialValue, elvezoAddValue, targetIsDead,
				this.actionInfo.isChase, this.actionInfo.isCounter, sequenceDividing, this.actionInfo.useSkill.IsAttackSkill);

			yield return this.StartCoroutine(
				this.AfterActionCoroutine(effectIdList, mainPathList, this.actionInfo.useSkill.sound));

			if (user.IsPlayer)
			{
				BattleManager.UpdateAutoElvezoSystem(true);
				BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.TOTAL_TURN, 1);
			}

			if (this.actionInfo.useItem.param.id == 1008)
			{
				TrophyManager.Unlock(TrophyManager.TROPHY_ID.TROPHY_LAST_ELIXIR);
			}

			// Called without an argument, unlike the skill path.
			this.actionInfo.Clear();
			BattleManager.TurnElvezoSysActioning = false;
			BattleManager.IsAllElementElvezoSysActioning = false;
			BattleManager.IsCritical = false;
			for (int i = 0; i < BattleManager.BattleCharaList.Count; ++i)
			{
				BattleManager.BattleCharaList[i].EndTurn();
			}
			this.isActioning = false;
		}

		/// <summary>
		/// Collects the skill's effect IDs plus those of every skill in the Elvezo list, then
		/// removes empty IDs. Duplicates are kept.
		/// </summary>
		private List<string> GetEffectIdList()
		{
			var effectIdList = this.actionInfo.useSkill.GetEffectIdList();
			if (!OtherExtention.IsNullOrEmpty(this.actionInfo.elvezoList))
			{
				for (int i = 0; i < this.actionInfo.elvezoList.Count; ++i)
				{
					SkillData setSkillData;
					if (ParameterManager.GetSkillData(this.actionInfo.elvezoList[i].skillId, out setSkillData))
					{
						effectIdList = OtherExtention.SafeAddRange(effectIdList, setSkillData.GetEffectIdList());
					}
				}
			}
			if (!OtherExtention.IsNullOrEmpty(effectIdList))
			{
				effectIdList.RemoveAll(x => OtherExtention.IsNullOrEmpty(x));
			}
			return effectIdList;
		}

		/// <summary>
		/// Scans the skill's sequence data for move, rotate and motion-play steps. It resolves each
		/// step's character and collects animation clip paths, skipping resident clips and empty
		/// names. The result stays null when nothing is collected.
		/// </summary>
		private List<string> GetMotionFilePathList(ref ActionInfo actInfo)
		{
			List<string> motionFilePathList = null;
			BattleActionSequenceData baSeqData;

			if (ParameterManager.GetBattleActionSequenceData(actInfo.useSkill.id, out baSeqData))
			{
				for (int i = 0; i < baSeqData.eventTimingList.Count; ++i)
				{
					for (int j = 0; j < baSeqData.eventTimingList[i].methodList.Count; ++j)
					{
						switch ((BattleActionSequenceData.METHOD)baSeqData.eventTimingList[i].methodList[j].methodName)
						{
						case BattleActionSequenceData.METHOD.CHARA_MOVE:
						case BattleActionSequenceData.METHOD.CHARA_ROTATE:
						case BattleActionSequenceData.METHOD.CHARA_MOTION_PLAY:
						case BattleActionSequenceData.METHOD.CHARA_MOTION_PLAY_NEXT:
							BattleCharacter target =
								this.btlActSeq.GetBattleCharaFromIdOrMemberConst(
									baSeqData.eventTimingList[i].methodList[j].argument1, actInfo.ownerChara, actInfo);

							if (target == null)
							{
								// continue moves on to the next method entry, as break would.
								continue;
							}

							var motionString = baSeqData.eventTimingList[i].methodList[j].argument2;
							if (Common.IsResidentStateOrClip(target.fieldCharacter, motionString))
							{
								break;
							}

							if (OtherExtention.IsNullOrEmpty(motionString))
							{
								break;
							}
							else
							{
								var filePath = Common.GetAnimationClipFilePath(target.animator, motionString);
								motionFilePathList = OtherExtention.SafeAdd(motionFilePathList, filePath);
							}

							break;
						}
					}
				}
			}
			if (!OtherExtention.IsNullOrEmpty(motionFilePathList))
			{
				motionFilePathList.RemoveAll(x => OtherExtention.IsNullOrEmpty(x));
			}
			return motionFilePathList;
		}

		/// <summary>
		/// Loads the clips one after another, then waits until the callback count reaches the list
		/// size. The caller passes only a non-empty list.
		/// </summary>
		private IEnumerator PreLoadMotionCoroutine(List<string> motionFilePathList)
		{
			int loadedCount = 0;
			for (int i = 0; i < motionFilePathList.Count; ++i)
			{
				yield return this.StartCoroutine(ResourceManager.LoadResource<AnimationClip>(motionFilePathList[i],
					(resulr, animClip) =>
					{
						++loadedCount;
					}, ResourceManager.loadCategory.loadCategoryDynamic));
			}
			
			while (loadedCount < motionFilePathList.Count)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Every preload from skills, items, extra attacks and phase shifts counts toward the
		/// collection threshold.
		/// </summary>
		private IEnumerator CreateSkillAssetResourceCoroutine(List<string> effectIdList, List<string> motionFilePathList, string soundName)
		{
			++this.skillUseCount;
			
			// メモリリーク対策。50回使用されたら強制GC
			if (this.skillUseCount >= 50)
			{
				System.GC.Collect();
				yield return Resources.UnloadUnusedAssets();
				this.skillUseCount = 0;
			}
			
			// "0" is treated like no sound, so no cue sheet is added.
			if (!OtherExtention.IsNullOrEmpty(soundName)
				&& soundName != "0")
			{
				SoundManager.AddCueSheet(soundName, soundName);
			}
			if (!OtherExtention.IsNullOrEmpty(effectIdList))
			{
				yield return this.StartCoroutine(EffectManager.PreLoadEffectCoroutine(effectIdList));
			}
			if (!OtherExtention.IsNullOrEmpty(motionFilePathList))
			{
				yield return this.StartCoroutine(this.PreLoadMotionCoroutine(motionFilePathList));
			}
		}

		/// <summary>
		/// Destroys the effects, then drops static resources from the caller's list in place and
		/// unloads only what remains. Motions go to BattleManager instead of being unloaded.
		/// </summary>
		private void RemoveSkillAssetResource(List<string> effectIdList, List<string> motionFilePathList, string soundName)
		{
			if (!OtherExtention.IsNullOrEmpty(effectIdList))
			{
				EffectManager.DestroyEffect(effectIdList);
				effectIdList.RemoveAll(x => ResourceManager.IsStaticResource(x));

				EffectManager.UnLoadEffect(effectIdList);
			}

			BattleManager.AddLoadedMotion(motionFilePathList);

			if (!OtherExtention.IsNullOrEmpty(soundName))
			{
				SoundManager.RemoveCueSheet(soundName);
			}
		}

		/// <summary>
		/// Revives each queued character at its heal rate, counts its AUTO_RAISE buff, then empties
		/// the queue so each entry applies once.
		/// </summary>
		private void StartAutoRaise()
		{
			if (this.autoRaiseList.Count > 0)
			{
				for (int i = 0; i < this.autoRaiseList.Count; ++i)
				{
					this.autoRaiseList[i].battleChara.RebirthPlayer(false, this.autoRaiseList[i].healHpRate);
					this.autoRaiseList[i].battleChara.CountUpBuffUpdate(BUFF_TYPE.AUTO_RAISE);
				}
				this.autoRaiseList.Clear();
			}
		}

		/// <summary>
		/// Entries are applied on the next after-action wait; adding a character twice queues it
		/// twice.
		/// </summary>
		public void SetAutoRaise(BattleCharacter battleChara, float healHpRate)
		{
			this.autoRaiseList.Add(new AutoRaiseInfo(battleChara, healHpRate));
		}

		/// <summary>
		/// Does nothing during the first pass of a divided skill or when no character has
		/// elvezoCharaId. It applies each list entry's effect, records and announces it, runs
		/// Sublimate, pays the gauge unless held back, and updates the counters. With ADD_SEQUENCE
		/// it then waits for the first hit and plays the added skill.
		/// </summary>
		public IEnumerator UseElvezoSystemCoroutine()
		{
			if (this.actionInfo.useSkill.HasDivideSequence && !this.actionInfo.isResumeDivide)
			{
				yield break;
			}

			var elvezoUser = BattleManager.GetBattleChara(this.actionInfo.elvezoCharaId);
			if (elvezoUser == null)
			{
				yield break;
			}
			elvezoUser.analyzeParam.isUseElvezo = true;

			// The last ADD_SEQUENCE entry in the list wins.
			int addSequenceIndex = -1;
			// Held back for ADD_SEQUENCE, which pays after the hit, and for LINK_COMBO and
			// REVIVAL_COUNTER, which pay when their follow-ups fire.
			bool useElvezoGaugeNow = true;

			int deffenceElvezoSkillId = 0;
			bool hasCollisionPower = false;

			for (int i = 0; i < this.actionInfo.elvezoList.Count; ++i)
			{
				switch (this.actionInfo.elvezoList[i].type)
				{
				case (short)ELVEZO_SYSTEM_TYPE.ADD_SEQUENCE:
					addSequenceIndex = i;
					useElvezoGaugeNow = false;
					break;

				case (short)ELVEZO_SYSTEM_TYPE.CHANGE_ALL:
					// For each side already among the targets, that side's characters from
					// GetOtherBattleChara are appended to the target list.
					bool targetPlayer = OtherExtention.IsNullOrEmpty(this.actionInfo.targetList)
						? false : this.actionInfo.targetList.FindIndex(x => x.IsPlayer) >= 0;
					bool targetEnemy = OtherExtention.IsNullOrEmpty(this.actionInfo.targetList)
						? false : this.actionInfo.targetList.FindIndex(x => x.IsEnemy) >= 0;
					if (targetPlayer)
					{
						this.actionInfo.targetList = OtherExtention.SafeAddRange(this.actionInfo.targetList,
							BattleManager.GetOtherBattleChara(null, false, true));
					}
					if (targetEnemy)
					{
						this.actionInfo.targetList = OtherExtention.SafeAddRange(this.actionInfo.targetList,
							BattleManager.GetOtherBattleChara(null, true, true));
					}
					break;

				case (short)ELVEZO_SYSTEM_TYPE.TIME_EXTENSION:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.ABSOLUTE_CRITICAL:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.CUT_DAMAGE:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.NOT_DAMAGE:
					// NOT_DAMAGE and REPLAY_SEQUENCE store the buff's first skill id, or -1 when
					// it has none, for Sublimate, and count the buff use. A later entry overwrites
					// an earlier one.
					if (elvezoUser.IsBuff(BUFF_TYPE.ELVEZO_NOT_DAMAGE))
					{
						var buffInfo = elvezoUser.charaParam.GetBuffInfo(BUFF_TYPE.ELVEZO_NOT_DAMAGE);
						deffenceElvezoSkillId = OtherExtention.IsNullOrEmpty(buffInfo.skillIdList)
							? -1 : buffInfo.skillIdList[0];
						
						elvezoUser.CountUpBuffUpdate(BUFF_TYPE.ELVEZO_NOT_DAMAGE);
					}
					break;

				case (short)ELVEZO_SYSTEM_TYPE.COUNTER:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.REPLAY_SEQUENCE:
					if (elvezoUser.IsBuff(BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE))
					{
						var buffInfo = elvezoUser.charaParam.GetBuffInfo(BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE);
						deffenceElvezoSkillId = OtherExtention.IsNullOrEmpty(buffInfo.skillIdList)
							? -1 : buffInfo.skillIdList[0];

						elvezoUser.CountUpBuffUpdate(BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE);
					}
					break;

				case (short)ELVEZO_SYSTEM_TYPE.IGNORE_DEBUFF:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.LINK_COMBO:
					useElvezoGaugeNow = false;
					break;

				case (short)ELVEZO_SYSTEM_TYPE.REVIVAL_COUNTER:
					useElvezoGaugeNow = false;
					break;

				case (short)ELVEZO_SYSTEM_TYPE.COUNT_NO_RESET:
					BattleManager.SetElvezoSysCountNoResetChara(elvezoUser);
					break;

				case (short)ELVEZO_SYSTEM_TYPE.CHANGE_SPECIAL:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.CHANGE_ALL_ELEMENT:
					BattleManager.IsAllElementElvezoSysActioning = true;
					break;
				
				case (short)ELVEZO_SYSTEM_TYPE.ACTIVE_AFTER_ACTION:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.ITEM_NO_COST:
					break;

				case (short)ELVEZO_SYSTEM_TYPE.CRITICAL_UP:
					break;
				}
				
				// If any entry's skill attacks or heals, no separate sublimation attack is started
				// below.
				SkillData data;
				if (ParameterManager.GetSkillData(this.actionInfo.elvezoList[i].skillId, out data))
				{
					if (data.IsAttackSkill || data.IsHealSkill)
					{
						hasCollisionPower = true;
					}
				}

				int id = Common.ConvetBravestoryElvezoSystemID(this.actionInfo.elvezoList[i].id);
				SaveDataManager.AddNewElvezoSystem(id);
				GuiManager.BattleWindow.ShowElvezoSysAnnounce(this.actionInfo.elvezoList[i].name);
			}

			// Gets 0 when neither buff applied, -1 when a buff had no skill ids, or that skill id.
			this.Sublimate(elvezoUser, deffenceElvezoSkillId);

			if (useElvezoGaugeNow)
			{
				this.UseElvezoGauge();
			}
			SoundManager.PlaySE(221, AudioPlayerCri.seCategory.seCategoryMain);

			if (elvezoUser.IsPlayer && this.actionInfo.useSkill.IsCoop)
			{
				SaveDataManager.AddCoopElvezoSystemCount();
				BattleManager.CoopElvezoSysActioning = true;
			}
			// The owner's side decides whether this counts as an attack or a defence use.
			if (this.actionInfo.ownerChara.IsPlayer)
			{
				BattleManager.AddBattlePersonalCounter(elvezoUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_ATTACK_COUNT, 1);
			}
			else
			{
				BattleManager.AddBattlePersonalCounter(elvezoUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_DEFFENCE_COUNT, 1);
			}
			BattleManager.TurnElvezoSysActioning = true;
			BattleManager.AddBattlePersonalCounter(elvezoUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_USE_COUNT, 1);
			BattleManager.ResetBattlePersonalCounter(elvezoUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_NON_USE_COUNT);
			BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.ELVEZO_SYS_COUNT, 1);
			SaveDataManager.Military_AddElvezoSystemCount(1);

			// Only an ADD_SEQUENCE entry with a positive skill id plays an added sequence.
			if (addSequenceIndex >= 0 && this.actionInfo.elvezoList[addSequenceIndex].skillId > 0)
			{
				// Waits until CollisionHit reports a hit from the main sequence.
				while (!this.isCollisionHit)
				{
					yield return 0;	
				}
				yield return this.StartCoroutine(this.btlActSeqElvezoSys.WaitTimeCoroutine(0.2f));
				this.UseElvezoGauge();

				SkillData elvezoSkillData;
				if (ParameterManager.GetSkillData(this.actionInfo.elvezoList[addSequenceIndex].skillId, out elvezoSkillData))
				{
					// Targets follow the added skill's target kind; any other kind falls back to
					// the main action's first target.
					List<BattleCharacter> targetList = null;
					if (elvezoSkillData.IsTargetAll || elvezoSkillData.IsTargetPlayerAndEnemyAll)
					{
						targetList = BattleManager.BattleCharaList.FindAll(x => x.IsLive);
					}
					else if (elvezoSkillData.IsTargetAllLiveDeadPlayer)
					{
						targetList = BattleManager.BattleCharaList.FindAll(x => x.IsPlayer);
					}
					else if (elvezoSkillData.IsTargetAllDeadPlayer)
					{
						targetList = BattleManager.BattleCharaList.FindAll(x => x.IsDeadPlayer);
					}
					else if (elvezoSkillData.IsTargetAllPlayer)
					{
						targetList = BattleManager.BattleCharaList.FindAll(x => x.IsLivePlayer);
					}
					else if (elvezoSkillData.IsTargetAllEnemy)
					{
						targetList = BattleManager.BattleCharaList.FindAll(x => x.IsLiveEnemy);
					}
					else if (elvezoSkillData.IsTargetSelfAndRivalAll)
					{
						targetList = OtherExtention.SafeAddRange(targetList, 
							BattleManager.BattleCharaList.FindAll(x => x.IsLiveEnemy));
						targetList = OtherExtention.SafeAdd(targetList, elvezoUser);
					}
					else if (elvezoSkillData.IsTargetSelf)
					{
						targetList = OtherExtention.SafeAdd(targetList, elvezoUser);
					}
					else if (elvezoSkillData.IsTargetSelfAndRival)
					{
						targetList = OtherExtention.SafeAdd(targetList, this.actionInfo.targetList[0]);
						targetList = OtherExtention.SafeAdd(targetList, elvezoUser);
					}
					else
					{
						targetList = OtherExtention.SafeAdd(targetList, this.actionInfo.targetList[0]);
					}

					targetList.RemoveAll(x => x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
					
					// Invisible enemies are removed whichever side is acting.
					targetList.RemoveAll(x => x.IsEnemy && x.IsBuffAny(BUFF_TYPE.INVISIBLE));
					if (OtherExtention.IsNullOrEmpty(targetList))
					{
						// Stops with the gauge already paid above.
						yield break;
					}

					ActionInfo elvezoActInfo = new ActionInfo();
					// The player side uses the computed targets plus the ELVEZO_UP bonus. The
					// enemy side aims at the current users and uses the computed list only for the
					// empty check.
					if (this.actionInfo.ownerChara.IsPlayer)
					{
						var elvezoTargetList = targetList;
						elvezoActInfo.Create(elvezoUser, elvezoTargetList, this.actionInfo.userList,
							ref elvezoSkillData, -1);
						if (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.ELVEZO_UP))
						{
							elvezoActInfo.colValueRatio += (short)BattleManager.AutoElvezoSystemData.value2;
						}
					}
					else
					{
						var elvezoTargetList = this.actionInfo.userList;
						elvezoActInfo.Create(elvezoUser, elvezoTargetList, this.actionInfo.userList,
							ref elvezoSkillData, -1);
					}
					elvezoActInfo.isElvezoSysAction = true;
					
					// Without an attack or heal entry, and with a rate other than 1, the
					// sublimation attack is started but not waited for, so it plays alongside the
					// added sequence.
					if (!hasCollisionPower)
					{
						// A elvezoRate of exactly 1 means no sublimation bonus, so no sublimation
						// attack starts.
						if (elvezoUser.sublimationBonus.elvezoRate != 1)
						{
							this.StartCoroutine(this.SublimateElvezoSystemCoroutine(elvezoUser));
						}
					}

					yield return this.StartCoroutine(this.btlActSeqElvezoSys.ActionSequenceStartCotroutine(elvezoActInfo));
					
					this.btlActSeqElvezoSys.Clear();
				}
			}
			else
			{
				if (!hasCollisionPower)
				{
					if (elvezoUser.sublimationBonus.elvezoRate != 1)
					{
						this.StartCoroutine(this.SublimateElvezoSystemCoroutine(elvezoUser));
					}
				}
			}
		}

		/// <summary>
		/// On the player side every user spends 100; on the enemy side only the character with
		/// elvezoCharaId does, if it exists.
		/// </summary>
		public void UseElvezoGauge()
		{
			if (this.actionInfo.ownerChara.IsPlayer)
			{
				for (int i = 0; i < this.actionInfo.userList.Count; ++i)
				{
					this.actionInfo.userList[i].UseElvezoGauge(100);
				}
			}
			else
			{
				var c = BattleManager.GetBattleChara(this.actionInfo.elvezoCharaId);
				if (c != null)
				{
					c.UseElvezoGauge(100);
				}
			}
		}

		/// <summary>
		/// Sets isSublimate on the Elvezo user. A character whose materia are all sublimated is
		/// marked true with no roll and no effect. A successful roll plays a sound and effect and
		/// bumps the counters.
		/// </summary>
		private void Sublimate(BattleCharacter user, int skillId)
		{
			if (user.charaParam.IsAllMateriaSublimation())
			{
				user.analyzeParam.isSublimate = true;
				return;
			}
			// Once the party SUBLIATE counter reaches 9, no roll happens until that counter is
			// reset.
			if (BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SUBLIATE) >= 9)
			{
				return;
			}
			// Item actions roll on the materia for the item's skill, using the first target's
			// level.
			if (this.actionInfo.useItemSkillId > 0)
			{
				var itemId = user.charaParam.GetMateriaUniqueItemIdFromSkillId(this.actionInfo.useItemSkillId);
				user.analyzeParam.isSublimate =
					BattleManager.Sublimate(user.charaParam, itemId, this.actionInfo.targetList[0].charaParam.charaStatus.baseStatus.lv);
			}
			else if (this.actionInfo.ownerChara.IsPlayer)
			{
				var itemId = user.charaParam.GetMateriaUniqueItemIdFromSkillId(this.actionInfo.useSkill.id);
				user.analyzeParam.isSublimate =
					BattleManager.Sublimate(user.charaParam, itemId, this.actionInfo.targetList[0].charaParam.charaStatus.baseStatus.lv);
			}
			else
			{
				// For an enemy action the defender rolls on the buff skill id from
				// UseElvezoSystemCoroutine, or rolls passively when it is 0, using the attacker's
				// level.
				if (skillId != 0)
				{
					var itemId = user.charaParam.GetMateriaUniqueItemIdFromSkillId(skillId);
					user.analyzeParam.isSublimate =
						BattleManager.Sublimate(user.charaParam, itemId,
							this.actionInfo.ownerChara.charaParam.charaStatus.baseStatus.lv);
				}
				else
				{
					user.analyzeParam.isSublimate = BattleManager.PassiveSublimate(user.charaParam, this.actionInfo.ownerChara.charaParam.charaStatus.baseStatus.lv);
				}
			}
			if (user.analyzeParam.isSublimate)
			{
				SoundManager.PlaySEWithSheet("SE_SYSTEM", 1098, AudioPlayerCri.seCategory.seCategoryMain);
				EffectManager.PlayEffectNoLoad("eff_com_0015_01_01",
					user.transform.position + BattleCommon.SUBLIMATION_EFFECT_OFFSET, (Transform)null, false);
				SaveDataManager.Military_AddSublimationCount(1);
				BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SUBLIATE, 1);
			}
		}

		/// <summary>
		/// Only the first physical or magic hit kind of an action is kept; later hits and other
		/// kinds only set the hit flag. For example, a magic hit followed by a physical one stays
		/// magic, so CheckCounterAttack does not fire.
		/// </summary>
		public void CollisionHit(short colManageValType)
		{
			if (this.colManageValType < 0)
			{
				if (BattleCommon.IsPhysicalAttackCollision(colManageValType)
					|| BattleCommon.IsMagicAttackCollision(colManageValType))
				{
					this.colManageValType = colManageValType;
				}
			}
			this.isCollisionHit = true;
		}

		/// <summary>
		/// One queued revival: the character to revive and the heal rate passed to RebirthPlayer.
		/// </summary>
		private struct AutoRaiseInfo
		{
			public BattleCharacter battleChara;
			public float healHpRate;

			public AutoRaiseInfo(BattleCharacter battleChara, float healHpRate)
			{
				this.battleChara = battleChara;
				this.healHpRate = healHpRate;
			}
		}
	}
}
