/*
 * Describes a circular track as plain data: axis, start direction, radius, thickness and range,
 * each behind a setter that logs an error and keeps the previous value when given an invalid one.
 */
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    public class CircleTrack : TrackInfo
    {
        /// <summary>
        /// Defaults (up axis, forward start, radius 1, thickness 0.01, unbounded range) hold until
        /// valid values replace them.
        /// </summary>
        private Vector3 _axis = Vector3.up;
        public Vector3 Axis
        {
            get => _axis;
            set
            {
                if (value == Vector3.zero)
                {
                    Debug.LogError("Invalid axis");
                    return;
                }

                _axis = value;
            }
        }

        
        private Vector3 _initDirection = Vector3.forward;

        public Vector3 InitDirection
        {
            get => _initDirection;
            set
            {
                if (value == Vector3.zero)
                {
                    Debug.LogError("Invalid init direction");
                    return;
                }

                _initDirection = value;
            }
        }


        private float _radius = 1;

        public float Radius
        {
            get => _radius;
            set
            {
                if (value <= 0)
                {
                    Debug.LogError("Invalid radius");
                    return;
                }

                _radius = value;
            }
        }

        private float _thickness = 0.01f;

        public float Thickness
        {
            get => _thickness;
            set
            {
                // Zero thickness is accepted; only negative values are refused.
                if (value < 0)
                {
                    Debug.LogError("Invalid radius");
                    return;
                }

                _thickness = value;
            }
        }

        /// <summary>
        /// float.MinValue to float.MaxValue leaves the range effectively unbounded; the setter
        /// requires x strictly below y, so an empty or reversed range is refused.
        /// </summary>
        private Vector2 _range = new Vector2(float.MinValue, float.MaxValue);

        public Vector2 Range
        {
            get => _range;
            set
            {
                if (value.x >= value.y)
                {
                    Debug.LogError("Invalid track range");
                    return;
                }

                _range = value;
            }
        }

        public CircleTrack()
        {
        }

        public CircleTrack(float radius, Vector2 range, Vector3 axis, Vector3 initDirection, float thickness)
        {
            // Assigning through the properties means an invalid argument leaves that field at its
            // default instead of throwing.
            Radius = radius;
            Range = range;
            Axis = axis;
            InitDirection = initDirection;
            Thickness = thickness;
        }

        public override string TrackType => "CircleTrack";
    }
}
