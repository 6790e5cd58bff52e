/*
 * Describes one tutorial chapter as a Unity asset. The condition handler filters and orders
 * chapters by IsActive, Priority and the entry condition, the chapter runner walks Steps in order,
 * and the service runs the initializer, effects and exit condition around each run.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using System;
using System.Linq;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.ScriptableObjects
{
	[CreateAssetMenu(fileName = "TutorialChapter", menuName = "Mosaic/Tutorials/TutorialChapter", order = 1)]
	public class TutorialChapter : ScriptableObject, ITutorialChapter, IHasTutorialChapterEntryCondition, IHasTutorialChapterExitCondition, IHasTutorialChapterInitializer, IHasTutorialChapterEffect
	{
		[SerializeField] private string chapterId;
		[SerializeField] private int priority;
		[SerializeField] private bool isActive = true;
		[SerializeField] private TutorialStep[] steps;
		[SerializeReference] private ITutorialChapterEffect[] chapterEffects;
		[SerializeReference] private ITutorialChapterCondition entryCondition;
		[SerializeReference] private ITutorialChapterCondition exitCondition;
		[SerializeReference] private ITutorialChapterInitializer initializer;

		public string ChapterId => chapterId;
		public int Priority => priority;
		public bool IsActive => isActive;
		/// <summary>
		/// Builds a new array on each read.
		/// </summary>
		public ITutorialStep[] Steps => steps.Cast<ITutorialStep>().ToArray();

		public ITutorialChapterEffect[] Effects => chapterEffects ?? Array.Empty<ITutorialChapterEffect>();
		/// <summary>
		/// Unlike Effects, this returns the raw field, which can be null; the effect handler reads
		/// this one and checks it for null.
		/// </summary>
		public ITutorialChapterEffect[] ChapterEffects => chapterEffects;

		public ITutorialChapterCondition EntryCondition => entryCondition;
		public ITutorialChapterCondition ExitCondition => exitCondition;
		public ITutorialChapterInitializer Initializer => initializer;
	}
}
