using System;
using System.Collections.Generic;

/// <summary>
/// Countdowns. Game.Update calls ManageTimes each frame; a countdown that runs out is marked
/// IsTimeOut and its listener is called once. It stays registered until RemoveTime, so SetMyTime
/// can start it again.
/// </summary>
public class MyTimeManager
{
	/// <summary>
	/// Acts of the system countdowns.
	/// </summary>
	public enum TIME_SYSTEM_NO
	{
		TIME_SYSTEM_TRY_BATTLE_HANG_UP = 1,
	}

	private static MyTimeManager self;
	private List<MyTime> times = new List<MyTime>();

	public static MyTimeManager GetInstance()
	{
		if (self == null)
			self = new MyTimeManager();
		return self;
	}

	public void AddTime(MyTime myTime)
	{
		if (myTime != null && !times.Contains(myTime))
			times.Add(myTime);
	}

	public void RemoveTime(MyTime myTime)
	{
		times.Remove(myTime);
	}

	public void RemoveAllTimes()
	{
		times.Clear();
	}

	public void ManageTimes()
	{
		// A copy: listeners add and remove countdowns.
		MyTime[] arr = times.ToArray();
		for (int i = 0; i < arr.Length; i++)
		{
			MyTime t = arr[i];
			if (!t.IsTimeOut && t.SurplusTime <= TimeSpan.Zero && times.Contains(t))
			{
				t.IsTimeOut = true;
				if (t.Listener_TimeOut != null)
					t.Listener_TimeOut.callBack(t.Listener_TimeOut.Act, t.Listener_TimeOut.StrData, t.Listener_TimeOut.ObjEx);
			}
		}
	}

	public class MyTime
	{
		private DateTime endTime;
		private int type;
		public bool IsTimeOut;
		public GameListener Listener_TimeOut;

		/// <summary>
		/// A countdown of seconds; type is the default GetTimeStr form.
		/// </summary>
		public MyTime(long seconds, GameListener listener, int type = 0)
		{
			Listener_TimeOut = listener;
			SetMyTime(seconds, type);
		}

		public void SetMyTime(long seconds, int type = 0)
		{
			endTime = DateTime.Now.AddSeconds(seconds);
			this.type = type;
			IsTimeOut = false;
		}

		/// <summary>
		/// Time left, zero once run out.
		/// </summary>
		public TimeSpan SurplusTime
		{
			get
			{
				TimeSpan ts = endTime - DateTime.Now;
				return ts < TimeSpan.Zero ? TimeSpan.Zero : ts;
			}
		}

		public string GetTimeStr()
		{
			return GetTimeStr(type);
		}

		/// <summary>
		/// Time left as "h:mm:ss" (type 0) or "m:ss" (type 1); empty once run out.
		/// </summary>
		public string GetTimeStr(int type)
		{
			TimeSpan ts = SurplusTime;
			if (IsTimeOut || ts <= TimeSpan.Zero)
				return string.Empty;
			if (type == 1)
				return (int)ts.TotalMinutes + ":" + ts.Seconds.ToString("00");
			return (int)ts.TotalHours + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
		}
	}
}
