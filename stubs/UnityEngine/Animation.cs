// Stand-in for Unity's engine: Animation, AnimationState and WrapMode. No skeletons here: the
// component keeps clips by name with a length and runs their time, so the game can wait on them.
using System;
using System.Collections;

namespace UnityEngine
{
    public enum WrapMode { Default, Once, Loop }

    public class AnimationState
    {
        internal Animation owner;
        public string name;
        public float length, time, speed = 1f;
        public WrapMode wrapMode;

        internal AnimationState CopyFor(Animation a)
        {
            var c = (AnimationState)MemberwiseClone();
            c.owner = a;
            return c;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        AnimationState[] list = new AnimationState[0];
        int cur = -1;
        string[] queue = new string[0];
        public WrapMode wrapMode;
        public bool playAutomatically = true;
        public string defaultClip;

        // A copy made by Instantiate may share the original's states; it takes copies of its own.
        AnimationState[] States
        {
            get
            {
                if (list.Length > 0 && !ReferenceEquals(list[0].owner, this))
                    list = Array.ConvertAll(list, s => s.CopyFor(this));
                return list;
            }
        }

        // Host: adds a clip of that length; the first one added is the default clip.
        public AnimationState AddClip(string name, float length)
        {
            var s = new AnimationState { owner = this, name = name, length = length };
            list = [.. States, s];
            defaultClip ??= name;
            return s;
        }

        public AnimationState this[string name] => Array.Find(States, s => s.name == name);
        public IEnumerator GetEnumerator() => States.GetEnumerator();
        public bool isPlaying => cur >= 0;
        public bool IsPlaying(string name) => cur >= 0 && States[cur].name == name;
        public void Play(string name) => Go(name, true);
        /// <summary>
        /// fadeLength is ignored and the switch is immediate in this stub, whereas Unity blends
        /// from the old clip to the new one over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f) => Go(name, true);

        public void CrossFadeQueued(string name, float fadeLength = 0.3f)
        {
            // When its turn comes, a queued clip starts at once with no fade, while Unity fades it
            // in over fadeLength.
            if (cur < 0) Go(name, true);
            else queue = [.. queue, name];
        }

        public void Stop()
        {
            if (cur >= 0) States[cur].time = 0f;
            cur = -1;
            queue = new string[0];
        }

        void Go(string name, bool clearQueue)
        {
            int i = Array.FindIndex(States, s => s.name == name);
            if (i < 0) return;
            if (clearQueue) queue = new string[0];
            if (i == cur) return;
            if (cur >= 0) list[cur].time = 0f;
            list[i].time = 0f;
            cur = i;
        }

        internal override void OnEngineAwake()
        {
            if (playAutomatically && defaultClip != null) Play(defaultClip);
        }

        internal override void OnEngineUpdate()
        {
            if (cur < 0) return;
            var s = States[cur];
            s.time += Time.deltaTime * s.speed;
            if ((s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode) == WrapMode.Loop)
            {
                if (s.length > 0f) s.time %= s.length;
                return;
            }
            if (s.time < s.length - 1e-4f) return;
            s.time = 0f;
            cur = -1;
            while (cur < 0 && queue.Length > 0)
            {
                string next = queue[0];
                queue = queue[1..];
                Go(next, false);
            }
        }
    }
}
