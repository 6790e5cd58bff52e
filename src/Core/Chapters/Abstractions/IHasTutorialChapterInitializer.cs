/*
 * Lets an object expose one chapter initializer through a property.
 */
namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    public interface IHasTutorialChapterInitializer {
        ITutorialChapterInitializer Initializer { get; }
    }
}
