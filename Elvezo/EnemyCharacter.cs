/*
 * Holds one enemy type's parameters: identity, movement and search ranges, battle values, element
 * resists, status resists and the status invalid times. SetParameter copies every field from a
 * MarshalEnemyCharacter except name, model and se, which it leaves untouched, so those three can
 * be set by the caller before or after the call without being overwritten.
 */
namespace Elvezo
{
	/// <summary>
	/// エネミーキャラクターデータクラス
	/// </summary>
	public class EnemyCharacter
	{
		public int id;                          // ID
		/// <summary>
		/// Not written by SetParameter; stays null until the caller assigns it.
		/// </summary>
		public string name;                     // 名前
		public string model;                    // モデル
		/// <summary>
		/// Not written by SetParameter, like name and model.
		/// </summary>
		public string se;                       // SEのキューシート
		public float scale;                     // スケール(倍率)
		public float effectScale;               // エフェクトスケール(倍率)
		public float moveSpeed;                 // 移動速度
		public float battleMoveSpeed;           // バトル中の移動速度
		/// <summary>
		/// The three ranges below are all plain floats copied from the table.
		/// </summary>
		public float range;                     // 接触
		public float attackDistance;            // 索敵範囲(遠)
		public float viewAngle;                 // 視野角
		public float cautionRange;              // 索敵範囲(近)
		public float moveFrequency;             // 行動ランダム率
		public float encountMoveSpeed;          // エンカウント強制移動時の速度
		public int AIid;                        // 行動AI
		public int dropItemId;                  // ドロップテーブルID
		public int exp;                         // 経験値
		/// <summary>
		/// Every field from here to deathResist and beyond is a short, so table values must fit in
		/// -32768 to 32767.
		/// </summary>
		public short activeInitialValue;        // アクティブ初期値
		public short activeSpeed;               // アクティブ加速度
		public short critical;                  // 会心攻撃発生率
		public short avoid;                     // 会心回避発生率
		public short mass;                      // 質量
		/// <summary>
		/// The five element resists have no matching invalid-time field; only the status resists
		/// from slipResist down do.
		/// </summary>
		public short fireResist;                // 火耐性
		public short waterResist;               // 水耐性
		public short holyResist;                // 聖耐性
		public short darkResist;                // 闇耐性
		public short chronoResist;              // 時空耐性
		/// <summary>
		/// Each resist from here through debuffResistDownResist has a partner field with the same
		/// stem and the InvalidTime suffix, in the same order, 21 pairs in all.
		/// </summary>
		public short slipResist;                // スリップ耐性
		public short palsyResist;               // 麻痺耐性
		public short confuResist;               // 混乱耐性
		public short stoneResist;               // 石化耐性
		public short freezeResist;              // 凍結耐性
		public short stopResist;                // 時間停止耐性
		public short stunResist;                // スタン耐性
		public short deathResist;               // 死耐性
		public short atkDownResist;             // 攻撃力低下耐性
		public short defDownResist;             // 防御力低下耐性
		public short spdDownResist;             // スピード低下耐性
		public short magicDefDownResist;        // 魔法防御低下耐性
		public short fireResistDownResist;      // 火属性防御低下耐性
		public short waterResistDownResist;     // 水属性防御低下耐性
		public short holyResistDownResist;      // 聖属性防御低下耐性
		public short darkResistDownResist;      // 闇属性防御低下耐性
		public short chronoResistDownResist;    // 時空属性防御低下耐性
		public short allResistDownResist;       // 全耐性ダウン耐性
		public short allStatusDownResist;       // 全ステータスダウン耐性
		public short ignoreBuffResist;          // バフ無効耐性
		public short debuffResistDownResist;    // デバフ耐性低下耐性
		/// <summary>
		/// Same 21 statuses and order as the resist block starting at slipResist.
		/// </summary>
		public short slipInvalidTime;           // スリップ無効時間
		public short palsyInvalidTime;          // 麻痺無効時間
		public short confuInvalidTime;          // 混乱無効時間
		public short stoneInvalidTime;          // 石化無効時間
		public short freezeInvalidTime;         // 凍結無効時間
		public short stopInvalidTime;           // 時間停止無効時間
		public short stunInvalidTime;           // スタン無効時間
		public short deathInvalidTime;          // 死無効時間
		public short atkDownInvalidTime;        // 攻撃力低下無効時間
		public short defDownInvalidTime;        // 防御力低下無効時間
		public short spdDownInvalidTime;        // スピード低下無効時間
		public short magicDefDownInvalidTime;   // 魔法防御低下無効時間
		public short fireResistDownInvalidTime;     // 火属性防御低下無効時間
		public short waterResistDownInvalidTime;    // 水属性防御低下無効時間
		public short holyResistDownInvalidTime;     // 聖属性防御低下無効時間
		public short darkResistDownInvalidTime;     // 闇属性防御低下無効時間
		public short chronoResistDownInvalidTime;   // 時空属性防御低下無効時間
		public short allResistDownInvalidTime;      // 全耐性ダウン無効時間
		public short allStatusDownInvalidTime;      // 全ステータスダウン無効時間
		public short ignoreBuffInvalidTime;         // バフ無効の無効時間
		public short debuffResistDownInvalidTime;   // デバフ耐性低下無効時間
		/// <summary>
		/// Only the two flags are bools; SetParameter copies them last.
		/// </summary>
		public bool ignoreDamageTurn;           // ダメージターンを無くす
		public bool ignorePushOut;              // 弾かれなくなる

