// Stand-in for Unity's engine: AudioSource and AudioClip. No sound device here: a source keeps
// its play state and clip time, and the host may be told of each start through OnPlay.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        // Host: a silent clip with a name and a length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public static System.Action<AudioSource> OnPlay;
        AudioClip theClip;
        float vol = 1f;
        bool playing, paused;
        public float pitch = 1f, rolloffFactor = 1f, time;
        public bool loop, playOnAwake = true;

        public AudioClip clip
        {
            get => theClip;
            set { if (!ReferenceEquals(theClip, value)) { Stop(); theClip = value; } }
        }

        public float volume { get => vol; set => vol = System.Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => playing;

        public void Play()
        {
            if (theClip == null) return;
            if (!paused) time = 0f;
            paused = false;
            playing = true;
            OnPlay?.Invoke(this);
        }

        public void Stop()
        {
            playing = paused = false;
            time = 0f;
        }

        public void Pause()
        {
            if (playing) { playing = false; paused = true; }
        }

        internal override void OnEngineAwake()
        {
            if (playOnAwake) Play();
        }

        internal override void OnEngineUpdate()
        {
            if (!playing) return;
            if (theClip == null) { Stop(); return; }
            time += Time.deltaTime * pitch;
            float len = theClip.length;
            if (time < len - 1e-4f) return;
            if (!loop) Stop();
            else if (len > 0f) time %= len;
        }
    }
}
