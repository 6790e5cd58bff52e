using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Service;
using Mosaic.Tutorials.Runtime.Service.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Mosaic.Tutorials.Tests
{
	/// <summary>
	/// The game's part: its assets, filled as Unity's serializer fills them, and the runners,
	/// checker, appliers and model provider that it registers with the service.
	/// </summary>
	public class Game
	{
		public readonly List<string> Log = new();
		public readonly MemoryProvider Provider = new();

		public TutorialService Start(params TutorialChapter[] chapters)
		{
			var service = new TutorialService(Provider, Asset<TutorialChapterContainer>(("chapters", chapters)));
			var runner = new LogRunner(Log);
			service.RunnerRegistry.RegisterRunner<Comp>(runner);
			service.RunnerRegistry.RegisterRunner<Boom>(runner);
			service.RunnerRegistry.RegisterRunner<Wait>(runner);
			service.ConditionCheckerRegistry.RegisterChecker<Flag>(new FlagChecker());
			service.EffectApplierRegistry.RegisterApplier<EffectA>(new LogApplier("A", Log));
			service.EffectApplierRegistry.RegisterApplier<EffectB>(new LogApplier("B", Log));
			return service;
		}

		public static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject, new()
		{
			var asset = new T();
			foreach (var (field, value) in fields)
			{
				typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(asset, value);
			}
			return asset;
		}

		public static TutorialStep Step(string id, params ITutorialStepComponent[] components)
		{
			return Asset<TutorialStep>(("stepId", id), ("stepComponents", components));
		}

		/// <summary>
		/// A chapter of one step holding the given components, unless the fields give its steps.
		/// </summary>
		public static TutorialChapter Chapter(string id, ITutorialStepComponent[] components, params (string field, object value)[] fields)
		{
			var defaults = new (string, object)[] { ("chapterId", id), ("steps", new[] { Step(id + ".step", components) }) };
			return Asset<TutorialChapter>(defaults.Concat(fields).ToArray());
		}

		public static TutorialChapter Chapter(string id, params (string field, object value)[] fields)
		{
			return Chapter(id, new ITutorialStepComponent[] { new Comp(id) }, fields);
		}
	}

	public class Comp : ITutorialStepComponent
	{
		public Comp(string id) { ComponentId = id; }
		public string ComponentId { get; }
	}

	/// <summary>Has no runner of its own: the registry matches exact types only.</summary>
	public class SubComp : Comp
	{
		public SubComp(string id) : base(id) { }
	}

	/// <summary>Its runner throws.</summary>
	public class Boom : Comp
	{
		public Boom(string id) : base(id) { }
	}

	/// <summary>Its runner waits until the game sets Done.</summary>
	public class Wait : Comp
	{
		public readonly TaskCompletionSource<bool> Done = new();
		public Wait(string id) : base(id) { }
	}

	public class LogRunner : ITutorialStepComponentRunner
	{
		private readonly List<string> _log;
		public LogRunner(List<string> log) { _log = log; }

		public bool CanRun(ITutorialStepComponent stepComponent) => stepComponent is Comp;

		public Task RunAsync(ITutorialStepComponent stepComponent)
		{
			if (stepComponent is Boom) throw new InvalidOperationException("step failed");
			_log.Add("run " + stepComponent.ComponentId);
			return stepComponent is Wait wait ? wait.Done.Task : Task.CompletedTask;
		}
	}

	/// <summary>A leaf condition on a game flag, which the game may set at any time.</summary>
	public class Flag : ITutorialChapterCondition
	{
		public bool Value;
		public Flag(bool value) { Value = value; }
	}

	/// <summary>A leaf condition that no checker is registered for.</summary>
	public class Unchecked : ITutorialChapterCondition { }

	public class FlagChecker : ITutorialChapterConditionChecker
	{
		public bool CanCheck(ITutorialChapterCondition condition) => condition is Flag;
		public bool IsMet(ITutorialChapterCondition condition) => ((Flag)condition).Value;
	}

	public class Init : ITutorialChapterInitializer
	{
		private readonly Func<Task> _body;
		public Init(Func<Task> body) { _body = body; }
		public Task Initialize() => _body();
	}

	public class EffectA : ITutorialChapterEffect { }
	public class EffectB : ITutorialChapterEffect { }

	public class LogApplier : ITutorialChapterEffectApplier
	{
		private readonly string _name;
		private readonly List<string> _log;
		public LogApplier(string name, List<string> log) { _name = name; _log = log; }
		public void Apply() => _log.Add("apply " + _name);
		public void Remove() => _log.Add("remove " + _name);
	}

	/// <summary>Keeps the model in memory and records each save as "id=State" pairs.</summary>
	public class MemoryProvider : ITutorialModelProvider
	{
		public TutorialServiceModel Model = new();
		public readonly List<string> Saves = new();

		public TutorialServiceModel GetModel() => Model;

		public void SetModel(TutorialServiceModel model)
		{
			Model = model;
			Saves.Add(string.Join(",", model.ChapterStates.Select(pair => $"{pair.Key}={pair.Value}")));
		}
	}
}
