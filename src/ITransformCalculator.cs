using VLabBaseInteraction;
using UnityEngine;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier {
    /// <summary>
    /// A per-frame transform constraint, with hooks for the start and end of an interaction.
    /// </summary>
    public interface ITransformCalculator {
        /// <summary>
        /// Maps one transform sample to the adjusted one.
        /// </summary>
        TsfmData Calculator(TsfmData input);

        TrajectorySystem.TrajectorySystem GetTrajectorySystem();

        void ParameterInitialization();

        void ParameterReset();

        void SetActive(bool b);

        void SetTransformAdjust(ITransformAdjust manipulatedObjAdjust, ITransformAdjust triggerObjAdjust);
    }
}
