// Stand-in for the engine's scene objects (Object, GameObject, Transform): only the members that
// src/, the tests and the example call. A Transform holds local position, rotation and scale under
// its parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
        }

        public string name { get; set; }

        public Transform transform { get; }
    }

    public class Transform : Object
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }

        public Vector3 localPosition { get; set; } = Vector3.zero;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Keeps the local values, so the world pose follows the new parent.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>The scales down the hierarchy multiplied axis by axis.</summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        private Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        /// <summary>Follows a path of child names separated by '/'; null when one is missing.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string childName in path.Split('/'))
            {
                current = current._children.Find(child => child.gameObject.name == childName);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 position) => localToWorldMatrix.MultiplyPoint3x4(position);

        public Vector3 InverseTransformPoint(Vector3 position) => localToWorldMatrix.inverse.MultiplyPoint3x4(position);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }
}
