using UnityEngine;
using VLabBaseInteraction;
using VLabInteractModifier.TrajectorySystem;

namespace VLabInteractModifier
{
    public interface ITransformCalculator
    {
        /// <summary>
        /// Maps one transform sample to the adjusted one.
        /// </summary>
        TsfmData Calculator(TsfmData input);
        TrajectorySystem.TrajectorySystem GetTrajectorySystem();
        void ParameterInitialization();
        void ParameterReset();
        void SetActive(bool b);
        void SetTransformAdjust(ITransformAdjust manipulatedObjAdjust, ITransformAdjust triggerObjAdjust);
    } // interface ITransformCalculator
} // namespace VLabInteractModifier
