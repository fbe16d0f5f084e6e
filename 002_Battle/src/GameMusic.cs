using UnityEngine;
using Sdk;

/// <summary>
/// Background music and talk sounds. Each plays only while both the system (e.g. not during a
/// voice chat) and the user allow it. Tracks are the rows "number TAB path" between "music:" and
/// "musicEnd" in data/music.txt.
/// </summary>
public class GameMusic
{
	private static GameObject musicRoot;
	private static AudioSource bgAudio;
	private static int curBgMusicNum = -1;
	private static float curVolume = 1;
	private static bool curLoop = true;

	private static bool sysMusicSet = true;
	private static bool sysSountSet = true;
	public static bool UserMusicSet = true;
	public static bool UserSountSet = true;

	/// <summary>
	/// Parent of the game's audio; kept across scenes.
	/// </summary>
	public static void CreateMusicRoot()
	{
		if (musicRoot != null)
			return;
		musicRoot = new GameObject("MusicRoot");
		Object.DontDestroyOnLoad(musicRoot);
		bgAudio = musicRoot.AddComponent<AudioSource>();
	}

	public static bool IsAllowPlayMusic()
	{
		return sysMusicSet && UserMusicSet;
	}

	public static bool IsAllowPlaySount()
	{
		return sysSountSet && UserSountSet;
	}

	public static void SetMusicOnOffBySys(bool isOn)
	{
		sysMusicSet = isOn;
		UpdateBgMusic();
	}

	public static void SetSoundOnOffBySys(bool isOn)
	{
		sysSountSet = isOn;
	}

	/// <summary>
	/// False when the user turns music on while the system keeps it off; the setting stays off.
	/// </summary>
	public static bool SetMusicOnOffByUser(bool isOn)
	{
		if (isOn && !sysMusicSet)
			return false;
		UserMusicSet = isOn;
		UpdateBgMusic();
		return true;
	}

	public static bool SetSoundOnOffByUser(bool isOn)
	{
		if (isOn && !sysSountSet)
			return false;
		UserSountSet = isOn;
		return true;
	}

	/// <summary>
	/// Plays track num as background music (the last one asked for starts when music is allowed again).
	/// </summary>
	public static void PlayBgMusic(int num, float volume, bool isLoop)
	{
		curBgMusicNum = num;
		curVolume = volume;
		curLoop = isLoop;
		UpdateBgMusic();
	}

	public static void StopBgMusic()
	{
		curBgMusicNum = -1;
		UpdateBgMusic();
	}

	public static void PlayNpcTalkSound(int num)
	{
		CreateMusicRoot();
		Battle.SoundLib.readFixData("data/sound.txt");
		Battle.SoundLib.playSound(musicRoot, num);
	}

	private static void UpdateBgMusic()
	{
		CreateMusicRoot();
		bgAudio.Stop();
		if (curBgMusicNum < 0 || !IsAllowPlayMusic())
			return;
		string[][] lines = Tools.getStrLineArrEx2(Tools.readTextFile("data/music.txt"), "music:", "musicEnd");
		for (int i = 0; lines != null && i < lines.Length; i++)
		{
			if (Tools.str2int(lines[i][0]) == curBgMusicNum)
			{
				bgAudio.clip = Tools.Load(lines[i][1]) as AudioClip;
				bgAudio.volume = curVolume;
				bgAudio.loop = curLoop;
				bgAudio.Play();
				return;
			}
		}
	}
}
