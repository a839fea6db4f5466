/*
 * Picks the trajectory class from the runtime type of the TrackInfo and hands it the track and
 * both matrix providers.
 */
using System;
using UnityEngine;

namespace VLabInteractModifier.TrajectorySystem
{
    public static class TrackFactory
    {
        public static ITrajectory BuildTrajectory(TrackInfo trackInfo, Func<Matrix4x4>  local2World, Func<Matrix4x4> world2Local)
        {
            switch (trackInfo)
            {
                case CircleTrack c:
                    return new TrajectoryCircle(c, local2World, world2Local);
                case StraightTrack s:
                    return new TrajectoryStraight(s, local2World, world2Local);
                case MultiaxialTrack m:
                    return new TrajectoryMultiaxial(m, local2World, world2Local);
            }
            // Reached for null or any other TrackInfo subclass, so callers must handle a null
            // trajectory.
            return null;
        } // ITrajectory BuildTrajectory(TrackInfo trackInfo)
    } // class TrackFactory
} // namespace VLabInteractModifier.TrajectorySystem
