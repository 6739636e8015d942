// Stand-in for the Unity engine (UnityEngine): AudioSource and ParticleSystem keep play state only (no sound, no particles), not the real engine.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		bool playing;

		// Clips carry no length here, so a started clip plays until stopped.
		public bool isPlaying { get { return playing && clip != null; } }

		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		// one-shot sounds leave no state behind: there is no sound output here
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
		// As the engine: a "One shot audio" object at the point plays the clip and is destroyed when
		// it ends; clips carry no length here, so it ends with this frame.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go);
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool loop { get; set; } = true;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		// no particles exist here, so there are none to clear
		public void Clear() { }
	}
}
