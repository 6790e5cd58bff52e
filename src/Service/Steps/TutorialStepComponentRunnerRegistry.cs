/*
 * Maps a step component type to the runner that executes it; the chapter runner looks runners up
 * by each component's runtime type.
 */
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Steps.Abstractions;
using System;
using System.Collections.Generic;

namespace Mosaic.Tutorials.Runtime.Service.Steps
{
	public class TutorialStepComponentRunnerRegistry : ITutorialStepComponentRunnerRegistry
	{
		private readonly Dictionary<Type, ITutorialStepComponentRunner> _runners = new();

		public void RegisterRunner<T>(ITutorialStepComponentRunner runner) where T : ITutorialStepComponent
		{
			// Registering the same type again replaces the earlier runner.
			_runners[typeof(T)] = runner;
		}

		public bool TryGetRunner<T>(out ITutorialStepComponentRunner runner) where T : ITutorialStepComponent
		{
			return _runners.TryGetValue(typeof(T), out runner);
		}

		/// <summary>
		/// Exact type lookup: a runner registered for a base type or interface is not found for a
		/// subclass.
		/// </summary>
		public bool TryGetRunner(Type componentType, out ITutorialStepComponentRunner runner)
		{
			return _runners.TryGetValue(componentType, out runner);
		}
	}
}
