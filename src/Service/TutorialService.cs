/*
 * Coordinates the tutorial: it builds the registries and handlers, loads the saved model, and
 * moves chapters through Started, StepsCompleted and Completed, saving each change through the
 * model provider. RunNextChapterAsync picks the best ready chapter, runs its initializer and
 * effects, then hands its steps to the chapter runner. A chapter whose exit condition is unmet
 * stays current and keeps the runner busy until it is completed or terminated.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Chapters.Logical;
using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Service.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Base;
using Mosaic.Tutorials.Runtime.Service.Steps;
using Mosaic.Tutorials.Runtime.Service.Steps.Abstractions;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.Service
{
	public class TutorialService : ITutorialService
	{
		// Read-Only References.
		public TutorialChapterContainer ChapterContainer { get; private set; }

		// Sub-Services.
		public ITutorialChapterRunner ChapterRunner { get; private set; }
		public ITutorialChapterConditionHandler ConditionHandler { get; private set; }
		public ITutorialChapterEffectHandler EffectHandler { get; private set; }

		// Registries.
		public ITutorialStepComponentRunnerRegistry RunnerRegistry { get; private set; }
		public ITutorialChapterConditionCheckerRegistry ConditionCheckerRegistry { get; private set; }
		public ITutorialChapterEffectApplierRegistry EffectApplierRegistry { get; private set; }

		// Model.
		public TutorialServiceModel Model { get; private set; }
		public ITutorialModelProvider ModelProvider { get; private set; }

		// Counts the chapters this service has started, so a run ended during its steps keeps its state.
		private int _run;

		public TutorialService(ITutorialModelProvider modelProvider, TutorialChapterContainer chapterContainer)
		{
			if (chapterContainer == null)
			{
				throw new ArgumentNullException(nameof(chapterContainer));
			}

			ChapterContainer = chapterContainer;

			RunnerRegistry = new TutorialStepComponentRunnerRegistry();
			ConditionCheckerRegistry = new TutorialChapterConditionCheckerRegistry();
			EffectApplierRegistry = new TutorialChapterEffectApplierRegistry();

			// The handlers keep this service and read its registries when called, so registrations
			// made after construction still apply.
			ConditionHandler = new TutorialChapterConditionHandler(this);
			EffectHandler = new TutorialChapterEffectHandler(this);

			ChapterRunner = new TutorialChapterRunner(this);

			ModelProvider = modelProvider;
			// The model is fetched once; each later state change edits it in place and writes it
			// back with SetModel.
			Model = ModelProvider.GetModel();

			// Register built-in logical condition checkers.
			LogicalConditionChecker logicalChecker = new LogicalConditionChecker(this);
			ConditionCheckerRegistry.RegisterChecker<AllCondition>(logicalChecker);
			ConditionCheckerRegistry.RegisterChecker<AnyCondition>(logicalChecker);
			ConditionCheckerRegistry.RegisterChecker<NotCondition>(logicalChecker);
		}

		public async Task RunNextChapterAsync()
		{
			// If the current chapter has finished its steps but waits on its exit condition, retry
			// that check first so a met condition frees the runner before choosing.
			ITutorialChapter currentChapter = ChapterRunner.CurrentChapter;
			if (currentChapter != null)
			{
				bool stepsCompleted = Model.TryGetChapterState(currentChapter, out TutorialChapterState state) && state == TutorialChapterState.StepsCompleted;
				if (stepsCompleted)
				{
					CheckCurrentChapterExitConditions();
				}
			}

			// Ready chapters rank StepsCompleted, then Started, then NotStarted, then ascending
			// Priority; e.g. a Started chapter with priority 5 beats a NotStarted one with
			// priority 0.
			ITutorialChapter nextChapter = ConditionHandler.GetNextReadyChapter();
			if (nextChapter == null)
			{
				Debug.Log("[TutorialService] No ready chapter found to run.");
				return;
			}

			// A chapter still waiting on its exit condition keeps the runner busy, so nothing new
			// starts until it is completed or terminated.
			if (ChapterRunner.IsBusy)
			{
				Debug.Log("[TutorialService] Chapter is already busy.");
				return;
			}

			int run = ++_run;

			// Mark chapter as started.
			Model.SetChapterState(nextChapter, TutorialChapterState.Started);
			// Started is saved before the initializer runs, so it is persisted even if
			// initialization throws.
			ModelProvider.SetModel(Model);

			try
			{
				// Initialize chapter if it has an initializer.
				if (nextChapter is IHasTutorialChapterInitializer hasInitializer && hasInitializer.Initializer != null)
				{
					await hasInitializer.Initializer.Initialize();
				}

				// Apply all chapter effects before running the chapter steps.
				EffectHandler.ApplyChapterEffects(nextChapter);

				await ChapterRunner.RunChapterAsync(nextChapter);
				// Skip marking StepsCompleted when a newer run started or the chapter was
				// terminated or completed during its steps.
				if (run != _run || ChapterRunner.CurrentChapter != nextChapter)
				{
					return;
				}

				// Mark chapter as steps completed.
				Model.SetChapterState(nextChapter, TutorialChapterState.StepsCompleted);
				ModelProvider.SetModel(Model);

				// Check exit conditions immediately after steps complete.
				// If conditions are met, complete and proceed to next chapter.
				// If not met, chapter stays in StepsCompleted state until gameplay triggers exit condition.
				CheckCurrentChapterExitConditions();
			}
			catch (Exception exception)
			{
				// After a failure the saved state stays Started, so the chapter outranks
				// NotStarted ones next time; effects are removed and the runner reset so another
				// run can begin.
				Debug.LogException(exception);
				EffectHandler.RemoveChapterEffects(nextChapter);
				ChapterRunner.TerminateCurrentChapter();
			}
		}

		public void CheckCurrentChapterExitConditions()
		{
			ITutorialChapter currentChapter = ChapterRunner.CurrentChapter;
			if (currentChapter == null)
			{
				Debug.LogWarning("[TutorialService] No chapter is currently running to check exit conditions.");
				return;
			}

			// A chapter with no exit condition completes at once; one whose condition type has no
			// registered checker never does.
			if (ConditionHandler.CanChapterComplete(currentChapter))
			{
				CompleteCurrentChapter();
			}
		}

		public void CompleteCurrentChapter()
		{
			if (ChapterRunner.CurrentChapter == null)
			{
				Debug.LogWarning("[TutorialService] No chapter is currently running to complete.");
				return;
			}

			ITutorialChapter completedChapter = ChapterRunner.CurrentChapter;

			// Remove all chapter effects before completing the chapter.
			EffectHandler.RemoveChapterEffects(completedChapter);

			// This clears the runner and fires OnChapterCompleted before the model says Completed,
			// so listeners still see the earlier state.
			ChapterRunner.CompleteCurrentChapter();

			// Mark chapter as completed.
			Model.SetChapterState(completedChapter, TutorialChapterState.Completed);
			ModelProvider.SetModel(Model);
		}
	}
}
