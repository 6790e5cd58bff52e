namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    /// <summary>
    /// A condition for a chapter to start or finish; its checker is looked up by runtime type.
    /// </summary>
    public interface ITutorialChapterCondition {
    }
}
