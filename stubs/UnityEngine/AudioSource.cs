// Stand-in for Unity's AudioSource: plays nothing aloud, knows its clip and whether it plays; with playOnAwake (as in
// Unity, the default) it plays its clip when its object becomes active, and it stops when the object goes inactive.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		float startTime = -1f;

		public bool isPlaying
		{
			get
			{
				if(startTime < 0f || Time.time < startTime)
					return false;
				if(loop)
					return true;
				float length = clip == null ? 0f : clip.length;
				return Time.time - startTime < length;
			}
		}

		public void Play()
		{
			startTime = Time.time;
			Debug.Log("AudioSource.Play: " + (clip == null ? "(no clip)" : clip.name) + " on " + name);
		}

		public void PlayDelayed(float delay)
		{
			startTime = Time.time + delay;
		}

		public void Stop()
		{
			startTime = -1f;
		}
	}
}
