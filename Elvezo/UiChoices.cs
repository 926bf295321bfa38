using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// One selectable entry of a window. Entries are linked to their neighbours per direction;
	/// the window moves its mainChoices along those links, and the selected entry is pressed with
	/// the decide button. A locked entry can be selected, but a press on it only reaches the lock
	/// callback; an inactive or skipped entry is passed over when moving.
	/// </summary>
	public class UiChoices : UiBaseMonoBehaviour
	{
		public enum MoveDirection
		{
			UP,
			DOWN,
			LEFT,
			RIGHT,
		}

		// 方向ごとの移動先(MoveDirectionの順)。プレハブで繋いだものはここに入っている
		[SerializeField]
		private UiChoices[] moveDirectionChoices = new UiChoices[4];

		private UiChoicesDelegate.NeedFlagDouble onSelect;
		private UiChoicesDelegate.NeedFlag onPress;
		private UiChoicesDelegate.NeedFlagDouble onLock;

		private bool isLock;

		// Initializeが済むまで決定を受け付けない
		private bool isInitialized;

		/// <summary>
		/// 自身を持つウィンドウ。移動するとこのウィンドウのmainChoicesが移動先になる
		/// </summary>
		public UiBaseWindow mainUiBase { get; protected set; }

		/// <summary>
		/// 並びの中の番号
		/// </summary>
		public int choicesNumber { get; set; }

		public bool IsSelect { get; set; }

		/// <summary>
		/// 並びの先頭・末尾。ウィンドウはここで押しっぱなしの連続移動を止める
		/// </summary>
		public bool IsHighest { get; set; }
		public bool IsLowest { get; set; }

		/// <summary>
		/// 移動の際に飛ばす
		/// </summary>
		public bool IsSkip { get; set; }

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
		}

		/// <summary>
		/// 変えるとロックの描画を呼ぶ(SEなし)
		/// </summary>
		public bool IsLock
		{
			get { return isLock; }
			set
			{
				isLock = value;
				if (onLock != null)
				{
					onLock(isLock, false);
				}
			}
		}

		protected virtual void Update()
		{
			if (!isInitialized || !IsSelect)
			{
				return;
			}
			// ウィンドウが操作を止めている間(確認中・フェード中など)は押せない
			if (mainUiBase != null && !mainUiBase.IsMainOperation)
			{
				return;
			}
			if (InputManager.GetButtonDown(INPUT_CODE.Circle))
			{
				OnPress(true);
			}
		}

		/// <summary>
		/// 初期化。コールバックの登録が済んでから呼ぶ
		/// </summary>
		protected virtual void Initialize()
		{
			isInitialized = true;
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetMoveDirectionChoices(MoveDirection direction, UiChoices choices)
		{
			moveDirectionChoices[(int)direction] = choices;
		}

		public UiChoices GetMoveDirectionChoices(MoveDirection direction)
		{
			return moveDirectionChoices[(int)direction];
		}

		public void AddOnSelect(UiChoicesDelegate.NeedFlagDouble function)
		{
			onSelect += function;
		}

		public void AddOnPress(UiChoicesDelegate.NeedFlag function)
		{
			onPress += function;
		}

		public void AddOnLock(UiChoicesDelegate.NeedFlagDouble function)
		{
			onLock += function;
		}

		/// <summary>
		/// 選択状態を変え、選択のコールバックを呼ぶ
		/// </summary>
		public void OnSelect(bool flag, bool isPlaySe = false)
		{
			IsSelect = flag;
			if (onSelect != null)
			{
				onSelect(flag, isPlaySe);
			}
		}

		/// <summary>
		/// 決定。ロック中は押されたことをロックのコールバックにだけ伝える
		/// </summary>
		public void OnPress(bool isPlaySe)
		{
			if (isLock)
			{
				if (onLock != null)
				{
					onLock(true, isPlaySe);
				}
				return;
			}
			if (onPress != null)
			{
				onPress(isPlaySe);
			}
		}

		/// <summary>
		/// 指定方向の移動先へ選択を移す。非表示・スキップの項目は同じ方向へ飛ばし、
		/// 移動先が無い(または一周して自分に戻った)ときは動かない。
		/// </summary>
		public void OnMove(MoveDirection direction)
		{
			UiChoices next = GetMoveDirectionChoices(direction);
			HashSet<UiChoices> passed = new HashSet<UiChoices>();
			while (next != null && next != this && (!next.IsActive || next.IsSkip))
			{
				// 自分を通らない輪になっていたら止める
				if (!passed.Add(next))
				{
					return;
				}
				next = next.GetMoveDirectionChoices(direction);
			}
			if (next == null || next == this)
			{
				return;
			}

			OnSelect(false, false);
			if (mainUiBase != null)
			{
				mainUiBase.mainChoices = next;
			}
			next.OnSelect(true, true);
		}

		/// <summary>
		/// 親の上端から下向きに測った、自身の下端の位置
		/// </summary>
		public float GetPosY()
		{
			return -rectTransform.anchoredPosition.y + rectTransform.sizeDelta.y;
		}

		/// <summary>
		/// anchoredPositionのyを設定する
		/// </summary>
		public void SetPosY(float y)
		{
			rectTransform.SetAnchoredPositionY(y);
		}
	}
}
