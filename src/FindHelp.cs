/*
 * Wraps Transform.Find to look up children by path and returns null or does nothing when the
 * parent or path is missing. It also extracts the twist of a quaternion about a given axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VLabInteractModifier {
    public class FindHelp {
        public static Transform FindChild(Transform parent, string xPath) {
            return parent == null || string.IsNullOrEmpty(xPath) ? null : parent.Find(xPath);
        }

        /// <summary>
        /// Unlike FindChild, an empty path returns the parent's own GameObject.
        /// </summary>
        public static GameObject FindChildGameObject(Transform parent, string xPath) {
            if (parent == null) return null;
            if (string.IsNullOrEmpty(xPath)) return parent.gameObject;
            var result = FindChild(parent, xPath);
            return result == null ? null : result.gameObject;
        }

        /// <summary>
        /// Leaves child untouched when the parent or path is missing.
        /// </summary>
        public static void FindChild(Transform parent, ref Transform child, string xPath) {
            if (parent == null || string.IsNullOrEmpty(xPath)) return;
            child = parent.Find(xPath);
        }

        /// <summary>
        /// The array is replaced only when at least one path is given; a path that is not found
        /// gives a null entry at the same index.
        /// </summary>
        public static void FindChildren(Transform parent, ref Transform[] children, params string[] xPaths) {
            if (parent == null || xPaths == null) return;
            if (xPaths.Length == 0) return;
            children = new Transform[xPaths.Length];
            for (int index = 0, length = xPaths.Length; index < length; ++index) {
                children[index] = parent.Find(xPaths[index]);
            }
        }

        public static void FindChildren(Transform parent, ref List<Transform> children, params string[] xPaths) {
            if (parent == null || xPaths == null) return;
            if (xPaths.Length == 0) return;
            children = new List<Transform>();
            foreach (string xPath in xPaths) {
                children.Add(parent.Find(xPath));
            }
        }

        /// <summary>
        /// Projects the quaternion's vector part onto direction and normalises it together with the
        /// original w, which keeps only the rotation about direction; direction should be a unit
        /// vector. For example, 90 degrees about up (0,0.707,0,0.707) with direction right gives
        /// rot 0, then (0,0,0,0.707), which normalises to identity.
        /// </summary>
        public static Quaternion GetRotationComponentAboutAxis(Quaternion rotation, Vector3 direction) {
            float rot = Vector3.Dot(new Vector3(rotation.x, rotation.y, rotation.z), direction);
            Vector3 rotationAxis = rot * direction;

            Quaternion axisRotation = new Quaternion(rotationAxis.x, rotationAxis.y, rotationAxis.z, rotation.w);
            axisRotation = QuaternionNormalize(axisRotation);

            // Negating all four components gives the same rotation with the opposite sign.
            if (rot < 0) {
                axisRotation.x = -axisRotation.x;
                axisRotation.y = -axisRotation.y;
                axisRotation.z = -axisRotation.z;
                axisRotation.w = -axisRotation.w;
            }

            return axisRotation;
        }

        /// <summary>
        /// Returns identity when the magnitude is near zero or infinite, so the division never runs
        /// by zero.
        /// </summary>
        private static Quaternion QuaternionNormalize(Quaternion q) {
            float mag = Mathf.Sqrt(Quaternion.Dot(q, q));
            if (!(mag < Mathf.Epsilon) && !float.IsInfinity(mag)) {
                if (float.IsInfinity(mag)) {
                    Debug.Log("mag:" + mag);
                }
                q.x /= mag;
                q.y /= mag;
                q.z /= mag;
                q.w /= mag;
                return q;
            }
            return Quaternion.identity;
        }
    }
}
