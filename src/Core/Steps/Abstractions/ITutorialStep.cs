/*
 * Describes a step by its ID and the components it contains.
 */
namespace Mosaic.Tutorials.Runtime.Core.Steps.Abstractions {
    public interface ITutorialStep {
        string StepId { get; }
        ITutorialStepComponent[] StepComponents { get; }
    }
}
