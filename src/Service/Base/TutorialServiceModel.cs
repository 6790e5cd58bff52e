/*
 * Holds each chapter's progress state keyed by chapter id; the chapter overloads only forward
 * ChapterId to the string ones.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System.Collections.Generic;

namespace Mosaic.Tutorials.Runtime.Service.Base
{
	public class TutorialServiceModel
	{
		/// <summary>
		/// Chapters sharing an id share one entry; setting a state inserts or replaces it.
		/// </summary>
		public Dictionary<string, TutorialChapterState> ChapterStates = new();

		public void SetChapterState(ITutorialChapter chapter, TutorialChapterState state)
		{
			SetChapterState(chapter.ChapterId, state);
		}

		public void SetChapterState(string chapterId, TutorialChapterState state)
		{
			ChapterStates[chapterId] = state;
		}

		public bool TryGetChapterState(ITutorialChapter chapter, out TutorialChapterState state)
		{
			return TryGetChapterState(chapter.ChapterId, out state);
		}

		public bool TryGetChapterState(string chapterId, out TutorialChapterState state)
		{
			// Returns false for an id never set, leaving state at the enum's default value.
			return ChapterStates.TryGetValue(chapterId, out state);
		}
	}
}
