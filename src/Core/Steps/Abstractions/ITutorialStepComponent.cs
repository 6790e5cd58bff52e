/*
 * Identifies a step component by ID; runners act on these components.
 */
namespace Mosaic.Tutorials.Runtime.Core.Steps.Abstractions {
    public interface ITutorialStepComponent {
        string ComponentId { get; }
    }
}
