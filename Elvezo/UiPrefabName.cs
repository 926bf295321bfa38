/*
 * Holds string names as public constants, each equal to its own identifier, and repeats every
 * value in the static names array in the same order. The constants give callers compile-checked
 * spellings of single names, while the array lets code walk or search the whole set at run time.
 * Nothing ties the two lists together but matching text, so adding, removing or renaming an entry
 * means editing both the constant list and the array. The class has no methods and no instance
 * state.
 */
using UnityEngine;

/// <summary>
/// Not declared static, so it can be instantiated, but it has no instance members and all access
/// goes through the type name.
/// </summary>
public class UiPrefabName
{
	/// <summary>
	/// Each value matches its identifier exactly, including case, so nameof(UiAllocMem) yields the
	/// same string; being const, the value is copied into calling code at compile time, so a
	/// changed value reaches other assemblies only after they are rebuilt.
	/// </summary>
	public const string UiAllocMem = "UiAllocMem";

	public const string UiBattlePauseWindow = "UiBattlePauseWindow";

	public const string UiBattleWindow = "UiBattleWindow";

	public const string UiCampAccessoriesWindow = "UiCampAccessoriesWindow";

	public const string UiCampConfigWindow = "UiCampConfigWindow";

	public const string UiCampItemWindow = "UiCampItemWindow";

	public const string UiCampMateriaWindow = "UiCampMateriaWindow";

	public const string UiCampMenuWindow = "UiCampMenuWindow";

	public const string UiCampOrganizeWindow = "UiCampOrganizeWindow";

	public const string UiCampResidentWindow = "UiCampResidentWindow";

	public const string UiCampSaveWindow = "UiCampSaveWindow";

	public const string UiCampSkillWindow = "UiCampSkillWindow";

	public const string UiCampStoryWindow = "UiCampStoryWindow";

	public const string UiCampWeaponWindow = "UiCampWeaponWindow";

	/// <summary>
	/// Not every PascalCase name ends in Window (UiAllocMem, UiCommon and UiFade do not), so these
	/// names cannot be derived by adding a fixed suffix to a shorter stem.
	/// </summary>
	public const string UiCommon = "UiCommon";

	public const string UiConfigHelpWindow = "UiConfigHelpWindow";

	public const string UiConfigWindow = "UiConfigWindow";

	public const string UiDebugWindow = "UiDebugWindow";

	public const string UiEffectWindow = "UiEffectWindow";

	public const string UiEndingWindow = "UiEndingWindow";

	public const string UiFade = "UiFade";

	public const string UiFilterWindow = "UiFilterWindow";

	public const string UiLoadWindow = "UiLoadWindow";

	public const string UiLogoWindow = "UiLogoWindow";

	public const string UiMapWindow = "UiMapWindow";

	public const string UiMessageFeedWindow = "UiMessageFeedWindow";

	public const string UiMessageWindow = "UiMessageWindow";

	public const string UiOpeningWindow = "UiOpeningWindow";

	public const string UiResultWindow = "UiResultWindow";

	public const string UiSaveLoadWindow = "UiSaveLoadWindow";

	public const string UiShopBuyWindow = "UiShopBuyWindow";

	public const string UiShopResidentWindow = "UiShopResidentWindow";

	public const string UiShopSellWindow = "UiShopSellWindow";

	public const string UiShopSpecialWindow = "UiShopSpecialWindow";

	public const string UiShopTopWindow = "UiShopTopWindow";

	public const string UiSystemMessageWindow = "UiSystemMessageWindow";

	/// <summary>
	/// UiSystemMessageWindow comes before UiSystemSelectOnFrontWindow because M orders before S;
	/// the whole list follows ordinal order, and with it the PascalCase Ui names sort ahead of the
	/// lowercase ui_ names, since uppercase U orders before lowercase u.
	/// </summary>
	public const string UiSystemSelectOnFrontWindow = "UiSystemSelectOnFrontWindow";

	public const string UiTitleWindow = "UiTitleWindow";

	/// <summary>
	/// ui_bal_0001 and ui_bal_0002 each have an _en partner, but ui_bal_0003 has none, so appending
	/// _en to ui_bal_0003 gives a string that appears nowhere in this class.
	/// </summary>
	public const string ui_bal_0001 = "ui_bal_0001";

