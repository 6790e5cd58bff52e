/*
 * Describes one tutorial step as a Unity asset: an id and components that the chapter runner
 * executes in order, each by the runner registered for its exact type.
 */
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using System;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.ScriptableObjects
{
    [CreateAssetMenu(fileName = "TutorialStep", menuName = "Mosaic/Tutorials/TutorialStep", order = 2)]
    public class TutorialStep : ScriptableObject, ITutorialStep
    {
        [SerializeField] private string stepId;
        [SerializeReference] private ITutorialStepComponent[] stepComponents;

        public string StepId => stepId;
        public ITutorialStepComponent[] StepComponents => stepComponents ?? Array.Empty<ITutorialStepComponent>();
    }
}
