/*
 * Drives one party member's battle status panel: the name, face, HP and MP numbers with fill
 * gauges, an ATB gauge, an Elvezo gauge with stock markers, and a queued count-up pop-up.
 * ShowCoroutine resets the cached HP/MP bands, activates the object, fills each element, plays the
 * open animation and then applies HP again with animation enabled. SetHp and SetMp color the
 * numbers by band and keep the text's first color so it can be restored. CloseCoroutine drops
 * queued count-ups, waits for the current one to end, plays the close animation and hides the max
 * and stock indicators before deactivating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattlePlayerStatus : UiBaseMonoBehaviour
    {
        /// <summary>
        /// Animator state names played on this.animator: PINCH_1 is used for the 50% band and
        /// PINCH_2 for the 25% band.
        /// </summary>
        const string ANIM_OPEN = "ui_btl_0001_01_01";
        const string ANIM_CLOSE = "ui_btl_0001_01_02";
        const string ANIM_NORMAL = "ui_btl_0001_01_05";
        const string ANIM_PINCH_1 = "ui_btl_0001_01_03";
        const string ANIM_PINCH_2 = "ui_btl_0001_01_04";
        const string ANIM_DEAD = "ui_btl_0001_01_06";

        /// <summary>
        /// HALF colors HP or MP at or below half. PINCH colors them at or below a quarter, and HP
        /// at zero.
        /// </summary>
        static readonly Color COLOR_TEXT_HALF = new Color32(255, 192, 000, 255);
        static readonly Color COLOR_TEXT_PINCH = new Color32(255, 092, 000, 255);

        /// <summary>
        /// The last band applied to HP or MP. NONE matches no band, so the next SetHp or SetMp call
        /// always treats the value as a change.
        /// </summary>
        enum RATIO
        {
            NONE,
            NORMAL,
            HALF,
            PINCH,
            DEAD
        }

        [SerializeField]
        private UiRenderImage uiRenImgWin;

        [SerializeField]
        private GameObject goSelectCursor;
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textHp;
        [SerializeField]
        private Image imgHpGauge;
        [SerializeField]
        private Text textMp;
        [SerializeField]
        private Image imgMpGauge;
        [SerializeField]
        private Image imgFace;
        [SerializeField]
        private Image imgAtbGauge;
        [SerializeField]
        private GameObject goAtbGaugeMax;

        // 刹那ゲージ
        [SerializeField]
        private Image imgElvezoIcon;
        [SerializeField]
        private Image imgElvezoGauge;
        /// <summary>
        /// One marker per stock. The array length is also the stock cap that SetElvezoGauge
        /// compares against to show the max indicator.
        /// </summary>
        [SerializeField]
        private RectTransform[] transElvezoGaugeStock;
        [SerializeField]
        private GameObject goElvezoGaugeMax;

        // カウントアップ
        [SerializeField]
        private GameObject goCountUp;
        [SerializeField]
        private Animator animCountUp;
        [SerializeField]
        private Text txtCountUpName;
        [SerializeField]
        private Text txtCountUpValue;

        // 現在のHP/MPの割合と帯色戻し用
        private RATIO hpRatio = RATIO.NONE;
        private RATIO mpRatio = RATIO.NONE;
        /// <summary>
        /// These stay null until the first SetHp or SetMp call, which stores the Text's color from
        /// before any band color is applied.
        /// </summary>
        private Color? colorOrgHpText = null;
        private Color? colorOrgMpText = null;

        // カウントアップ表示情報
        private bool showingCountUp = false;
        private List<CountUpInfo> waitingCountUpList = new List<CountUpInfo>();

        public IEnumerator ShowCoroutine(int nowHp, int maxHp, int nowMp, int maxMp, int charaId, string displayName)
        {
            // 状態をリセット
            this.hpRatio = RATIO.NONE;
            this.mpRatio = RATIO.NONE;

            // The panel must be active first, because SetHp returns early on an inactive object.
            this.gameObject.SetActive(true);

            this.SetSelectCursorActive(false);

            this.SetAtbGauge(0);
            this.SetElvezoGauge(0, 0);
            this.SetTextName(displayName);
            this.SetFaceImage(charaId);
            this.SetElvezoIconImage(charaId);
            // This pass runs with animation off, so only the text, color and gauge update during
            // the open animation, and hpRatio stays NONE.
            this.SetHp(nowHp, maxHp, false);
            this.SetMp(nowMp, maxMp);
            this.animator.Play(ANIM_OPEN);

            // After the open animation ends, HP is applied again with animation. With hpRatio
            // still NONE, the band animation plays; for example 40/100 plays ANIM_PINCH_1.
            yield return StartCoroutine(animator.WaitForEndOfStateCoroutine(ANIM_OPEN));

            // HPのアニメーション再確認
            this.SetHp(nowHp, maxHp, true);
        }

        public IEnumerator CloseCoroutine()
        {
            // カウントアップキャンセル
            this.waitingCountUpList.Clear();
            // The queue is emptied first, so the running count-up coroutine has nothing to start
            // when it finishes. This loop polls once per frame until that coroutine clears the
            // flag.
            while (this.showingCountUp)
            {
                yield return 0;
            }

            // The close animation only plays when the panel is visible. The cleanup below runs
            // either way.
            if (this.gameObject.activeSelf)
            {
                this.animator.Play(ANIM_CLOSE);
                yield return StartCoroutine(animator.WaitForEndOfStateCoroutine(ANIM_CLOSE));
            }

            // HP文字表示を元に戻す
            if (this.colorOrgHpText != null)
            {
                this.textHp.color = this.colorOrgHpText.Value;
            }

            // 刹那ストック常時表示ギミックは、終わったら必ず非表示に戻す
            for (int i = 0; i < this.transElvezoGaugeStock.Length; ++i)
            {
                // Markers are hidden directly here, without the removal effect that SetElvezoGauge
                // plays.
                var transStock = this.transElvezoGaugeStock[i];
                transStock.gameObject.SetActive(false);
            }
            // With the max indicators hidden, the next time a gauge fills it plays its sound
            // again.
            this.goAtbGaugeMax.SetActive(false);
            this.goElvezoGaugeMax.SetActive(false);

            // アクティブ解除
            this.SetSelectCursorActive(false);
            this.gameObject.SetActive(false);
        }

        public void SetSelectCursorActive(bool active)
        {
            this.goSelectCursor.SetActive(active);
        }

        // 名前設定
        public void SetTextName(string name)
        {
            if (this.textName != null)
            {
                this.textName.text = name;
            }
        }

        // 顔画像設定
        private void SetFaceImage(int charaId)
        {
            if (this.imgFace == null)
            {
                return;
            }
            UiCommon.SetSprite(UiImageType.Battle, charaId, ref this.imgFace);
        }

        // 刹那アイコン設定
        private void SetElvezoIconImage(int charaId)
        {
            if (this.imgElvezoIcon == null)
            {
                return;
            }
            UiCommon.SetSprite(UiImageType.ElvezoIcon, charaId, ref this.imgElvezoIcon);
        }

        // HP設定
        public void SetHp(int nowHp, int maxHp, bool enableAnim = true)
        {
            // The call does nothing while the panel is hidden.
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            // 初回時に文字色を保持
            this.textHp.text = nowHp.ToString();
            // This uses float division, so maxHp 0 gives infinity or NaN rather than an exception.
            // Zero HP is caught by the first branch below before the ratio is used.
            this.imgHpGauge.fillAmount = (float)nowHp / (float)maxHp;

            if (this.colorOrgHpText == null)
            {
                this.colorOrgHpText = this.textHp.color;
            }

            var ratioHp = (float)nowHp / (float)maxHp;
            // Zero or negative HP is checked before the ratio bands, so 0/100 takes the dead
            // branch rather than the pinch branch.
            if (nowHp <= 0)
            {
                // The color is set even when animation is off. The band and its animation only
                // change when enableAnim is true.
                if (this.hpRatio != RATIO.DEAD)
                {
                    this.textHp.color = COLOR_TEXT_PINCH;
                    if (enableAnim)
                    {
                        this.hpRatio = RATIO.DEAD;
                        this.animator.Play(ANIM_DEAD);
                    }
                }
            }
            // 25％ 以下
            else if (ratioHp <= 0.25f)
            {
                // The bounds are inclusive: 25/100 = 0.25 falls in this pinch band, while 26/100
                // falls in the half band.
                if (this.hpRatio != RATIO.PINCH)
                {
                    this.textHp.color = COLOR_TEXT_PINCH;
                    if (enableAnim)
                    {
                        this.hpRatio = RATIO.PINCH;
                        this.animator.Play(ANIM_PINCH_2);
                    }
                }
            }
            // 50％ 以下
            else if (ratioHp <= 0.5f)
            {
                // 50/100 = 0.5 falls in the half band, while 51/100 is normal.
                if (this.hpRatio != RATIO.HALF)
                {
                    this.textHp.color = COLOR_TEXT_HALF;
                    if (enableAnim)
                    {
                        this.hpRatio = RATIO.HALF;
                        this.animator.Play(ANIM_PINCH_1);
                    }
                }
            }
            // 通常ステータス
            else
            {
                if (this.hpRatio != RATIO.NORMAL)
                {
                    if (enableAnim)
                    {
                        this.hpRatio = RATIO.NORMAL;
                        this.animator.Play(ANIM_NORMAL);
                    }
                    // colorOrgHpText always has a value here, because it was cached above on the
                    // first call.
                    this.textHp.color = this.colorOrgHpText.Value;
                }
            }
        }

        // MP設定
        public void SetMp(int nowMp, int maxMp)
        {
            // 初回時に文字色を保持
            this.textMp.text = nowMp.ToString();
            // Unlike SetHp, this has no active check and no animation, and it updates mpRatio
            // immediately.
            this.imgMpGauge.fillAmount = (float)nowMp / (float)maxMp;

            if (this.colorOrgMpText == null)
            {
                this.colorOrgMpText = this.textMp.color;
            }

            var ratioMp = (float)nowMp / (float)maxMp;
            // 25％ 以下
            if (ratioMp <= 0.25f)
            {
                // MP has no dead band, so 0 MP lands here because 0 <= 0.25.
                if (this.mpRatio != RATIO.PINCH)
                {
                    this.mpRatio = RATIO.PINCH;
                    this.textMp.color = COLOR_TEXT_PINCH;
                }
            }
            // 50％ 以下
            else if (ratioMp <= 0.5f)
            {
                if (this.mpRatio != RATIO.HALF)
                {
                    this.mpRatio = RATIO.HALF;
                    this.textMp.color = COLOR_TEXT_HALF;
                }
            }
            // 通常ステータス
            else
            {
                if (this.mpRatio != RATIO.NORMAL)
                {
                    this.mpRatio = RATIO.NORMAL;
                    this.textMp.color = this.colorOrgMpText.Value;
                }
            }
        }

        // ATBゲージ設定
        public void SetAtbGauge(float ratio)
        {
            // Sound 218 plays only when the gauge becomes full: the indicator's activeSelf blocks
            // repeats while it stays full, and the sound can play again only after the gauge drops
            // below full.
            this.imgAtbGauge.fillAmount = ratio;
            if (this.imgAtbGauge.fillAmount >= 1)
            {
                if (!this.goAtbGaugeMax.activeSelf)
                {
                    this.goAtbGaugeMax.SetActive(true);
                    SoundManager.PlaySE(218, AudioPlayerCri.seCategory.seCategoryMain);
                }
            }
            else
            {
                if (this.goAtbGaugeMax.activeSelf)
                {
                    this.goAtbGaugeMax.SetActive(false);
                }
            }
        }

        // 刹那ゲージ設定
        public void SetElvezoGauge(float ratio, int stock)
        {
            // Marker i is shown when i < stock. For example, with 3 markers and stock 2, markers 0
            // and 1 are shown and marker 2 is hidden. Effects play only on markers whose state
            // changes.
            this.imgElvezoGauge.fillAmount = ratio;

            for (int i = 0; i < this.transElvezoGaugeStock.Length; ++i)
            {
                RectTransform transStock = this.transElvezoGaugeStock[i];
                if (i < stock)
                {
                    if (!transStock.gameObject.activeSelf)
                    {
                        GuiManager.PlayEffect(UiEffect.ElvezoAdd, transStock, new Vector2(0, 0));
                        transStock.gameObject.SetActive(true);

                        // Sound 219 is skipped when this stock reaches the cap, because the max
                        // branch below plays 220 instead. For example, going from 2 to 3 of 3
                        // plays only 220.
                        if (stock < this.transElvezoGaugeStock.Length)
                        {
                            SoundManager.PlaySE(219, AudioPlayerCri.seCategory.seCategoryMain);
                        }
                    }
                }
                else
                {
                    if (transStock.gameObject.activeSelf)
                    {
                        GuiManager.PlayEffect(UiEffect.ElvezoRemove, transStock, new Vector2(0, 0));
                        transStock.gameObject.SetActive(false);
                    }
                }
            }

            // 刹那ストック数が上限の場合

            if (stock >= this.transElvezoGaugeStock.Length)
            {
                // 刹那ゲージマックス表示
                if (!this.goElvezoGaugeMax.activeSelf)
                {
                    // The max indicator and sound 220 fire only when the stock first reaches the
                    // cap.
                    this.goElvezoGaugeMax.SetActive(true);
                    SoundManager.PlaySE(220, AudioPlayerCri.seCategory.seCategoryMain);
                }
            }
            else
            {
                // 刹那ゲージマックス非表示
                if (this.goElvezoGaugeMax.activeSelf)
                {
                    this.goElvezoGaugeMax.SetActive(false);
                }
            }
        }

        // カウントアップ表示呼出
        public void ShowCountUp(string countUpMsgId, int val)
        {
            // Each call starts its own coroutine, and queueing is handled inside it.
            StartCoroutine(ShowCountUpCoroutine(new CountUpInfo(countUpMsgId, val)));
        }

        // カウントアップ表示
        private class CountUpInfo
        {
            /// <summary>
            /// A pending pop-up: the UI message ID for its label and the number to show.
            /// </summary>
            public string countUpMsgId;
            public int val;

            public CountUpInfo(string countUpMsgId, int val)
            {
                this.countUpMsgId = countUpMsgId;
                this.val = val;
            }
        }

        private IEnumerator ShowCountUpCoroutine(CountUpInfo cntUpInfo)
        {
            //  表示中なら待ち情報に格納しておく
            if (this.showingCountUp)
            {
                // The entry is queued and this coroutine ends. The active display starts the
                // oldest queued entry when it finishes.
                this.waitingCountUpList.Add(cntUpInfo);
                yield break;
            }

            this.showingCountUp = true;

            string countUpName = null;
            // If the label is missing, the flag is cleared but no queued entry is started. Entries
            // stay in the list until a later display finishes or CloseCoroutine clears them.
            if (!ParameterManager.GetUIMessageData(cntUpInfo.countUpMsgId, out countUpName))
            {
                this.showingCountUp = false;
                yield break;
            }

            this.txtCountUpName.text = countUpName;
            this.txtCountUpValue.text = cntUpInfo.val.ToString();

            this.goCountUp.SetActive(true);
            this.animCountUp.enabled = true;

            this.animCountUp.Play("ui_btl_0010_01");
            // This waits for the count-up animator's current state to end before hiding the
            // pop-up.
            yield return StartCoroutine(this.animCountUp.WaitForEndOfStateCoroutine());

            this.goCountUp.SetActive(false);
            // The flag is cleared before the next entry starts, so that coroutine displays at once
            // instead of queueing itself again.
            this.showingCountUp = false;

            // 待っているやつがいればコルーチンを起動しておく
            if (this.waitingCountUpList.Count > 0)
            {
                // Entries are taken from the front, so pop-ups appear in the order they were
                // requested.
                var info = this.waitingCountUpList[0];
                this.waitingCountUpList.RemoveAt(0);
                StartCoroutine(ShowCountUpCoroutine(info));
            }
        }
    }
}
