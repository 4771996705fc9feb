// Stand-in for Unity's Input: a queue of keys, mouse and touches that the host or a test feeds, read frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly bool[] mouseDown = new bool[3];
		internal static readonly bool[] mouseHeld = new bool[3];
		internal static readonly bool[] mouseUp = new bool[3];
		internal static readonly Queue<System.Action> pending = new Queue<System.Action>();

		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return mouseUp[button];
		}

		public static bool GetMouseButton(int button)
		{
			return mouseHeld[button];
		}

		/// <summary>Queues a key press for the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			pending.Enqueue(() => keysDown.Add(key));
		}

		/// <summary>Queues a mouse button press (down) or release (up) at a screen position for the next frame.</summary>
		public static void Mouse(int button, bool down, Vector3 position)
		{
			pending.Enqueue(() => {
				mousePosition = position;
				if(down) {
					mouseDown[button] = true;
					mouseHeld[button] = true;
				}
				else {
					mouseUp[button] = true;
					mouseHeld[button] = false;
				}
			});
		}

		internal static void BeginFrame()
		{
			keysDown.Clear();
			for(int i = 0; i < 3; i++) {
				mouseDown[i] = false;
				mouseUp[i] = false;
			}
			if(pending.Count > 0)
				pending.Dequeue()();
		}

		internal static void Reset()
		{
			pending.Clear();
			keysDown.Clear();
			for(int i = 0; i < 3; i++) {
				mouseDown[i] = false;
				mouseHeld[i] = false;
				mouseUp[i] = false;
			}
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
