/*
 * Maps an effect type to the applier that applies and removes it; the effect handler looks
 * appliers up by each effect's runtime type.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Collections.Generic;

namespace Mosaic.Tutorials.Runtime.Service.Chapters
{
	public class TutorialChapterEffectApplierRegistry : ITutorialChapterEffectApplierRegistry
	{
		private readonly Dictionary<Type, ITutorialChapterEffectApplier> _appliers = new();

		public void RegisterApplier<T>(ITutorialChapterEffectApplier applier) where T : ITutorialChapterEffect
		{
			// Registering the same type again replaces the earlier applier.
			_appliers[typeof(T)] = applier;
		}

		public bool TryGetApplier<T>(out ITutorialChapterEffectApplier applier) where T : ITutorialChapterEffect
		{
			return _appliers.TryGetValue(typeof(T), out applier);
		}

		/// <summary>
		/// Exact type lookup: an applier registered for a base type or interface is not found for a
		/// subclass.
		/// </summary>
		public bool TryGetApplier(Type effectType, out ITutorialChapterEffectApplier applier)
		{
			return _appliers.TryGetValue(effectType, out applier);
		}
	}
}
