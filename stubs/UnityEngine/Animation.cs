// Stand-in for the Unity engine: Animator with its states and clips, and audio sources, as plain holders (nothing is animated or heard).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
    }

    // Clip and controller assets are not loaded by the stand-in: a clip keeps no length and no
    // events, a controller no clips.
    public sealed class AnimationClip : Object
    {
        readonly AnimationEvent[] m_Events = new AnimationEvent[0];

        public float length { get; }
        public AnimationEvent[] events { get { return (AnimationEvent[])m_Events.Clone(); } }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] m_Clips = new AnimationClip[0];

        public virtual AnimationClip[] animationClips { get { return (AnimationClip[])m_Clips.Clone(); } }
    }

    public sealed class AnimationClipPair
    {
        public AnimationClip originalClip;
    }

    /// <summary>Replaces the clips of a controller by clip name.</summary>
    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        AnimationClip[] Originals { get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; } }

        // A clip takes the place of the original of that name; the stand-in's controllers hold no
        // clips, so there is never an original to replace and no name is overridden.
        public AnimationClip this[string name]
        {
            get { return null; }
            set { }
        }

        public AnimationClipPair[] clips
        {
            get
            {
                AnimationClip[] originals = Originals;
                AnimationClipPair[] pairs = new AnimationClipPair[originals.Length];
                for (int i = 0; i < originals.Length; i++) pairs[i] = new AnimationClipPair { originalClip = originals[i] };
                return pairs;
            }
        }

        public override AnimationClip[] animationClips { get { return Originals; } }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal int m_Layer;
        internal float m_NormalizedTime;

        public bool IsName(string name) { return name == m_Name || name == Animator.LayerName(m_Layer) + "." + m_Name; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        // The stand-in's clips carry no loop setting: a state plays once.
        public bool loop { get { return false; } }
        public int fullPathHash { get { return Animator.StringToHash(Animator.LayerName(m_Layer) + "." + m_Name); } }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Plays states by name: the current state of each layer and its normalized time, which
    /// advances with the frame loop over the length of the clip of that name (a state with no
    /// clip lasts one second). A cross-fade is in transition for its duration.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        static readonly Dictionary<int, string> namesByHash = new Dictionary<int, string>();

        sealed class Layer
        {
            public AnimatorStateInfo current;
            public AnimatorStateInfo next;
            public bool inTransition;
            public float transitionLeft;
        }

        readonly List<Layer> layers = new List<Layer> { new Layer() };

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int layerCount { get { return runtimeAnimatorController != null ? layers.Count : 0; } }

        internal static string LayerName(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

        // CRC-32 of the name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (namesByHash) namesByHash[hash] = name;
            return hash;
        }

        Layer GetLayer(int index)
        {
            while (layers.Count <= index) layers.Add(new Layer());
            return layers[index];
        }

        AnimatorStateInfo MakeState(string name, int layer, float normalizedTime)
        {
            StringToHash(name);
            AnimatorStateInfo s = new AnimatorStateInfo();
            s.m_Name = name;
            s.m_Layer = layer;
            s.m_NormalizedTime = normalizedTime;
            return s;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        // normalizedTime of -Infinity keeps the time when the state is already playing, else starts at 0.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Layer l = GetLayer(Math.Max(layer, 0));
            float t = normalizedTime;
            if (float.IsNegativeInfinity(t)) t = l.current.m_Name == stateName ? l.current.m_NormalizedTime : 0f;
            l.current = MakeState(stateName, Math.Max(layer, 0), t);
            l.inTransition = false;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            lock (namesByHash)
            {
                if (!namesByHash.TryGetValue(stateNameHash, out name)) return;
            }
            int dot = name.LastIndexOf('.');
            Play(dot >= 0 && name.StartsWith("Base Layer.") ? name.Substring(dot + 1) : name, layer, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity); }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Layer l = GetLayer(Math.Max(layer, 0));
            l.next = MakeState(stateName, Math.Max(layer, 0), float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
            l.inTransition = transitionDuration > 0f;
            l.transitionLeft = transitionDuration * StateLength(l.current.m_Name);
            if (!l.inTransition) l.current = l.next;
        }

        public bool HasState(int layerIndex, int stateID)
        {
            foreach (AnimationClip clip in Clips())
            {
                if (clip != null && StringToHash(clip.name) == stateID) return true;
            }
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return GetLayer(layerIndex).current; }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            return l.inTransition ? l.next : new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex) { return GetLayer(layerIndex).inTransition; }

        AnimationClip[] Clips() { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; }

        float StateLength(string stateName)
        {
            foreach (AnimationClip clip in Clips())
            {
                if (clip != null && clip.name == stateName && clip.length > 0f) return clip.length;
            }
            return 1f;
        }

        internal void Advance(float deltaTime)
        {
            float dt = deltaTime * speed;
            foreach (Layer l in layers)
            {
                l.current.m_NormalizedTime += dt / StateLength(l.current.m_Name);
                if (!l.inTransition) continue;
                l.next.m_NormalizedTime += dt / StateLength(l.next.m_Name);
                l.transitionLeft -= dt;
                if (l.transitionLeft <= 0f)
                {
                    l.current = l.next;
                    l.inTransition = false;
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Holds its clip and settings; a clip plays until stopped, and nothing is heard.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        bool paused;
        float m_Volume = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }
    }
}
