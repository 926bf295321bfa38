/*
 * Starts a field battle when a player character's trigger touches an object tagged Enemy. The
 * touch is ignored when no playerControl is assigned, during a battle, while the control cannot be
 * operated, while it is falling from a cliff, or while a save point is touched. It is also ignored
 * when the enemy has isEncount off or has no group. The resulting group, first-attack flag and
 * enemy object go to GameManager.BattleSetUp.
 */
using UnityEngine;

namespace Elvezo
{
	public class EncountCollider : PauseMonoBehaviour
    {

        public PlayerControl playerControl = null;
	
        protected virtual void OnTriggerEnter(Collider collider)
        {
            //自分のコントロールが存在しないエンカウントコライダー、暗転ボックスのトリガー作動はスキップ
            if(playerControl == null)
            {
                return;
            }
		
            //自分のコントロールが操作出来る状態か、戦闘に入っていないか調べる。出来なければスキップ
            if(GameManager.NowGameState == GAME_STATE.BATTLE || !playerControl.IsOperation() || playerControl.isFallFromCliff || FieldPartyManager.isTouchSavePoint)
            {
                return;
            }
		
            //自分のコントロールがプレイヤーの場合で、エンカウントする対象に触れたとき
            if ( playerControl.isPlayer && collider.CompareTag( "Enemy") )
            {
                //エネミーの親を取得
                EnemyControl enemyControl = collider.GetComponentInParent< EnemyControl >();

                //エンカウントフラグがたっているか調べる
                if(enemyControl.isEncount == false)
                {
                    // The EnemyControl is found on the collider's object or one of its parents.
                    Debug.LogWarning("エンカウントしない敵なので、エンカウントしません。");
                    return;
                }

                //親から敵のグループを探査する
                EnemyGroupParameter group = enemyControl.group;
                if( group == null )
                {
                    Debug.LogWarning( "敵の親にGroupParameterがついていないので、エンカウントしません。" );
                    return;
                }

                //エネミー側が先制攻撃（認識ent）で先制判定が発生するかどうか
                bool isFirstAttack = !enemyControl.isCaution;

                //認識半径が0の場合は、絶対に先制されない
                if(enemyControl.charaParam.cautionRange <= 0)
                {
                    // First attack is true only when isCaution is false and cautionRange is above
                    // 0. For example, isCaution false with range 3 gives true, while isCaution
                    // true or a range of 0 gives false.
                    isFirstAttack = false;
                }

                //戦闘に向けた準備
                GameManager.BattleSetUp(group, 0, isFirstAttack, enemyControl.gameObject);
            }
        }
    }
}