		/// <summary>
		/// テーブルの固定長部分を設定する。名前・モデル・SE は呼び出し側が設定する。
		/// </summary>
		public void SetParameter(MarshalEnemyCharacter data)
		{
			// Copies field by field in declaration order; a field added to the class stays at its
			// default unless a line is added here too.
			id = data.id;
			scale = data.scale;
			effectScale = data.effectScale;
			moveSpeed = data.moveSpeed;
			battleMoveSpeed = data.battleMoveSpeed;
			range = data.range;
			attackDistance = data.attackDistance;
			viewAngle = data.viewAngle;
			cautionRange = data.cautionRange;
			moveFrequency = data.moveFrequency;
			encountMoveSpeed = data.encountMoveSpeed;
			AIid = data.AIid;
			dropItemId = data.dropItemId;
			exp = data.exp;
			activeInitialValue = data.activeInitialValue;
			activeSpeed = data.activeSpeed;
			critical = data.critical;
			avoid = data.avoid;
			mass = data.mass;
			// Element resists, in the same order as the field declarations.
			fireResist = data.fireResist;
			waterResist = data.waterResist;
			holyResist = data.holyResist;
			darkResist = data.darkResist;
			chronoResist = data.chronoResist;
			slipResist = data.slipResist;
			palsyResist = data.palsyResist;
			confuResist = data.confuResist;
			stoneResist = data.stoneResist;
			freezeResist = data.freezeResist;
			stopResist = data.stopResist;
			stunResist = data.stunResist;
			deathResist = data.deathResist;
			atkDownResist = data.atkDownResist;
			defDownResist = data.defDownResist;
			spdDownResist = data.spdDownResist;
			magicDefDownResist = data.magicDefDownResist;
			fireResistDownResist = data.fireResistDownResist;
			waterResistDownResist = data.waterResistDownResist;
			holyResistDownResist = data.holyResistDownResist;
			darkResistDownResist = data.darkResistDownResist;
			chronoResistDownResist = data.chronoResistDownResist;
			allResistDownResist = data.allResistDownResist;
			allStatusDownResist = data.allStatusDownResist;
			ignoreBuffResist = data.ignoreBuffResist;
			debuffResistDownResist = data.debuffResistDownResist;
			// Invalid times, paired one for one with the status resists copied just above.
			slipInvalidTime = data.slipInvalidTime;
			palsyInvalidTime = data.palsyInvalidTime;
			confuInvalidTime = data.confuInvalidTime;
			stoneInvalidTime = data.stoneInvalidTime;
			freezeInvalidTime = data.freezeInvalidTime;
			stopInvalidTime = data.stopInvalidTime;
			stunInvalidTime = data.stunInvalidTime;
			deathInvalidTime = data.deathInvalidTime;
			atkDownInvalidTime = data.atkDownInvalidTime;
			defDownInvalidTime = data.defDownInvalidTime;
			spdDownInvalidTime = data.spdDownInvalidTime;
			magicDefDownInvalidTime = data.magicDefDownInvalidTime;
			fireResistDownInvalidTime = data.fireResistDownInvalidTime;
			waterResistDownInvalidTime = data.waterResistDownInvalidTime;
			holyResistDownInvalidTime = data.holyResistDownInvalidTime;
			darkResistDownInvalidTime = data.darkResistDownInvalidTime;
			chronoResistDownInvalidTime = data.chronoResistDownInvalidTime;
			allResistDownInvalidTime = data.allResistDownInvalidTime;
			allStatusDownInvalidTime = data.allStatusDownInvalidTime;
			ignoreBuffInvalidTime = data.ignoreBuffInvalidTime;
			debuffResistDownInvalidTime = data.debuffResistDownInvalidTime;
			// name, model and se are skipped entirely, so whatever the caller put there survives
			// this call.
			ignoreDamageTurn = data.ignoreDamageTurn;
			ignorePushOut = data.ignorePushOut;
		}
	}
}
