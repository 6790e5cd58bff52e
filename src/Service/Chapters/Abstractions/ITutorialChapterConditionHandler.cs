/*
 * Decides whether a chapter may start or complete, and returns either the next ready chapter or
 * all of them.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions {
    public interface ITutorialChapterConditionHandler {
        bool CanChapterStart(ITutorialChapter chapter);
        bool CanChapterComplete(ITutorialChapter chapter);
    
        ITutorialChapter GetNextReadyChapter();
        ITutorialChapter[] GetAllReadyChapters();
    }
}
