/*
 * Holds one character's battle data: identity, asset names, movement, resistances, status-effect
 * immunity times and the material slot unlock rules. An instance is filled either from a
 * fixed-length player table row through SetParameter(MarshalPlayerCharacter), which also unpacks
 * the eight slot columns, or from an enemy record through SetParameter(EnemyCharacter). The two
 * overloads copy different sets of fields, and neither resets the fields it skips, so those keep
 * whatever the object already held (type defaults on a new instance). battlePosition keeps a
 * BATTLE_POSITION number as a plain short.
 */
namespace Elvezo
{
	/// <summary>
	/// プレイヤーキャラクターデータクラス。戦闘中の敵も敵データからこの形で持つ。
	/// </summary>
	public class PlayerCharacter
	{
		/// <summary>
		/// 戦闘時の配置場所
		/// </summary>
		public enum BATTLE_POSITION
		{
			/// <summary>
			/// These numbers are what battlePosition holds, since that field is a short and not
			/// this enum; compare against (short)BATTLE_POSITION.FRONT and so on.
			/// </summary>
			FRONT = 0,  // 前衛
			BACK = 1,   // 後衛
		}

		/// <summary>
		/// 本体のマテリアスロットの解放条件
		/// </summary>
		public struct SlotInfo
		{
			public short openLevel;     // 開放レベル
			public SLOT_TYPE slotType;  // 開放時のスロット種類
			public short evolLevel;     // 複合スロットに進化するレベル（0 は進化しない）
		}

		/// <summary>
		/// 本体のマテリアスロット数
		/// </summary>
		public const int SLOT_INFO_MAX = 8;

		public int id;                          // ID
		public string name;                     // 名前
		public string face;                     // 顔
		public string model;                    // モデル
		public string se;                       // SEのキューシート
		public float scale;                     // スケール
		public float effectScale;               // エフェクトスケール
		public float moveSpeed;                 // 移動速度
		public float battleMoveSpeed;           // 戦闘での移動速度
		/// <summary>
		/// Written only by the enemy overload; the player-table overload leaves it at its previous
		/// value.
		/// </summary>
		public float moveFrequency;             // 行動ランダム率（敵）
		public float encountMoveSpeed;          // エンカウント強制移動時の速度（敵）
		/// <summary>
		/// Like moveFrequency and encountMoveSpeed, filled only from enemy data.
		/// </summary>
		public int AIid;                        // 行動AI（敵）
		/// <summary>
		/// Filled only from the player table's position column; the enemy overload does not assign
		/// it.
		/// </summary>
		public short battlePosition;            // 配置場所（BATTLE_POSITION）
		public short activeInitialValue;        // アクティブ初期値
		public short activeSpeed;               // アクティブ加速度
		public short hit;                       // 命中
		public short critical;                  // 会心攻撃発生率
		public short avoid;                     // 会心回避発生率
		public short mass;                      // 質量
		public short fireResist;                // 火耐性
		public short waterResist;               // 水耐性
		public short holyResist;                // 聖耐性
		public short darkResist;                // 闇耐性
		public short chronoResist;              // 時空耐性
		public short slipResist;                // スリップ耐性
		public short palsyResist;               // 麻痺耐性
		public short confuResist;               // 混乱耐性
		public short stoneResist;               // 石化耐性
		public short freezeResist;              // 凍結耐性
		public short stopResist;                // 時間停止耐性
		public short sealedResist;              // 封印耐性
		public short stunResist;                // スタン耐性
		public short deathResist;               // 死耐性
		public short atkDownResist;             // 攻撃力低下耐性
		public short defDownResist;             // 防御力低下耐性
		public short spdDownResist;             // スピード低下耐性
		public short momentDownResist;          // モーメント低下耐性
		public short elvezoGaugeSpeedDownResist;    // 戦技ゲージ速度低下耐性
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
		/// The invalid-time fields from here down are copied only by the enemy overload; the
		/// player-table overload does not write any of them.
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
		/// Both flags come only from enemy data.
		/// </summary>
		public bool ignoreDamageTurn;           // ダメージターンを無くす
		public bool ignorePushOut;              // 弾かれなくなる
		/// <summary>
		/// Allocated per instance with SLOT_INFO_MAX entries. Because SlotInfo is a struct,
		/// slotInfo[i].openLevel = ... writes straight into the array element, with no copy to
		/// store back.
		/// </summary>
		public SlotInfo[] slotInfo = new SlotInfo[SLOT_INFO_MAX];  // マテリアスロットの解放条件

