/*
 * Builds one StraightTrack per axis and range pair; when the arrays differ in length the extra
 * entries of the longer one are ignored, e.g. 3 axes and 2 ranges give 2 tracks.
 */
using System;
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    /// <summary>
    /// 用户可设置多个轨道
    /// </summary>
    public class MultiaxialTrack : TrackInfo
    {
        public StraightTrack[] StraightTracks;

        public override string TrackType => "MultiaxialTrack";

        public MultiaxialTrack(Vector3[] axisList, Vector2[] rangeList)
        {
            int length = Math.Min(axisList.Length, rangeList.Length);

            StraightTracks = new StraightTrack[length];

            for (int i = 0; i < length; i++)
            {
                StraightTracks[i] = new StraightTrack(axisList[i], rangeList[i]);
            }
        }
    }
}
