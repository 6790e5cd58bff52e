/*
 * Drives TutorialService end to end through Game, which builds the chapter and step assets and
 * registers a logging runner, a flag checker, logging effect appliers and an in-memory provider.
 * Each test starts a service over chosen chapters and runs, completes or terminates them through
 * the service or its ChapterRunner. It then compares Game.Log, the provider's Saves or the model's
 * chapter states with an expected sequence. The tests cover component order, how ready chapters
 * are chosen and ranked, how conditions combine, exit holds, failure, termination and effects.
 */
using Mosaic.Tutorials.Runtime.Core.Chapters.Abstractions;
using Mosaic.Tutorials.Runtime.Core.Chapters.Logical;
using Mosaic.Tutorials.Runtime.Core.Steps.Abstractions;
using Mosaic.Tutorials.Runtime.Service.Chapters.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Mosaic.Tutorials.Tests.Game;

namespace Mosaic.Tutorials.Tests
{
	public class TutorialServiceTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own Game with an
		/// empty log and model.
		/// </summary>
		private readonly Game _game = new();

		[Fact]
		public async Task RunNextChapterRunsComponentsInOrderAndSavesEachState()
		{
			// SubComp passes LogRunner.CanRun, yet the expected log leaves it out, since runners
			// are registered only for Comp, Boom and Wait; the null component in s2 is passed over
			// and c still runs.
			var steps = new[] { Step("s1", new Comp("a"), new SubComp("skipped"), new Comp("b")), Step("s2", null, new Comp("c")) };
			var service = _game.Start(Chapter("one", ("steps", steps)));

			await service.RunNextChapterAsync();

			Assert.Equal(new[] { "run a", "run b", "run c" }, _game.Log);
			Assert.Equal(new[] { "one=Started", "one=StepsCompleted", "one=Completed" }, _game.Provider.Saves);
			Assert.False(service.ChapterRunner.IsBusy);
		}

		[Fact]
		public void ReadyChaptersLeaveOutCompletedInactiveAndUnmetThenRankByStateAndPriority()
		{
			_game.Provider.Model.SetChapterState("done", TutorialChapterState.Completed);
			_game.Provider.Model.SetChapterState("waiting", TutorialChapterState.StepsCompleted);
			_game.Provider.Model.SetChapterState("started", TutorialChapterState.Started);
			var service = _game.Start(
				Chapter("fresh", ("priority", 2)),
				Chapter("done", ("priority", -9)),
				Chapter("inactive", ("isActive", false), ("priority", -9)),
				Chapter("blocked", ("entryCondition", new Flag(false)), ("priority", -9)),
				Chapter("started", ("priority", 7)),
				Chapter("first", ("priority", 1)),
				Chapter("waiting", ("priority", 9)));

			var ready = service.ConditionHandler.GetAllReadyChapters().Select(chapter => chapter.ChapterId);

			// Trace: done is Completed, inactive is switched off and blocked has an unmet flag, so
			// none of them is ready despite priority -9. The rest rank StepsCompleted, then
			// Started, then unstarted chapters by ascending priority, so waiting's 9 beats first's
			// 1.
			Assert.Equal(new[] { "waiting", "started", "first", "fresh" }, ready);
			Assert.Equal("waiting", service.ConditionHandler.GetNextReadyChapter().ChapterId);
		}

		[Fact]
		public void EntryConditionsFollowLeafCheckersAndTheLogicalRules()
		{
			var service = _game.Start();
			bool Starts(ITutorialChapterCondition condition) => service.ConditionHandler.CanChapterStart(Chapter("c", ("entryCondition", condition)));
			var yes = new Flag(true);
			var no = new Flag(false);

			// A null condition lets the chapter start, while a leaf with no registered checker
			// counts as unmet.
			Assert.True(Starts(null));
			Assert.True(Starts(yes));
			Assert.False(Starts(no));
			Assert.False(Starts(new Unchecked()));

			Assert.True(Starts(new AllCondition(yes, yes)));
			Assert.False(Starts(new AllCondition(yes, no)));
			// An empty or null list makes All true, but a null element inside the list makes it
			// false.
			Assert.True(Starts(new AllCondition()));
			Assert.True(Starts(new AllCondition { Conditions = null }));
			Assert.False(Starts(new AllCondition(yes, null)));

			Assert.True(Starts(new AnyCondition(no, yes)));
			Assert.False(Starts(new AnyCondition(no, new Unchecked())));
			Assert.False(Starts(new AnyCondition()));
			Assert.False(Starts(new AnyCondition { Conditions = null }));

			Assert.True(Starts(new NotCondition(no)));
			Assert.False(Starts(new NotCondition(yes)));
			Assert.True(Starts(new NotCondition()));

			// Trace: Not(no) is true and Any(no, All(yes)) is true, so the outer All holds.
			Assert.True(Starts(new AllCondition(new NotCondition(no), new AnyCondition(no, new AllCondition(yes)))));
		}

