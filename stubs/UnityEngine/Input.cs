// Stand-in for the Unity engine (UnityEngine): input (axes, mouse, touches), fed by the host between frames.
// Not Unity's code; written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Ended = 3
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// What the host sets between frames shows in the next frame: a mouse press and a tap last one
    /// frame (BeginFrame takes them up, EndFrame clears them).
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        // Per mouse button (0 left, 1 right, 2 middle).
        private static readonly bool[] _held = new bool[3];
        private static readonly bool[] _pendingDown = new bool[3];
        private static readonly bool[] _down = new bool[3];
        private static Vector3 _pendingDelta;
        private static Vector3 _mouseDelta;
        private static bool _pendingTap;
        private static Vector2 _tapPosition;
        private static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The value the host set for the axis (0 if never set). "Mouse X" and "Mouse Y" give this
        /// frame's drag distance / 10 unless the host set them.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            if (_axes.TryGetValue(axisName, out value))
            {
                return value;
            }
            if (axisName == "Mouse X")
            {
                return _mouseDelta.x / 10f;
            }
            if (axisName == "Mouse Y")
            {
                return _mouseDelta.y / 10f;
            }
            return 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return _held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _down[button];
        }

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        /// <summary>
        /// Host only: sets an axis; it keeps the value until set again.
        /// </summary>
        public static void SetAxis(string name, float value)
        {
            _axes[name] = value;
        }

        /// <summary>
        /// Host only: a mouse button's state and the pointer's position. A press counts in the next
        /// frame; moving while held makes that frame's mouse axes.
        /// </summary>
        public static void SetMouse(int button, bool down, Vector3 position)
        {
            if (down && !_held[button])
            {
                _pendingDown[button] = true;
            }
            else if (down)
            {
                _pendingDelta += position - mousePosition;
            }
            _held[button] = down;
            mousePosition = position;
        }

        /// <summary>
        /// Host only: a tap at a screen point: one touch that begins in the next frame and ends in the one after.
        /// </summary>
        public static void SetTouch(Vector2 position)
        {
            _pendingTap = true;
            _tapPosition = position;
        }

        /// <summary>
        /// Forgets every axis, button and touch (EngineHost.Reset).
        /// </summary>
        internal static void Reset()
        {
            _axes.Clear();
            System.Array.Clear(_held);
            System.Array.Clear(_pendingDown);
            _pendingDelta = Vector3.zero;
            _pendingTap = false;
            mousePosition = Vector3.zero;
            EndFrame();
            _touches.Clear();
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < _down.Length; i++)
            {
                _down[i] = _pendingDown[i];
                _pendingDown[i] = false;
            }
            _mouseDelta = _pendingDelta;
            _pendingDelta = Vector3.zero;
            if (_pendingTap)
            {
                _touches.Clear();
                _touches.Add(new Touch { position = _tapPosition, phase = TouchPhase.Began });
                _pendingTap = false;
            }
        }

        internal static void EndFrame()
        {
            System.Array.Clear(_down);
            _mouseDelta = Vector3.zero;
            // A touch that began this frame ends in the next; one that ended is gone.
            if (_touches.Count > 0 && _touches[0].phase == TouchPhase.Began)
            {
                _touches[0] = new Touch { position = _touches[0].position, phase = TouchPhase.Ended };
            }
            else
            {
                _touches.Clear();
            }
        }
    }
}
