/*
 * Steps a time value across the key range of an AnimationCurve and samples the curve at that time.
 * Init stores the curve, finds its earliest and latest key times, turns the pre- and post-wrap
 * modes into two loop flags, then calls Reset to put the stored time at the start or at a random
 * point in the span. Play moves the stored time, or a time the caller holds, by a delta and wraps
 * or clamps it at the span's edges. Evaluate samples the curve. Before Init the curve is null, so
 * Play does nothing and Evaluate returns 0.
 */
using System;

using UnityEngine;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/** アニメーションカーブプレイヤ
 */
public class AnimationCurvePlayer {
	private AnimationCurve			curve;
	private float					currentTime;
	private float					startTime;
	private float					endTime;
	/// <summary>
	/// Index 0 is the pre-wrap (backward) edge and index 1 is the post-wrap (forward) edge.
	/// </summary>
	private bool[]					loop;

	/// <summary>
	/// Shared by every instance and created on the first random Reset.
	/// </summary>
	private static System.Random	random = null;

	/** 初期化
	 */
	public void Init(AnimationCurve src, bool random_start)
	{
		curve = src;
		if (curve == null) {
			return;
		}

		// Start greater than end means no key has been seen yet, so the first key sets both; a
		// curve with no keys keeps start 1 and end -1.
		startTime = +1.0f;
		endTime = -1.0f;
		foreach (Keyframe keyframe in curve.keys) {
			if (startTime > endTime) {
				startTime = keyframe.time;
				endTime = keyframe.time;
			}
			if (startTime > keyframe.time) {
				startTime = keyframe.time;
			}
			if (endTime < keyframe.time) {
				endTime = keyframe.time;
			}
		}

		loop = new bool[2]{ false, false };

		WrapMode[] wrap_mode = new WrapMode[2]{ curve.preWrapMode, curve.postWrapMode };
		for (int i = 0; i < 2; i++) {
			switch (wrap_mode[i]) {
			case WrapMode.Clamp:
			case WrapMode.ClampForever:
			case WrapMode.Default:
				loop[i] = false;
				break;
			case WrapMode.Loop:
				loop[i] = true;
				break;
			case WrapMode.PingPong:
				loop[i] = true;
				// Only a post-wrap PingPong doubles the span: keys from 0 to 2 give an end of 4, and
				// Evaluate mirrors the part past the last key.
				if (i == 1) {
					endTime += (endTime - startTime);
				}
				break;
			}
		}

		Reset(random_start);
	}

	/** 初期化（時間のみリセット）
	 */
	public void Reset(bool random_start)
	{
		if (random_start) {
			if (random == null) {
				random = new System.Random();
			}
			if (random != null) {
				// Uniform in [startTime, endTime): with keys at 0 and 2, NextDouble 0.25 gives
				// 0.5.
				currentTime = (float)random.NextDouble() * (endTime - startTime) + startTime;
			} else {
				currentTime = startTime;
			}
		} else {
			currentTime = startTime;
		}
	}
	public void Reset()
	{
		Reset(false);
	}

	/** 再生
	 */
	public void Play(ref float time, float deltaTime)
	{
		if (curve == null) {
			return;
		}

		// 再生
		time += deltaTime;
		// The sign of the delta picks the edge that is checked: a negative step tests only the
		// start, any other step tests only the end.
		if (deltaTime < 0.0f) {
			if (time < startTime) {
				if (loop[0]) {
					// Wraps by one span only: with start 0, end 2 and time -0.5, the result is
					// 1.5.
					time = endTime + (time - startTime);
				} else {
					time = startTime;
				}
			}
		} else {
			if (time > endTime) {
				if (loop[1]) {
					// With start 0, end 2 and time 2.3, the result is 0.3.
					time = startTime + (time - endTime);
				} else {
					time = endTime;
				}
			}
		}
	}
	public void Play(float deltaTime)
	{
		Play(ref currentTime, deltaTime);
	}

	/** TIME評価
	 */
	public float Evaluate(float time)
	{
		if (curve == null) {
			return 0.0f;
		}
		return curve.Evaluate(time);
	}
	public float Evaluate()
	{
		return Evaluate(currentTime);
	}
};

};	// namespace Elvezo