		[Fact]
		public async Task ExitConditionHoldsTheChapterUntilTheGameMeetsItOrCompletesIt()
		{
			var exit = new Flag(false);
			var service = _game.Start(
				Chapter("gated", ("exitCondition", exit)),
				Chapter("forced", ("exitCondition", new Flag(false)), ("priority", 1)));

			await service.RunNextChapterAsync();
			// gated runs first (priority 0 against 1), and because its exit flag is unmet it stays
			// at StepsCompleted with the runner holding it.
			Assert.Equal(TutorialChapterState.StepsCompleted, _game.Provider.Model.ChapterStates["gated"]);
			Assert.True(service.ChapterRunner.IsBusy);
			Assert.Equal("gated", service.ChapterRunner.CurrentChapter.ChapterId);

			// While the runner is busy, a second call runs nothing, and forced's component stays
			// out of the log.
			await service.RunNextChapterAsync();
			Assert.Equal(new[] { "run gated" }, _game.Log);

			exit.Value = true;
			service.CheckCurrentChapterExitConditions();
			Assert.Equal(TutorialChapterState.Completed, _game.Provider.Model.ChapterStates["gated"]);
			Assert.False(service.ChapterRunner.IsBusy);

			await service.RunNextChapterAsync();
			Assert.Equal(TutorialChapterState.StepsCompleted, _game.Provider.Model.ChapterStates["forced"]);
			service.CompleteCurrentChapter();
			Assert.Equal(TutorialChapterState.Completed, _game.Provider.Model.ChapterStates["forced"]);
			Assert.False(service.ChapterRunner.IsBusy);
		}

