/*
 * Keeps three static tables of correction slots (four effect, eight area, one event) and
 * multiplies every non-null slot into one matrix when Update runs. Set and clear calls with an
 * out-of-range index return without doing anything. Because filters are stored by reference, a
 * later change to a filter's rate or parameter shows up only after the next Update.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正管理
	public class ColorCorrectionManager
	{
		// 1つしかない効果をかけたい場合は、ここにセット(開発専用)
		private static ColorCorrectionBase[] effectFilter = new ColorCorrectionBase[4]{null, null, null, null};

		// エリアに設定されているフィルタを設定
		// エリア変更する度に上書きされるので、初期化不要
		private static ColorCorrectionBase[] areaFilter = new ColorCorrectionBase[8]{null, null, null, null, null, null, null, null};

		// スチル等に設定されているフィルタを設定
		// 終了時にnullを設定して解除すれば良いので、初期化不要
		private static ColorCorrectionBase[] eventFilter = new ColorCorrectionBase[1]{null};

		/// <summary>
		/// Cached product; ColorMatrix returns this value unchanged until Update recomputes it.
		/// </summary>
		private static Matrix4x4 colorMatrix = Matrix4x4.identity;

		// 色補正フィルタ取得
		public static Matrix4x4 ColorMatrix
		{
			get{ return colorMatrix; }
		}

		// 更新
		public static void Update()
		{
			// Each filter is left-multiplied onto the product, so it applies after the earlier
			// ones: effect slots first, then area, then event, each in index order.
			colorMatrix = Matrix4x4.identity;

			for(int i = 0; i < effectFilter.Length; ++i)
			{
				if(effectFilter[i] == null)
				{
					continue;
				}
				// With effect slot 0 holding A and area slot 0 holding B, the result is B·A, so a
				// color goes through A and then B.
				colorMatrix = effectFilter[i].ColorMatrix * colorMatrix;
			}
			for(int i = 0; i < areaFilter.Length; ++i)
			{
				if(areaFilter[i] == null)
				{
					continue;
				}
				colorMatrix = areaFilter[i].ColorMatrix * colorMatrix;
			}
			for(int i = 0; i < eventFilter.Length; ++i)
			{
				if(eventFilter[i] == null)
				{
					continue;
				}
				colorMatrix = eventFilter[i].ColorMatrix * colorMatrix;
			}
		}

		// エフェクト用フィルタ設定
		public static void SetEffectFilter(int index, ColorCorrectionBase filter)
		{
			// Passing null here empties the slot, just as ClearEffectFilter does.
			if(index < 0 || index >= effectFilter.Length)
			{
				return;
			}
			effectFilter[index] = filter;
		}

		// エフェクト用フィルタ解除
		public static void ClearEffectFilter(int index)
		{
			if(index < 0 || index >= effectFilter.Length)
			{
				return;
			}
			effectFilter[index] = null;
		}

		// 全エフェクト用フィルタ解除
		public static void ClearAllEffectFilter()
		{
			for(int i = 0; i < effectFilter.Length; ++i)
			{
				effectFilter[i] = null;
			}
		}

		// エリア用フィルタ設定
		public static void SetAreaFilter(int index, ColorCorrectionBase filter)
		{
			if(index < 0 || index >= areaFilter.Length)
			{
				return;
			}
			areaFilter[index] = filter;
		}

		// エリア用フィルタ解除
		public static void ClearAreaFilter(int index)
		{
			if(index < 0 || index >= areaFilter.Length)
			{
				return;
			}
			areaFilter[index] = null;
		}
		
		// 全エリア用フィルタ解除
		public static void ClearAllAreaFilter()
		{
			for(int i = 0; i < areaFilter.Length; ++i)
			{
				areaFilter[i] = null;
			}
		}
		
		// イベント用フィルタ設定
		public static void SetEventFilter(int index, ColorCorrectionBase filter)
		{
			if(index < 0 || index >= eventFilter.Length)
			{
				return;
			}
			eventFilter[index] = filter;
		}

		// イベント用フィルタ解除
		public static void ClearEventFilter(int index)
		{
			if(index < 0 || index >= eventFilter.Length)
			{
				return;
			}
			eventFilter[index] = null;
		}
		
		// 全イベント用フィルタ解除
		public static void ClearAllEventFilter()
		{
			for(int i = 0; i < eventFilter.Length; ++i)
			{
				eventFilter[i] = null;
			}
		}
	}
}
