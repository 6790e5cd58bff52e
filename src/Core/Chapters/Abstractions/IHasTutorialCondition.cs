/*
 * Two separate interfaces: one exposes a chapter entry condition, the other an exit condition.
 */
namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    public interface IHasTutorialChapterEntryCondition {
        ITutorialChapterCondition EntryCondition { get; }
    }

    public interface IHasTutorialChapterExitCondition {
        ITutorialChapterCondition ExitCondition { get; }
    }
}
