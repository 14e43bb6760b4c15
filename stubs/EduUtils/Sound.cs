// Working replacement of the maker's EduUtils library (EduUtils.Sound): sounds are kept as plain state,
// playing for their clip's length unless looping; nothing is heard.
using UnityEngine;

namespace EduUtils.Sound {

	public enum AudioMixerGroups { SFX }

	public class SoundManager {
		public enum SoundType { BACKGROUND, SFX, VOICE }

		private static SoundManager instance;

		public static void reset() { instance = null; }

		public static SoundManager getInstance() {
			if (instance == null) instance = new SoundManager();
			return instance;
		}

		public SoundClip addSound(AudioClip clip, string type) { return new SoundClip { clip = clip }; }
		public SoundClip addSound(AudioClip clip, SoundType type) { return addSound(clip, type.ToString()); }

		public AudibleSound Play(SoundClip sound) {
			AudibleSound playing = new AudibleSound { clip = sound.clip };
			playing.Play();
			return playing;
		}
	}

	public class SoundClip {
		internal AudioClip clip;
		public float RelativeVolume = 1;
	}

	public class AudibleSound {
		internal AudioClip clip;
		private float start = -1;
		public bool loop;

		public bool isPlaying { get { return start >= 0 && (loop || Time.time - start < clip.length); } }

		public void Play() { start = Time.time; }
		public void Stop() { start = -1; }
	}
}
