// Stand-in for Unity's UnityEngine.AudioSource: keeps clip, volume, loop, mute and the play state on game time;
// no sound is made. PlayedClips records every clip started, for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        // Run state: a copy made by Instantiate starts fresh.
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_StartTime;

        /// <summary>Every clip started by Play or PlayOneShot, oldest first.</summary>
        [NonSerialized] public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        /// <summary>Playing: started, not stopped, and looping or within the clip's length.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null)
                {
                    return false;
                }
                if (!m_Loop && Time.time - m_StartTime >= m_Clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Playing = true;
            m_StartTime = Time.time;
            PlayedClips.Add(m_Clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && isActiveAndEnabled)
            {
                PlayedClips.Add(clip);
            }
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }
}
