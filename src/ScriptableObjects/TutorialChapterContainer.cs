/*
 * Groups the chapter assets the tutorial service chooses from; Chapters returns an empty array
 * when none are serialized, so callers can iterate it directly.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using System;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.ScriptableObjects
{
	[CreateAssetMenu(fileName = "TutorialChapterContainer", menuName = "Mosaic/Tutorials/TutorialChapterContainer", order = 0)]
	public class TutorialChapterContainer : ScriptableObject
	{
		[SerializeField] private TutorialChapter[] chapters;

		public TutorialChapter[] Chapters => chapters ?? Array.Empty<TutorialChapter>();
	}
}
