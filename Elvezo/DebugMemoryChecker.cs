/*
 * Loads, one by one, every scene in SceneName.names whose name starts with "ma_", and writes a
 * SceneMemory.csv row of texture byte totals for each. Update runs a small state machine. Init
 * opens the output files, Load finds and loads the next matching scene, and Wait lets that scene
 * run for about three seconds before calling GetSceneTextureSize. Finish closes the files, logs a
 * marker line and quits. The object survives scene loads, so sceneIndex and the open writers carry
 * over from scene to scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

namespace Elvezo{
	public class DebugMemoryChecker : MonoBehaviour {

        /// <summary>
        /// Idle is the end state: once Finish has run, Update does nothing more.
        /// </summary>
        private enum Mode
        {
            Init = 0,
            Load,
            Wait,
            Finish,

            Idle,
        }
        private Mode mode = Mode.Init;
        /// <summary>
        /// Index of the next SceneName.names entry to look at; it also moves past names that get
        /// skipped.
        /// </summary>
        private int sceneIndex = 0;
        /// <summary>
        /// Seconds counted since the current scene finished loading.
        /// </summary>
        private float sceneTime = 0;
        private StreamWriter writer;
        /// <summary>
        /// Gets only "finish!" at the very end, so its content shows whether the whole run
        /// completed.
        /// </summary>
        private StreamWriter checkFile;

        /// <summary>
        /// Returns one byte total per category, with the last slot for lightmaps. Contains checks
        /// stop a texture shared by several materials from being counted twice in the same
        /// category, but a texture used in two categories is counted in both.
        /// </summary>
        int[] GetSceneTextureSize()
        {
            int categoryNum = Enum.GetNames(typeof(ShaderDefine.Category)).Length - 1 + 1;  // ライトマップ用に+1;
            int[] sizeArray = new int[categoryNum];
            List<Texture>[] textureArray = new List<Texture>[categoryNum];
            for (int i=0; i<textureArray.Length; i++)
                textureArray[i] = new List<Texture>();

            // テクスチャのリスト作成
            foreach (Renderer renderer in Renderer.FindObjectsOfType(typeof(Renderer)))
            {
                foreach (Material material in renderer.materials)
                {
                    int category = (int)ShaderDefine.GetCategory(material);
                    // Categories 4 and above are skipped, so any slots for them stay zero.
                    if (4 <= category) continue;
                    foreach( String name in ShaderDefine.TexturePropertyName)
                    {
                        Texture texture = material.GetTexture(name);
                        if (null == texture || textureArray[category].Contains(texture)) continue;
                        textureArray[category].Add(texture);
                    }
                }
            }

            int lightmapIndex = categoryNum - 1;
            // Both the far and near maps of each lightmap are added, each only once.
            for(int i=0; i<LightmapSettings.lightmaps.Length; ++i) {
                LightmapData lightmapData = LightmapSettings.lightmaps[i];
                if (null != lightmapData.lightmapFar && !textureArray[lightmapIndex].Contains(lightmapData.lightmapFar))
                    textureArray[lightmapIndex].Add(lightmapData.lightmapFar);
                if (null != lightmapData.lightmapNear && !textureArray[lightmapIndex].Contains(lightmapData.lightmapNear))
                    textureArray[lightmapIndex].Add(lightmapData.lightmapNear);
            }

            for(int i=0; i<categoryNum; ++i) {
                sizeArray[i] = 0;
                foreach (Texture texture in textureArray[i])
                {
                    // Only Texture2D objects add to the totals, measured by the byte length of
                    // their raw data.
                    if (texture is Texture2D)
                        sizeArray[i] += ((Texture2D)texture).GetRawTextureData().Length;
                }
            }

            return sizeArray;
        }

		void Awake () {
            // Without this, LoadLevel would destroy this object and the scene loop would stop
            // after the first load.
            DontDestroyOnLoad(this.gameObject);
		}
		void Start () {
		}
		void Update () {
            switch (mode)
            {
                case Mode.Init:
                    FileStream fileStream = new System.IO.FileStream("SceneMemory.csv", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    writer = new System.IO.StreamWriter(fileStream);
                    writer.Write("Scene Name,Shader(Character),Shader(Map),Shader(Effect),Shader(UI),Lightmaps\n");
                    FileStream fileStream2 = new System.IO.FileStream("SceneMemory.Check.txt", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    checkFile = new System.IO.StreamWriter(fileStream2);
                    mode = Mode.Load;
                    break;
                case Mode.Load:
                    // Names that don't match are skipped within the same frame; the loop exits
                    // once a scene is loaded or the list runs out.
                    while(true)
                    {
                        if (sceneIndex >= SceneName.names.Length)
                        {
                            mode = Mode.Finish;
                            break;
                        }

                        string name = SceneName.names[sceneIndex++];
                        if (name.IndexOf("ma_") == 0)
                        {
                            Application.LoadLevel(name);
                            sceneTime = 0;
                            mode = Mode.Wait;
                            break;
                        }
                    }
                    break;
                case Mode.Wait:
                    // Time is counted only after loading ends; at 60 fps the three-second wait is
                    // about 180 frames.
                    if (Application.isLoadingLevel) break;
                    sceneTime += Time.deltaTime;

                    if (sceneTime < 3) break;
                    int[] sizeArray = GetSceneTextureSize();

                    // Each value is followed by a comma, so every row ends with a trailing comma.
                    // Flushing after each row keeps finished rows on disk if the run stops early.
                    writer.Write(Application.loadedLevelName);
                    writer.Write(",");
                    for(int i=0; i<sizeArray.Length; ++i)
                    {
                        writer.Write(sizeArray[i]);
                        writer.Write(",");
                    }
                    writer.Write("\n");
                    writer.Flush();

                    mode = Mode.Load;
                    break;
                case Mode.Finish:
                    writer.Close();
                    checkFile.Write("finish!\n");
                    checkFile.Close();
                    // A fixed marker string is logged just before the application quits.
                    Debug.Log("PSP2RUN_EXITONTEXT_SCENEMEMORY");
                    Application.Quit();
                    mode = Mode.Idle;
                    break;
                default: break;
            }
		}
	}
}
