using System;
using System.IO;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// A story event runs as a Lua script through EventControl and the shipped start file
	/// do_coroutine.lua.out, yielding to the frame loop between its steps.
	/// </summary>
	[Collection("Engine")]
	public class EventTests : IDisposable
	{
		private readonly string oldDirectory = Directory.GetCurrentDirectory();
		private readonly string directory = Path.Combine(Path.GetTempPath(), "elvezo-event-" + Guid.NewGuid().ToString("N"));

		public EventTests()
		{
			EngineLoop.Reset();
			string eventDirectory = Path.Combine(directory, "Assets", "StreamingAssets", "data", "event");
			Directory.CreateDirectory(eventDirectory);
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Elvezo.csproj")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			File.Copy(Path.Combine(root, "Assets", "StreamingAssets", "data", "event", "do_coroutine.lua.out"),
				Path.Combine(eventDirectory, "do_coroutine.lua.out"));
			File.WriteAllText(Path.Combine(eventDirectory, "TEST_EVENT.lua.out"),
				"SetFlag(" + (int)GLOBALFLAG.FLAG_01101_01 + ", 1)\n" +
				"coroutine.yield(0.5)\n" +
				"SetFlag(" + (int)GLOBALFLAG.FLAG_01102_01 + ", 1)\n");
			Directory.SetCurrentDirectory(directory);
			// The master tables as ParameterManager allocates them; their data files do not ship.
			ParameterManager.Initialize().MoveNext();
			SaveDataManager.Initialize(true);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(directory, true);
		}

		[Fact]
		public void EventScriptRunsStepByStepAndEnds()
		{
			EventControl control = new GameObject("Event").AddComponent<EventControl>();
			control.isEventCheck = false;
			control.eventFileName = "TEST_EVENT";
			control.DoEvent();

			EngineLoop.Step();
			Assert.True(control.running);
			Assert.Equal(1, EventManager.GetFlag((int)GLOBALFLAG.FLAG_01101_01));
			Assert.Equal(0, EventManager.GetFlag((int)GLOBALFLAG.FLAG_01102_01));

			// Half a second at 60 frames a second, and the script's last step.
			for (int i = 0; i < 40; i++) EngineLoop.Step();
			Assert.Equal(1, EventManager.GetFlag((int)GLOBALFLAG.FLAG_01102_01));
			Assert.False(control.running);
		}
	}
}