	public const string ui_bal_0001_en = "ui_bal_0001_en";

	public const string ui_bal_0002 = "ui_bal_0002";

	public const string ui_bal_0002_en = "ui_bal_0002_en";

	public const string ui_bal_0003 = "ui_bal_0003";

	/// <summary>
	/// ui_btl_0001 and ui_btl_0002 each have a plain entry plus _01 to _03 variants, while
	/// ui_btl_0006 and ui_btl_0009 appear only with suffixes, so there is no plain ui_btl_0006 or
	/// ui_btl_0009 entry.
	/// </summary>
	public const string ui_btl_0001 = "ui_btl_0001";

	public const string ui_btl_0001_01 = "ui_btl_0001_01";

	public const string ui_btl_0001_02 = "ui_btl_0001_02";

	public const string ui_btl_0001_03 = "ui_btl_0001_03";

	public const string ui_btl_0002 = "ui_btl_0002";

	public const string ui_btl_0002_01 = "ui_btl_0002_01";

	public const string ui_btl_0002_02 = "ui_btl_0002_02";

	public const string ui_btl_0002_03 = "ui_btl_0002_03";

	public const string ui_btl_0003 = "ui_btl_0003";

	public const string ui_btl_0004 = "ui_btl_0004";

	public const string ui_btl_0005 = "ui_btl_0005";

	/// <summary>
	/// The suffixes run from _01 to _11 and are zero-padded to two digits, so ordinal order matches
	/// numeric order here: _10 and _11 sort after _09, which would not hold with unpadded suffixes
	/// such as _1 and _10.
	/// </summary>
	public const string ui_btl_0006_01 = "ui_btl_0006_01";

	public const string ui_btl_0006_02 = "ui_btl_0006_02";

	public const string ui_btl_0006_03 = "ui_btl_0006_03";

	public const string ui_btl_0006_04 = "ui_btl_0006_04";

	public const string ui_btl_0006_05 = "ui_btl_0006_05";

	public const string ui_btl_0006_06 = "ui_btl_0006_06";

	public const string ui_btl_0006_07 = "ui_btl_0006_07";

	public const string ui_btl_0006_08 = "ui_btl_0006_08";

	public const string ui_btl_0006_09 = "ui_btl_0006_09";

	public const string ui_btl_0006_10 = "ui_btl_0006_10";

	public const string ui_btl_0006_11 = "ui_btl_0006_11";

	public const string ui_btl_0007 = "ui_btl_0007";

	public const string ui_btl_0008 = "ui_btl_0008";

	public const string ui_btl_0009_01 = "ui_btl_0009_01";

	public const string ui_btl_0009_02 = "ui_btl_0009_02";

	public const string ui_btl_0009_03 = "ui_btl_0009_03";

	public const string ui_btl_0009_04 = "ui_btl_0009_04";

	public const string ui_btl_0009_05 = "ui_btl_0009_05";

	public const string ui_btl_0009_06 = "ui_btl_0009_06";

	/// <summary>
	/// ui_btl_0010 sorts after every ui_btl_0009 variant and before the ui_btlpause names, because
	/// the underscore character orders before p in ordinal comparison.
	/// </summary>
	public const string ui_btl_0010 = "ui_btl_0010";

	/// <summary>
	/// ui_btlpause_0001 is the only ui_btlpause entry with an _en partner; ui_btlpause_0002 to
	/// ui_btlpause_0005 have none.
	/// </summary>
	public const string ui_btlpause_0001 = "ui_btlpause_0001";

	public const string ui_btlpause_0001_en = "ui_btlpause_0001_en";

	public const string ui_btlpause_0002 = "ui_btlpause_0002";

	public const string ui_btlpause_0003 = "ui_btlpause_0003";

	public const string ui_btlpause_0004 = "ui_btlpause_0004";

	public const string ui_btlpause_0005 = "ui_btlpause_0005";

	public const string ui_btlres_0001 = "ui_btlres_0001";

	public const string ui_btlres_0002 = "ui_btlres_0002";

