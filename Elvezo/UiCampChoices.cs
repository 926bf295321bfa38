/*
 * Extends UiChoices for the camp menu. It holds animation names and enums that name shared
 * widgets, and exposes one property per camp or shop window. Those properties can be read by
 * anyone but assigned only by this class or a subclass. It lazily caches its own CanvasGroup. It
 * also gates the base cursor-input Update: no input is handled while GuiManager reports a message
 * window or select message on screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    /// <summary>
    /// キャンプメニューのUiChoices拡張
    /// </summary>
    public class UiCampChoices : UiChoices
    {
        //キャンプメニューで使うアニメメーション名
        protected const string ANIME_NAME_CURSOR01 = "ui_cam_0002_cur_01";
        protected const string ANIME_NAME_CURSOR02 = "ui_cam_0002_cur_02";
        protected const string ANIME_NAME_CURSOR03 = "ui_blink_cursor_blue";
        protected const string ANIME_NAME_CURSOR04 = "ui_flash_cursor_select";

        //キャンプ共通のウィジェット
        public enum CampCommonType
        {
            /// <summary>
            /// The member order fixes each underlying value (MessageBar is 0, Location is 1, and so
            /// on), so inserting or reordering members shifts the values of every later member.
            /// </summary>
            MessageBar,//メッセージバー
            Location,//現在地
            Money,//お金
            CookingMessage,
            Orderliness, //整頓
        }

        //装備設定で使ってるビュー
        public enum CampWeaponCommon
        {
            /// <summary>
            /// As with CampCommonType, the values follow declaration order: MessageBar is 0 and
            /// UpgradeWeapon is 5.
            /// </summary>
            MessageBar, //メッセージバー
            About,      //説明文
            CurrentWeapon,//現在装備している武器
            SelectWeapon, //選択中の武器
            ModelWeapon, //武器のモデル
            UpgradeWeapon,//アップグレード
        }

        /// <summary>
        /// Stays null until the CanvasGroup getter first finds a component.
        /// </summary>
        private CanvasGroup canvasGroup; //自身の透明度をいじる用

        /**
         自身のCanvasGroup
        */
        public CanvasGroup CanvasGroup
        {
            get
            {
                // If the GameObject has no CanvasGroup, the field stays null and every later get
                // calls GetComponent again.
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                }
                return canvasGroup;
            }
        }

        /**
         唯一の司令塔ウィンドウ
        */
        public UiCampResidentWindow campResidentWindow
        {
            // The public getter with a protected setter means outside code can read the window
            // references but never replace them.
            get;
            protected set;
        }

        /**
          メニュー画面ウィンドウ
        */
        public UiCampMenuWindow campMenuWindow
        {
            get;
            protected set;
        }

        /**
          装備設定メニュー
        */
        public UiCampWeaponWindow campWeaponWindow
        {
            get;
            protected set;
        }

        /**
         所持アイテム一覧
        */
        public UiCampItemWindow campItemWindow
        {
            get;
            protected set;
        }

        /**
         コールブーン適性メニュー
        */
        public UiCampSkillWindow campSkillWindow
        {
            get;
            protected set;
        }

        /**
          パーティ編成メニュー
        */
        public UiCampOrganizeWindow campOrganizeWindow
        {
            get;
            protected set;
        }

        /**
         アクセサリー化メニュー
        */
        public UiCampAccessoriesWindow campAccessoriesWindow
        {
            get;
            protected set;
        }

        /**
         マテリアメニュー
        */
        public UiCampMateriaWindow campMateriaWindow
        {
            get;
            protected set;
        }

        /**
          ストーリーブックメニュー
        */
        public UiCampStoryWindow campStoryWindow
        {
            get;
            protected set;
        }

        /**
          設定メニュー
        */
        public UiCampConfigWindow campConfingWindow
        {
            get;
            protected set;
        }

        /**
         アイテム購入
        */
        public UiShopBuyWindow shopBuyWindow
        {
            get;
            protected set;
        }

        /**
          アイテム売却
        */
        public UiShopSellWindow shopSellWindow
        {
            get;
            protected set;
        }

        /**
          スペシャル交換所
        */
        public UiShopSpecialWindow shopSpecialWindow
        {
            get;
            protected set;
        }

        /**
          セーブ・ロード
        */
        public UiSaveLoadWindow saveLoadWindow
        {
            get;
            protected set;
        }

        protected override void Update()
        {
            //フィールドメニューの最会に表示されているMessageWindow表示中は入力を抑止する
            if (GuiManager.IsShowingMessageWindow || GuiManager.IsShowingSelectMessage)
            {
                // Returning here skips base.Update entirely, so no cursor movement or selection is
                // processed on frames when either message is showing.
                return;
            }

            //カーソル入力のコントローラ処理
            base.Update();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize()
        {
            // Adds nothing beyond the base initialization.
            base.Initialize();
        }

    }
}
