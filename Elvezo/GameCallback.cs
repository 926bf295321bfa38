/*
 * Handles resource load and unload notifications by asset type. A loaded AudioClip is entered into
 * AudioDB under its file name, and an unload releases that name. Texture2D branches perform no
 * action.
 */
using System;
using UnityEngine;

namespace Elvezo
{
    public sealed class GameCallback
    {

        public static void CallbackLoad(string fileName, Type type, UnityEngine.Object obj)
        {
            if (type == typeof(AudioClip))
            {
                AudioClip clip = obj as AudioClip;
                // The key is fileName, the same key CallbackUnLoad later passes to Release.
                AudioDB.Instance.Entry(fileName, clip);
            }

            if (type == typeof(Texture2D))
            {
            }
        }

        public static void CallbackUnLoad(string fileName, Type type, UnityEngine.Object obj)
        {
            if (type == typeof(AudioClip))
            {
                AudioDB.Instance.Release(fileName);
            }

            if (type == typeof(Texture2D))
            {
            }
        }
    }
}
