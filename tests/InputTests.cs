using System;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// Pad and keyboard input read once a frame by InputManager, pressed through the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class InputTests : IDisposable
	{
		public InputTests()
		{
			EngineLoop.Reset();
			GameManager.Language = LANGUAGE.JP;
			InputManager.ResetPadSetting();
		}

		public void Dispose()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void KeyboardOverridesTheStickAndARestingStickReadsCentred()
		{
			Input.SetAxis("Horizontal", 0.2f);
			EngineLoop.Step();
			Assert.Equal(0.0f, InputManager.Horizontal);

			Input.SetKey(KeyCode.D, true);
			EngineLoop.Step();
			Assert.Equal(UiCommon.StickInputValue, InputManager.Horizontal);
		}

		[Fact]
		public void DecideIsSeenOnThePressFrameAndSwapsInEnglish()
		{
			Input.SetButton("Circle", true);
			EngineLoop.Step();
			Assert.True(InputManager.IsCircle);
			EngineLoop.Step();
			Assert.False(InputManager.IsCircle);
			Input.SetButton("Circle", false);

			// The English pad layout decides with the Cross button.
			GameManager.Language = LANGUAGE.EN;
			InputManager.ResetPadSetting();
			Input.SetButton("Cross", true);
			EngineLoop.Step();
			Assert.True(InputManager.IsCircle);
			Assert.False(InputManager.IsCross);
		}
	}
}