	public const string ui_btlres_0003 = "ui_btlres_0003";

	/// <summary>
	/// ui_btlres_0003 is followed by _p1 to _p3 variants, a suffix form different from the _01
	/// style used by other groups, so code that builds variant names must use the form each group
	/// actually has.
	/// </summary>
	public const string ui_btlres_0003_p1 = "ui_btlres_0003_p1";

	public const string ui_btlres_0003_p2 = "ui_btlres_0003_p2";

	public const string ui_btlres_0003_p3 = "ui_btlres_0003_p3";

	public const string ui_btlres_0004 = "ui_btlres_0004";

	public const string ui_btlres_0005 = "ui_btlres_0005";

	public const string ui_btlres_0006 = "ui_btlres_0006";

	public const string ui_btlres_0007 = "ui_btlres_0007";

	public const string ui_btlres_0008 = "ui_btlres_0008";

	/// <summary>
	/// Numbering has gaps: ui_cam_0002 is followed by ui_cam_0004, so names built by counting up
	/// from ui_cam_0001 would produce ui_cam_0003, which is not listed.
	/// </summary>
	public const string ui_cam_0001 = "ui_cam_0001";

	public const string ui_cam_0002 = "ui_cam_0002";

	public const string ui_cam_0002_01 = "ui_cam_0002_01";

	public const string ui_cam_0002_02 = "ui_cam_0002_02";

	public const string ui_cam_0002_03 = "ui_cam_0002_03";

	public const string ui_cam_0002_04 = "ui_cam_0002_04";

	public const string ui_cam_0002_05 = "ui_cam_0002_05";

	public const string ui_cam_0002_06 = "ui_cam_0002_06";

	public const string ui_cam_0002_07 = "ui_cam_0002_07";

	public const string ui_cam_0002_08 = "ui_cam_0002_08";

	public const string ui_cam_0002_09 = "ui_cam_0002_09";

	public const string ui_cam_0004 = "ui_cam_0004";

	public const string ui_cam_0004_01 = "ui_cam_0004_01";

	public const string ui_cam_0005 = "ui_cam_0005";

	public const string ui_cam_0005_01 = "ui_cam_0005_01";

	public const string ui_cam_0006 = "ui_cam_0006";

	public const string ui_cam_0006_01 = "ui_cam_0006_01";

	public const string ui_cam_0006_02 = "ui_cam_0006_02";

	public const string ui_cam_0006_03 = "ui_cam_0006_03";

	public const string ui_cam_0006_04 = "ui_cam_0006_04";

	public const string ui_cam_0006_05 = "ui_cam_0006_05";

	public const string ui_cam_0006_06 = "ui_cam_0006_06";

	public const string ui_cam_0006_07 = "ui_cam_0006_07";

	public const string ui_cam_0007 = "ui_cam_0007";

	/// <summary>
	/// ui_camacce_0001_frame_01 sorts directly after ui_camacce_0001, because a string that is a
	/// prefix of another orders before it in ordinal comparison.
	/// </summary>
	public const string ui_camacce_0001 = "ui_camacce_0001";

	public const string ui_camacce_0001_frame_01 = "ui_camacce_0001_frame_01";

	public const string ui_camacce_0002 = "ui_camacce_0002";

	public const string ui_camacce_0003 = "ui_camacce_0003";

	public const string ui_camconf_0001 = "ui_camconf_0001";

	public const string ui_camconf_0002 = "ui_camconf_0002";

	public const string ui_camconf_0003 = "ui_camconf_0003";

	/// <summary>
	/// ui_camite numbering starts at 0002 and skips 0005, so neither ui_camite_0001 nor
	/// ui_camite_0005 is listed.
	/// </summary>
	public const string ui_camite_0002 = "ui_camite_0002";

	public const string ui_camite_0003 = "ui_camite_0003";

	public const string ui_camite_0004 = "ui_camite_0004";

	public const string ui_camite_0006 = "ui_camite_0006";

	public const string ui_camite_0007 = "ui_camite_0007";

	public const string ui_cammat_0001 = "ui_cammat_0001";

	public const string ui_cammat_0002 = "ui_cammat_0002";

