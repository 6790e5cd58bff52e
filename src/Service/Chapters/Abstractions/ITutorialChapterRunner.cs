/*
 * Runs one chapter at a time and exposes it as CurrentChapter together with a busy flag. Its
 * events fire for each completed step, when a chapter starts, when its steps finish, and when it
 * completes or is terminated. Callers can terminate or complete the current chapter directly.
 */
using System;
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using System.Threading.Tasks;

namespace Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions {

    public interface ITutorialChapterRunner {
        ITutorialChapter CurrentChapter { get; }
        bool IsBusy { get; }
    
        event Action<ITutorialChapter, ITutorialStep> OnStepCompleted; 
        event Action<ITutorialChapter> OnChapterStarted;
        event Action<ITutorialChapter> OnChapterStepsCompleted;
        event Action<ITutorialChapter> OnChapterCompleted;
        event Action<ITutorialChapter> OnChapterTerminated;
    
        Task RunChapterAsync(ITutorialChapter chapter, bool runInactive = false);
        void TerminateCurrentChapter();
        void CompleteCurrentChapter();
    }

    /// <summary>
    /// The states are declared in lifecycle order, so their underlying values rise from 0 for
    /// NotStarted to 3 for Completed.
    /// </summary>
    public enum TutorialChapterState {
        NotStarted,  // 未开始
        Started,     // 已开始
        StepsCompleted, // 步骤已完成
        Completed    // 章节已完成
    }
}
