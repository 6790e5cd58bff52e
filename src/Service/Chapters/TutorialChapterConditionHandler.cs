using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Linq;

namespace Mosaic.Tutorials.Runtime.Service.Chapters
{
	public class TutorialChapterConditionHandler : ITutorialChapterConditionHandler
	{
		private readonly TutorialService _service;

		public TutorialChapterConditionHandler(TutorialService service)
		{
			_service = service;
		}

		/// <summary>
		/// A chapter without an entry condition, or with a null one, may always start.
		/// </summary>
		public bool CanChapterStart(ITutorialChapter chapter)
		{
			if (chapter is IHasTutorialChapterEntryCondition hasEntry)
			{
				ITutorialChapterCondition? condition = hasEntry.EntryCondition;
				if (condition != null)
				{
					return CheckCondition(condition);
				}
			}

			return true;
		}

		/// <summary>
		/// A chapter without an exit condition completes as soon as its steps finish.
		/// </summary>
		public bool CanChapterComplete(ITutorialChapter chapter)
		{
			if (chapter is IHasTutorialChapterExitCondition hasExit)
			{
				ITutorialChapterCondition? condition = hasExit.ExitCondition;
				if (condition != null)
				{
					return CheckCondition(condition);
				}
			}

			return true;
		}

		public ITutorialChapter? GetNextReadyChapter()
		{
			return GetAllReadyChapters().FirstOrDefault();
		}

		/// <summary>
		/// Example: A is StepsCompleted with priority 5, B is NotStarted with priority 0. A ranks
		/// first because state outranks priority. Among equal states, a lower Priority value comes
		/// first.
		/// </summary>
		public ITutorialChapter[] GetAllReadyChapters()
		{
			// Get chapters sorted by state, then by priority.
			return _service.ChapterContainer.Chapters
				.Where((chapter) =>
				{
					// Exclude completed chapters.
					_service.Model.TryGetChapterState(chapter, out TutorialChapterState state);
					// A chapter with no saved state gets the enum's default value from
					// TryGetValue, so it is kept here.
					return state != TutorialChapterState.Completed;
				})
				.Where((chapter) => chapter.IsActive && CanChapterStart(chapter))   // Can start based on entry condition.
				.OrderByDescending((chapter) =>
				{
					// Prefer chapters that:
					// 1. Have steps completed and wait for exit condition (StepsCompleted)
					// 2. Have steps in progress (Started)
					// 3. Haven't been started (NotStarted)
					_service.Model.TryGetChapterState(chapter, out TutorialChapterState state);
					// Any state not listed here scores 0 and is ranked last.
					return state switch
					{
						TutorialChapterState.StepsCompleted => 3,  // Waiting for exit condition (ready)
						TutorialChapterState.Started => 2,         // Steps in progress
						TutorialChapterState.NotStarted => 1,      // Never started
						_ => 0
					};
				})
				.ThenBy((chapter) => chapter.Priority)  // Then by priority
				.ToArray();
		}

		/// <summary>
		/// A condition type with no registered checker, or one the checker rejects, counts as not
		/// met, which blocks that chapter from starting or completing.
		/// </summary>
		private bool CheckCondition(ITutorialChapterCondition condition)
		{
			Type conditionType = condition.GetType();

			// Try to get checker by exact type match.
			if (!_service.ConditionCheckerRegistry.TryGetChecker(conditionType, out ITutorialChapterConditionChecker checker))
			{
				// Condition not supported, default to false.
				return false;
			}

			// Check if the checker can handle this condition instance.
			if (!checker.CanCheck(condition))
			{
				return false;
			}

			// Execute the condition check.
			return checker.IsMet(condition);
		}
	}
}