	public const string ui_cammat_0003 = "ui_cammat_0003";

	public const string ui_cammat_0003_frame_01 = "ui_cammat_0003_frame_01";

	public const string ui_cammat_0004 = "ui_cammat_0004";

	public const string ui_cammat_0005 = "ui_cammat_0005";

	public const string ui_cammat_0006 = "ui_cammat_0006";

	public const string ui_cammat_0007 = "ui_cammat_0007";

	/// <summary>
	/// ui_cammat_0007 carries both _01 and _02 variants, while ui_cammat_0003, 0008 and 0010 carry
	/// a _frame_01 variant instead.
	/// </summary>
	public const string ui_cammat_0007_01 = "ui_cammat_0007_01";

	public const string ui_cammat_0007_02 = "ui_cammat_0007_02";

	public const string ui_cammat_0008 = "ui_cammat_0008";

	public const string ui_cammat_0008_frame_01 = "ui_cammat_0008_frame_01";

	public const string ui_cammat_0009 = "ui_cammat_0009";

	public const string ui_cammat_0010 = "ui_cammat_0010";

	public const string ui_cammat_0010_frame_01 = "ui_cammat_0010_frame_01";

	/// <summary>
	/// ui_campt numbering starts at 0002, and both 0002 and 0003 carry _01 to _03 variants.
	/// </summary>
	public const string ui_campt_0002 = "ui_campt_0002";

	public const string ui_campt_0002_01 = "ui_campt_0002_01";

	public const string ui_campt_0002_02 = "ui_campt_0002_02";

	public const string ui_campt_0002_03 = "ui_campt_0002_03";

	public const string ui_campt_0003 = "ui_campt_0003";

	public const string ui_campt_0003_01 = "ui_campt_0003_01";

	public const string ui_campt_0003_02 = "ui_campt_0003_02";

	public const string ui_campt_0003_03 = "ui_campt_0003_03";

	public const string ui_campt_0004 = "ui_campt_0004";

	public const string ui_camsave_0001 = "ui_camsave_0001";

	/// <summary>
	/// ui_camwaza sorts before ui_camwep because a orders before e; within ui_camwep, 0008 appears
	/// only as ui_camwep_0008_01.
	/// </summary>
	public const string ui_camwaza_0002 = "ui_camwaza_0002";

	public const string ui_camwaza_0003 = "ui_camwaza_0003";

	public const string ui_camwaza_0004 = "ui_camwaza_0004";

	public const string ui_camwep_0002 = "ui_camwep_0002";

	public const string ui_camwep_0003 = "ui_camwep_0003";

	public const string ui_camwep_0003_frame_01 = "ui_camwep_0003_frame_01";

	public const string ui_camwep_0004 = "ui_camwep_0004";

	public const string ui_camwep_0005 = "ui_camwep_0005";

	public const string ui_camwep_0006 = "ui_camwep_0006";

	public const string ui_camwep_0007 = "ui_camwep_0007";

	public const string ui_camwep_0008_01 = "ui_camwep_0008_01";

	public const string ui_camwep_0009 = "ui_camwep_0009";

	public const string ui_camwep_0010 = "ui_camwep_0010";

	public const string ui_camwep_0011 = "ui_camwep_0011";

	/// <summary>
	/// ui_characterParent is the only ui_ name containing an uppercase letter and the only one with
	/// neither a number nor a debug word; it sorts after ui_camwep because a orders before h.
	/// </summary>
	public const string ui_characterParent = "ui_characterParent";

	public const string ui_config_0001 = "ui_config_0001";

	/// <summary>
	/// ui_config_0001 sorts ahead of ui_confighelp_0001 because the underscore orders before h.
	/// </summary>
	public const string ui_confighelp_0001 = "ui_confighelp_0001";

	/// <summary>
	/// The ui_debug names end in words rather than numbers and sort alphabetically by that word,
	/// from battle to ui.
	/// </summary>
	public const string ui_debug_battle = "ui_debug_battle";

	public const string ui_debug_effect = "ui_debug_effect";

	public const string ui_debug_event = "ui_debug_event";

	public const string ui_debug_field = "ui_debug_field";

