// Stand-in for the Unity engine's Camera (UnityEngine): the projection between the world and the screen
// (perspective with fieldOfView, or orthographic with orthographicSize) over the whole Screen; draws nothing.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5.0f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.0f);

        /// <summary>The enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeightAt(float distance)
        {
            if (orthographic) return orthographicSize;
            return distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>A point in the camera's own space (x right, y up, z forward) for a viewport point at a distance.</summary>
        Vector3 ViewportToCameraSpace(Vector3 v)
        {
            float h = HalfHeightAt(v.z);
            return new Vector3((v.x * 2.0f - 1.0f) * h * aspect, (v.y * 2.0f - 1.0f) * h, v.z);
        }

        Vector3 CameraSpaceToWorld(Vector3 p)
        {
            return transform.position + transform.rotation * p;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = CameraSpaceToWorld(ViewportToCameraSpace(new Vector3(position.x, position.y, nearClipPlane)));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return CameraSpaceToWorld(ViewportToCameraSpace(position));
        }

        /// <summary>x, y in 0..1 across the screen, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeightAt(p.z);
            if (h == 0.0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(p.x / (h * aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }
}
