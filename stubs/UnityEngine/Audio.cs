// Stand-in for the Unity engine: AudioSource, AudioClip and Microphone (nothing is played; the microphone records silence).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public void Play() { }
		public void Stop() { }
	}

	public class AudioClip : Object
	{
		float[] _data = new float[0];
		int _frequency;

		public int samples => _data.Length;
		public float length => _frequency > 0 ? (float)_data.Length / _frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, _data = new float[lengthSamples * channels], _frequency = frequency };

		public bool GetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length && offsetSamples + i < _data.Length; i++) data[i] = _data[offsetSamples + i];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length && offsetSamples + i < _data.Length; i++) _data[offsetSamples + i] = data[i];
			return true;
		}
	}

	// The device's microphone: it records a silent clip of the length and rate asked for.
	public static class Microphone
	{
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) =>
			AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
		public static void End(string deviceName) { }
	}
}