	public const string ui_debug_parameter = "ui_debug_parameter";

	public const string ui_debug_sound = "ui_debug_sound";

	public const string ui_debug_steam = "ui_debug_steam";

	public const string ui_debug_system = "ui_debug_system";

	public const string ui_debug_ui = "ui_debug_ui";

	public const string ui_gameover_0001 = "ui_gameover_0001";

	public const string ui_guide_0001 = "ui_guide_0001";

	public const string ui_icn_0001 = "ui_icn_0001";

	public const string ui_image_0001 = "ui_image_0001";

	/// <summary>
	/// ui_load_0002_frame_01 follows ui_load_0002 by the same prefix rule as the other _frame_01
	/// entries.
	/// </summary>
	public const string ui_load_0001 = "ui_load_0001";

	public const string ui_load_0002 = "ui_load_0002";

	public const string ui_load_0002_frame_01 = "ui_load_0002_frame_01";

	public const string ui_namebox_0001 = "ui_namebox_0001";

	public const string ui_saveload_0001 = "ui_saveload_0001";

	/// <summary>
	/// ui_shop numbering runs from 0001 to 0015, but 0012 appears only as ui_shop_0012_01, while
	/// 0002, 0011 and 0013 carry both a plain entry and suffixed variants.
	/// </summary>
	public const string ui_shop_0001 = "ui_shop_0001";

	public const string ui_shop_0002 = "ui_shop_0002";

	public const string ui_shop_0002_01 = "ui_shop_0002_01";

	public const string ui_shop_0002_02 = "ui_shop_0002_02";

	public const string ui_shop_0002_03 = "ui_shop_0002_03";

	public const string ui_shop_0002_04 = "ui_shop_0002_04";

	public const string ui_shop_0002_05 = "ui_shop_0002_05";

	public const string ui_shop_0003 = "ui_shop_0003";

	public const string ui_shop_0004 = "ui_shop_0004";

	public const string ui_shop_0005 = "ui_shop_0005";

	public const string ui_shop_0006 = "ui_shop_0006";

	public const string ui_shop_0007 = "ui_shop_0007";

	public const string ui_shop_0008 = "ui_shop_0008";

	public const string ui_shop_0009 = "ui_shop_0009";

	public const string ui_shop_0010 = "ui_shop_0010";

	public const string ui_shop_0011 = "ui_shop_0011";

	public const string ui_shop_0011_01 = "ui_shop_0011_01";

	public const string ui_shop_0011_02 = "ui_shop_0011_02";

	public const string ui_shop_0012_01 = "ui_shop_0012_01";

	public const string ui_shop_0013 = "ui_shop_0013";

	public const string ui_shop_0013_01 = "ui_shop_0013_01";

	public const string ui_shop_0014 = "ui_shop_0014";

	public const string ui_shop_0015 = "ui_shop_0015";

	/// <summary>
	/// All ui_shop_ names sort before the ui_shopsell names because the underscore orders before s.
	/// </summary>
	public const string ui_shopsell_0001 = "ui_shopsell_0001";

	public const string ui_shopsell_0002 = "ui_shopsell_0002";

	public const string ui_shopsell_0003 = "ui_shopsell_0003";

	public const string ui_shopsell_0004 = "ui_shopsell_0004";

	public const string ui_shopsell_0005 = "ui_shopsell_0005";

	public const string ui_shopsell_0006 = "ui_shopsell_0006";

	public const string ui_shopsell_0007 = "ui_shopsell_0007";

	public const string ui_shopsell_0008 = "ui_shopsell_0008";

	public const string ui_shopsell_0009 = "ui_shopsell_0009";

	public const string ui_shopsell_0009_01 = "ui_shopsell_0009_01";

	public const string ui_shopsell_0010 = "ui_shopsell_0010";

	public const string ui_shopsell_0011 = "ui_shopsell_0011";

	public const string ui_shopsell_0012 = "ui_shopsell_0012";

	public const string ui_shopsell_0013 = "ui_shopsell_0013";

	public const string ui_shopsell_0014 = "ui_shopsell_0014";

	public const string ui_shopsell_0015 = "ui_shopsell_0015";

