/*
 * Lets an object expose the chapter effects it carries, as an array.
 */
namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    public interface IHasTutorialChapterEffect {
        ITutorialChapterEffect[] ChapterEffects { get; }
    }
}
