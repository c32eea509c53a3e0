// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode. The host moves one finger (which is
// also mouse button 0 and touch 0, as Unity on a phone reports it), presses keys and shakes the
// phone; the game reads that state during the next frame, and Engine.Step calls EndFrame to
// advance the edges.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    // Unity's key codes for the keys src/ reads and the keys the host can press.
    public enum KeyCode
    {
        Escape = 27,
        LeftControl = 306
    }

    public struct Touch
    {
        private int m_FingerId;
        private Vector2 m_Position;
        private Vector2 m_DeltaPosition;
        private TouchPhase m_Phase;

        internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            m_FingerId = fingerId;
            m_Position = position;
            m_DeltaPosition = deltaPosition;
            m_Phase = phase;
        }

        public int fingerId
        {
            get { return m_FingerId; }
        }

        public Vector2 position
        {
            get { return m_Position; }
        }

        public Vector2 deltaPosition
        {
            get { return m_DeltaPosition; }
        }

        public TouchPhase phase
        {
            get { return m_Phase; }
        }
    }

    public static class Input
    {
        // The one finger: whether it is on the screen this frame, where, how far it moved since
        // the last frame and its phase.
        private static bool s_TouchPresent;
        private static Vector2 s_TouchPosition;
        private static Vector2 s_TouchDelta;
        private static TouchPhase s_TouchPhase;

        // A release that came before any frame saw the press; it takes effect on the next frame,
        // so the game always sees Began before Ended.
        private static bool s_PendingRelease;
        // A press that came while the previous touch was ending; it begins on the next frame.
        private static bool s_PendingPress;
        private static Vector2 s_PendingPressPosition;

        private static Vector3 s_MousePosition;
        private static bool s_MouseHeld;
        private static bool s_MouseDown;
        private static bool s_MouseUp;

        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        private static bool s_MultiTouchEnabled = true;

        // In g.
        private static Vector3 s_Acceleration = new Vector3(0.0f, 0.0f, -1.0f);

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool multiTouchEnabled
        {
            get { return s_MultiTouchEnabled; }
            set { s_MultiTouchEnabled = value; }
        }

        // A phone lying flat, screen up, unless the host shakes it.
        public static Vector3 acceleration
        {
            get { return s_Acceleration; }
        }

        public static int touchCount
        {
            get { return s_TouchPresent ? 1 : 0; }
        }

        public static Touch[] touches
        {
            get
            {
                if (!s_TouchPresent)
                {
                    return new Touch[0];
                }
                return new Touch[] { CurrentTouch() };
            }
        }

        public static Touch GetTouch(int index)
        {
            if (!s_TouchPresent || index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return CurrentTouch();
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_MouseUp;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key);
        }

        // The finger touches the screen at screenPos (pixels, origin bottom-left).
        public static void HostPress(Vector2 screenPos)
        {
            if (s_TouchPresent && s_TouchPhase != TouchPhase.Ended && !s_PendingRelease)
            {
                // Already down: a second press is a move.
                HostMove(screenPos);
                return;
            }
            if (s_TouchPresent)
            {
                // The previous touch still has to show its release; this press begins next frame.
                s_PendingPress = true;
                s_PendingPressPosition = screenPos;
                return;
            }
            BeginTouch(screenPos);
        }

        // The finger (or, with no finger down, the mouse pointer) moves to screenPos.
        public static void HostMove(Vector2 screenPos)
        {
            if (s_PendingPress)
            {
                s_PendingPressPosition = screenPos;
                return;
            }
            if (s_TouchPresent && s_TouchPhase != TouchPhase.Ended)
            {
                s_TouchDelta = new Vector2(s_TouchDelta.x + screenPos.x - s_TouchPosition.x,
                    s_TouchDelta.y + screenPos.y - s_TouchPosition.y);
                s_TouchPosition = screenPos;
                if (s_TouchPhase != TouchPhase.Began)
                {
                    s_TouchPhase = TouchPhase.Moved;
                }
            }
            s_MousePosition = new Vector3(screenPos.x, screenPos.y, 0.0f);
        }

        // The finger leaves the screen where it is.
        public static void HostRelease()
        {
            if (s_PendingPress)
            {
                // Pressed and released before the next frame: the release follows the press.
                s_PendingRelease = true;
                return;
            }
            if (!s_TouchPresent || s_TouchPhase == TouchPhase.Ended)
            {
                return;
            }
            if (s_TouchPhase == TouchPhase.Began)
            {
                s_PendingRelease = true;
                return;
            }
            EndTouch();
        }

        // The key goes down this frame and up the next.
        public static void HostKey(KeyCode key)
        {
            s_KeysDown.Add(key);
            s_KeysHeld.Add(key);
        }

        // The phone's acceleration in g until the next call.
        public static void HostAcceleration(Vector3 value)
        {
            s_Acceleration = value;
        }

        // Called by Engine at the end of each Step.
        internal static void EndFrame()
        {
            s_KeysUp.Clear();
            foreach (KeyCode key in s_KeysHeld)
            {
                s_KeysUp.Add(key);
            }
            s_KeysDown.Clear();
            s_KeysHeld.Clear();

            s_MouseDown = false;
            s_MouseUp = false;

            if (s_TouchPresent)
            {
                if (s_TouchPhase == TouchPhase.Ended || s_TouchPhase == TouchPhase.Canceled)
                {
                    s_TouchPresent = false;
                }
                else
                {
                    s_TouchPhase = TouchPhase.Stationary;
                    s_TouchDelta = new Vector2(0.0f, 0.0f);
                    if (s_PendingRelease)
                    {
                        s_PendingRelease = false;
                        EndTouch();
                    }
                }
            }

            if (!s_TouchPresent && s_PendingPress)
            {
                s_PendingPress = false;
                BeginTouch(s_PendingPressPosition);
            }
        }

        private static void BeginTouch(Vector2 screenPos)
        {
            s_TouchPresent = true;
            s_TouchPosition = screenPos;
            s_TouchDelta = new Vector2(0.0f, 0.0f);
            s_TouchPhase = TouchPhase.Began;
            s_MousePosition = new Vector3(screenPos.x, screenPos.y, 0.0f);
            s_MouseHeld = true;
            s_MouseDown = true;
        }

        private static void EndTouch()
        {
            s_TouchPhase = TouchPhase.Ended;
            s_MouseHeld = false;
            s_MouseUp = true;
        }

        private static Touch CurrentTouch()
        {
            return new Touch(0, s_TouchPosition, s_TouchDelta, s_TouchPhase);
        }
    }
}
