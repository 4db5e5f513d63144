// Stand-in for the Spine runtimes (spine-csharp "Spine" and spine-unity "Spine.Unity"). No skeleton art ships:
// every skeleton is a blank placeholder in which any animation name exists and lasts one second. Animation states
// advance in their component's Update (player loop); Complete fires at each loop's end. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public Animation(float duration) { Duration = duration; }
        public float Duration { get; }
    }

    public class SkeletonData
    {
        /// <summary>
        /// Any non-null name gives a one-second animation in this stub, unlike Spine, which returns
        /// null for a name the skeleton lacks.
        /// </summary>
        public Animation FindAnimation(string animationName) => animationName == null ? null : new Animation(1f);
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { Data = data; }
        public AnimationStateData Data { get; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var anim = Data.SkeletonData.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { Animation = anim, Loop = loop };
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                float d = e.Animation.Duration, before = e.TrackTime;
                e.TrackTime += delta;
                const float eps = 1e-4f; // tolerate float drift in summed frame times
                int ends = d <= 0 ? 0 : e.Loop ? (int)((e.TrackTime + eps) / d) - (int)((before + eps) / d) : before + eps < d && e.TrackTime + eps >= d ? 1 : 0;
                for (int n = 0; n < ends && tracks[i] == e; n++) Complete?.Invoke(e);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        [NonSerialized] SkeletonData data;
        public SkeletonData GetSkeletonData(bool quiet) => data ??= new SkeletonData();
        public AnimationStateData GetAnimationStateData() => new AnimationStateData(GetSkeletonData(true));
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
    }

    public class SkeletonAnimation : SkeletonRenderer { }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
        public string startingAnimation;
        public bool startingLoop;
        [NonSerialized] Spine.AnimationState state;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            state = new Spine.AnimationState((skeletonDataAsset ?? new SkeletonDataAsset()).GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update() => AnimationState.Update(Time.deltaTime);
    }
}
