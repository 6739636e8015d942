using UnityEngine;
using System.Collections.Generic;

namespace PRIDALIN
{
    /// <summary>
    /// Plays a looping clip on its audio source.
    /// </summary>
    public class AudioLoopObject
    {
        AudioSource audioSource;
        public AudioLoopObject(AudioSource source)
        {
            audioSource = source;
        }
        public void Play(AudioClip clip)
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }

        public void Pause()
        {
            audioSource.Pause();
        }
        public void Resume()
        {
            audioSource.Play();
        }
        /// <summary>
        /// Only stops playback; nothing here is destroyed.
        /// </summary>
        public void StopAndDestroy()
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Fire-and-forget playback through temporary audio sources.
    /// </summary>
    public static class SoundPlayer
    {
        static List<AudioSource> pool = new List<AudioSource>();
        public static void Play2DSound(AudioClip clip,float volume)
        {
            // 2D sounds are placed at the main camera, where the listener hears them at full
            // volume; without a main camera they are placed at the world origin.
            Vector3 position = Vector3.zero;
            if (Camera.main)
            {
                position = Camera.main.transform.position;
            }
            AudioSource.PlayClipAtPoint(clip,position, volume);
        }
        public static void Play3DSound(AudioClip clip, Vector3 location, float volume)
        {
            AudioSource.PlayClipAtPoint(clip,location, volume);
        }
    }
}
