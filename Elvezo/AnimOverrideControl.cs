/*
 * Wraps the animator's controller in a runtime AnimatorOverrideController on first access and
 * keeps a list of original clip names whose indices follow the override's clip order. The lookup
 * methods test the animator's current layer-0 state against that list by name and turn the
 * matching index into a clip, a name or the index itself. Name lists are shared per controller
 * name through AnimationNameListManager, which must be initialized before the first access here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// Unityのアニメーションクリップを上書きする
	/// </summary>
	public class AnimOverrideControl : BaseMonoBehaviour
	{
		//アクセッサ.
		public AnimatorOverrideController overrideController {
			get {
				// Lazy creation: the first read builds the override and swaps it into the
				// animator, and _OverrideController and _OriginalNameList are filled only here, so
				// the lookup methods depend on this accessor having run once.
				if (_OverrideController == null) {
					InitializeAnimatorOverrideController();
				}
				return _OverrideController;
			}
		}
		//列記されているオリジナルの名前リストを取得する.
		public List<string> GetOriginalNameList() {
			return _OriginalNameList;
		}
		public AnimationClip GetAnimationClip(Animator animator) {
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// Index i in the name list is used directly as the index into the override's clips, so
			// the list order must match the clips order.
			for(var i = 0; i < _OriginalNameList.Count; ++i) {	
				if(stateInfo.IsName(_OriginalNameList[i])) {
					return _OverrideController.clips[i].originalClip;
				}
			}
			return null;		
		}
		public bool GetAnimationName(Animator animator, ref string result) {
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			for(var i = 0; i < _OriginalNameList.Count; ++i) {	
				if(stateInfo.IsName(_OriginalNameList[i])) {
					// States whose listed name contains "override" report the name of the clip at
					// the same index in animationClips; others report the listed name itself. On
					// no match, result becomes empty and false is returned.
					if(0 <= _OriginalNameList[i].IndexOf("override")) {
						result = ((AnimationClip)_OverrideController.animationClips[i]).name;
					} else {
						result = _OriginalNameList[i];
					}
					return true;
				}
			}	
			result = string.Empty;
			return false;
		}
		//現在のアニメーションが列記された何番目かをかえす. -1...登録されていないもの.
		public int GetAnimationIndex(Animator animator) {
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			for(var i = 0; i < _OriginalNameList.Count; ++i) {	
				if(stateInfo.IsName(_OriginalNameList[i])) {
					return i;
				}
			}
			return -1;
		}
		//初期化.
		private void InitializeAnimatorOverrideController() {
			_OverrideController = new AnimatorOverrideController ();
			// Without an animator, the override is never attached and the name list keeps its
			// empty initial value, so every lookup returns its not-found result.
			if (animator != null) {
				_OverrideController.runtimeAnimatorController = animator.runtimeAnimatorController;
				_OverrideController.name = animator.runtimeAnimatorController.name;
				// The override takes its base controller and name before it is assigned to the
				// animator; that name is the cache key used below.
				animator.runtimeAnimatorController = _OverrideController;
				_OriginalNameList = AnimationNameListManager.GetNameList(_OverrideController.name);
				// A list already cached for a controller with the same name is reused as it is;
				// otherwise names are read from clips in order and cached for later instances.
				if(_OriginalNameList == null) {
					int count = _OverrideController.clips.Length;
					_OriginalNameList = new List<string>(16);
					for(var i = 0; i < count; ++i) {
						_OriginalNameList.Add(_OverrideController.clips[i].originalClip.name);
					}
					AnimationNameListManager.AddNameList(_OverrideController.name, _OriginalNameList);
				}
			}
		}
		//上書きするために使われるキーに使われるリスト.
		private List<string> _OriginalNameList = new List<string>(16);
		//オーバーライドコントローラ.
		private AnimatorOverrideController _OverrideController;
	}
}
