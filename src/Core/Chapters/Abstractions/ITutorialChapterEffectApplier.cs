/*
 * Applies a chapter effect and removes it again through paired methods.
 */
namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {

    public interface ITutorialChapterEffectApplier {
        void Apply();
        void Remove();
    }
}
