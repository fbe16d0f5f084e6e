// Stand-in for the Unity engine: Input with no device attached (no keys, no touches); the host
// places the finger of a touch (Host.Finger) and presses it (Host.Press: the left mouse button goes
// down or up for one frame).
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;
		public static bool GetKeyDown(KeyCode key) => false;
		internal static bool buttonDown, buttonUp;
		public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
		public static bool GetButtonDown(string buttonName) => false;
		public static float GetAxisRaw(string axisName) => 0f;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}
}
