using UnityEngine;

namespace Battle
{
	/// <summary>
	/// Stops and removes one AudioSource after playTime seconds; the object that carries it stays.
	/// </summary>
	public class AutoDestroyAudio : MonoBehaviour
	{
		public AudioSource audio;
		public float playTime = 2f;
		private float startTime;

		void Start()
		{
			startTime = Time.time;
		}

		void Update()
		{
			if (Time.time - startTime >= playTime)
			{
				if (audio != null)
				{
					audio.Stop();
					Destroy(audio);
				}
				Destroy(this);
			}
		}
	}
}
