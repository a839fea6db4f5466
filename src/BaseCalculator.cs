/*
 * Shared base for calculators that turn a TsfmData input into a constrained result through a
 * TrajectorySystem. Each constructor creates its own trajectory system and initialises it with the
 * track info and either a reference Transform or position, rotation and scale delegates.
 * Subclasses read isActive and the two adjust objects set through SetTransformAdjust. The same
 * system is kept for the calculator's whole lifetime.
 */
using VLabBaseInteraction;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier {
    public abstract class BaseCalculator : ITransformCalculator {
        protected bool isActive = true;
        protected readonly TrajectorySystem.TrajectorySystem trajectorySystem;
        protected ITransformAdjust manipulatedObj;
        protected ITransformAdjust triggerObj;

        protected BaseCalculator(Transform referenceCoordinateSystem, TrackInfo trackInfo) {
            trajectorySystem = new TrajectorySystem.TrajectorySystem();
            trajectorySystem.Init(trackInfo, referenceCoordinateSystem);
        }
        
        protected BaseCalculator(System.Func<Vector3> position, System.Func<Quaternion> rotation, System.Func<Vector3> scale, TrackInfo trackInfo) {
            trajectorySystem = new TrajectorySystem.TrajectorySystem();
            trajectorySystem.Init(trackInfo, position , rotation, scale);
        }

        public abstract TsfmData Calculator(TsfmData input);

        public abstract void ParameterInitialization();

        public abstract void ParameterReset();


        public TrajectorySystem.TrajectorySystem GetTrajectorySystem() {
            return trajectorySystem;
        }
        
        public virtual void SetActive(bool b) {
            isActive = b;
        }
        
        /// <summary>
        /// Either argument may be null; the circle calculators use triggerObj first and fall back
        /// to manipulatedObj.
        /// </summary>
        public void SetTransformAdjust(ITransformAdjust manipulatedObjAdjust, ITransformAdjust triggerObjAdjust) {
            manipulatedObj = manipulatedObjAdjust;
            triggerObj = triggerObjAdjust;
        }
    }
}
