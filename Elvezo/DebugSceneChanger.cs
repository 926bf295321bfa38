/*
 * Holds a fixed table of debug entries for jumping straight to scenes in the main game. Each entry
 * pairs a map identifier and a story progression code with three integer member values, a display
 * caption and the scenario flag names that go with that point in the story. The class has no
 * methods, so its only state is the public static array. The array is built by its field
 * initializer when the class is first used and is shared by every caller. Entries run in story
 * order by chapter and act, and a group of check entries for sub-quests, ruins and a boss battle
 * sits at the end.
 */
namespace Elvezo
{
	using UnityEngine.SceneManagement;

	/// <summary>
	/// ゲーム本編内のシーンに直接飛べるコード
	/// </summary>
	public static class DebugSceneChanger
	{
		/// <summary>
		/// Describes one jump destination as plain data with no behaviour. Because it is a struct,
		/// reading an element into a local variable copies it, so changing the local leaves the
		/// table unchanged. Assigning through the array element, as in attributes[i].Map = ...,
		/// does change the table. The copy still points at the same ScenarioFlags array object, so
		/// editing that array's contents through a copy also changes the table's entry. A
		/// default-constructed value has null strings, zero members and a null ScenarioFlags.
		/// </summary>
		public struct SceneChangerAttribute
		{
			/// <summary>
			/// Map identifier as a raw string in the form "ma_" followed by two
			/// underscore-separated digit groups, for example "ma_0003_01". Different entries often
			/// share a map, such as the many entries for "ma_0003_01" and "ma_0026_01", so it does
			/// not identify an entry on its own. Nothing here checks that the identifier exists.
			/// </summary>
			public string   Map         { get; set; }
			/// <summary>
			/// Progression code stored as a six-digit string rather than a number, so any
			/// comparison of two codes is by text, not by value. In captioned story entries, the
			/// first two digits give the chapter and act that the caption shows. For example,
			/// "111060" is captioned 1章1幕 and "231080" is captioned 2章3幕. The code is not unique:
			/// "211050" and "321180" each appear on two entries with different maps. Many check
			/// entries at the end reuse "421010" or "411010".
			/// </summary>
			public string   Progression { get; set; }
			/// <summary>
			/// First integer member value. Every entry in the table sets it to 1, so only Member2
			/// and Member3 vary between entries.
			/// </summary>
			public int      Member1     { get; set; }
			/// <summary>
			/// Second integer member value. In this table it is 0, 2, 3 or 4. It is 0 in the
			/// opening entries, the epilogue and the ending checks, for example the first entry
			/// with 1, 0, 0. Entries such as the 111100 attack scene set it to 3 while Member3
			/// stays 0.
			/// </summary>
			public int      Member2     { get; set; }
			/// <summary>
			/// Third integer member value, ranging from 0 to 7 in this table. Zero appears where
			/// Member2 is also low or zero, and in some mid-story entries such as 231030 (1, 2, 0).
			/// In the sub-quest entries it steps from 3 up to 7, one sub-quest per value from the
			/// fourth onward: サブクエスト４ uses 4 and サブクエスト７ uses 7. The first three sub-quests all use
			/// 3.
			/// </summary>
			public int      Member3     { get; set; }
			/// <summary>
			/// Human-readable Japanese label for the entry. Story entries follow the pattern
			/// "N章M幕（code：label）", where 章 is chapter, 幕 is act and code repeats the Progression
			/// string. Labels are padded with full-width spaces so the closing bracket lines up in
			/// a fixed-width list. Check entries at the end drop the chapter and code and are
			/// padded the same way. Because the padding is full-width spaces, trimming with
			/// routines that remove only ASCII spaces would leave the padding in place.
			/// </summary>
			public string   Caption     { get; set; }
			/// <summary>
			/// Public field rather than an auto-property, unlike the other members, so it can be
			/// read or replaced directly even on an array element. Each entry spells out its
			/// complete flag list instead of inheriting from earlier entries. For example, the
			/// entry for 111260 lists only three flags and drops FLAG_10002_01 and FLAG_10003_01,
			/// which the entries before it carried. The first four entries use empty arrays, not
			/// null, so looping over their flags simply does nothing.
			/// </summary>
			public string[] ScenarioFlags;
		}

