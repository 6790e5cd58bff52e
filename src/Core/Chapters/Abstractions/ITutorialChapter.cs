/*
 * Describes a chapter by its ID, priority and active flag, and holds its steps as an array.
 */
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;

namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    public interface ITutorialChapter {
        string ChapterId { get; }
    
        int Priority { get; }
        bool IsActive { get; }

        ITutorialStep[] Steps { get; }
    }
}
