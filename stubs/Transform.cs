// Stand-in for the Unity engine's Transform and RectTransform: a parent/child tree with local
// position, rotation and scale composed into world values. Plain own code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A child by name, or a descendant by a path such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current is null) return null;
            }
            return current;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null))
            {
                newParent.children.Add(this);
                SetScene(newParent.gameObject.sceneData);
            }
            // Only world position and rotation are kept. Unity also adjusts localScale so that the
            // world scale stays the same, while here localScale is left unchanged.
            if (worldPositionStays) SetPositionAndRotation(worldPosition, worldRotation);
        }

        private void SetScene(SceneData scene)
        {
            gameObject.sceneData = scene;
            foreach (Transform child in children) child.SetScene(scene);
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        /// <summary>Turns the forward axis toward the target, keeping the world up; a null target does nothing.</summary>
        public void LookAt(Transform target)
        {
            if (target == null) return;
            Vector3 f = (target.position - position).normalized;
            if (f == Vector3.zero) return;
            rotation = Quaternion.Euler(-System.MathF.Asin(f.y) * Mathf.Rad2Deg, System.MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        /// <summary>Puts another transform in this one's place on its object, keeping tree and values.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.gameObject = gameObject;
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            other.parentTransform = parentTransform;
            other.children.AddRange(children);
            foreach (Transform child in children) child.parentTransform = other;
            if (!(parentTransform is null)) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            gameObject.components[0] = other;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta = new Vector2(100, 100);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size is written straight into sizeDelta. Unity works out sizeDelta from the
            // parent's size and the anchors, so the two agree only when the anchors meet at one
            // point.
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }
}
