namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    /// <summary>
    /// An effect held by a chapter while it runs; its applier is looked up by runtime type.
    /// </summary>
    public interface ITutorialChapterEffect {
    }
}
