// Stand-in for Unity's UnityEngine.Input (and KeyCode): one pointer (mouse button 0 / one touch) whose state the
// host sets with Input.SetPointer, and keys (the device's back button is KeyCode.Escape) set with Input.SetKey.
// "Down" and "Up" last for the frame after the change (cleared at the end of EngineLoop.Step).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        private static Vector3 s_Position;
        private static Vector3 s_FramePosition;
        private static bool s_Held;
        private static bool s_PressedThisFrame;
        private static bool s_ReleasedThisFrame;
        private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        /// <summary>For the host: the pointer is at screenPos (pixels, origin bottom left) and pressed or not.</summary>
        public static void SetPointer(Vector3 screenPos, bool down)
        {
            s_Position = screenPos;
            if (down && !s_Held)
            {
                s_PressedThisFrame = true;
            }
            if (!down && s_Held)
            {
                s_ReleasedThisFrame = true;
            }
            s_Held = down;
        }

        /// <summary>For the host: a key (KeyCode.Escape = the back button) is pressed or released.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_KeysHeld.Add(key))
            {
                s_KeysDown.Add(key);
            }
            if (!down && s_KeysHeld.Remove(key))
            {
                s_KeysUp.Add(key);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        /// <summary>End of a frame: the press/release events have been seen.</summary>
        internal static void EndFrame()
        {
            s_PressedThisFrame = false;
            s_ReleasedThisFrame = false;
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_FramePosition = s_Position;
        }

        public static Vector3 mousePosition
        {
            get { return s_Position; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_PressedThisFrame;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && (s_Held || s_PressedThisFrame);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_ReleasedThisFrame;
        }

        public static int touchCount
        {
            get { return s_Held || s_PressedThisFrame || s_ReleasedThisFrame ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.tapCount = 1;
            touch.position = s_Position;
            touch.deltaPosition = s_PressedThisFrame ? Vector2.zero : (Vector2)(s_Position - s_FramePosition);
            if (s_PressedThisFrame)
            {
                touch.phase = TouchPhase.Began;
            }
            else if (s_ReleasedThisFrame)
            {
                touch.phase = TouchPhase.Ended;
            }
            else
            {
                touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            }
            return touch;
        }
    }
}
