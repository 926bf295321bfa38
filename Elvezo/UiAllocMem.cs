/*
 * Shows a runtime debug overlay of frame rate, managed and Unity memory figures and
 * garbage-collection statistics in UI Text fields. Update samples only while the memory or FPS
 * panel is on, and every 0.2 s it calls ProfileStats to gather figures into fields, then DrawStats
 * to format them. ShowAllocMem and ShowFps toggle the two panels, and SetShowObject activates
 * objects, resizes the memory panel and places the FPS panel relative to it. The public
 * isShowSubMemory and isShowGC flags may change at runtime; DrawStats compares them with cached
 * copies and re-applies visibility and layout when they differ.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiAllocMem : UiBaseMonoBehaviour
    {
        //	常量
        public const int SIZE_KB = 1024;
        public const int SIZE_MB = ( 1024 * 1024 );

        //	inspector
        [SerializeField]
        GameObject memoryObject;
        [SerializeField]
        GameObject fpsObject;
        [SerializeField]
        Text textFps;
        [SerializeField]
        Text textUsedMem;
        [SerializeField]
        Text textMaxUsedMem;
        [SerializeField]
        Text textUsedProgHeap;
        [SerializeField]
        Text textMonoUsed;
        [SerializeField]
        Text textMonoHeap;
        [SerializeField]
        Text textTotalAllocMem;
        [SerializeField]
        Text textSystemMemory;
        [SerializeField]
        GameObject[] goSubMemory;
        [SerializeField]
        Text textTotalReservedMem;
        [SerializeField]
        Text textTotalUnusedResMem;
        [SerializeField]
        Text textGraphicMemory;
        [SerializeField]
        GameObject[] goGc;
        [SerializeField]
        Text textAllocationRate;
        [SerializeField]
        Text textCollectionFrequency;
        [SerializeField]
        Text textLastCollectDelta;
        //	他
        public bool isShowSubMemory;
        public bool isShowGC;
        /// <summary>
        /// Bytes reported by GC.GetTotalMemory(false) at the last sample, taken without forcing a
        /// collection; maxUsedMemSize keeps the largest value seen.
        /// </summary>
        private long usedMemSize;
        private long maxUsedMemSize;
        /// <summary>
        /// Realtime seconds at which ProfileStats last saw the gen-0 collection count change;
        /// collectDeltaTime is the gap between two such sightings.
        /// </summary>
        private float lastCollectTime;
        private float lastCollectNum;
        private float collectDeltaTime;
        private float lastCollectDeltaTime;
        /// <summary>
        /// Growth of usedMemSize over the last window of at least 0.3 s, in bytes; it keeps its old
        /// value when memory shrank.
        /// </summary>
        private long allocRate;
        private long lastAllocMemSize;
        /// <summary>
        /// Starting far in the past lets the first ProfileStats call pass the 0.3 s check at once.
        /// </summary>
        private float lastAllocSet = -9999;
        private bool isShowMemory = false;
        private bool isShowFps = false;

        /// <summary>
        /// Seconds accumulated toward the next 0.2 s sample.
        /// </summary>
        private float countTime;
        /// <summary>
        /// Fetched lazily in ShowAllocMem; while it is null, SetShowObject skips resizing the
        /// memory panel.
        /// </summary>
        private RectTransform memoryRect;
        /// <summary>
        /// Visibility last applied to goSubMemory and goGc, compared in DrawStats with the public
        /// flags to detect runtime changes.
        /// </summary>
        private bool tempShowSubMemory;
        private bool tempShowGC;

        /// <summary>
        /// Applies the inspector flags to the sub-memory and GC rows, so every element of both
        /// arrays must be assigned. Since both panels start hidden, SetShowObject then deactivates
        /// this GameObject unless memoryObject or fpsObject is missing; ShowAllocMem or ShowFps
        /// turns it back on.
        /// </summary>
        void Awake()
        {
            tempShowGC = isShowGC;
            for ( int i = 0; i < this.goGc.Length; i++ )
            {
                this.goGc[ i ].SetActive( tempShowGC );
            }
            tempShowSubMemory = isShowSubMemory;
            for ( int i = 0; i < this.goSubMemory.Length; i++ )
            {
                this.goSubMemory[ i ].SetActive( tempShowSubMemory );
            }

            SetShowObject();
        }

        void Update()
        {
            if ( !Application.isPlaying )
            {
                return;
            }
            if ( (!isShowMemory && !isShowFps ) )
            {
                return;
            }
            // Any overshoot past 0.2 s is discarded when countTime is reset, so samples come no
            // more often than every 0.2 s of game time.
            countTime += Time.deltaTime;
            if ( countTime >= 0.2f )
            {
                ProfileStats();
                DrawStats();
                countTime = 0;
            }
        }

        private void ProfileStats()
        {
            // Counts generation-0 collections; a change only shows that at least one collection
            // happened since the previous sample, so the timings below have 0.2 s resolution.
            int curCollectNum = GC.CollectionCount( 0 );
            if ( lastCollectNum != curCollectNum )
            {
                lastCollectNum = curCollectNum;
                // On the first change lastCollectTime is still 0, so this gap is measured from
                // startup.
                collectDeltaTime = Time.realtimeSinceStartup - lastCollectTime;
                lastCollectTime = Time.realtimeSinceStartup;
                // Frame time of the frame in which the change was noticed, shown as Last collect
                // delta.
                lastCollectDeltaTime = Time.deltaTime;
            }
            usedMemSize = GC.GetTotalMemory( false );
            if ( usedMemSize > maxUsedMemSize )
            {
                maxUsedMemSize = usedMemSize;
            }
            // 変化が速すぎるので遅くする
            if ( Time.realtimeSinceStartup - lastAllocSet > 0.3f )
            {
                // Example: the first window has lastAllocMemSize 0, so 5,000,000 bytes used gives
                // 5,000,000; a later rise to 5,300,000 gives 300,000, displayed as 292.97 KB. A
                // negative value, after a collection frees memory, is skipped, so allocRate keeps
                // the previous figure.
                long allocMem = usedMemSize - lastAllocMemSize;
                lastAllocMemSize = usedMemSize;

                lastAllocSet = Time.realtimeSinceStartup;
                if ( allocMem >= 0 )
                {
                    allocRate = allocMem;
                }
            }
        }

        private void DrawStats()
        {
            if ( isShowFps )
            {
                // Instantaneous rate from the current frame only, e.g. deltaTime 0.016 shows
                // 62.500.
                textFps.text = "FPS : " + ( 1 / Time.deltaTime ).ToString( "0.000" );
            }
            if ( isShowMemory )
            {
                // GC and Profiler figures are bytes divided by SIZE_KB; the SystemInfo sizes are
                // already megabytes and are printed as they are.
                textUsedMem.text = "Used Mem " + ( usedMemSize / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textMaxUsedMem.text = "Max Used Mem " + ( maxUsedMemSize / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textUsedProgHeap.text = "Used Prog Heap " + ( UnityEngine.Profiler.usedHeapSize / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textMonoUsed.text = "Mono Used " + ( UnityEngine.Profiler.GetMonoUsedSize() / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textMonoHeap.text = "Mono Heap " + ( UnityEngine.Profiler.GetMonoHeapSize() / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textTotalAllocMem.text = "Total Alloc Mem " + ( UnityEngine.Profiler.GetTotalAllocatedMemory() / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textSystemMemory.text = "System Memory " + SystemInfo.systemMemorySize.ToString() + " MB";
            }
            if ( isShowSubMemory )
            {
                textTotalReservedMem.text = "Total Reserved Mem " + ( UnityEngine.Profiler.GetTotalReservedMemory() / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textTotalUnusedResMem.text = "Total Unused Res-Mem " + ( UnityEngine.Profiler.GetTotalUnusedReservedMemory() / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textGraphicMemory.text = "Graphic Memory " + SystemInfo.graphicsMemorySize.ToString() + " MB";
            }
            if ( isShowGC )
            {
                textAllocationRate.text = "Allocation rate " + ( allocRate / ( float )SIZE_KB ).ToString( "0.00" ) + " KB";
                textCollectionFrequency.text = "Collection frequency " + collectDeltaTime.ToString( "0.00" ) + " s";
                // Reciprocal of the recorded frame time, e.g. 0.020 s shows 50.0 fps.
                textLastCollectDelta.text = "Last collect delta " + lastCollectDeltaTime.ToString( "0.000" ) + " s (" + ( 1 / lastCollectDeltaTime ).ToString( "0.0" ) + " fps)";
            }
            // The rows are re-toggled and the layout recomputed only when a public flag changed
            // since it was last applied, because the panel height depends on both flags.
            if ( tempShowGC == isShowGC && tempShowSubMemory == isShowSubMemory )
            {
                return;
            }
            tempShowGC = isShowGC;
            for ( int i = 0; i < this.goGc.Length; i++ )
            {
                this.goGc[ i ].SetActive( tempShowGC );
            }
            tempShowSubMemory = isShowSubMemory;
            for ( int i = 0; i < this.goSubMemory.Length; i++ )
            {
                this.goSubMemory[ i ].SetActive( tempShowSubMemory );
            }
            SetShowObject();
        }

        /// <summary>
        /// Ignores calls that don't change the state. The RectTransform is fetched here on first
        /// use; until then SetShowObject cannot resize the panel.
        /// </summary>
        public void ShowAllocMem( bool active )
        {
            if ( isShowMemory == active )
            {
                return;
            }
            isShowMemory = active;
            if ( memoryRect == null && memoryObject != null )
            {
                this.memoryRect = this.memoryObject.GetComponent<RectTransform>();
            }
            SetShowObject();
        }

        public void ShowFps( bool active )
        {
            if ( isShowFps == active )
            {
                return;
            }
            isShowFps = active;
            SetShowObject();
        }

        /// <summary>
        /// Needs both panel objects; if either is missing, nothing is shown or hidden. The first
        /// chain sets activity and FPS position from the two show flags and hides this whole
        /// GameObject when neither is wanted. The second block resizes the memory panel by its row
        /// groups and puts the FPS panel at that height plus 5.
        /// </summary>
        private void SetShowObject()
        {
            if ( !memoryObject || !fpsObject )
            {
                return;
            }

            memoryObject.SetActive( isShowMemory );
            fpsObject.SetActive( isShowFps );
            // fpsを表示するためにパネルを操作する
            if ( isShowMemory && isShowFps )
            {
                SetFpsPosition( 415 );
            }
            else if ( !isShowMemory && isShowFps )
            {
                gameObject.SetActive( true );
                SetFpsPosition( 0 );
            }
            else if ( isShowMemory && !isShowFps )
            {
                gameObject.SetActive( true );
            }
            else if ( !isShowMemory && !isShowFps )
            {
                gameObject.SetActive( false );
            }
            // パネルのサイズを調整する
            if ( isShowMemory && memoryRect != null )
            {
                // Heights are 410 with no extra rows, 560 with one of sub-memory or GC, and 710
                // with both; e.g. GC only gives 560 and puts the FPS panel at y 565, overriding
                // the 415 set above.
                if ( !isShowSubMemory && !isShowGC )
                {
                    RectTransformExtention.SetSizeDeltaY( memoryRect, 410 );
                    SetFpsPosition( 415 );
                }
                else if ( isShowSubMemory && isShowGC )
                {
                    RectTransformExtention.SetSizeDeltaY( memoryRect, 710 );
                    SetFpsPosition( 715 );
                }
                else
                {
                    RectTransformExtention.SetSizeDeltaY( memoryRect, 560 );
                    SetFpsPosition( 565 );
                }
            }
        }

        /// <summary>
        /// Changes only the local y of the FPS panel, keeping x and z.
        /// </summary>
        private void SetFpsPosition( float posY )
        {
            Vector3 temp = fpsObject.transform.localPosition;
            temp.y = posY;
            fpsObject.transform.localPosition = temp;
        }
    }
}
