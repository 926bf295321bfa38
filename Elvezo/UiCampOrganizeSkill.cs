/*
 * Shows the two- or three-person cooperative skills that a party formation unlocks. Setup takes
 * three character IDs, where 0 marks an empty slot and 9999 means the formation has no third
 * member. A formation missing a required member is dimmed and blanked. Otherwise each member in
 * turn is checked against the other two, and each matching skill name fills the next free text
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	//オーガナイズの編成用スキルを表示するクラス
	public class UiCampOrganizeSkill : UiCampChoices {
		//2人技を表示する画像
		[SerializeField]
		private Image[] images = null;
		//2人技を表示するテキスト
		[SerializeField]
		private Text[] texts = null;
		//テキスト計算用
		private int textCount = 0;

		//初期化
		public void Init(UiCampOrganizeWindow mainWin) {
			//親のウインドウを決める
			campOrganizeWindow = mainWin;
			mainUiBase = mainWin;
			//画像をnullぽ
			for(int i = 0; i < images.Length; i++) {
				if(images[i] != null) {
					images[i].sprite = null;
				}
			}

			for(int i = 0; i < texts.Length; i++) {
				if(texts[i] != null) {
					texts[i].text = string.Empty;
				}
			}

			base.Initialize();
		}

		//セットアップ
		public void Setup(int charaId01, int charaId02, int charaId03) {
			//3人目がIDが存在しない時の処理
			if (charaId03 == 9999) {
				// With no third member, only the first two IDs are required; for example, IDs 4,
				// 0, 9999 blank the panel and dim it to half alpha.
				if (charaId01 == 0 || charaId02 == 0) {
					for (int i = 0; i < images.Length; i++) {
						if (images[i] != null) {
							images[i].enabled = false;
						}
					}

					for (int i = 0; i < texts.Length; i++) {
						if (texts[i] != null) {
							texts[i].text = string.Empty;
						}
					}

					if (CanvasGroup != null) {
						CanvasGroup.alpha = 0.5f;
					}
					return;
				}
			}
			else {
				//誰かが居ないならreturn
				if (charaId01 == 0 || charaId02 == 0 || charaId03 == 0) {
					for (int i = 0; i < images.Length; i++) {
						if (images[i] != null) {
							images[i].enabled = false;
						}
					}

					for (int i = 0; i < texts.Length; i++) {
						if (texts[i] != null) {
							texts[i].text = string.Empty;
						}
					}

					if (CanvasGroup != null) {
						CanvasGroup.alpha = 0.5f;
					}
					return;
				}
			}

			//画像Setup
			if (images[0] != null) {
				UiCommon.SetSprite(UiImageType.Dot, charaId01, ref images[0]);
			}

			if (images[1] != null) {
				UiCommon.SetSprite(UiImageType.Dot, charaId02, ref images[1]);
			}

			if (images[2] != null) {
				UiCommon.SetSprite(UiImageType.Dot, charaId03, ref images[2]);
			}

			if(CanvasGroup != null) {
				CanvasGroup.alpha = 1;
			}

			//テキストリセット
			for (int i = 0; i < texts.Length; i++) {
				if (texts[i] != null) {
					texts[i].text = string.Empty;
				}
			}
			// textCount is the index of the next text slot that ChackCoopSkill fills, so it
			// restarts at 0 for each formation. Each member then takes a turn as the base, because
			// a skill is found only in its base character's command list.
			textCount = 0;

			//3つのスキルをチェック
			ChackCoopSkill(charaId01, charaId02, charaId03);
			ChackCoopSkill(charaId02, charaId01, charaId03);
			ChackCoopSkill(charaId03, charaId01, charaId02);
		}

		//編成の2人技チェック
		private void ChackCoopSkill(int baseCharaId, int chackCharaId01, int chackCharaId02) {
			//チェックするキャラクターパラメータを取得
			CharacterParameter charaParm = ParameterManager.GetCharacterParameter(baseCharaId);
			//無ければreturn
			if (charaParm == null)
				return;
			//キャラクターのスキルを分ける
			for (int i = 0; i < charaParm.commandSkillList.Count; i++) {
				//協力技だった時の処理
				if (charaParm.commandSkillList[i].isCoop) {
					//スキルデータ作成
					SkillData skillData = new SkillData();
					//スキルデータがあるか
					if (!ParameterManager.GetSkillData(charaParm.commandSkillList[i].skillId,out skillData)) {
						// Skill IDs with no skill data are skipped.
						continue;
					}
					//もう1人とあってる時の処理
					if (skillData.usedCharaId2 == chackCharaId01 || skillData.usedCharaId2 == chackCharaId02) {
						//もう2人目がいなかったらor2人目とあってたら
						if (chackCharaId02 == 9999 && skillData.usedCharaId3 == 0
							|| skillData.usedCharaId3 == chackCharaId01 || skillData.usedCharaId3 == chackCharaId02) {
							// Reached when usedCharaId2 is one of the other two members. Because
							// && binds tighter than ||, usedCharaId3 must also be 0 with no third
							// member, or else be one of the other two. For IDs 3, 5, 9999, base 3
							// lists a skill whose usedCharaId2 is 5 and usedCharaId3 is 0.
							texts[textCount].text = skillData.name;
							textCount++;
						}
					}
				}
			}
		}
	}
}