		/// <summary>
		/// Public, static and not readonly, so any code can replace the whole array or edit entries
		/// in place, and every reader sees the change. Position in the array is the only thing that
		/// tells entries apart, because Map, Progression and Caption can all repeat. Inserting or
		/// removing an entry therefore shifts the index of every entry after it. Story entries come
		/// first in ascending chapter and act order. Ending, sub-quest, ancient-ruin and sea-dragon
		/// check entries follow. Their Progression codes, such as "421010", fall back earlier in
		/// the story, so the table is not sorted by Progression overall.
		/// </summary>
		public static SceneChangerAttribute[] attributes = {
			new SceneChangerAttribute { Map = "ma_0100_01", Progression = "101010", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章0幕（101010：開始　　　　　　　　　　）", ScenarioFlags = new string[]{} },
			new SceneChangerAttribute { Map = "ma_0100_01", Progression = "101080", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章0幕（101080：VSジャブー　　　　　　　）", ScenarioFlags = new string[]{} },
			new SceneChangerAttribute { Map = "ma_0100_02", Progression = "101110", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章0幕（101110：オープニング　　　　　　）", ScenarioFlags = new string[]{} },
			new SceneChangerAttribute { Map = "ma_0001_01", Progression = "111010", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111010：甲板　　　　　　　　　　）", ScenarioFlags = new string[]{} },
			new SceneChangerAttribute { Map = "ma_0002_01", Progression = "111030", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111030：モルの港到着　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111060", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111060：はじまりの村モル到着　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0006_01", Progression = "111070", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111070：名残雪の石碑到着　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0003_05", Progression = "111090", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111090：主人公拘束　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111100", Member1 =  1, Member2 =  3, Member3 =  0, Caption = "1章1幕（111100：魔物襲撃　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01104_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111130", Member1 =  1, Member2 =  3, Member3 =  0, Caption = "1章1幕（111130：魔物退治開始　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01104_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111140", Member1 =  1, Member2 =  3, Member3 =  2, Caption = "1章1幕（111140：VS怪鳥　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01104_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111170", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章1幕（111170：名残雪の石碑へ　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0006_01", Progression = "111180", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "1章1幕（111180：名残雪の石碑到着　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111200", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "1章1幕（111200：モルの村に戻る　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "111220", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章1幕（111220：出立式　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0002_01", Progression = "111230", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章1幕（111230：港から出航前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_10002_01", "FLAG_10003_01", "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0007_02", Progression = "111260", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "1章1幕（111260：VSブラックシュトローム　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0008_01", Progression = "121010", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "1章2幕（121010：忘れられた浜辺から開始　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0008_01", Progression = "121050", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "1章2幕（121050：クオン合流前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0009_01", Progression = "121060", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121060：夜明けの町ゴザ到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0009_01", Progression = "121070", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121070：ヨミとの出会い　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_01", Progression = "121100", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121100：恵みの村ユラル到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_04", Progression = "121110", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121110：団長タギシと話す前　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_04", Progression = "121120", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121120：VS自警団員　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_04", Progression = "121150", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121150：団長の部屋で待つ　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_04", Progression = "121160", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121160：ユラル入口へ行く前　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_01", Progression = "121170", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121170：ゴザに行く前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0009_01", Progression = "121180", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121180：VS大鎌の男　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0010_01", Progression = "121220", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121220：団長に認められる　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0011_01", Progression = "121230", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章2幕（121230：カッチの洞窟到着　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0011_01", Progression = "121240", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "1章2幕（121240：VS古代亀　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10010_01" } },
			new SceneChangerAttribute { Map = "ma_0014_01", Progression = "131010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131010：城塞都市ウカテイナ到着　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0014_12", Progression = "131030", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131030：城主と話す前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0013_01", Progression = "131050", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131050：キールとの出会い　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0012_01", Progression = "131080", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131080：いつくしみの里到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0012_05", Progression = "131090", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131090：ご隠居と話す前　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0014_02", Progression = "131110", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131110：アマツ発見前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0014_12", Progression = "131120", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "1章3幕（131120：城主に報告　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0014_11", Progression = "131150", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "1章3幕（131150：VS城門兵士　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0014_01", Progression = "131170", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "1章3幕（131170：VS港警備兵　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0015_02", Progression = "131220", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "1章3幕（131220：飛空艇に侵入　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0015_04", Progression = "131230", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "1章3幕（131230：VS狼男　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0015_02", Progression = "131260", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "1章3幕（131260：VS死神と時空石　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10012_01", "FLAG_10014_01" } },
			new SceneChangerAttribute { Map = "ma_0013_01", Progression = "211010", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211010：ニレイの森開始　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0013_02", Progression = "211030", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211030：青い騎士再登場　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0021_01", Progression = "211050", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211050：イパイの山到着　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0022_01", Progression = "211050", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211050：隠れ里イル到着　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0022_01", Progression = "211060", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211060：法石脈探し中　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0022_02", Progression = "211070", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211070：ヒドロの話を聞く前　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0022_01", Progression = "211090", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211090：子供探し開始　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0022_02", Progression = "211110", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211110：セツナの様子見に行く　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0023_01", Progression = "211120", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211120：命の法石柱へ　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0023_01", Progression = "211150", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章1幕（211150：VS時のしもべ　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10022_01" } },
			new SceneChangerAttribute { Map = "ma_0024_01", Progression = "221010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章2幕（221010：ルッツの山到着　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10026_02" } },
			new SceneChangerAttribute { Map = "ma_0025_01", Progression = "221020", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章2幕（221020：ロラの海到着　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10026_02" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "221030", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章2幕（221030：騎士の村ヤーガ到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10026_02" } },
			new SceneChangerAttribute { Map = "ma_0027_01", Progression = "221070", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章2幕（221070：村人がさらわれた洞窟へ　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10026_02" } },
			new SceneChangerAttribute { Map = "ma_0027_01", Progression = "221160", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章2幕（221160：VS昆虫少年　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10026_02" } },
			new SceneChangerAttribute { Map = "ma_0027_01", Progression = "231010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231010：ヤーガに戻る　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "231030", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "2章3幕（231030：ロッカスと再会　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0027_01", Progression = "231040", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231040：昆虫子供に会いに行く　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_02301_01" } },
			new SceneChangerAttribute { Map = "ma_0027_01", Progression = "231070", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231070：夜の宴　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "231080", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231080：ジュリオン暴走前　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "231090", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231090：ライーラに話を聞く前　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "231100", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231100：魔導商会員と取引　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0025_01", Progression = "231110", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231110：マダラ法石を取りに行く　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10025_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "231120", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231120：マダラ法石を渡しに行く　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01", "FLAG_10025_01" } },
			new SceneChangerAttribute { Map = "ma_0026_04", Progression = "231140", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231140：ジュリオンの部屋を出る　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0025_01", Progression = "231150", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231150：ロラの海到着　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0025_02", Progression = "231160", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章3幕（231160：VSキングペンギィ　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0028_01", Progression = "241010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "2章4幕（241010：回廊遺跡ワッカ到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0029_01", Progression = "241030", Member1 =  1, Member2 =  4, Member3 =  0, Caption = "2章4幕（241030：白い世界　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0028_04", Progression = "241090", Member1 =  1, Member2 =  3, Member3 =  4, Caption = "2章4幕（241090：VS大鎌の男　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01" } },
			new SceneChangerAttribute { Map = "ma_0031_01", Progression = "311010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311010：宿場町ギヤッカ到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0032_01", Progression = "311020", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311020：洞窟に行く　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0031_01", Progression = "311030", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311030：サヤギに会いに行く　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0031_05", Progression = "311050", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311050：チャクラム発見前　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0032_01", Progression = "311060", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311060：死神と再会　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0032_01", Progression = "311070", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311070：封印を解除前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0032_02", Progression = "311090", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311090：VSサーベルタイガー　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0032_02", Progression = "311120", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311120：オーロラ消失後　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0033_03", Progression = "311140", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章1幕（311140：雪山山頂到着前　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0031_01", Progression = "321010", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321010：宿場町ギヤッカに戻る　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0031_01", Progression = "321020", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321020：サヤギと話す　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01" } },
			new SceneChangerAttribute { Map = "ma_0034_01", Progression = "321040", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321040：アマツに会う前　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0034_02", Progression = "321050", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321050：王家の遺跡調べる前　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0034_03", Progression = "321070", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321070：騎士の村ヤーガ到着　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_04", Progression = "321080", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321080：わらべ歌初見　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_04", Progression = "321090", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321090：VSひつじ　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_04", Progression = "321140", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章2幕（321140：少女のわらべ歌の真意　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0026_02", Progression = "321150", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章2幕（321150：学者青年に聞く前　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0034_02", Progression = "321180", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章2幕（321180：拘束されたジュリオン　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0031_05", Progression = "321180", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321180：リンドウに相談　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0034_02", Progression = "321200", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "3章2幕（321200：ジュリオンと対決　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_10031_01", "FLAG_10026_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_01", Progression = "331010", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "3章3幕（331010：王家の遺跡ナニハナ到着　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_02", Progression = "331020", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "3章3幕（331020：英霊の問１　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_03", Progression = "331030", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "3章3幕（331030：英霊の問２　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_04", Progression = "331040", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "3章3幕（331040：英霊の問３　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_05", Progression = "331050", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "3章3幕（331050：英霊の問４　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0035_06", Progression = "331060", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "3章3幕（331060：VS英霊　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0041_01", Progression = "411010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章1幕（411010：最果ての地到着　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0041_21", Progression = "411080", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章1幕（411080：VS死神　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0042_11", Progression = "411190", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章1幕（411190：VS時の審判者　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0042_11", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章2幕（421010：繭に向かう前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0043_01", Progression = "421020", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章2幕（421020：名もなき夢幻　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0043_01", Progression = "421030", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "4章2幕（421030：VS巨大エネルギー体　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02" } },
			new SceneChangerAttribute { Map = "ma_0043_01", Progression = "431010", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "4章3幕（431010：過去に行く前　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02" } },
			new SceneChangerAttribute { Map = "ma_0002_01", Progression = "431020", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "4章3幕（431020：モルの港（過去）到着　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "431030", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "4章3幕（431030：はじまりの村モル（過去））", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0006_01", Progression = "431040", Member1 =  1, Member2 =  2, Member3 =  0, Caption = "4章3幕（431040：VS青年　　　　　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01" } },
			new SceneChangerAttribute { Map = "ma_0010_01", Progression = "441010", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "4章4幕（441010：エピローグ開始　　　　　）", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01FLAG_10002_01", "FLAG_10003_01", "FLAG_10010_01", "FLAG_10022_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0100_02", Progression = "441070", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "エンディング・チェック用　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01FLAG_10002_01", "FLAG_10003_01", "FLAG_10010_01", "FLAG_10022_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0051_01", Progression = "441080", Member1 =  1, Member2 =  0, Member3 =  0, Caption = "終わりの丘・チェック用　　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01", "FLAG_04201_02", "FLAG_04202_02", "FLAG_04203_02", "FLAG_04204_02", "FLAG_10002_01", "FLAG_10003_01FLAG_10002_01", "FLAG_10003_01", "FLAG_10010_01", "FLAG_10022_01", "FLAG_10026_01" } },
			new SceneChangerAttribute { Map = "ma_0002_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "サブクエスト１（主人公）　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0003_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "サブクエスト２（セツナ）　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0012_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "サブクエスト３（クオン）　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0010_04", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  4, Caption = "サブクエスト４（ヨミ）　　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0022_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  5, Caption = "サブクエスト５（キール）　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0026_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  6, Caption = "サブクエスト６（ジュリオン）　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_0031_01", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  7, Caption = "サブクエスト７（フィデス）　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_1001_02", Progression = "411010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "古代遺跡アピ・チェック用　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_1002_02", Progression = "411010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "古代遺跡ティキナキ・チェック用　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
			new SceneChangerAttribute { Map = "ma_1003_02", Progression = "421010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "古代遺跡ルマ・チェック用　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_09006_10", "FLAG_09004_10", "FLAG_09005_10", "FLAG_09001_10", "FLAG_09007_10", "FLAG_09051_10", "FLAG_09052_10", "FLAG_09053_10", "FLAG_09054_10", "FLAG_09055_10", "FLAG_09056_10" } },
			new SceneChangerAttribute { Map = "ma_0009_01", Progression = "411010", Member1 =  1, Member2 =  2, Member3 =  3, Caption = "海竜討伐戦チェック用　　　　　　　　　　　", ScenarioFlags = new string[]{ "FLAG_01101_01", "FLAG_01102_01", "FLAG_01103_01", "FLAG_03201_01" } },
		};
	}
}
