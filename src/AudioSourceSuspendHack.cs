using UnityEngine;

public class AudioSourceSuspendHack : MonoBehaviour 
{
	private AudioSourceInfo[] sourcesToBeResumed;
	
	/// <summary>
	/// Holds the state needed to restore one suspended audio source.
	/// </summary>
	private class AudioSourceInfo
	{
		/// <summary>
		/// Reference to an emitter which was suspended
		/// </summary>
		public AudioSource audioSource;
		/// <summary>
		/// Is emitter playing or is in a paused mode
		/// </summary>
		public bool wasPlaying = false;
		/// <summary>
		/// current time of the emitter
		/// </summary>
		public float time = 0f;
	}
}
