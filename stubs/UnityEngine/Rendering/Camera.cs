// Stand-in for the Unity engine's Camera (plain: projection math for orthographic and perspective cameras against the Screen; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [NonSerialized] static readonly List<Camera> cameras = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Texture targetTexture;
        [SerializeField] float m_Aspect = -1f;

        public Camera()
        {
            cameras.Add(this);
        }

        static IEnumerable<Camera> Live()
        {
            cameras.RemoveAll(c => c == null);
            foreach (Camera c in cameras.ToArray())
            {
                if (c.isActiveAndEnabled && c.gameObject.SceneOf != null) yield return c;
            }
        }

        // The first enabled camera tagged "MainCamera"; without one, the first enabled camera (the host tags its cameras).
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Live())
                {
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // Reached when no live camera carries the tag. Unity returns null in that case.
                return first;
            }
        }

        /// <summary>
        /// In Unity, current is the camera that is rendering right now, and null outside rendering.
        /// In this stub it is always main.
        /// </summary>
        public static Camera current { get { return main; } }

        public int pixelWidth { get { return Math.Max(1, (int)Math.Round(ScreenWidth * rect.width)); } }
        public int pixelHeight { get { return Math.Max(1, (int)Math.Round(ScreenHeight * rect.height)); } }
        public Rect pixelRect { get { return new Rect(rect.x * ScreenWidth, rect.y * ScreenHeight, pixelWidth, pixelHeight); } }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; } set { m_Aspect = value; } }

        int ScreenWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int ScreenHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // Half the view height at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }
    }
}
