/*
 * Debug-build entry point that skips the normal screens. Non-debug builds load "Boot" and destroy
 * this object. Debug builds scan the command-line arguments and act on the first recognized one,
 * otherwise loading "Boot".
 */
using UnityEngine;
using Elvezo;

namespace Elvezo
{
	/// <summary>
	/// メモリリーク調査などで画面をロードせずにスタートするクラス
	/// </summary>
	public class DebugStartup : MonoBehaviour
	{
		public string[] argList;
		string[] GetArgs() 
		{
			return System.Environment.GetCommandLineArgs();
		}
		
		void Awake()
		{
			// デバッグビルドじゃなかったらまもなくやめる
			if(!Debug.isDebugBuild) 
			{
				Application.LoadLevel("Boot");
				
				Destroy(gameObject);
				
				return;
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			// デバッグビルドじゃなかったら処理をやめる
			if(!Debug.isDebugBuild) return;

			string[] argList = GetArgs();
			foreach(string arg in argList)
			{
				switch(arg)
				{
				case "-MEMORY":
				case "-SCENEMEMORY":
					gameObject.AddComponent<DebugMemoryChecker>();
					// Only this component is destroyed, so the GameObject stays alive with the
					// memory checker attached.
					Destroy (this);
					return;
					
				case "-GAME":
				case "-GAMEINITIALIZE":
					Application.LoadLevel("GameInitialize");
					return;
				}
			}
			// ゲームロード
			Application.LoadLevel("Boot");
		}
	}
}
