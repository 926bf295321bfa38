/*
 * Spawns a child copy of this object that keeps only its TrailRenderer, so each Play starts a
 * fresh trail and Stop deletes the copy outright. Start disables the original TrailRenderer and
 * keeps it only as a template, remembering its time. Play and Stop only record a request; Update
 * applies it against the last applied state and then clears it. OnDisable and OnEnable freeze and
 * restore the copy's trail time.
 */
using UnityEngine;

namespace Elvezo
{
    // 航続時間を制御できるTrailRenderer
    public class TrailRendererUnit : MonoBehaviour
    {
        private TrailRenderer renderer;
        private GameObject trailObject;
        /// <summary>
        /// Template trail time; -1 until Start succeeds, which makes OnEnable and OnDisable do
        /// nothing.
        /// </summary>
        private float rendererTime = -1;
        /// <summary>
        /// Last applied state: 1 playing, 0 stopped, -1 before the first Update; IsPlaying treats
        /// -1 as playing.
        /// </summary>
        private int isPlayingPrev = -1;
        /// <summary>
        /// Pending request: 1 play, 0 stop, -1 none; it starts at 1, so the first Update plays
        /// automatically.
        /// </summary>
        private int isPlayingOrder = 1;
        private float alpha = 1.0f;

        public bool IsPlaying
        {
            get { return (isPlayingPrev == 0) ? false : true; }
        }

        public float Alpha
        {
            set { this.alpha = value; }
            get { return this.alpha; }
        }

        void OnEnable()
        {
            if (rendererTime < 0)
            {
                return;
            }
            if (trailObject == null)
            {
                return;
            }
            TrailRenderer curTrailRenderer = trailObject.GetComponent<TrailRenderer>();
            if (curTrailRenderer == null)
            {
                return;
            }
            curTrailRenderer.time = rendererTime;
        }

        void OnDisable()
        {
            if (rendererTime < 0)
            {
                return;
            }
            if (trailObject == null)
            {
                return;
            }
            TrailRenderer curTrailRenderer = trailObject.GetComponent<TrailRenderer>();
            if (curTrailRenderer == null)
            {
                return;
            }
            // float.MaxValue keeps existing trail points from expiring while this component is
            // disabled.
            curTrailRenderer.time = float.MaxValue;
        }

        // Use this for initialization
        void Start()
        {
            renderer = GetComponent<TrailRenderer>();
            if (renderer == null)
            {
                Destroy(this);
                return;
            }

            rendererTime = renderer.time;
            renderer.enabled = false;
            renderer.autodestruct = false;
        }

        // Update is called once per frame
        void Update()
        {
            // A copy destroyed elsewhere, for example by autodestruct, compares equal to null and
            // counts as stopped, so the next Play creates a new one.
            if (trailObject == null)
            {
                isPlayingPrev = 0;
            }

            // Repeating the current state does nothing, so Play while a copy exists keeps it
            // rather than restarting.
            if (isPlayingPrev != isPlayingOrder && isPlayingOrder >= 0)
            {
                if (isPlayingOrder == 0)
                {
                    Destroy(this.trailObject);
                    this.trailObject = null;
                }
                else if (isPlayingOrder == 1)
                {
                    if (this.trailObject != null)
                    {
                        Destroy(trailObject);
                    }

                    // Instantiate copies the whole object, children included, with the template's
                    // settings as they are at that moment; the template is disabled again right
                    // after.
                    this.renderer.enabled = true;
                    this.renderer.autodestruct = true;
                    this.trailObject = GameObject.Instantiate(this.gameObject) as GameObject;
                    this.renderer.enabled = false;
                    this.renderer.autodestruct = false;

                    if (this.trailObject != null)
                    {
                        this.trailObject.transform.parent = this.transform;
                        this.trailObject.transform.localPosition = Vector3.zero;
                        this.trailObject.transform.localRotation = Quaternion.identity;
                        this.trailObject.transform.localScale = Vector3.one;

                        // Every component on the copy except Transform and TrailRenderer is
                        // removed, including its TrailRendererUnit; components on the copy's
                        // children stay.
                        Component[] components = this.trailObject.GetComponents(typeof(Component));
                        for (int i = 0; i < components.Length; ++i)
                        {
                            if (components[i] as Transform != null)
                            {
                                continue;
                            }
                            if (components[i] as TrailRenderer != null)
                            {
                                continue;
                            }
                            Destroy(components[i]);
                        }

                        // The copy's renderer is switched on with autodestruct set, so its
                        // GameObject may later vanish, which Update then treats as stopped.
                        TrailRenderer renderer = this.trailObject.GetComponent<TrailRenderer>();
                        if (renderer != null)
                        {
                            renderer.enabled = true;
                            renderer.autodestruct = true;
                        }
                    }
                }
                isPlayingPrev = isPlayingOrder;
                // Clearing the request leaves later frames idle until Play or Stop is called
                // again.
                isPlayingOrder = -1;
            }
        }

        public void Play()
        {
            isPlayingOrder = 1;
        }

        public void Stop()
        {
            isPlayingOrder = 0;
        }

    }
}
