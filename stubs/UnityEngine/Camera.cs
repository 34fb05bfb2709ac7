// Stand-in for the Unity engine (UnityEngine): the perspective camera and the fixed screen it draws on.
// Not Unity's code; written from what the game's scripts call.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Vertical field of view in degrees.
        /// </summary>
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The ray from the camera through a screen point (pixels, origin bottom-left), starting on the
        /// near plane; the screen's centre gives a ray along the camera's forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2f * position.x / Screen.width - 1f) * tanHalf * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tanHalf;
            Vector3 local = new Vector3(x, y, 1f);
            Vector3 origin = transform.position + transform.rotation * (local * nearClipPlane);
            return new Ray(origin, transform.rotation * local);
        }
    }

    /// <summary>
    /// A fixed 1920 x 1080 screen.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
