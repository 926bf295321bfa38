/*
 * Turns a set of transforms toward the main render camera every LateUpdate. inheritMode picks the
 * set: this object alone, its descendants without itself, or itself with all descendants, inactive
 * ones included. The Self and fallback sets are rebuilt only when the mode changes, while the two
 * children modes are rebuilt every frame. Full points each forward axis at the camera using the
 * camera's up. AxisY aims at the camera position moved to the transform's own height, using the
 * transform's current up as the hint.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/** ビルボードを実現するスクリプト
 */
public class RenderBillboard : MonoBehaviour {
	private Transform[] transforms;		//内部で使う順番は、自身→子。ただし、動的な ChildrenAll の場合は、親→子→孫の順になるかもしれないので注意。
	/// <summary>
	/// -1 matches no enum value, so the first UpdateTransforms always builds the set.
	/// </summary>
	private InheritMode inheritModePrev = (InheritMode)(-1);
	public InheritMode inheritMode;
	public Mode mode;

	/////
	public enum InheritMode {
		Self,
		ChildrenOnly,
		ChildrenAll,
	};
	public enum Mode {
		None,
		Full,
		AxisY,
	};

	/** 更新
	 */
	void UpdateTransforms()
	{
		switch (inheritMode) {
		case InheritMode.Self:
			if (inheritModePrev != inheritMode) {
				transforms = new Transform[1];
				transforms[0] = transform;
			}
			break;
		case InheritMode.ChildrenOnly:
			{
				List<Transform> result = new List<Transform>();
				Transform[] temp_transforms = GetComponentsInChildren<Transform>(true);
				for (int i = 0; i < temp_transforms.Length; i++) {
					if (temp_transforms[i] == transform) {
						continue;
					}
					result.Add(temp_transforms[i]);
				}
				transforms = result.ToArray();
			}
			break;
		case InheritMode.ChildrenAll:
			transforms = GetComponentsInChildren<Transform>(true);	// trueは非表示のオブジェクトも含める設定。
			break;
		default:
			if (inheritModePrev != inheritMode) {
				transforms = new Transform[0];
			}
			break;
		}
		inheritModePrev = inheritMode;
	}

	/** 初期化
	 */
	void Start()
	{
		UpdateTransforms();
	}

	/** 更新
	 */
	void LateUpdate()
	{
		if (RenderCameraMain.Camera == null) {
			return;
		}
		// transforms stays null until Start has run, so nothing turns before that.
		if (transforms == null) {
			return;
		}
		UpdateTransforms();

		// None has no case, so nothing is rotated.
		switch (mode) {
		case Mode.Full:
			for (int i = 0; i < transforms.Length; i++) {
				transforms[i].LookAt(RenderCameraMain.Camera.transform, RenderCameraMain.Camera.transform.up);
			}
			break;
		case Mode.AxisY:
			for (int i = 0; i < transforms.Length; i++) {
				Vector3 position = new Vector3(RenderCameraMain.Camera.transform.position.x, transforms[i].position.y, RenderCameraMain.Camera.transform.position.z);
				Vector3 up = transforms[i].TransformVector(Vector3.up);
				transforms[i].LookAt(position, up);
			}
			break;
		}
	}
};

};	// namespace Elvezo
