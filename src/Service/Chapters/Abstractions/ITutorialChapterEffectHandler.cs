/*
 * Applies and removes a given chapter's effects through a matching pair of calls.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions {
    public interface ITutorialChapterEffectHandler {
        void ApplyChapterEffects(ITutorialChapter chapter);
        void RemoveChapterEffects(ITutorialChapter chapter);
    }
}
