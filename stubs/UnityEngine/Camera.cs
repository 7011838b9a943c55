// A plain stand-in of UnityEngine.Camera (a perspective camera; screen origin bottom-left) for running the game's
// scripts on .NET.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Live<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Only a perspective projection is modelled; unlike Unity's Camera there is no
        /// orthographic mode.
        /// </summary>
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2f * position.x / Screen.width - 1f) * TanHalf * Aspect, y = (2f * position.y / Screen.height - 1f) * TanHalf;
            var dir = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir.normalized);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * TanHalf) + 1f) * 0.5f * Screen.height, l.z);
        }
    }
}
