/*
 * Pass-through calculator: Calculator returns a copy of the input, even when inactive, and the
 * start and end hooks do nothing, though the base constructors still build and initialise a
 * trajectory system.
 */
using VLabBaseInteraction;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier {
    public class DefaultCalculator : BaseCalculator {
        public DefaultCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo) 
            : base(referenceCoordinateSystem, trackInfo) { }
        
        public DefaultCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation, System.Func<Vector3> scale, TrackInfo trackInfo) 
            : base(position, rotation, scale, trackInfo) { }
        
        public override TsfmData Calculator(TsfmData input) {
            return new TsfmData(input);
        }

        public override void ParameterInitialization() { }

        public override void ParameterReset() { }
    }
}
