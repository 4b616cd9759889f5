// Stand-in for UnityEngine.AudioSource (Unity 4): no sound device, only the state: clip, volume, loop, isPlaying
// (a clip that does not loop stops after its length, in unscaled time).
using UnityEngine.Host;

namespace UnityEngine {
	public sealed class AudioSource : Behaviour {
		internal bool playing;
		internal double endTime;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return playing && (loop || Engine.realtime < endTime); } }
		public void Play() { Play(0ul); }
		public void Play(ulong delay) {
			if (clip == null) return;
			playing = true;
			endTime = Engine.realtime + delay / 44100.0 + clip.length;
		}
		public void Stop() { playing = false; }
	}
}
