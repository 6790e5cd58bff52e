/*
 * Maps a condition type to the checker that evaluates it; the condition handler looks checkers up
 * by each condition's runtime type.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Collections.Generic;

namespace Mosaic.Tutorials.Runtime.Service.Chapters
{
	public class TutorialChapterConditionCheckerRegistry : ITutorialChapterConditionCheckerRegistry
	{
		private readonly Dictionary<Type, ITutorialChapterConditionChecker> _checkers = new();

		public void RegisterChecker<T>(ITutorialChapterConditionChecker checker) where T : ITutorialChapterCondition
		{
			// Registering the same type again replaces the earlier checker.
			_checkers[typeof(T)] = checker;
		}

		public bool TryGetChecker<T>(out ITutorialChapterConditionChecker checker) where T : ITutorialChapterCondition
		{
			return _checkers.TryGetValue(typeof(T), out checker);
		}

		/// <summary>
		/// Exact type lookup: a checker registered for a base type or interface is not found for a
		/// subclass.
		/// </summary>
		public bool TryGetChecker(Type conditionType, out ITutorialChapterConditionChecker checker)
		{
			return _checkers.TryGetValue(conditionType, out checker);
		}
	}
}
