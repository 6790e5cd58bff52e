using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mosaic.Tutorials.Runtime.Service.Chapters
{
	/// <summary>
	/// Applies a chapter's effects in array order and removes them in reverse. Effects with no
	/// applier are logged and skipped, never thrown.
	/// </summary>
	public class TutorialChapterEffectHandler : ITutorialChapterEffectHandler
	{
		private readonly ITutorialService _service;

		public TutorialChapterEffectHandler(ITutorialService service)
		{
			_service = service;
		}

		/// <summary>
		/// Apply all effects for the given chapter.
		/// </summary>
		public void ApplyChapterEffects(ITutorialChapter chapter)
		{
			if (chapter is not IHasTutorialChapterEffect hasEffects)
			{
				return;
			}

			// Reads ChapterEffects from the interface; a null array means there is nothing to
			// apply.
			ITutorialChapterEffect[]? effects = hasEffects.ChapterEffects;
			if (effects == null)
			{
				return;
			}

			foreach (ITutorialChapterEffect effect in effects)
			{
				ApplyEffect(effect);
			}
		}

		/// <summary>
		/// Remove all effects for the given chapter in reverse order.
		/// </summary>
		public void RemoveChapterEffects(ITutorialChapter chapter)
		{
			if (chapter is not IHasTutorialChapterEffect hasEffects)
			{
				return;
			}

			ITutorialChapterEffect[]? effects = hasEffects.ChapterEffects;
			if (effects == null)
			{
				return;
			}

			// Remove effects in reverse order for proper cleanup.
			foreach (ITutorialChapterEffect effect in effects.Reverse())
			{
				// Remove is called even for effects whose Apply never ran, for example after an
				// initializer failure.
				RemoveEffect(effect);
			}
		}

		private void ApplyEffect(ITutorialChapterEffect effect)
		{
			Type effectType = effect.GetType();

			// Try to get applier by exact type match.
			if (!_service.EffectApplierRegistry.TryGetApplier(effectType, out ITutorialChapterEffectApplier applier))
			{
				Debug.LogWarning($"[TutorialChapterEffectHandler] No effect applier found for effect type '{effectType.Name}'. Effect will be skipped.");
				return;
			}

			// The applier gets no effect instance, so every instance of the same effect type
			// shares one applier's behaviour.
			applier.Apply();
		}

		private void RemoveEffect(ITutorialChapterEffect effect)
		{
			Type effectType = effect.GetType();

			// Try to get applier by exact type match.
			if (!_service.EffectApplierRegistry.TryGetApplier(effectType, out ITutorialChapterEffectApplier applier))
			{
				Debug.LogWarning($"[TutorialChapterEffectHandler] No effect applier found for effect type '{effectType.Name}'. Effect removal will be skipped.");
				return;
			}

			applier.Remove();
		}
	}
}
