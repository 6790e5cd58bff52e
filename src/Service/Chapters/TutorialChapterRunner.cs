using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.Service.Chapters
{
	/// <summary>
	/// Runs one chapter's steps in sequence. It stays busy with CurrentChapter set after the steps
	/// finish, until the service terminates or completes the chapter.
	/// </summary>
	public class TutorialChapterRunner : ITutorialChapterRunner
	{
		private readonly ITutorialService _service;
		// Counts runs, so a run that resumes after its chapter was ended or run again stops.
		private int _run;

		public ITutorialChapter? CurrentChapter { get; private set; }
		public bool IsBusy { get; private set; }

		public event Action<ITutorialChapter, ITutorialStep>? OnStepCompleted;
		public event Action<ITutorialChapter>? OnChapterStarted;
		public event Action<ITutorialChapter>? OnChapterStepsCompleted;
		public event Action<ITutorialChapter>? OnChapterCompleted;
		public event Action<ITutorialChapter>? OnChapterTerminated;

		public TutorialChapterRunner(ITutorialService service)
		{
			_service = service;
		}

		/// <summary>
		/// Guard failures only log and return, so the caller cannot tell them from a normal finish.
		/// A run whose chapter is terminated, completed or run again during a step stops there.
		/// </summary>
		public async Task RunChapterAsync(ITutorialChapter chapter, bool runInactive = false)
		{
			if (chapter == null)
			{
				Debug.LogError("[TutorialChapterRunner] Chapter parameter cannot be null.");
				return;
			}

			if (IsBusy)
			{
				Debug.LogWarning("[TutorialChapterRunner] Chapter runner is already busy running another chapter.");
				return;
			}

			if (!runInactive && !chapter.IsActive)
			{
				Debug.LogWarning($"[TutorialChapterRunner] Cannot run inactive chapter: {chapter.ChapterId}");
				return;
			}

			// Busy is set before the first await, so a second call made during a step is rejected.
			IsBusy = true;
			CurrentChapter = chapter;
			int run = ++_run;
			OnChapterStarted?.Invoke(chapter);

			if (chapter.Steps != null && chapter.Steps.Length > 0)
			{
				foreach (ITutorialStep step in chapter.Steps)
				{
					await ExecuteStepAsync(step);
					if (run != _run || !IsBusy)
					{
						return;
					}
				}
			}

			OnChapterStepsCompleted?.Invoke(chapter);

			// Note: Do not call TerminateCurrentChapter or CompleteCurrentChapter here.
			// Chapter completion is managed by TutorialService based on exit conditions.
		}

		/// <summary>
		/// The event may receive null when no chapter was current.
		/// </summary>
		public void TerminateCurrentChapter()
		{
			ITutorialChapter? currentChapter = CurrentChapter;
			CurrentChapter = null;
			IsBusy = false;
			OnChapterTerminated?.Invoke(currentChapter!);
		}

		public void CompleteCurrentChapter()
		{
			ITutorialChapter? currentChapter = CurrentChapter;
			CurrentChapter = null;
			IsBusy = false;
			OnChapterCompleted?.Invoke(currentChapter!);
		}

		/// <summary>
		/// Components run in order, each awaited in turn. Missing or unusable runners are logged
		/// and skipped. OnStepCompleted fires once the step's components have run.
		/// </summary>
		private async Task ExecuteStepAsync(ITutorialStep step)
		{
			if (step?.StepComponents == null)
			{
				return;
			}

			ITutorialChapter? chapter = CurrentChapter;
			int run = _run;

			foreach (var component in step.StepComponents)
			{
				if (component == null)
				{
					continue;
				}

				Type componentType = component.GetType();

				// Try to get runner by exact type match.
				if (!_service.RunnerRegistry.TryGetRunner(componentType, out ITutorialStepComponentRunner runner))
				{
					Debug.LogError($"[TutorialChapterRunner] No runner found for step component type '{componentType.FullName}'.");
					continue;
				}

				if (!runner.CanRun(component))
				{
					Debug.LogError($"[TutorialChapterRunner] Runner for type '{componentType.FullName}' cannot run the provided component.");
					continue;
				}

				await runner.RunAsync(component);
				if (run != _run || !IsBusy)
				{
					return;
				}
			}

			OnStepCompleted?.Invoke(chapter!, step);
		}
	}
}
