/*
 * Defines chapter initialization as an asynchronous call that returns an awaitable Task.
 */
using System.Threading.Tasks;

namespace Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions {
    public interface ITutorialChapterInitializer {
        Task Initialize();
    }
}
