/*
 * Checks UI components built on bare GameObjects, stepping EngineLoop where frames matter. It
 * covers selection moves and locks among linked choices in a UiBaseWindow, the hold-repeat steps,
 * tag conversion, and Japanese line breaking by HyphenationJpn. It also covers InfiniteScroll's
 * pooled rows, UiFadeInOut fades, result-window experience reaching level 99, and a select balloon
 * taking pad input. Private serialized fields are filled by reflection through SetField, as a
 * prefab would fill them. Each test starts and ends with EngineLoop.Reset, so objects made in one
 * test do not reach the next.
 */
using System;
using System.Collections.Generic;
using Elvezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// The UI's rules: moving the selection between linked choices, locked choices, the hold
	/// repeat steps, message tags, Japanese line breaking, the pooled scroll list and fades.
	/// </summary>
	[Collection("Engine")]
	public class UiTests : IDisposable
	{
		public UiTests()
		{
			EngineLoop.Reset();
		}

		public void Dispose()
		{
			EngineLoop.Reset();
		}

		// A UI object: its Transform is a RectTransform.
		private static GameObject NewUiObject(string name)
		{
			GameObject go = new GameObject(name);
			// Components that read rectTransform need one on the object.
			go.AddComponent<RectTransform>();
			return go;
		}

		#region choices

		// A window with choices linked up and down into a ring, as the camp menu links its entries.
		private static UiShopAccessoriesCommon[] MakeRing(UiBaseWindow window, int count, List<string> log)
		{
			// Each choice's choicesNumber is its index in the array.
			UiShopAccessoriesCommon[] choices = new UiShopAccessoriesCommon[count];
			for (int i = 0; i < count; i++)
			{
				choices[i] = new GameObject("choice" + i).AddComponent<UiShopAccessoriesCommon>();
				choices[i].choicesNumber = i;
				// The loop variable of a for loop is shared by all iterations, so each callback
				// captures its own copy and logs the right index.
				int no = i;
				// Log entries read like "1 on se": the index, then on or off, then se when the
				// sound flag is set.
				choices[i].AddOnSelect((flag, se) => log.Add(no + (flag ? " on" : " off") + (se ? " se" : "")));
				choices[i].Init(window);
			}
			for (int i = 1; i < count; i++)
			{
				choices[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, choices[i]);
				choices[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, choices[i - 1]);
			}
			// These two links close the ring: up from the first choice reaches the last, and down
			// from the last reaches the first.
			choices[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, choices[count - 1]);
			choices[count - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, choices[0]);

			window.mainChoices = choices[0];
			// The first choice becomes the current one, selected without sound; callers clear the
			// log afterwards.
			choices[0].OnSelect(true, false);
			return choices;
		}

		[Fact]
		public void WindowSelectionMovesAlongTheLink()
		{
			List<string> log = new List<string>();
			UiBaseWindow window = new GameObject("window").AddComponent<UiBaseWindow>();
			UiShopAccessoriesCommon[] choices = MakeRing(window, 3, log);
			log.Clear();

			// OnMove on the current choice updates window.mainChoices itself.
			window.mainChoices.OnMove(UiChoices.MoveDirection.DOWN);
			Assert.Same(choices[1], window.mainChoices);
			Assert.False(choices[0].IsSelect);
			Assert.True(choices[1].IsSelect);
			// The old choice is deselected silently, the new one selected with its sound.
			Assert.Equal(new[] { "0 off", "1 on se" }, log);
		}

		[Fact]
		public void MoveWithoutALinkKeepsTheSelection()
		{
			List<string> log = new List<string>();
			UiBaseWindow window = new GameObject("window").AddComponent<UiBaseWindow>();
			UiShopAccessoriesCommon[] choices = MakeRing(window, 2, log);
			log.Clear();

			// There is no RIGHT link, so the selection stays and no callback fires.
			window.mainChoices.OnMove(UiChoices.MoveDirection.RIGHT);
			Assert.Same(choices[0], window.mainChoices);
			Assert.True(choices[0].IsSelect);
			Assert.Empty(log);
		}

		[Fact]
		public void MovePassesOverHiddenAndSkippedChoices()
		{
			List<string> log = new List<string>();
			UiBaseWindow window = new GameObject("window").AddComponent<UiBaseWindow>();
			UiShopAccessoriesCommon[] choices = MakeRing(window, 4, log);

			// Choice 1 is hidden and choice 2 is skipped, so DOWN from 0 passes both and lands on
			// 3.
			choices[1].SetActive(false);
			choices[2].IsSkip = true;
			window.mainChoices.OnMove(UiChoices.MoveDirection.DOWN);
			Assert.Same(choices[3], window.mainChoices);

			// With every other choice passed over, the way round leads back and nothing moves.
			choices[0].IsSkip = true;
			log.Clear();
			// UP from 3 tries 2 (skipped), 1 (hidden), 0 (now skipped) and wraps round to 3
			// itself.
			window.mainChoices.OnMove(UiChoices.MoveDirection.UP);
			Assert.Same(choices[3], window.mainChoices);
			Assert.Empty(log);
		}

		[Fact]
		public void LockedChoiceIsSelectableButAPressOnlyReachesTheLockCallback()
		{
			List<string> log = new List<string>();
			UiBaseWindow window = new GameObject("window").AddComponent<UiBaseWindow>();
			UiShopAccessoriesCommon[] choices = MakeRing(window, 2, log);
			choices[1].AddOnPress(se => log.Add("press" + (se ? " se" : "")));
			choices[1].AddOnLock((isLock, se) => log.Add((isLock ? "lock" : "unlock") + (se ? " se" : "")));
			log.Clear();

			// Setting the lock redraws it without a sound.
			choices[1].IsLock = true;
			Assert.Equal(new[] { "lock" }, log);

			window.mainChoices.OnMove(UiChoices.MoveDirection.DOWN);
			Assert.Same(choices[1], window.mainChoices);
			log.Clear();
			// A press on a locked choice fires the lock callback with the sound flag instead of
			// the press callback.
			choices[1].OnPress(true);
			Assert.Equal(new[] { "lock se" }, log);

			choices[1].IsLock = false;
			log.Clear();
			choices[1].OnPress(true);
			Assert.Equal(new[] { "press se" }, log);
		}

		[Fact]
		public void HeldInputStepsFromFirstPressToRepeat()
		{
			// The steps run Wait, First, Second, and Second stays Second.
			UiContentSelectState state = UiContentSelectState.Wait;
			state = state.ToNext();
			Assert.Equal(UiContentSelectState.First, state);
			state = state.ToNext();
			Assert.Equal(UiContentSelectState.Second, state);
			Assert.Equal(UiContentSelectState.Second, state.ToNext());
		}

		[Fact]
		public void ContentPositionIsMeasuredDownwardToTheLowerEdge()
		{
			UiShopAccessoriesCommon row = NewUiObject("row").AddComponent<UiShopAccessoriesCommon>();
			// A row 48 high is placed at y = -96. GetPosY returns 144, which is 96 down plus the
			// row's own 48, a positive distance to its lower edge.
			row.rectTransform.sizeDelta = new Vector2(300f, 48f);
			row.SetPosY(2 * -48f);
			Assert.Equal(144f, row.GetPosY());
		}

		#endregion

		#region tags

		[Fact]
		public void SymbolTagsAreConvertedAndOtherAngleTextIsLeft()
		{
			string text = "<color=#ff0000>A</color><MULT>3 <TM> <NAME_PC> <Unknown>";
			List<UiTagData> tags = new List<UiTagData>();
			// Only MULT and TM are convertible tags here. The color markup, NAME_PC and the
			// unknown tag are left as they are.
			Assert.True(UiCommon.CheckTag(text, ref tags));
			Assert.Equal(2, tags.Count);
			Assert.Equal("<color=#ff0000>A</color>\u00D73 \u2122 <NAME_PC> <Unknown>", UiCommon.ConversionTag(text, ref tags));

			List<UiTagData> none = new List<UiTagData>();
			// NAME_ITM is not one of the converted tags, so CheckTag returns false for this text.
			Assert.False(UiCommon.CheckTag("<NAME_ITM> x2", ref none));
		}

		#endregion

		#region line breaking

		// A Text at its default font size, 14: a full-width character is 14 wide, a half-width one 7.
		private static HyphenationJpn MakeText(float width)
		{
			GameObject go = NewUiObject("text");
			Text text = go.AddComponent<Text>();
			// The height is fixed at 40; only the width changes between tests.
			text.rectTransform.sizeDelta = new Vector2(width, 40f);
			return go.AddComponent<HyphenationJpn>();
		}

		[Fact]
		public void LinesBreakAtTheWidthAndKeepTheirOwnBreaks()
		{
			// A width of 70 holds five full-width characters (5 × 14). The eight-character run
			// breaks after お, and the newline already in the text is kept.
			HyphenationJpn hyphenation = MakeText(70f);
			Assert.Equal("あいうえお\nかきく\nさし", hyphenation.GetText("あいうえおかきく\nさし"));
			// Text that fits on one line comes back unchanged.
			Assert.Equal("あい", hyphenation.GetText("あい"));
		}

		[Fact]
		public void PunctuationNeverBeginsALineAndOpeningBracketsNeverEndOne()
		{
			HyphenationJpn hyphenation = MakeText(70f);
			// "。" would begin line 2, so "お" goes down with it.
			Assert.Equal("あいうえ\nお。かき", hyphenation.GetText("あいうえお。かき"));
			// "「" would end line 1, so it goes down with the word it opens.
			Assert.Equal("あいうえ\n「かき」", hyphenation.GetText("あいうえ「かき」"));
		}

		[Fact]
		public void LatinWordsStayWholeAndTheBreakingSpaceIsDropped()
		{
			// 8 half-width letters wide.
			HyphenationJpn hyphenation = MakeText(56f);
			// "abcd efgh" is nine half-width characters, one more than a line holds, so the break
			// replaces the space.
			Assert.Equal("abcd\nefgh", hyphenation.GetText("abcd efgh"));
			// A word longer than a line is cut where the line is full.
			Assert.Equal("abcdefgh\nijkl", hyphenation.GetText("abcdefghijkl"));
		}

		#endregion

		#region infinite scroll

		[Fact]
		public void PooledRowsFollowTheScrollSoRowNSitsInItemNModPool()
		{
			// The grid is the ScrollRect's content, and the 300 × 50 item template is a child of
			// the grid.
			GameObject view = NewUiObject("view");
			ScrollRect scrollRect = view.AddComponent<ScrollRect>();
			GameObject grid = NewUiObject("grid");
			grid.transform.SetParent(view.transform, false);
			scrollRect.content = (RectTransform)grid.transform;
			GameObject itemBase = NewUiObject("item");
			itemBase.transform.SetParent(grid.transform, false);
			((RectTransform)itemBase.transform).sizeDelta = new Vector2(300f, 50f);

			InfiniteScroll scroll = grid.AddComponent<InfiniteScroll>();
			SetField(scroll, "m_itemBase", (RectTransform)itemBase.transform);
			// The pool size: four items are created from the template.
			SetField(scroll, "m_instantiateItemCount", 4);
			scroll.Initialize();
			Assert.Equal(4, scroll.m_itemList.Count);
			// Initialize hides the template and places item n at y = -50n, so item 3 sits at -150.
			Assert.False(itemBase.activeSelf);
			Assert.Equal(-150f, scroll.m_itemList[3].anchoredPosition.y);

			// Scrolled down by 2.5 rows: rows 2 to 5 are shown, row 4 in item 0, row 5 in item 1.
			scrollRect.content.anchoredPosition = new Vector2(0f, 125f);
			// Update is called directly so the items are placed again after the content moves 125
			// up.
			scroll.Update();
			// Row 4 at -200 and row 5 at -250 reuse items 0 and 1, while items 2 and 3 keep rows 2
			// and 3 at -100 and -150.
			Assert.Equal(-200f, scroll.m_itemList[0].anchoredPosition.y);
			Assert.Equal(-250f, scroll.m_itemList[1].anchoredPosition.y);
			Assert.Equal(-100f, scroll.m_itemList[2].anchoredPosition.y);
			Assert.Equal(-150f, scroll.m_itemList[3].anchoredPosition.y);
		}

		/// <summary>
		/// The name must match a private instance field; otherwise GetField returns null and
		/// SetValue throws.
		/// </summary>
		private static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		#endregion

		#region fade

		[Fact]
		public void WindowFadeRaisesTheCanvasGroupAlphaOverTime()
		{
			GameObject go = new GameObject("window");
			CanvasGroup group = go.AddComponent<CanvasGroup>();
			// The CanvasGroup starts fully transparent.
			group.alpha = 0f;
			UiFadeInOut fade = go.AddComponent<UiFadeInOut>();
			fade.Initialize();

			// After two frames the fade is still running, with alpha between its ends; after 60
			// more it has stopped at 1.
			fade.StartCoroutine(fade.ColorAlphaFadeCoroutine(0.3f, Color.clear, 1));
			for (int i = 0; i < 2; i++) EngineLoop.Step();
			Assert.True(fade.fading);
			Assert.InRange(group.alpha, 0.01f, 0.99f);

			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.False(fade.fading);
			Assert.Equal(1f, group.alpha);
		}

		[Fact]
		public void ScreenFadeOutCoversInTheGivenColourAndFadeInUncovers()
		{
			GameObject go = new GameObject("fade");
			Image image = go.AddComponent<Image>();
			image.color = new Color(1f, 1f, 1f, 0f);
			UiFadeInOut fade = go.AddComponent<UiFadeInOut>();
			fade.Initialize();

			// The fade-out over 0.1 seconds is long over after 30 frames, leaving the image fully
			// white.
			fade.StartCoroutine(fade.FadeOutCoroutine(0.1f, Color.white));
			for (int i = 0; i < 30; i++) EngineLoop.Step();
			Assert.True(fade.BlackOut);
			Assert.Equal(Color.white, image.color);

			fade.StartCoroutine(fade.FadeInCoroutine(0.1f));
			for (int i = 0; i < 30; i++) EngineLoop.Step();
			Assert.False(fade.BlackOut);
			// The fade-in leaves the image colour with alpha 0.
			Assert.Equal(0f, image.color.a);
		}

		#endregion

		[Fact]
		public void ResultExpReachingLevel99EndsThereEvenWhenLevel99NeedsNoExp()
		{
			// Constructing CommonTests runs its setup before the master tables are allocated.
			new CommonTests();
			ParameterManager.Initialize().MoveNext();
			var levels = new Dictionary<int, List<CharacterLvParameter>>();
			// Every character id from 1 to 7 gets level 98 needing 10 exp and level 99 needing 0.
			for (int id = 1; id <= 7; ++id)
			{
				levels.Add(id, new List<CharacterLvParameter> {
					new CharacterLvParameter { id = id, lv = 98, needExp = 10 },
					new CharacterLvParameter { id = id, lv = 99, needExp = 0 } });
			}
			CommonTests.SetTable("characterLvParameter", levels);
			CommonTests.CreatePlayers();
			CharacterParameter chara = ParameterManager.GetCharacterParameter(1);
			// The character is placed at level 98 through both UpdateLevel and the stored base
			// level.
			chara.UpdateLevel(98);
			chara.charaStatus.baseStatus.lv = 98;

			UiResultWindow window = new GameObject("result").AddComponent<UiResultWindow>();
			UiResultCharacter row = new GameObject("row").AddComponent<UiResultCharacter>();
			// All three row slots point at the one row; the row is given index 0.
			SetField(window, "charaObjects", new UiResultCharacter[] { row, row, row });
			SetField(window, "totalExp", new float[3]);
			SetField(row, "expImage", NewUiObject("gauge").AddComponent<Image>());
			row.Init(window, 0);
			row.SetParameter(chara);
			// 15 pending exp: 10 of it reaches level 99. The remaining 5 must stop there even
			// though level 99 needs 0, which leaves exp at 0.
			SetField(row, "tempExp", 15f);

			// Runs apart from the test with a time limit, so a loop that never ends fails it.
			System.Threading.Tasks.Task expUpdate = System.Threading.Tasks.Task.Run(() => row.SetAcquisitionExp(UiResultWindow.ResultState.Exp));
			// Wait returns false if the task has not finished within 3000 ms.
			Assert.True(expUpdate.Wait(3000));
			Assert.Equal((short)99, chara.charaStatus.baseStatus.lv);
			Assert.Equal(0, chara.charaStatus.exp);
		}

		[Fact]
		public void ChoiceWithoutAnOpenAnimationTakesTheCursorAtOnce()
		{
			// The pad layout is reset to its defaults before input is read.
			InputManager.ResetPadSetting();
			GameObject go = NewUiObject("ui_bal_0003");
			// The object stays inactive while the balloon's fields are filled, so its start-up
			// code runs only after they are set.
			go.SetActive(false);
			UiSelectBalloon balloon = go.AddComponent<UiSelectBalloon>();
			// The rows and the empty open animation name, as the prefab serializes them.
			Type itemType = typeof(UiSelectBalloon).GetNestedType("SelectItem", System.Reflection.BindingFlags.NonPublic);
			Array items = Array.CreateInstance(itemType, 2);
			for (int i = 0; i < 2; i++)
			{
				object item = Activator.CreateInstance(itemType);
				itemType.GetField("transRoot").SetValue(item, NewUiObject("row" + i).GetComponent<RectTransform>());
				itemType.GetField("txtAnswer").SetValue(item, NewUiObject("answer" + i).AddComponent<Text>());
				itemType.GetField("imgSelectCursor").SetValue(item, NewUiObject("cursor" + i).AddComponent<Image>());
				items.SetValue(item, i);
			}
			SetField(balloon, "selectItemArr", items);
			SetField(balloon, "openAnimeName", string.Empty);
			go.SetActive(true);

			List<TalkInfo> answers = new List<TalkInfo>();
			for (int i = 0; i < 2; i++)
			{
				TalkInfo answer = new TalkInfo();
				answer.message = new string[] { "answer" + i };
				answers.Add(answer);
			}
			UiMessageWindow.SelectTalkInfo info = new UiMessageWindow.SelectTalkInfo();
			info.numMax = 2;
			// Two answers are shown, with the cursor starting on answer 0.
			balloon.ShowSelectMessage(answers, ref info, 0);

			// PadVertical is held at 1 for two frames. With no open animation, the balloon takes
			// input at once and the cursor reaches answer 1.
			Input.SetAxis("PadVertical", 1f);
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.Equal(1, balloon.SelectTalkResult);
		}
	}
}
