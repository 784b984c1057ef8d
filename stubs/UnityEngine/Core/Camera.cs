// Stand-in for Unity's UnityEngine.Camera: an orthographic camera over the Screen's rendering size (1080x1920,
// 100 pixels per world unit, until the game lowers it), orthographicSize 9.6, looking at world (0,0) from its
// transform. Camera.main is the first enabled camera tagged "MainCamera" on an active object; if the scene has
// none, one is made (kept through scene loads).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();
        private static Camera s_FallbackMain;

        private bool m_Orthographic = true;
        private float m_OrthographicSize = 9.6f;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_Cameras)
                {
                    if (!ReferenceEquals(c, s_FallbackMain) && c.m_Enabled && c.m_GameObject != null
                        && c.m_GameObject.CompareTag("MainCamera") && c.m_GameObject.activeInHierarchy)
                    {
                        return c;
                    }
                }
                if (!Alive(s_FallbackMain))
                {
                    GameObject go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    go.transform.position = new Vector3(0f, 0f, -10f);
                    s_FallbackMain = go.AddComponent<Camera>();
                    DontDestroyOnLoad(go);
                }
                return s_FallbackMain;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        private float UnitsPerPixel
        {
            get { return 2f * m_OrthographicSize / pixelHeight; }
        }

        /// <summary>Screen pixels (origin bottom left; z = distance in front of the camera) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float upp = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - pixelWidth * 0.5f) * upp, (position.y - pixelHeight * 0.5f) * upp, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float upp = UnitsPerPixel;
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            return new Vector3(local.x / upp + pixelWidth * 0.5f, local.y / upp + pixelHeight * 0.5f, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z);
        }

    }
}
