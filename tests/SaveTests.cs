using System;
using System.IO;
using System.Reflection;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// A save slot written through SteamManager into the remote storage and read back.
	/// </summary>
	[Collection("Engine")]
	public class SaveTests : IDisposable
	{
		private const int SLOT = 3;

		private readonly string oldDirectory = Directory.GetCurrentDirectory();
		private readonly string directory = Path.Combine(Path.GetTempPath(), "elvezo-save-" + Guid.NewGuid().ToString("N"));
		private readonly PlayerControl leader;

		public SaveTests()
		{
			EngineLoop.Reset();
			Directory.CreateDirectory(directory);
			Directory.SetCurrentDirectory(directory);
			// The master tables as ParameterManager allocates them; their data files do not ship.
			ParameterManager.Initialize().MoveNext();
			SaveDataManager.Initialize(true);
			// As GameManager starts a game: the held-item records get their empty names.
			ItemManager.Initialize();

			CommonTests.CreatePlayers();

			// The floor the party stands on, as a scene change leaves it.
			FloorDataInfo floor = new FloorDataInfo();
			floor.id = "MA_0010_01";
			typeof(SceneManager).GetField("floorInfo", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(SingletonMonoBehaviour<SceneManager>.Instance, floor);

			leader = new GameObject("leader").AddComponent<PlayerControl>();
			leader.SetCharacterParameter(ParameterManager.GetCharacterParameter(2));
			FieldPartyManager.AddPartyMember(leader);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(directory, true);
		}

		[Fact]
		public void SlotKeepsTheGameStateUntilLoaded()
		{
			Common.AddPartyMember(2);
			Common.AddPartyMember(5);
			Common.SetMoney(1234);
			Common.SetEventFlag("FLAG_04201_01", true);
			ParameterManager.GetCharacterParameter(2).charaStatus.baseStatus.lv = 12;
			leader.transform.position = new Vector3(3.0f, 0.0f, -4.0f);
			ShiningPointRepopData spot = new ShiningPointRepopData();
			spot.getPlayTime = 5000;
			spot.dropItem.getNum = 3;
			Common.SetShiningPointRepopData(7, spot);

			Assert.False(SaveDataManager.IsExistSaveData(SLOT));
			SaveDataManager.Save(SLOT);
			Assert.True(SaveDataManager.IsExistSaveData(SLOT));

			// A new game in between.
			SaveDataManager.Initialize(false);
			ParameterManager.GetCharacterParameter(2).charaStatus.baseStatus.lv = 1;
			Assert.Equal(0u, Common.GetMoney());

			Assert.True(SaveDataManager.Load(SLOT));
			Assert.Equal(1234u, Common.GetMoney());
			Assert.True(Common.GetEventFlag("FLAG_04201_01"));
			Assert.Equal(new[] { 2, 0, 0 }, ParameterManager.FieldMember);
			Assert.True(Common.IsPartyMember(5));
			Assert.Equal((short)12, ParameterManager.GetCharacterParameter(2).charaStatus.baseStatus.lv);
			Assert.Equal("MA_0010_01", SaveDataManager.GetSaveFloor());
			Assert.Equal(new Vector3(3.0f, 0.0f, -4.0f), SaveDataManager.GetSavePosition());
			Assert.Equal(5000, Common.GetShiningPointRepopData(7).getPlayTime);
			Assert.Equal((ushort)3, Common.GetShiningPointRepopData(7).dropItem.getNum);
		}
	}
}