	public const string ui_shopsell_0016 = "ui_shopsell_0016";

	public const string ui_shopsell_0017 = "ui_shopsell_0017";

	/// <summary>
	/// ui_shopsell_0018 appears only as ui_shopsell_0018_01, so a plain ui_shopsell_0018 is not
	/// listed even though 0017 and 0019 are.
	/// </summary>
	public const string ui_shopsell_0018_01 = "ui_shopsell_0018_01";

	public const string ui_shopsell_0019 = "ui_shopsell_0019";

	/// <summary>
	/// ui_shopspec_0001 to ui_shopspec_0009 form an unbroken run with no suffixed variants.
	/// </summary>
	public const string ui_shopspec_0001 = "ui_shopspec_0001";

	public const string ui_shopspec_0002 = "ui_shopspec_0002";

	public const string ui_shopspec_0003 = "ui_shopspec_0003";

	public const string ui_shopspec_0004 = "ui_shopspec_0004";

	public const string ui_shopspec_0005 = "ui_shopspec_0005";

	public const string ui_shopspec_0006 = "ui_shopspec_0006";

	public const string ui_shopspec_0007 = "ui_shopspec_0007";

	public const string ui_shopspec_0008 = "ui_shopspec_0008";

	public const string ui_shopspec_0009 = "ui_shopspec_0009";

	/// <summary>
	/// ui_staffroll sorts ahead of ui_start because the fourth letter, f, orders before r.
	/// </summary>
	public const string ui_staffroll_0001 = "ui_staffroll_0001";

	public const string ui_staffroll_0002 = "ui_staffroll_0002";

	public const string ui_start_0001 = "ui_start_0001";

	public const string ui_start_0002 = "ui_start_0002";

	public const string ui_start_0003 = "ui_start_0003";

	public const string ui_start_0004 = "ui_start_0004";

	public const string ui_story_0001 = "ui_story_0001";

	public const string ui_story_0002 = "ui_story_0002";

	public const string ui_story_0003 = "ui_story_0003";

	public const string ui_story_0004 = "ui_story_0004";

	public const string ui_story_0005 = "ui_story_0005";

	public const string ui_story_0006 = "ui_story_0006";

	/// <summary>
	/// ui_sys_0001 to ui_sys_0009 form an unbroken run with no suffixed variants.
	/// </summary>
	public const string ui_sys_0001 = "ui_sys_0001";

	public const string ui_sys_0002 = "ui_sys_0002";

	public const string ui_sys_0003 = "ui_sys_0003";

	public const string ui_sys_0004 = "ui_sys_0004";

	public const string ui_sys_0005 = "ui_sys_0005";

	public const string ui_sys_0006 = "ui_sys_0006";

	public const string ui_sys_0007 = "ui_sys_0007";

	public const string ui_sys_0008 = "ui_sys_0008";

	public const string ui_sys_0009 = "ui_sys_0009";

	public const string ui_title_0001 = "ui_title_0001";

	/// <summary>
	/// ui_tutorial_0001 is the last constant and also the last array entry; any new name must go
	/// into both lists at its ordinal position if the sorted order is to be kept.
	/// </summary>
	public const string ui_tutorial_0001 = "ui_tutorial_0001";

