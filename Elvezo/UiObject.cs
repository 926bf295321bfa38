/*
 * Node in a tree of UI elements that links a game object to its parent and child nodes. Destroy
 * removes the node from its parent's list and then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Elvezo
{
	public class UiObject {

		public string name;			// オブジェクト名
		public GameObject gameObject;// ゲームオブジェクト
		public Transform transform;	// 単純に格納してるだけ
		public UiObject parentUiObj;// 親
		public List<UiObject> childList;	// 子

		// 自分を削除する
		public void Destroy()
		{
			if(parentUiObj != null)
			{
				if(parentUiObj.childList != null)
				{
					parentUiObj.childList.Remove(this);
				}
			}
			// The node's own childList is not modified here.
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
