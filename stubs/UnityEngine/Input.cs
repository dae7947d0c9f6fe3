// Stand-in for the engine's input and event system: keys, mouse buttons, touches and pointer-over-UI are what the host sets; Down/Up answer on frames where the held state changed.
// As on a phone, touch 0 also acts as mouse button 0: held while it is Began, Moved or Stationary.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Space = 32, Alpha9 = 57, T = 116 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static readonly bool[] mouse = new bool[3], lastMouse = new bool[3];
        static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => mouse[button] || button == 0 && touches.Length > 0 && touches[0].phase <= TouchPhase.Stationary;
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !lastMouse[button];
        public static bool GetMouseButtonUp(int button) => !GetMouseButton(button) && lastMouse[button];

        // Host side (not engine API).
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key); else keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool held) => mouse[button] = held;

        // Kept until set again.
        public static void SetTouches(params Touch[] touches) => Input.touches = touches ?? new Touch[0];

        // Called by Engine.Frame at the end of each frame: this frame's held state becomes the previous one.
        public static void EndFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            for (int i = 0; i < mouse.Length; i++) lastMouse[i] = GetMouseButton(i);
        }

        public static void ResetState()
        {
            keys.Clear();
            lastKeys.Clear();
            System.Array.Clear(mouse);
            System.Array.Clear(lastMouse);
            touches = new Touch[0];
            EventSystems.EventSystem.pointerOverUI = false;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // Host side: what IsPointerOverGameObject answers.
        public static bool pointerOverUI;

        public bool IsPointerOverGameObject() => pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }
}
