using UnityEngine;

/// <summary>
/// The panel that plays one voice message: it waits until the clip is downloaded, plays it from
/// the voice cache (8-bit samples at MGRChat.kVOCFrequecy Hz), and when it has played tells
/// MGRChat, which closes the panel.
/// </summary>
public class USPlayback : MonoBehaviour
{
	private string _clipId;
	private bool _downloaded;
	private bool _playing;
	private float _timeEnd;

	public string clipId { get { return _clipId; } }

	public void Setup(string voiceId, bool bDownloaded)
	{
		_clipId = voiceId;
		_downloaded = bDownloaded;
	}

	void Update()
	{
		if (!_playing)
		{
			if (!_downloaded)
			{
				_downloaded = MGRChat.IsVoiceDownloaded(_clipId);
			}
			if (_downloaded)
			{
				Play();
			}
		}
		else if (Time.realtimeSinceStartup >= _timeEnd)
		{
			_playing = false;
			MGRChat.OnVoicePlaybackEnded(this);
		}
	}

	void Play()
	{
		_playing = true;
		_timeEnd = Time.realtimeSinceStartup;
		byte[] bs = GameData.LoadVoiceFromCache(_clipId);
		if (bs == null || bs.Length == 0)
		{
			return;
		}
		float[] samples = new float[bs.Length];
		for (int i = 0; i < bs.Length; i++)
		{
			samples[i] = bs[i] / 127.5f - 1f;
		}
		AudioClip clip = AudioClip.Create(_clipId, samples.Length, 1, MGRChat.kVOCFrequecy, false, false);
		clip.SetData(samples, 0);
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		_timeEnd += clip.length;
		MGRChat.ShowWaveGraph(true);
	}
}
