/*
 * Jumps the game straight to a scene for debugging. Change sets the event progression, clears
 * every GLOBALFLAG scenario flag and then raises only the listed ones, looks up the scene's floor
 * data and switches to it, and finally replaces the field party with the given member ids.
 */
using UnityEngine;
using Elvezo;
using UnityEngine.UI;
using System;

namespace Elvezo
{
	public class DebugSceneChangerUtility
	{
		private static bool CanChange()
		{
			return true;
		}

		public static void Change(string scene, int eventId, int[] fieldMemberIdList = null, string[] activeScenarioEventFlags = null)
		{
			if (!CanChange()) return;
			
			// 進行度
			EventManager.SetProgression(Convert.ToInt32(eventId));
			
			// シナリオフラグ
			DebugSceneChangerUtility.SetScenarioEventFlagAll(false);
			// Clearing all flags first means only the listed flags end up true; a null list leaves
			// every flag cleared.
			DebugSceneChangerUtility.SetScenarioEventFlags(activeScenarioEventFlags, true);

			// フロアデータが存在するかチェック
			string floorData = ParameterManager.GetFloorData(scene);
			if (floorData == null)
			{
				Debug.LogError(scene + "はフロアデータに登録されていません。");
			}
			
			// 今回参加しているメンバーを切り替える
			SceneManager.ChangeScene(floorData);
			DebugSceneChangerUtility.SetPartyMember(fieldMemberIdList);
		}

		private static void SetPartyMember(int[] needMemberIdList)
		{
			// A null list keeps the current party; otherwise field slots 0, 1 and 2 are emptied
			// before the given ids are added as field and party members.
			if(needMemberIdList == null) return;

			//いったん全員捨てる
			Common.RemoveFieldMember(ParameterManager.FieldMember[0]);
			Common.RemoveFieldMember(ParameterManager.FieldMember[1]);
			Common.RemoveFieldMember(ParameterManager.FieldMember[2]);

			//指定した人を加える
			foreach(int needMemberId in needMemberIdList)
			{
				Common.AddFieldMember(needMemberId);
				Common.AddPartyMember(needMemberId);
			}

			// The party refresh runs as a coroutine started through GameManager.StartIE.
			GameManager.StartIE(FieldPartyManager.UpdatePartyMember(null));

		}

		
		public static void SetScenarioEventFlagAll(bool val)
		{
			foreach (var name in Enum.GetValues(typeof(GLOBALFLAG)))
			{
				// Each enum member's name is turned into a flag index with GetEventFlagIndex.
				EventManager.SetScenarioEventFlag(EventManager.GetEventFlagIndex(name.ToString()), val);
			}
		}

		public static void SetScenarioEventFlags(string[] activeScenarioEventFlags, bool val)
		{
			if (activeScenarioEventFlags == null) return;

			foreach (String scenario in activeScenarioEventFlags)
			{
				EventManager.SetScenarioEventFlag(EventManager.GetEventFlagIndex(scenario), val);
			}
		}
	}
}
