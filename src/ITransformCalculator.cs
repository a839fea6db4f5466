using VLabBaseInteraction;
using UnityEngine;

namespace VLabInteractModifier {
    /// <summary>
    /// A per-frame transform constraint, with hooks for the start and end of an interaction.
    /// </summary>
    public interface ITransformCalculator {
        TsfmData Calculator(TsfmData input);

        TrajectorySystem.TrajectorySystem GetTrajectorySystem();

        void ParameterInitialization();

        void ParameterReset();

        void SetActive(bool b);

        void SetTransformAdjust(ITransformAdjust manipulatedObjAdjust, ITransformAdjust triggerObjAdjust);
    }
}
