/*
 * Keeps a number-to-path table of background music and plays a track by number. playMusic adds a
 * new AudioSource to the given object, loads the clip from the stored path at that moment, and
 * pairs the source with an AutoDestroyAudio given a 20 second play time.
 */
using System;
using UnityEngine;
using System.Collections;
//背景音乐
namespace Battle {
	//播放音乐 
	public class Music
	{
		public int num;			//编号
		public string path;		//资源路径			
	}
	
	//获取Music相关信息
	public class MusicLib{
		
		static Music[] musicLib;	//Music库
		
		public static void readFixData(string filepath) 
		{
			// The table is read once. If the block yields no rows, musicLib stays null and the
			// next call reads the file again.
			if (musicLib != null) {
				return;			
			}
			
			//读取文件
			string data = Sdk.Tools.readTextFile(filepath);
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			string[][] strArr = Sdk.Tools.getStrLineArrEx2(data,"music:","musicEnd");
			for (int i =0; strArr!=null && i<strArr.Length; i++)
			{
				Music s =new Music();
				s.num = Sdk.Tools.str2int(strArr[i][0]);
				s.path = strArr[i][1];										
				list.Add(s);
			}
			if (list.Count>0)
			{
				musicLib = new Music[list.Count];
				list.CopyTo(musicLib);
			}
		}
				
		public static void playMusic( GameObject obj, int musicNum )
		{
			if( !GameMusic.IsAllowPlayMusic() )
			{
				return;
			}
			// The loop does not stop at the first match, so duplicate numbers each start their own
			// source on the object.
			for ( int i = 0; musicLib != null && i < musicLib.Length; ++i )
			{
				Music music = musicLib[i];
				if ( music.num == musicNum ) 
				{
					AudioSource audio = obj.AddComponent< AudioSource >();
					audio.clip = Sdk.Tools.Load( music.path ) as AudioClip;
					audio.Play();
					
					AutoDestroyAudio ado = obj.AddComponent< AutoDestroyAudio >();
					ado.audio = audio;
					ado.playTime =20f;
						
				}
			}	
		}
	}
}
