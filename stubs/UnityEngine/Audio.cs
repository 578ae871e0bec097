// Stand-in for the Unity engine's AudioSource, AudioListener and AudioClip: no sound, only play state and the listener's volume.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float delay;
        bool started;
        float time;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        void Awake() { if (playOnAwake && clip != null) Play(); }

        // Plays the clip; without a clip it plays a silence of no set length until stopped.
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float seconds) { isPlaying = true; started = seconds <= 0f; delay = seconds; time = 0f; }
        public void Stop() { isPlaying = false; time = 0f; }

        void Update()
        {
            if (!isPlaying) return;
            float dt = Time.unscaledDeltaTime;
            if (!started)
            {
                delay -= dt;
                if (delay > 0f) return;
                started = true;
                dt = -delay;
            }
            time += dt * Mathf.Abs(pitch);
            if (clip != null && clip.length > 0f && time >= clip.length)
            {
                if (loop) time = Mathf.Repeat(time, clip.length);
                else Stop();
            }
        }
    }
}
