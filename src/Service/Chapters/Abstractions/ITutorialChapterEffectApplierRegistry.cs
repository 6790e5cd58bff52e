/*
 * Maps effect types to appliers: registration uses a generic type argument, and lookup takes
 * either that argument or a runtime Type, returning false when none is found.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;

namespace Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions {

    public interface ITutorialChapterEffectApplierRegistry {
        void RegisterApplier<T>(ITutorialChapterEffectApplier applier)
            where T : ITutorialChapterEffect;
        bool TryGetApplier<T>(out ITutorialChapterEffectApplier applier)
            where T : ITutorialChapterEffect;
        bool TryGetApplier(System.Type effectType, out ITutorialChapterEffectApplier applier);
    }
}
