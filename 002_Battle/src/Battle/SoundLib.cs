/*
 * Keeps a table of sound effects, loading every clip once while the table is read, and plays,
 * stops or returns clips by number. playSound attaches a new AudioSource to the caller's object
 * and returns it. The caller can later end a looping sound through stopSound.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Battle {
	public class Sound
	{
		public int num;			//编号
		public string path;		//资源路径	
		public AudioClip ac;		//资源
	}
	
	//音效库
	public class SoundLib{
		
		static Sound[] soundLib;	//音效库
		
		public static void readFixData(string filepath) 
		{
			if (soundLib != null) {
				return;			
			}
			
			//读取文件
			string data = Sdk.Tools.readTextFile(filepath);
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			string[][] strArr = Sdk.Tools.getStrLineArrEx2(data,"sound:","soundEnd");
			for (int i =0; strArr!=null && i<strArr.Length; i++)
			{
				Sound s =new Sound();
				s.num = Sdk.Tools.str2int(strArr[i][0]);
				s.path = strArr[i][1];
				// Clips are loaded here rather than at play time. A missing file is logged, but
				// its entry is still kept, with a null clip.
				s.ac = Sdk.Tools.Load( s.path ) as AudioClip;
				if( s.ac == null )
				{
					Debug.LogError( "音效文件" + s.path + "不存在" );
				}
				list.Add(s);
			}
			// If no rows were found, soundLib stays null and a later call reads the file again.
			if (list.Count>0)
			{
				soundLib = new Sound[list.Count];
				list.CopyTo(soundLib);
				
			}
		}
		
	
		/// <summary>
		/// Returns null when GameMusic disallows sound or when the number is unknown. Only the
		/// first matching entry plays.
		/// </summary>
		public static AudioSource playSound( GameObject obj, int soundNum, bool loop = false, float second = 2 )
		{
			if( !GameMusic.IsAllowPlaySount() )
			{
				return null;
			}
			for ( int i = 0; soundLib != null && i < soundLib.Length; ++i )
			{
				Sound sound = soundLib[i];
				if ( sound.num == soundNum ) 
				{
					AudioSource audio = obj.AddComponent< AudioSource >();
					audio.clip = sound.ac;
					audio.loop = loop;
					audio.Play();
					//循环播放的音效，必须手工销毁
					if( loop == false )
					{
						AutoDestroyAudio ado = obj.AddComponent< AutoDestroyAudio >();
						ado.audio = audio;
						// A non-looping source gets an AutoDestroyAudio whose play time is the
						// second parameter, 2 by default.
						ado.playTime = second;
					}
					return audio;
				}
			}	
			return null;
		}
		
		public static void stopSound(AudioSource audio)
		{
			if (audio!=null)
			{
				audio.Stop();
				// Removes only the AudioSource component and leaves its game object in place.
				UnityEngine.Object.Destroy(audio);
			}
		}
	
		public static AudioClip getAudioClip(int soundNum)
		{
			for ( int i=0; soundLib!=null && i<soundLib.Length; ++i )
			{
				Sound sound = soundLib[i];
				if ( sound.num == soundNum ) 
				{
					return sound.ac;	
				}
			}			
			return null;
		}	
	}
}
