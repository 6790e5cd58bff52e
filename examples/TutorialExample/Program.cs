// The host's and the game's part of a tutorial: assets filled as Unity's serializer fills them,
// the game's runner, checker, applier and model provider, and the loop that runs the chapters.
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Chapters.Logical;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using Mosaic.Tutorials.Runtime.ScriptableObjects;
using Mosaic.Tutorials.Runtime.Service;
using Mosaic.Tutorials.Runtime.Service.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Base;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

// FlagChecker reads this dictionary by key at each check, so every FlagCondition must name one of
// these keys, and changing an entry changes what the next check reports.
var flags = new Dictionary<string, bool> { ["playerMoved"] = false, ["reachedTown"] = false, ["shopOpened"] = false };

// Priority 0 and no entry condition make this the first chapter to run; its exit flag starts
// false, so the loop below sets it and then asks the service to check exit conditions.
var move = Asset<TutorialChapter>(("chapterId", "move"), ("priority", 0),
	("initializer", new LoadLevel()),
	("chapterEffects", new ITutorialChapterEffect[] { new LockCamera() }),
	("exitCondition", new FlagCondition("playerMoved")),
	("steps", new[] { Step("move.keys", new Hint("Press WASD to move."), new Hint("Walk to the town gate.")) }));
// Not ready at first because reachedTown starts false; once the loop sets it, shopOpened is still
// false, so the NotCondition holds and the AllCondition is met.
var shop = Asset<TutorialChapter>(("chapterId", "shop"), ("priority", 1),
	("entryCondition", new AllCondition(new FlagCondition("reachedTown"), new NotCondition(new FlagCondition("shopOpened")))),
	("steps", new[] { Step("shop.open", new Hint("Press E to open the shop.")) }));
// Priority 2 puts it after shop once both are ready; none of the registrations below covers its
// Fanfare component.
var extras = Asset<TutorialChapter>(("chapterId", "extras"), ("priority", 2),
	("steps", new[] { Step("extras.fanfare", new Hint("You are ready to go."), new Fanfare()) }));

var provider = new MemoryModelProvider();
var service = new TutorialService(provider, Asset<TutorialChapterContainer>(("chapters", new[] { move, shop, extras })));
// Registration is per type argument: Hint, FlagCondition and LockCamera get one each here, and
// Fanfare gets none.
service.RunnerRegistry.RegisterRunner<Hint>(new HintRunner());
service.ConditionCheckerRegistry.RegisterChecker<FlagCondition>(new FlagChecker(flags));
service.EffectApplierRegistry.RegisterApplier<LockCamera>(new LockCameraApplier());

service.ChapterRunner.OnChapterStarted += chapter => Console.WriteLine($"[event] started {chapter.ChapterId}");
service.ChapterRunner.OnStepCompleted += (chapter, step) => Console.WriteLine($"[event] {chapter.ChapterId}: step {step.StepId} done");
service.ChapterRunner.OnChapterStepsCompleted += chapter => Console.WriteLine($"[event] steps of {chapter.ChapterId} completed");
service.ChapterRunner.OnChapterCompleted += chapter => Console.WriteLine($"[event] completed {chapter.ChapterId}");
// The ?. prints an empty id if the event passes a null chapter.
service.ChapterRunner.OnChapterTerminated += chapter => Console.WriteLine($"[event] terminated {chapter?.ChapterId}");

// Trace: move (priority 0) runs first while shop waits on reachedTown; after move completes, shop
// (1) runs before extras (2); once all three are completed, no chapter is ready and the loop ends.
while (service.ConditionHandler.GetNextReadyChapter() != null)
{
	await service.RunNextChapterAsync();
	// A busy runner after the await means the chapter's steps are done but an unmet exit condition
	// still holds it; in this example, only move has an exit condition.
	if (service.ChapterRunner.IsBusy)
	{
		Console.WriteLine("Game: the player walks to the town gate.");
		flags["playerMoved"] = true;
		flags["reachedTown"] = true;
		service.CheckCurrentChapterExitConditions();
	}
}
await service.RunNextChapterAsync();

foreach (var pair in provider.GetModel().ChapterStates)
{
	Console.WriteLine($"saved: {pair.Key} = {pair.Value}");
}

// Builds the asset with its parameterless constructor and writes each named private instance field
// by reflection, the way Unity's serializer fills serialized fields; each name must match a field
// declared on T itself.
static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject, new()
{
	var asset = new T();
	foreach (var (field, value) in fields)
	{
		typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(asset, value);
	}
	return asset;
}

static TutorialStep Step(string id, params ITutorialStepComponent[] components) =>
	Asset<TutorialStep>(("stepId", id), ("stepComponents", components));

class Hint : ITutorialStepComponent
{
	public Hint(string text) { ComponentId = text; }
	public string ComponentId { get; }
}

/// <summary>No runner is registered for it, so the package logs it and skips it.</summary>
class Fanfare : ITutorialStepComponent
{
	public string ComponentId => "fanfare";
}

class HintRunner : ITutorialStepComponentRunner
{
	public bool CanRun(ITutorialStepComponent stepComponent) => stepComponent is Hint;

	public async Task RunAsync(ITutorialStepComponent stepComponent)
	{
		Console.WriteLine($"Hint: {stepComponent.ComponentId}");
		await Task.Delay(10);
	}
}

class FlagCondition : ITutorialChapterCondition
{
	public FlagCondition(string flag) { Flag = flag; }
	public string Flag { get; }
}

class FlagChecker : ITutorialChapterConditionChecker
{
	private readonly Dictionary<string, bool> _flags;
	public FlagChecker(Dictionary<string, bool> flags) { _flags = flags; }
	public bool CanCheck(ITutorialChapterCondition condition) => condition is FlagCondition;
	/// <summary>
	/// Looks the flag up at call time, so the result follows the latest value in the shared
	/// dictionary.
	/// </summary>
	public bool IsMet(ITutorialChapterCondition condition) => _flags[((FlagCondition)condition).Flag];
}

class LoadLevel : ITutorialChapterInitializer
{
	public async Task Initialize()
	{
		Console.WriteLine("Initializer: loading the tutorial level...");
		await Task.Delay(10);
	}
}

class LockCamera : ITutorialChapterEffect { }

class LockCameraApplier : ITutorialChapterEffectApplier
{
	/// <summary>
	/// Apply runs before the chapter's steps and Remove after them, also when a step fails.
	/// </summary>
	public void Apply() => Console.WriteLine("Effect: camera locked");
	public void Remove() => Console.WriteLine("Effect: camera unlocked");
}

class MemoryModelProvider : ITutorialModelProvider
{
	/// <summary>
	/// Only one model is held: GetModel returns it and SetModel replaces it, so the end of the
	/// program prints the model set last, or this first one if none was set.
	/// </summary>
	private TutorialServiceModel _model = new();
	public TutorialServiceModel GetModel() => _model;
	public void SetModel(TutorialServiceModel model) { _model = model; }
}
