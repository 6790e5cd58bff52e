/*
 * Exposes the chapter container, the chapter runner, the condition and effect handlers, and
 * registries that resolve checkers, appliers and step-component runners by type. It also has calls
 * to run the next chapter, check exit conditions and complete the current chapter.
 * LogicalConditionChecker reaches ConditionCheckerRegistry through it.
 */
using System.Threading.Tasks;
using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Steps.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Abstractions {
    public interface ITutorialService {
        TutorialChapterContainer ChapterContainer { get; }
    
        ITutorialChapterRunner ChapterRunner { get; }
        ITutorialChapterConditionHandler ConditionHandler { get; }
        ITutorialChapterEffectHandler EffectHandler { get; }
    
        ITutorialStepComponentRunnerRegistry RunnerRegistry { get; }
    
        ITutorialChapterConditionCheckerRegistry ConditionCheckerRegistry { get; }
    
        ITutorialChapterEffectApplierRegistry EffectApplierRegistry { get; }
    
        Task RunNextChapterAsync();
        void CheckCurrentChapterExitConditions();
        void CompleteCurrentChapter();
    }
}
