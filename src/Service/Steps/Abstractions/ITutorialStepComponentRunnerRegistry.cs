/*
 * Maps step-component types to runners: registration uses a generic type argument, and lookup also
 * accepts a runtime Type, returning false when nothing matches.
 */
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Steps.Abstractions {

    public interface ITutorialStepComponentRunnerRegistry {
        void RegisterRunner<T>(ITutorialStepComponentRunner runner)
            where T : ITutorialStepComponent;
        bool TryGetRunner<T>(out ITutorialStepComponentRunner runner)
            where T : ITutorialStepComponent;
        bool TryGetRunner(System.Type componentType, out ITutorialStepComponentRunner runner);
    }
}
