// Stand-in for the Unity engine (not Unity; written from src/'s calls): Input as the host sets it, Touch and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What the host says the user does: keys pressed for the next frame, touches, mouse.
    /// </summary>
    public static class Input
    {
        internal static List<KeyCode> keysDown = new List<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// GetKeyDown(key) is true until the end of the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// The host sends touches, so no mouse button is ever held.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
