/*
 * Runs step components asynchronously; CanRun reports whether a runner accepts a given component.
 */
using System.Threading.Tasks;

namespace Mosaic.Tutorials.Runtime.Core.Steps.Abstractions {

    public interface ITutorialStepComponentRunner {
        bool CanRun(ITutorialStepComponent stepComponent);
        Task RunAsync(ITutorialStepComponent stepComponent);
    }
}