		[Fact]
		public async Task InitializerIsAwaitedBeforeTheSteps()
		{
			// Because of the 20 ms delay, the expected order holds only if the steps wait for the
			// initializer's task to finish.
			var initializer = new Init(async () =>
			{
				await Task.Delay(20);
				_game.Log.Add("initialized");
			});
			var service = _game.Start(Chapter("one", ("initializer", initializer)));

			await service.RunNextChapterAsync();

			Assert.Equal(new[] { "initialized", "run one" }, _game.Log);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task FailingStepOrInitializerTerminatesTheChapterWhichThenRanksFirst(bool initializerThrows)
		{
			// When initializerThrows is set, the lambda throws before any Task is returned, so the
			// initializer fails synchronously.
			var initializer = new Init(() => initializerThrows ? throw new InvalidOperationException("init failed") : Task.CompletedTask);
			var later = new Flag(false);
			var service = _game.Start(
				Chapter("failing", new ITutorialStepComponent[] { new Comp("before"), new Boom("boom"), new Comp("after") }, ("initializer", initializer)),
				Chapter("later", ("entryCondition", later), ("priority", -1)));
			var terminated = 0;
			service.ChapterRunner.OnChapterTerminated += _ => terminated++;

			await service.RunNextChapterAsync();
			later.Value = true;

			Assert.Equal(1, terminated);
			Assert.False(service.ChapterRunner.IsBusy);
			Assert.Null(service.ChapterRunner.CurrentChapter);
			Assert.Equal(initializerThrows ? new string[0] : new[] { "run before" }, _game.Log);
			Assert.Equal(TutorialChapterState.Started, _game.Provider.Model.ChapterStates["failing"]);
			// The failed chapter stays saved as Started, and a started chapter ranks ahead of
			// later even though later has the lower priority, -1 against 0.
			Assert.Equal("failing", service.ConditionHandler.GetNextReadyChapter().ChapterId);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task TerminatingDuringAStepStopsThatRunEvenWhenTheChapterRestarts(bool restart)
		{
			// Every run of the chapter shares this one Wait instance, so each run blocks on the
			// same Done task and resumes when it is set.
			var wait = new Wait("wait");
			var service = _game.Start(Chapter("held", new ITutorialStepComponent[] { wait, new Comp("after") }));
			var stepsCompleted = 0;
			service.ChapterRunner.OnChapterStepsCompleted += _ => stepsCompleted++;

			// With no synchronization context both waiting runs resume inline, the first one first.
			await Task.Run(() =>
			{
				var first = service.RunNextChapterAsync();
				service.ChapterRunner.TerminateCurrentChapter();
				var second = restart ? service.RunNextChapterAsync() : Task.CompletedTask;
				wait.Done.SetResult(true);
				return Task.WhenAll(first, second);
			});

			// Trace with restart: each run logs run wait and saves Started, and only the second
			// goes on to after, StepsCompleted and Completed; without restart, the log and saves
			// stop at the first wait.
			Assert.Equal(restart ? new[] { "run wait", "run wait", "run after" } : new[] { "run wait" }, _game.Log);
			Assert.Equal(restart ? 1 : 0, stepsCompleted);
			Assert.Equal(restart ? new[] { "held=Started", "held=Started", "held=StepsCompleted", "held=Completed" } : new[] { "held=Started" }, _game.Provider.Saves);
		}

		[Fact]
		public async Task RestoredProgressKeepsCompletedChaptersFromRunning()
		{
			_game.Provider.Model.SetChapterState("done", TutorialChapterState.Completed);
			// done is restored as Completed, so the first call runs next and the second finds
			// nothing ready.
			var service = _game.Start(Chapter("done"), Chapter("next", ("priority", 1)));

			await service.RunNextChapterAsync();
			await service.RunNextChapterAsync();

			Assert.Equal(new[] { "run next" }, _game.Log);
		}

		[Fact]
		public async Task RunnerRaisesItsEventsAndRefusesInactiveChaptersUnlessAsked()
		{
			var service = _game.Start();
			var runner = service.ChapterRunner;
			var events = new List<string>();
			runner.OnChapterStarted += chapter => events.Add("started " + chapter.ChapterId);
			runner.OnStepCompleted += (chapter, step) => events.Add("step " + step.StepId);
			runner.OnChapterStepsCompleted += chapter => events.Add("steps " + chapter.ChapterId);
			runner.OnChapterCompleted += chapter => events.Add("completed " + chapter.ChapterId);
			var inactive = Chapter("idle", new ITutorialStepComponent[] { new Comp("a"), new Comp("b") }, ("isActive", false));

			await runner.RunChapterAsync(inactive);
			Assert.Empty(events);
			Assert.False(runner.IsBusy);

			await runner.RunChapterAsync(inactive, runInactive: true);
			// The completed event is expected last, after the steps event, once the runner is
			// asked to complete the chapter here.
			runner.CompleteCurrentChapter();

			Assert.Equal(new[] { "started idle", "step idle.step", "steps idle", "completed idle" }, events);
			Assert.Equal(new[] { "run a", "run b" }, _game.Log);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task EffectsApplyInOrderBeforeTheStepsAndAreRemovedInReverse(bool stepThrows)
		{
			var component = stepThrows ? new Boom("step") : new Comp("step");
			var service = _game.Start(Chapter("fx", new ITutorialStepComponent[] { component }, ("chapterEffects", new ITutorialChapterEffect[] { new EffectA(), new EffectB() })));

			await service.RunNextChapterAsync();

			var ran = stepThrows ? new string[0] : new[] { "run step" };
			// A is applied before B, both before the component, and they are removed in reverse
			// order whether or not the step threw.
			Assert.Equal(new[] { "apply A", "apply B" }.Concat(ran).Concat(new[] { "remove B", "remove A" }), _game.Log);
		}
	}
}
