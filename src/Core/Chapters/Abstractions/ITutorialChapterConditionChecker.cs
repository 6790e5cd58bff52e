/*
 * Evaluates chapter conditions: CanCheck reports whether a condition is handled, and IsMet
 * evaluates it.
 */
namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {

    public interface ITutorialChapterConditionChecker {
        bool CanCheck(ITutorialChapterCondition condition);
        bool IsMet(ITutorialChapterCondition condition);
    }
}
