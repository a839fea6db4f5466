/*
 * Track settings: an abstract base that names its track type, and a straight track that holds a
 * unit direction and a min/max range that rejects inverted bounds.
 */
using System;
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    public class StraightTrack : TrackInfo
    {
        /// <summary>
        /// Normalized on set, so trajectory distances are in local units; a zero vector stays zero.
        /// </summary>
        public Vector3 Track
        {
            get
            {
                return _track;
            }
            set
            {
                _track = value.normalized;
            }
        } // Vector3 Track { get; set; }
        public Vector2 Range
        {
            get
            {
                return _range;
            }
            // Bounds must satisfy x < y; equal or inverted bounds log an error and keep the
            // previous range, for example the default full float range.
            set
            {
                if (value.x >= value.y)
                {
                    Debug.LogError("Invalid track range");
                    return;
                }
                _range = value;
            }
        } // Vector2 Range { get; set; }

        public override string TrackType => nameof(StraightTrack);

        private Vector3 _track = Vector3.forward;
        private Vector2 _range = new Vector2(float.MinValue, float.MaxValue);

        public StraightTrack()
        {
        } // Constructor
        public StraightTrack(Vector3 track, Vector2 range)
        {
            Track = track;
            Range = range;
        } // Constructor
    } // class StraightTrack : TrackInfo


    public abstract class TrackInfo
    {
        public abstract string TrackType { get; }
    } // class TrackInfo
} // namespace VLabInteractModifier.TrajectorySystem
