// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer): the speaker is the log, via Engine.Write.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop, m_Mute;
        bool playing, paused;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        // clips have no length here: a played clip counts as playing until stopped
        public bool isPlaying => playing && !paused;

        bool Live => isActiveAndEnabled;

        void Say(string what, AudioClip c, string extra = "") =>
            Engine.Write("[audio] " + what + (c != null ? " " + c.name : "") + extra + (m_Mute ? " (muted)" : ""));

        public void Play()
        {
            // A disabled or inactive source stays silent here, without the warning Unity logs.
            if (m_Clip == null || !Live) return;
            playing = true; paused = false;
            Say("play", m_Clip, m_Loop ? " (loop)" : "");
        }

        public void Stop()
        {
            if (!playing) return;
            playing = paused = false;
            Say("stop", m_Clip);
        }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            Say("pause", m_Clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && Live) Say("se", clip);
        }
    }
}
