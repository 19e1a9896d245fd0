/*
 * Tests the generic state machine with two states that write to a shared static log. They record
 * entering, exiting (with the loader screen's name when UIManager is up) and each update with its
 * count. Loading switches to Home from inside its own second update. The log is static so that
 * state objects the machine creates can reach it. The constructor clears it, because xUnit creates
 * the class anew for each test.
 */
using System.Collections.Generic;
using Game.Logic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class StateMachineTests : EngineTest
    {
        static readonly List<string> log = new List<string>();

        class RecordingState : GameStateLogic
        {
            protected override void OnEnterState() { log.Add("enter " + Name); }
            protected override void OnExitState()
            {
                // GetActiveScreen can return null here, which leaves an empty name after the
                // space.
                log.Add("exit " + Name + (UIManager.IsAvailable() ? " " + UIManager.Instance.GetActiveScreen(LoaderScreen.SCREEN_NAME)?.name : ""));
            }
            protected override void OnUpdateState()
            {
                log.Add("update " + Name + " " + stateUpdatesCount);
                // Switching from inside the update shows that the exit and the next state's enter
                // happen in the same frame.
                if (Name == "Loading" && stateUpdatesCount == 2)
                {
                    MonoBehaviourSingleton<Machine>.Instance.SwitchToState(GameState.Home);
                }
            }
        }

        class LoadingState : RecordingState { }

        class HomeState : RecordingState { }

        class Machine : StateMachineMonoBehaviourSingleton<Machine, GameState, GameStateLogic>
        {
            protected override GameState GetDefaultState() { return GameState.Loading; }

            protected override void OnSetupStates()
            {
                AddState<LoadingState>(GameState.Loading);
                AddState<HomeState>(GameState.Home);
            }
        }

        public StateMachineTests()
        {
            log.Clear();
        }

        [Fact]
        public void EntersTheDefaultStateAndCountsItsFramesUntilItSwitches()
        {
            var machine = MonoBehaviourSingleton<Machine>.Instance;
            // No state is entered before the first frame runs.
            Assert.Null(machine.StateLogic);

            // Four frames: Loading's updates 1 and 2, the switch during the second, then Home's
            // updates 1 and 2 in the last two frames.
            Engine.Step(4);

            Assert.Equal(new[]
            {
                "enter Loading", "update Loading 1", "update Loading 2", "exit Loading", "enter Home",
                "update Home 1", "update Home 2"
            }, log);
            Assert.Equal(GameState.Home, machine.State);
            Assert.IsType<HomeState>(machine.StateLogic);
        }

        [Fact]
        public void SwitchingReentersAStateFromZeroAndIgnoresStatesNeverAdded()
        {
            var machine = MonoBehaviourSingleton<Machine>.Instance;
            machine.SwitchToState(GameState.Home);
            Engine.Step(2);
            log.Clear();

            // Switching to the current state exits and re-enters it with the count restarted.
            // FreeMode was never added, so that switch is ignored and the state stays Home.
            machine.SwitchToState(GameState.Home);
            machine.SwitchToState(GameState.FreeMode);
            Engine.Step();

            Assert.Equal(new[] { "exit Home", "enter Home", "update Home 1" }, log);
            Assert.Equal(GameState.Home, machine.State);
        }

        [Fact]
        public void LeavingAStateClosesTheScreensTheLoaderCoversBeforeItsExit()
        {
            var machine = MonoBehaviourSingleton<Machine>.Instance;
            Engine.Step();
            var manager = UIManager.Instance;
            manager.ShowScreen(LoaderScreen.SCREEN_NAME);
            var loader = manager.ShowScreen("GlitchLoader", UIScreenShowMode.STACK);
            log.Clear();

            machine.SwitchToState(GameState.Home);

            // The trailing space with no name shows that the loader screen had already closed when
            // Loading exited, while the stacked GlitchLoader stays visible and active.
            Assert.Equal(new[] { "exit Loading ", "enter Home" }, log);
            Assert.Same(loader, manager.GetVisibleScreen());
            Assert.True(loader.gameObject.activeSelf);
        }
    }
}
