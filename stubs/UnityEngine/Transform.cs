// Stand-in for the game engine's Transform: a parent, children and local position, rotation and
// scale, with the world values worked out from them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        /// <summary>
        /// Set by any change to this transform or a parent; the caller clears it.
        /// </summary>
        public bool hasChanged { get; set; }

        internal Transform()
        {
            hasChanged = true;
        }

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Only world position and rotation are kept. The local scale stays as it was, so
                // the world scale changes under a scaled parent, whereas Unity also adjusts the
                // local scale to keep the world scale.
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set
            {
                localPositionValue = value;
                MarkChanged();
            }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set
            {
                localRotationValue = value;
                MarkChanged();
            }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set
            {
                localScaleValue = value;
                MarkChanged();
            }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null)
            {
                point = parentTransform.InverseTransformPoint(point);
            }
            Vector3 local = Quaternion.Inverse(localRotationValue) * (point - localPositionValue);
            return new Vector3(local.x / localScaleValue.x, local.y / localScaleValue.y, local.z / localScaleValue.z);
        }

        /// <summary>
        /// Moves along this transform's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            // relativeTo is ignored and the turn is always about the world axis, whereas Unity
            // turns about the local axis for Space.Self.
            rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        void MarkChanged()
        {
            hasChanged = true;
            foreach (Transform child in children)
            {
                child.MarkChanged();
            }
        }
    }
}
