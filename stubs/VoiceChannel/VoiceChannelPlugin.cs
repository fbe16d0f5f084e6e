// Stand-in for the voice chat SDK's plugin: a device SDK that here records and plays nothing.
// Like the device's plugin, it answers by sending a JSON text to the callback object's methods by name.
using UnityEngine;

namespace VoiceChannel
{
	public static class VoiceChannelPlugin
	{
		static string callbackObject;
		static string channel;

		public static void Init(string appKey)
		{
		}

		public static void SetLoginInfo(string userId, string nickname, string extra)
		{
		}

		// Names the GameObject whose methods receive the callbacks.
		public static void AddCallback(string objectName)
		{
			callbackObject = objectName;
		}

		public static void JoinChannel(string channelId)
		{
			channel = channelId;
			Report("onJoinChannel", true);
		}

		// Succeeds only while in a channel.
		public static void ExitChannel()
		{
			bool wasIn = channel != null;
			channel = null;
			Report("onExitChannel", wasIn);
		}

		public static void Exit()
		{
			Report("onExit", true);
		}

		public static void StartTalking()
		{
		}

		public static void StopTalking()
		{
		}

		static void Report(string method, bool success)
		{
			GameObject target = callbackObject == null ? null : GameObject.Find(callbackObject);
			if (target != null)
				target.SendMessage(method, success ? "{\"success\":true}" : "{\"success\":false}", SendMessageOptions.DontRequireReceiver);
		}
	}
}