		/// <summary>
		/// プレイヤーテーブルの固定長部分を設定する。名前・顔・モデル・SE は呼び出し側が設定する。
		/// </summary>
		public void SetParameter(MarshalPlayerCharacter data)
		{
			// Copies the numeric columns only. name, face, model and se are strings the caller
			// sets, and effectScale, moveFrequency, encountMoveSpeed, AIid, hit, the invalid times
			// and the two bool flags are not touched here.
			id = data.id;
			scale = data.scale;
			moveSpeed = data.moveSpeed;
			battleMoveSpeed = data.battleMoveSpeed;
			// The table names this column position; the raw short is stored unchanged.
			battlePosition = data.position;
			activeInitialValue = data.activeInitialValue;
			activeSpeed = data.activeSpeed;
			critical = data.critical;
			avoid = data.avoid;
			mass = data.mass;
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
			sealedResist = data.sealedResist;
			stunResist = data.stunResist;
			deathResist = data.deathResist;
			atkDownResist = data.atkDownResist;
			defDownResist = data.defDownResist;
			spdDownResist = data.spdDownResist;
			momentDownResist = data.momentDownResist;
			elvezoGaugeSpeedDownResist = data.elvezoGaugeSpeedDownResist;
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

			// The table keeps the eight slots as parallel openLv/type/evoLv columns.
			short[] openLv = { data.openLv1, data.openLv2, data.openLv3, data.openLv4, data.openLv5, data.openLv6, data.openLv7, data.openLv8 };
			// Each array is indexed by slot, so slot n of the table sits at index n - 1.
			short[] type = { data.type1, data.type2, data.type3, data.type4, data.type5, data.type6, data.type7, data.type8 };
			short[] evoLv = { data.evoLv1, data.evoLv2, data.evoLv3, data.evoLv4, data.evoLv5, data.evoLv6, data.evoLv7, data.evoLv8 };
			// The loop runs SLOT_INFO_MAX times and reads all three arrays at i; e.g. openLv3,
			// type3 and evoLv3 end up in slotInfo[2]. All eight entries are overwritten on every
			// call.
			for (int i = 0; i < SLOT_INFO_MAX; ++i)
			{
				slotInfo[i].openLevel = openLv[i];
				// The cast does no range check: a table value with no SLOT_TYPE member is kept as
				// that number in the enum.
				slotInfo[i].slotType = (SLOT_TYPE)type[i];
				slotInfo[i].evolLevel = evoLv[i];
			}
		}

		/// <summary>
		/// 戦闘に出る敵のパラメータを敵データから設定する
		/// </summary>
		public void SetParameter(EnemyCharacter enemy)
		{
			// Copies the enemy's identity, assets, movement, AI, resistances, invalid times and
			// flags. face, battlePosition, hit, sealedResist, momentDownResist,
			// elvezoGaugeSpeedDownResist and slotInfo are not assigned here, so they keep whatever
			// they held before.
			id = enemy.id;
			name = enemy.name;
			model = enemy.model;
			se = enemy.se;
			scale = enemy.scale;
			effectScale = enemy.effectScale;
			moveSpeed = enemy.moveSpeed;
			battleMoveSpeed = enemy.battleMoveSpeed;
			moveFrequency = enemy.moveFrequency;
			encountMoveSpeed = enemy.encountMoveSpeed;
			AIid = enemy.AIid;
			activeInitialValue = enemy.activeInitialValue;
			activeSpeed = enemy.activeSpeed;
			critical = enemy.critical;
			avoid = enemy.avoid;
			mass = enemy.mass;
			fireResist = enemy.fireResist;
			waterResist = enemy.waterResist;
			holyResist = enemy.holyResist;
			darkResist = enemy.darkResist;
			chronoResist = enemy.chronoResist;
			slipResist = enemy.slipResist;
			palsyResist = enemy.palsyResist;
			confuResist = enemy.confuResist;
			stoneResist = enemy.stoneResist;
			freezeResist = enemy.freezeResist;
			stopResist = enemy.stopResist;
			// stunResist follows stopResist directly; sealedResist is not copied by this overload.
			stunResist = enemy.stunResist;
			deathResist = enemy.deathResist;
			atkDownResist = enemy.atkDownResist;
			defDownResist = enemy.defDownResist;
			spdDownResist = enemy.spdDownResist;
			// magicDefDownResist follows spdDownResist; momentDownResist and
			// elvezoGaugeSpeedDownResist are not copied by this overload.
			magicDefDownResist = enemy.magicDefDownResist;
			fireResistDownResist = enemy.fireResistDownResist;
			waterResistDownResist = enemy.waterResistDownResist;
			holyResistDownResist = enemy.holyResistDownResist;
			darkResistDownResist = enemy.darkResistDownResist;
			chronoResistDownResist = enemy.chronoResistDownResist;
			allResistDownResist = enemy.allResistDownResist;
			allStatusDownResist = enemy.allStatusDownResist;
			ignoreBuffResist = enemy.ignoreBuffResist;
			debuffResistDownResist = enemy.debuffResistDownResist;
			slipInvalidTime = enemy.slipInvalidTime;
			palsyInvalidTime = enemy.palsyInvalidTime;
			confuInvalidTime = enemy.confuInvalidTime;
			stoneInvalidTime = enemy.stoneInvalidTime;
			freezeInvalidTime = enemy.freezeInvalidTime;
			stopInvalidTime = enemy.stopInvalidTime;
			stunInvalidTime = enemy.stunInvalidTime;
			deathInvalidTime = enemy.deathInvalidTime;
			atkDownInvalidTime = enemy.atkDownInvalidTime;
			defDownInvalidTime = enemy.defDownInvalidTime;
			spdDownInvalidTime = enemy.spdDownInvalidTime;
			magicDefDownInvalidTime = enemy.magicDefDownInvalidTime;
			fireResistDownInvalidTime = enemy.fireResistDownInvalidTime;
			waterResistDownInvalidTime = enemy.waterResistDownInvalidTime;
			holyResistDownInvalidTime = enemy.holyResistDownInvalidTime;
			darkResistDownInvalidTime = enemy.darkResistDownInvalidTime;
			chronoResistDownInvalidTime = enemy.chronoResistDownInvalidTime;
			allResistDownInvalidTime = enemy.allResistDownInvalidTime;
			allStatusDownInvalidTime = enemy.allStatusDownInvalidTime;
			ignoreBuffInvalidTime = enemy.ignoreBuffInvalidTime;
			debuffResistDownInvalidTime = enemy.debuffResistDownInvalidTime;
			ignoreDamageTurn = enemy.ignoreDamageTurn;
			ignorePushOut = enemy.ignorePushOut;
		}
	}
}
