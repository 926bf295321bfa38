using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// Common's shared rules, read and written through the save state the game keeps
	/// (SaveDataManager, ParameterManager, EventManager).
	/// </summary>
	[Collection("Engine")]
	public class CommonTests : IDisposable
	{
		public CommonTests()
		{
			EngineLoop.Reset();
			// Empty master tables, as ParameterManager.Initialize allocates them before loading.
			ParameterManager pm = SingletonMonoBehaviour<ParameterManager>.Instance;
			foreach (FieldInfo field in typeof(ParameterManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				Type type = field.FieldType;
				if (field.GetValue(pm) == null && type.IsGenericType
					&& (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
				{
					field.SetValue(pm, Activator.CreateInstance(type));
				}
			}
			SaveDataManager.Initialize(true);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
		}

		/// <summary>
		/// Puts a table into ParameterManager, as Unpack leaves it.
		/// </summary>
		internal static void SetTable(string name, object value)
		{
			ParameterManager pm = SingletonMonoBehaviour<ParameterManager>.Instance;
			typeof(ParameterManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pm, value);
		}

		/// <summary>
		/// The seven player records, as Unpack leaves them, and the roster built from them.
		/// </summary>
		internal static void CreatePlayers(short activeSpeed = 0)
		{
			var players = new Dictionary<int, PlayerCharacter>();
			for (int id = 1; id <= 7; ++id)
			{
				MarshalPlayerCharacter m = new MarshalPlayerCharacter();
				m.id = id;
				m.activeSpeed = activeSpeed;
				players.Add(id, new PlayerCharacter());
				players[id].SetParameter(m);
			}
			SetTable("playerCharacterParameter", players);
			ParameterManager.CreateCharacterParameter();
		}

		[Fact]
		public void MoneyIsKeptInTheSaveStateAndClamped()
		{
			Common.SetMoney(100);
			Common.AddMoney(50);
			Assert.Equal(150u, SaveDataManager.GetMoney());

			// Paying more than is held leaves the balance as it was.
			Assert.False(Common.CheckEnoughMoney(200));
			Common.SubMoney(200);
			Assert.Equal(150u, Common.GetMoney());
			Common.SubMoney(150);
			Assert.Equal(0u, Common.GetMoney());

			Common.AddMoney(uint.MaxValue);
			Assert.Equal(99999999u, Common.GetMoney());
		}

		[Fact]
		public void FieldMembersFillFreeSlotsAndLeaveGapsWhenRemoved()
		{
			Common.AddFieldMember(1);
			Common.AddFieldMember(1);
			Common.AddFieldMember(0);
			Common.AddFieldMember(3);
			Common.AddFieldMember(2);
			Common.AddFieldMember(4);
			Assert.Equal(new[] { 1, 3, 2 }, ParameterManager.FieldMember);
			Assert.False(Common.IsFieldMember(4));

			// A removed member leaves its slot empty, so removing slot by slot empties the field.
			Common.RemoveFieldMember(ParameterManager.FieldMember[0]);
			Common.RemoveFieldMember(ParameterManager.FieldMember[1]);
			Assert.Equal(new[] { 0, 0, 2 }, ParameterManager.FieldMember);
			Assert.Equal(1, ParameterManager.FieldMemberNum);

			Common.AddFieldMember(5);
			Common.SetupFieldMember();
			Assert.Equal(new[] { 5, 2, 0 }, ParameterManager.FieldMember);
		}

		[Fact]
		public void ReserveMembersArePartyMembersOffTheField()
		{
			for (int id = 1; id <= 4; ++id)
			{
				Common.AddPartyMember(id);
			}
			Common.AddFieldMember(1);
			Common.AddFieldMember(2);
			Assert.Equal(2, ParameterManager.PartyMemberNum);
			Assert.True(Common.IsPartyMember(3));
			Assert.False(Common.IsPartyMember(0));
		}

		[Fact]
		public void SwitchMemberSwapsMovesInAndLeaves()
		{
			Common.AddFieldMember(1);
			Common.AddFieldMember(2);

			// Both on the field: they trade places.
			Common.SwitchMember(1, 2);
			Assert.Equal(new[] { 2, 1, 0 }, ParameterManager.FieldMember);

			// A reserve member takes the slot of the field member it is switched with.
			Common.SwitchMember(1, 5);
			Assert.Equal(new[] { 2, 5, 0 }, ParameterManager.FieldMember);

			// The empty slot (id 0) switched with a reserve member takes that member in.
			Common.SwitchMember(0, 6);
			Assert.Equal(new[] { 2, 5, 6 }, ParameterManager.FieldMember);

			// A field member switched with the empty slot leaves the field.
			Common.SwitchMember(5, 0);
			Assert.Equal(new[] { 2, 0, 6 }, ParameterManager.FieldMember);
		}

		[Fact]
		public void BattleExpWithoutTheResultWindowAddsToTheStoredExpAndLevelsUp()
		{
			ParameterManager.Initialize().MoveNext();
			var levels = new Dictionary<int, List<CharacterLvParameter>>();
			for (int id = 1; id <= 7; ++id)
			{
				CharacterLvParameter lv1 = new CharacterLvParameter { id = id, lv = 1, needExp = 10 };
				CharacterLvParameter lv2 = new CharacterLvParameter { id = id, lv = 2, needExp = 20 };
				levels.Add(id, new List<CharacterLvParameter> { lv1, lv2 });
			}
			SetTable("characterLvParameter", levels);
			CreatePlayers();
			Common.AddFieldMember(1);
			CharacterParameter chara = ParameterManager.GetCharacterParameter(1);
			chara.charaStatus.exp = 6;

			BattleResultData result = new BattleResultData();
			result.exp = 5;
			result.expBonus = 1;
			GuiManager.SimpleResult_Field(result);

			// 6 held + 6 won = 12: level 2 takes 10 of it.
			Assert.Equal((short)2, chara.charaStatus.baseStatus.lv);
			Assert.Equal(2, chara.charaStatus.exp);
		}

		[Fact]
		public void EventFlagsByNameAreKeptInTheSaveState()
		{
			Common.SetEventFlag("FLAG_04201_01", true);
			Assert.True(Common.GetEventFlag("FLAG_04201_01"));
			Assert.True(EventManager.IsEventFlag("FLAG_04201_01"));
			Assert.False(Common.GetEventFlag("FLAG_04202_01"));

			// Enemies follow the party's level only once the game is cleared.
			Assert.False(Common.IsEnemyLevelToPlayerAverageLevel());
			Common.SetEventFlag(Common.GAME_CLEAR_FLAG, true);
			Assert.True(Common.IsEnemyLevelToPlayerAverageLevel());

			Common.SetEventFlag("FLAG_04201_01", false);
			Assert.False(Common.GetEventFlag("FLAG_04201_01"));

			// A new game clears the save state.
			Common.SetEventFlag("FLAG_04202_01", true);
			SaveDataManager.Initialize(false);
			Assert.False(Common.GetEventFlag("FLAG_04202_01"));
		}

		[Fact]
		public void EventVariablesLiveInTheirIndexBlock()
		{
			Common.SetEventVariable(5, 90.0f, EVENT_FLAG_INDEX.GIMMICK);
			Assert.Equal(90.0f, Common.GetEventVariable(5, EVENT_FLAG_INDEX.GIMMICK));
			Assert.Equal(90.0f, SaveDataManager.GetEventVariable(5 + (uint)EVENT_FLAG_INDEX.GIMMICK));
			Assert.Equal(0.0f, Common.GetEventVariable(5, EVENT_FLAG_INDEX.MAIN_EVENT));
		}

		[Fact]
		public void SellCountsAreKeptPerShopFromShop100()
		{
			Assert.Equal(100, Common.GetSerialNumber("SHOP_100"));

			Assert.True(Common.AddSellCount(101, 2001, 3));
			Assert.Equal(3u, Common.GetSellCount(101, 2001));
			Assert.Equal(0u, Common.GetSellCount(100, 2001));
			// Shops below SHOP_100 have no counters.
			Assert.False(Common.AddSellCount(99, 2001, 3));

			Assert.True(Common.ResetSellCount(101, 2001, 5));
			Assert.Equal(0u, Common.GetSellCount(101, 2001));
		}

		[Fact]
		public void CharacterIdsAndIndexesConvertBothWays()
		{
			string name = Common.IndexIdToCharacterId("1");
			Assert.Equal(((CHARACTER_ID)1).ToString(), name);
			Assert.Equal(1, Common.CharacterIdToIndex(name));
			Assert.True(Common.IsPlayerId(Common.CharacterIdToIndex(name)));

			// An id without a name stays its number.
			Assert.Equal("12345", Common.IndexIdToCharacterId("12345"));
			Assert.Equal(12345, Common.CharacterIdToIndex("12345"));
			Assert.False(Common.IsPlayerId(12345));
		}

		[Fact]
		public void SeNamesGiveTheirCueSheetAndId()
		{
			string sheet = null;
			int id = 0;
			Assert.True(Common.GetSEParameter("SE_EVENT_12", ref sheet, ref id, false));
			Assert.Equal("SE_EVENT", sheet);
			Assert.Equal(12, id);

			Assert.True(Common.GetSEParameter("232", ref sheet, ref id, false));
			Assert.Equal("SE_SYSTEM", sheet);
			Assert.Equal(232, id);

			// BGM names are cue sheets of their own, not SE cues.
			Assert.False(Common.GetSEParameter("bgm_0020", ref sheet, ref id, false));
		}

		private static ItemData Item(int id, ITEM_TYPE type)
		{
			ItemData item = new ItemData();
			item.param.id = id;
			item.type = type;
			return item;
		}

		private static LotTable Lot(LotTable.DROP_TYPE type, params LotItemData[] items)
		{
			LotTable table = new LotTable();
			// Present data numbers its lots from 1.
			table.dropType = (short)((int)type + 1);
			table.list = new List<LotItemData>(items);
			return table;
		}

		private static LotItemData Entry(int itemId, short num, short rate)
		{
			LotItemData entry = new LotItemData();
			entry.itemId = itemId;
			entry.getNum = num;
			entry.getRate = rate;
			return entry;
		}

		private static void SetDropTables()
		{
			var items = new Dictionary<int, ItemData>();
			foreach (int id in new[] { 1001, 1002, 2001, 2002 })
			{
				items.Add(id, Item(id, id < 2000 ? ITEM_TYPE.CONSUM : ITEM_TYPE.MATERIAL));
			}
			SetTable("itemDataParameter", items);

			PresentData present = new PresentData();
			present.tableList = new List<LotTable>
			{
				Lot(LotTable.DROP_TYPE.TYPE_NORMAL, Entry(1001, 2, 100), Entry(1002, 1, 0)),
				Lot(LotTable.DROP_TYPE.TYPE_OVERKILL, Entry(2001, 1, 100)),
				Lot(LotTable.DROP_TYPE.TYPE_FIRE, Entry(2002, 1, 0)),
			};
			SetTable("presentDataParameter", new Dictionary<int, PresentData> { { 4001, present } });
		}

		[Fact]
		public void DropsComeOnlyFromTheLotsOfTheKill()
		{
			SetDropTables();

			// The rare entry of the normal lot has no chance and the fire lot is not drawn.
			List<DropItemData> drops = Common.GetDropItems(4001, LotTable.DROP_FLG.NORMAL | LotTable.DROP_FLG.OVERKILL, 0, 0, false);
			Assert.Equal(new[] { 1001, 2001 }, drops.ConvertAll(d => d.item.param.id));
			Assert.Equal(2, drops[0].getNum);
			Assert.False(drops[0].isRareDrop);

			// The rare bonus makes the rare entry win the normal lot.
			drops = Common.GetDropItems(4001, LotTable.DROP_FLG.NORMAL, 100, 0, false);
			Assert.Single(drops);
			Assert.Equal(1002, drops[0].item.param.id);
			Assert.True(drops[0].isRareDrop);

			// A full drop gives every entry of the drawn lots.
			drops = Common.GetDropItems(4001, LotTable.DROP_FLG.NORMAL | LotTable.DROP_FLG.FIRE, 0, 0, true);
			Assert.Equal(new[] { 1001, 1002, 2002 }, drops.ConvertAll(d => d.item.param.id));

			Assert.Empty(Common.GetDropItems(4999, LotTable.DROP_FLG.NORMAL, 0, 0, false));
		}

		[Fact]
		public void ItemIdStringsFindTheItemOfTheirKind()
		{
			var items = new Dictionary<int, ItemData>
			{
				{ 1014, Item(1014, ITEM_TYPE.CONSUM) },
				{ 7003, Item(7003, ITEM_TYPE.COOKING) },
				{ 2003, Item(2003, ITEM_TYPE.MATERIAL) },
			};
			SetTable("itemDataParameter", items);

			Assert.Equal(1014, Common.ItemIdToIndex("ITEM_CNS_014"));
			Assert.Equal(7003, Common.ItemIdToIndex("ITEM_DSH_003"));
			Assert.Equal(0, Common.ItemIdToIndex("ITEM_CNS_003"));
		}

		[Fact]
		public void WeaponsAddedBeyondTheFreeRecordsStopWhenTheRecordsRunOut()
		{
			SetTable("itemDataParameter", new Dictionary<int, ItemData> { { 100, Item(100, ITEM_TYPE.WEAPON) } });
			List<HaveItemInfo> free = SaveDataManager.GetFreeItemList();
			free.RemoveRange(2, free.Count - 2);

			// Each weapon takes a record of its own: two of the three fit.
			Assert.NotNull(ItemManager.AddHaveItem(100, 3));
			Assert.Empty(SaveDataManager.GetFreeItemList());
		}
	}
}
