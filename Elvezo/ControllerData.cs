/*
 * Plain value struct grouping one grid item's indices, its target and grid positions, and its
 * slide state, so copies do not share changes.
 */
using UnityEngine;


namespace Elvezo
{
    public struct ControllerData
    {
        // y座標　2列で表示しているので 1回に2キャラ (0-1,2-3,4-5が同じ座標)
        public int no;
        // このControllerのIndex
        public int index;
        // 表示中のIndex (現在どんなキャラを表示しているか 0から始まる)
        public int showIndex;
        public Vector2 destinationPos;
        // 何行目に表示するか
        public Vector2 gridPos;
        // スライドする可能性のある方向とかまとめて入ってる
        public UiCampContentController.ContentState gridMoveState;

        /// <summary>
        /// Logs only the three integer fields; both positions and the move state are left out.
        /// </summary>
        public void ShowLog()
        {
            Debug.Log("no : " + no + ", index : " + index + ", showIndex : " + showIndex);
        }
    }
}