	/// <summary>
	/// static readonly fixes only the array reference: elements can still be reassigned at run
	/// time, and such a change does not affect the constants. Entries repeat the constant values as
	/// literals rather than referring to the constants, so editing a constant's value leaves the
	/// array unchanged. Inserting an entry shifts the positions of all later ones, so any code that
	/// holds an index into this array would then read a different name.
	/// </summary>
	public static readonly string[] names = new string[]
	{
		"UiAllocMem",
		"UiBattlePauseWindow",
		"UiBattleWindow",
		"UiCampAccessoriesWindow",
		"UiCampConfigWindow",
		"UiCampItemWindow",
		"UiCampMateriaWindow",
		"UiCampMenuWindow",
		"UiCampOrganizeWindow",
		"UiCampResidentWindow",
		"UiCampSaveWindow",
		"UiCampSkillWindow",
		"UiCampStoryWindow",
		"UiCampWeaponWindow",
		"UiCommon",
		"UiConfigHelpWindow",
		"UiConfigWindow",
		"UiDebugWindow",
		"UiEffectWindow",
		"UiEndingWindow",
		"UiFade",
		"UiFilterWindow",
		"UiLoadWindow",
		"UiLogoWindow",
		"UiMapWindow",
		"UiMessageFeedWindow",
		"UiMessageWindow",
		"UiOpeningWindow",
		"UiResultWindow",
		"UiSaveLoadWindow",
		"UiShopBuyWindow",
		"UiShopResidentWindow",
		"UiShopSellWindow",
		"UiShopSpecialWindow",
		"UiShopTopWindow",
		"UiSystemMessageWindow",
		"UiSystemSelectOnFrontWindow",
		"UiTitleWindow",
		"ui_bal_0001",
		"ui_bal_0001_en",
		"ui_bal_0002",
		"ui_bal_0002_en",
		"ui_bal_0003",
		"ui_btl_0001",
		"ui_btl_0001_01",
		"ui_btl_0001_02",
		"ui_btl_0001_03",
		"ui_btl_0002",
		"ui_btl_0002_01",
		"ui_btl_0002_02",
		"ui_btl_0002_03",
		"ui_btl_0003",
		"ui_btl_0004",
		"ui_btl_0005",
		"ui_btl_0006_01",
		"ui_btl_0006_02",
		"ui_btl_0006_03",
		"ui_btl_0006_04",
		"ui_btl_0006_05",
		"ui_btl_0006_06",
		"ui_btl_0006_07",
		"ui_btl_0006_08",
		"ui_btl_0006_09",
		"ui_btl_0006_10",
		"ui_btl_0006_11",
		"ui_btl_0007",
		"ui_btl_0008",
		"ui_btl_0009_01",
		"ui_btl_0009_02",
		"ui_btl_0009_03",
		"ui_btl_0009_04",
		"ui_btl_0009_05",
		"ui_btl_0009_06",
		"ui_btl_0010",
		"ui_btlpause_0001",
		"ui_btlpause_0001_en",
		"ui_btlpause_0002",
		"ui_btlpause_0003",
		"ui_btlpause_0004",
		"ui_btlpause_0005",
		"ui_btlres_0001",
		"ui_btlres_0002",
		"ui_btlres_0003",
		"ui_btlres_0003_p1",
		"ui_btlres_0003_p2",
		"ui_btlres_0003_p3",
		"ui_btlres_0004",
		"ui_btlres_0005",
		"ui_btlres_0006",
		"ui_btlres_0007",
		"ui_btlres_0008",
		"ui_cam_0001",
		"ui_cam_0002",
		"ui_cam_0002_01",
		"ui_cam_0002_02",
		"ui_cam_0002_03",
		"ui_cam_0002_04",
		"ui_cam_0002_05",
		"ui_cam_0002_06",
		"ui_cam_0002_07",
		"ui_cam_0002_08",
		"ui_cam_0002_09",
		"ui_cam_0004",
		"ui_cam_0004_01",
		"ui_cam_0005",
		"ui_cam_0005_01",
		"ui_cam_0006",
		"ui_cam_0006_01",
		"ui_cam_0006_02",
		"ui_cam_0006_03",
		"ui_cam_0006_04",
		"ui_cam_0006_05",
		"ui_cam_0006_06",
		"ui_cam_0006_07",
		"ui_cam_0007",
		"ui_camacce_0001",
		"ui_camacce_0001_frame_01",
		"ui_camacce_0002",
		"ui_camacce_0003",
		"ui_camconf_0001",
		"ui_camconf_0002",
		"ui_camconf_0003",
		"ui_camite_0002",
		"ui_camite_0003",
		"ui_camite_0004",
		"ui_camite_0006",
		"ui_camite_0007",
		"ui_cammat_0001",
		"ui_cammat_0002",
		"ui_cammat_0003",
		"ui_cammat_0003_frame_01",
		"ui_cammat_0004",
		"ui_cammat_0005",
		"ui_cammat_0006",
		"ui_cammat_0007",
		"ui_cammat_0007_01",
		"ui_cammat_0007_02",
		"ui_cammat_0008",
		"ui_cammat_0008_frame_01",
		"ui_cammat_0009",
		"ui_cammat_0010",
		"ui_cammat_0010_frame_01",
		"ui_campt_0002",
		"ui_campt_0002_01",
		"ui_campt_0002_02",
		"ui_campt_0002_03",
		"ui_campt_0003",
		"ui_campt_0003_01",
		"ui_campt_0003_02",
		"ui_campt_0003_03",
		"ui_campt_0004",
		"ui_camsave_0001",
		"ui_camwaza_0002",
		"ui_camwaza_0003",
		"ui_camwaza_0004",
		"ui_camwep_0002",
		"ui_camwep_0003",
		"ui_camwep_0003_frame_01",
		"ui_camwep_0004",
		"ui_camwep_0005",
		"ui_camwep_0006",
		"ui_camwep_0007",
		"ui_camwep_0008_01",
		"ui_camwep_0009",
		"ui_camwep_0010",
		"ui_camwep_0011",
		"ui_characterParent",
		"ui_config_0001",
		"ui_confighelp_0001",
		"ui_debug_battle",
		"ui_debug_effect",
		"ui_debug_event",
		"ui_debug_field",
		"ui_debug_parameter",
		"ui_debug_sound",
		"ui_debug_steam",
		"ui_debug_system",
		"ui_debug_ui",
		"ui_gameover_0001",
		"ui_guide_0001",
		"ui_icn_0001",
		"ui_image_0001",
		"ui_load_0001",
		"ui_load_0002",
		"ui_load_0002_frame_01",
		"ui_namebox_0001",
		"ui_saveload_0001",
		"ui_shop_0001",
		"ui_shop_0002",
		"ui_shop_0002_01",
		"ui_shop_0002_02",
		"ui_shop_0002_03",
		"ui_shop_0002_04",
		"ui_shop_0002_05",
		"ui_shop_0003",
		"ui_shop_0004",
		"ui_shop_0005",
		"ui_shop_0006",
		"ui_shop_0007",
		"ui_shop_0008",
		"ui_shop_0009",
		"ui_shop_0010",
		"ui_shop_0011",
		"ui_shop_0011_01",
		"ui_shop_0011_02",
		"ui_shop_0012_01",
		"ui_shop_0013",
		"ui_shop_0013_01",
		"ui_shop_0014",
		"ui_shop_0015",
		"ui_shopsell_0001",
		"ui_shopsell_0002",
		"ui_shopsell_0003",
		"ui_shopsell_0004",
		"ui_shopsell_0005",
		"ui_shopsell_0006",
		"ui_shopsell_0007",
		"ui_shopsell_0008",
		"ui_shopsell_0009",
		"ui_shopsell_0009_01",
		"ui_shopsell_0010",
		"ui_shopsell_0011",
		"ui_shopsell_0012",
		"ui_shopsell_0013",
		"ui_shopsell_0014",
		"ui_shopsell_0015",
		"ui_shopsell_0016",
		"ui_shopsell_0017",
		"ui_shopsell_0018_01",
		"ui_shopsell_0019",
		"ui_shopspec_0001",
		"ui_shopspec_0002",
		"ui_shopspec_0003",
		"ui_shopspec_0004",
		"ui_shopspec_0005",
		"ui_shopspec_0006",
		"ui_shopspec_0007",
		"ui_shopspec_0008",
		"ui_shopspec_0009",
		"ui_staffroll_0001",
		"ui_staffroll_0002",
		"ui_start_0001",
		"ui_start_0002",
		"ui_start_0003",
		"ui_start_0004",
		"ui_story_0001",
		"ui_story_0002",
		"ui_story_0003",
		"ui_story_0004",
		"ui_story_0005",
		"ui_story_0006",
		"ui_sys_0001",
		"ui_sys_0002",
		"ui_sys_0003",
		"ui_sys_0004",
		"ui_sys_0005",
		"ui_sys_0006",
		"ui_sys_0007",
		"ui_sys_0008",
		"ui_sys_0009",
		"ui_title_0001",
		"ui_tutorial_0001"
	};
}
