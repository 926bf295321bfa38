/*
 * Plays a one-shot announcement banner. Show drops the call when a banner is already up or the
 * message is empty, and otherwise hands ShowCoroutine to GameManager. The coroutine writes the
 * text, activates the object, waits for the frame to end, then enables and plays both animators.
 * It waits on the root animator's state, then clears the text, disables both animators and
 * deactivates the object. Deactivating the object is what lets Show accept the next message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Elvezo
{
    public class UiBattleElvezoSysAnnounce : MonoBehaviour
    {
        private const string ROOT_ANIM = "ui_blt_0009_move";
        private const string ICON_ANIM = "ui_blt_0009_flash";

        [SerializeField]
        private Text txtMsg = null;

        [SerializeField]
        private Animator animRoot = null;
        [SerializeField]
        private Animator animIcon = null;


        /// <summary>
        /// 表示中なら true
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return this.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// (規格外のセツナからのシステム発言)表示アニメーション設定
        /// </summary>
        /// <param name="elvezoSysName">表示メッセージ</param>
        public void Show(string elvezoSysName)
        {
            // Active state doubles as the busy flag. The object stays active from the start of
            // ShowCoroutine until its last line, so calls made during playback are dropped, not
            // queued.
            if (this.IsShowing || OtherExtention.IsNullOrEmpty(elvezoSysName))
            {
                return;
            }

            // Runs under GameManager because this object is still inactive here, and an inactive
            // GameObject cannot start coroutines on its own components.
            GameManager.StartIE(ShowCoroutine(elvezoSysName));
        }

        /// <summary>
        /// (規格外のセツナからのシステム発言)表示アニメーション
        /// 
        /// ＜Unityアニメーション関連メモ＞
        /// 初期状態はディセーブル
        /// 最初に、メッセージ設定の上、アクティブにする
        /// 次に、1フレーム待つ
        /// アニメーターと、アニメションコンポーネントを有効する
        /// 各インスタンスに、アニメーション再生を指示
        /// アニメーター側で、終了状態著するまで待つ
        /// 最後に、表示メッセージや各コンポーネント、Active状態を初期化しておく
        /// 
        /// 設定上のポイントは2つ。
        /// １、Animatorもアニメーションコンポーネントも１Animationしか設定していない。
        /// ２、Animatorにはメッセージ表示の表示・非表示エフェクトが入っているが、ステートは「移動 & 消える」クリップに連動しているので
        /// 　　ステート以上に長いアニメーションを設定しているが、500ｆ台に設定しないとステート途中に切れてしまう。
        /// ようは、このコルーチンを再生するときは、アニメーションコンポーネントへの連動や、onAnimationEvent()の呼び出しは設定しないこと。
        /// 
        /// 
        /// めも
        /// Animation componentも設定すること。もともとはここで使っているAnimationは参照させてあるみたい。
        /// programmer_fの作成したAnimatorだけでは、動作しない
        /// アニメーターだけでも動作するように、ステートを先頭に戻したが、動作せず→animationは参照させてあるみたい。アニメーターはキャッシュみたいなもので、使い回されるみたい、と当たりを付けてみた（仮説）
        /// Animatorを有効にしてもステートを「移動 & 消える」クリップと連動すると、動作せず
        /// 有効化のフレームが違うから？
        /// </summary>
        /// <param name="elvezoSysName">表示メッセージ</param>
        private IEnumerator ShowCoroutine(string elvezoSysName)
        {
            this.txtMsg.text = elvezoSysName;
            // Activation must come before the StartCoroutine call below, which runs on this
            // component and needs the object active.
            this.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();

            this.animRoot.enabled = true;
            this.animIcon.enabled = true;
            this.animRoot.Play(ROOT_ANIM);
            this.animIcon.Play(ICON_ANIM);

            // 「移動 & 消える」クリップのステート終了を待つ。（エフェクトの数 >= 表示時間 を満たすインスペクタの値がないため）
            yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(this.animRoot, ROOT_ANIM, null, false));

            // Clearing the text and disabling both animators puts the banner back into the
            // inactive starting state that ShowCoroutine expects on the next Show.
            this.txtMsg.text = null;
            this.animRoot.enabled = false;
            this.animIcon.enabled = false;
            this.gameObject.SetActive(false);
        }
    }
}
