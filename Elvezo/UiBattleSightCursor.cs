/*
 * Places a targeting cursor over a battle character and shows that character's name and, for
 * non-players, an HP readout. Each call to SetCursorPosition stores the hide flag, takes a new
 * target through SetCharaInfo when one is passed, and pins both anchors to the target's clamped
 * viewport point. Update then redraws the HP text and gauge only when the target's HP differs from
 * the last value drawn. ClearCharaInfo drops the target, which stops both position and HP updates
 * until a new target is passed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattleSightCursor : UiBaseMonoBehaviour
    {
        private const float POS_OFFSET_Y = 0.04f;
        private const float ANCHOR_MIN_X = 0.125f;
        /// <summary>
        /// Mirrors ANCHOR_MIN_X, so X stays within 0.125 to 0.875, while Y stays within 0.125 to
        /// 0.825.
        /// </summary>
        private const float ANCHOR_MAX_X = 1.0f - ANCHOR_MIN_X;
        private const float ANCHOR_MIN_Y = 0.125f;
        private const float ANCHOR_MAX_Y = 0.825f;

        [SerializeField]
        private Image imgNameBg = null;
        [SerializeField]
        private Text txtName = null;
        [SerializeField]
        private Image imgHpGauge = null;
        [SerializeField]
        private GameObject goHpBg = null;
        [SerializeField]
        private Text txtHp = null;


        private BattleCharacter targetChara = null;

        /// <summary>
        /// The last HP value drawn; -1 forces the next UpdateHp to redraw.
        /// </summary>
        private int lastHp = 0;

        // 名前＋Hp非表示状態(戦闘終了演出フラグ)
        private bool forceHideNameAndHp = false;


        private void Update()
        {
            // 名前＋Hpを非表示状態なら
            if (forceHideNameAndHp)
            {
                return;
            }

            // ターゲットがまだなら終了
            if (this.targetChara == null)
            {
                return;
            }

            // プレイヤーなら（更新不要）
            if (this.targetChara.IsPlayer)
            {
                return;
            }

            // HP ビジュアライゼーションを更新
            UpdateHp();
        }

        /// <summary>
        /// ビジュアライゼーション更新
        /// </summary>
        private void UpdateHp()
        {
            if (this.lastHp != this.targetChara.charaParam.Hp)
            {
                this.lastHp = this.targetChara.charaParam.Hp;
                this.txtHp.text = this.targetChara.charaParam.Hp.ToString();
                // The float cast makes the ratio fractional: 350 of 1000 gives a fill of 0.35.
                this.imgHpGauge.fillAmount = (float)this.targetChara.charaParam.Hp / this.targetChara.charaParam.MaxHp;
            }
        }

        /// <summary>
        /// ターゲットキャラの設定
        /// </summary>
        /// <param name="battleChara">ターゲットキャラ</param>
        /// <param name="selectSkill">選択中スキル</param>
        private void SetCharaInfo(BattleCharacter battleChara, SkillData? selectSkill)
        {
            this.targetChara = battleChara;

            // 名前＋Hpを非表示状態なら、又はターゲットがまだなら
            if (forceHideNameAndHp || this.targetChara == null)
            {
                this.imgNameBg.enabled = false;
                this.txtName.enabled = false;

                this.txtHp.enabled = false;
                this.goHpBg.SetActive(false);
                return;
            }

            // ターゲットはいたので有効化
            this.imgNameBg.enabled = true;
            this.txtName.enabled = true;

            string charaName = this.targetChara.charaParam.Name;

            this.txtName.text = charaName;

            // プレイヤーなら、HPビジュアライゼーションを非表示に
            if (this.targetChara.IsPlayer)
            {
                this.txtHp.enabled = false;
                this.goHpBg.SetActive(false);
            }
            else
            {
                // プレイヤー以外なら
                // HPビジュアライゼーションが表示できるかどうか
                bool enableEnemyHpVisualization = BattleManager.CanEnemyHpVisualization;

                // The HP text and background follow BattleManager.CanEnemyHpVisualization, while
                // the name is always shown for a target.
                this.txtHp.enabled = enableEnemyHpVisualization;
                this.goHpBg.SetActive(enableEnemyHpVisualization);

                // HP 初期値セット
                this.lastHp = -1;    // 更新をある程度強制したい
                UpdateHp();
            }
        }


        /// <summary>
        /// カーソル表示位置更新(PlayerControllerから毎フレーム)。
        /// 
        /// 名前＋Hp非表示状態(戦闘終了演出)なら
        /// 　→名前＋Hpを非表示とする。
        /// セット時、ターゲットが設定されていない場合
        /// 　→ターゲットの記録はなし
        /// 更新時、ターゲットが設定されていない場合
        /// 　→アセットは消えてるので、更新なし。
        /// </summary>
        /// <param name="rectBattleWin">バトルウィンドウのRectTransform</param>
        /// <param name="battleChara">ターゲットキャラ</param>
        /// <param name="selectSkill">選択中スキル</param>
        /// <param name="forceHideNameAndHp">名前＋Hpを非表示状態か</param>
        public void SetCursorPosition(RectTransform rectBattleWin, BattleCharacter battleChara = null,
            SkillData? selectSkill = null, bool forceHideNameAndHp = false)
        {
            // Stored on every call, so a later call with the default false lets Update refresh HP
            // again.
            this.forceHideNameAndHp = forceHideNameAndHp;
            
            // ターゲットキャラの設定
            if (battleChara != null)
            {
                // Passing null keeps the current target, so per-frame calls can move the cursor
                // without re-running the name and HP setup.
                SetCharaInfo(battleChara, selectSkill);
            }

            // ターゲットがまだないなら
            if (this.targetChara == null)
            {
                // アセットは消えてるので
                // 位置の更新は意味なし
                return;
            }


            // 画面上での位置を取得（０～１、０～１）
            Vector3 viewportPos = MainCameraControl.camera.WorldToViewportPoint(this.targetChara.transformStatus.position);

            // 範囲外なら（一般的には足元の位置の場合が多い）
            if (viewportPos.y < 0.0f || 1.0f < viewportPos.y)
            {
                // キャラ内の位置(同一高さ)に変えてみる。
                float tmpX = MainCameraControl.camera.WorldToViewportPoint(this.targetChara.transform.position).x;
                if (0.0f <= tmpX && tmpX <= 1.0f)
                {
                    viewportPos.x = tmpX;
                }
            }

            // YをオフセットしてスナイパーUIへ（バトルウィンドウのアンカー指定として）
            viewportPos.y += POS_OFFSET_Y;

            // X、Yを再設定しておく
            viewportPos.x = Mathf.Clamp(viewportPos.x, ANCHOR_MIN_X, ANCHOR_MAX_X);
            viewportPos.y = Mathf.Clamp(viewportPos.y, ANCHOR_MIN_Y, ANCHOR_MAX_Y);

            // カーソル表示位置更新
            this.rectTransform.anchorMin = viewportPos;
            this.rectTransform.anchorMax = viewportPos;
        }

        public void ClearCharaInfo()
        {
            // ターゲットクリア
            this.targetChara = null;

            // NOTE:名前＋Hp非表示状態(this.forceHideNameAndHp)は保持しておく
        }
    }
}
