/*
 * Maps condition types to checkers: registration is keyed by a generic type argument, and lookup
 * works generically or by a runtime Type, as LogicalConditionChecker does with GetType().
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions {

    public interface ITutorialChapterConditionCheckerRegistry {
        void RegisterChecker<T>(ITutorialChapterConditionChecker checker)
            where T : ITutorialChapterCondition;
        bool TryGetChecker<T>(out ITutorialChapterConditionChecker checker)
            where T : ITutorialChapterCondition;
        bool TryGetChecker(System.Type conditionType, out ITutorialChapterConditionChecker checker);
    }
}
