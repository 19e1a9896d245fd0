/*
 * Tests the async result types, the safe coroutine wrapper and the reading-speed measure on the
 * Engine's clock. Coroutines started on GameInstances.coroutineRunner move only when Engine.Step
 * or Engine.Advance runs frames, so each test drives time itself and checks outcomes between
 * steps.
 */
using System;
using System.Collections;
using Game.UI;
using Game.Utils;
using Game.Utils.Infrastructure;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class AsyncTests : EngineTest
    {
        /// <summary>
        /// Yielding the result parks the coroutine until the result stops keeping it waiting; only
        /// then does onDone run.
        /// </summary>
        static IEnumerator Await<T>(AsyncResult<T> result, Action onDone)
        {
            yield return result;
            onDone();
        }

        [Fact]
        public void TimeWrapperPassesAResultThatComesInTimeAndFailsOtherwise()
        {
            var fast = new AsyncResult<string>();
            var slow = new AsyncResult<string>();
            var fastWrapper = new TimeAsyncResultWrapper<string>(fast, TimeSpan.FromSeconds(1));
            var slowWrapper = new TimeAsyncResultWrapper<string>(slow, TimeSpan.FromSeconds(1));
            bool fastDone = false, slowDone = false;
            GameInstances.coroutineRunner.StartCoroutine(Await(fastWrapper, () => fastDone = true));
            GameInstances.coroutineRunner.StartCoroutine(Await(slowWrapper, () => slowDone = true));

            // Trace: at 0.5 s the fast result is filled, and one more frame resumes its waiter
            // while the slow one is still under its 1 s limit. After 0.6 s more, at 1.1 s, the
            // slow wrapper has timed out, so the late FillData leaves it failed with "timeout" and
            // no data.
            Engine.Advance(0.5f);
            fast.FillData("credentials");
            Engine.Step();
            Assert.True(fastDone);
            Assert.False(slowDone);
            Engine.Advance(0.6f);
            slow.FillData("late");

            Assert.True(fastWrapper.Success);
            Assert.Equal("credentials", fastWrapper.Data);
            Assert.True(slowDone);
            Assert.True(slowWrapper.Failed);
            Assert.Equal("timeout", slowWrapper.ErrorCode);
            Assert.Null(slowWrapper.Data);
        }

        [Fact]
        public void AsyncResultKeepsTheFirstOutcome()
        {
            var result = new AsyncResult<int>();
            Assert.True(result.keepWaiting);
            // The error comes first, so the later FillData is ignored: Data stays at the default 0
            // and Progress reads complete.
            result.SetError("abort", "Request aborted");
            result.FillData(3);

            Assert.True(result.Failed);
            Assert.False(result.Success);
            Assert.Equal(0, result.Data);
            Assert.Equal(1f, result.Progress);
        }

        static IEnumerator Failing(Action reached)
        {
            yield return null;
            reached();
            throw new InvalidOperationException("boom");
        }

        static IEnumerator Outer(Action reached, Action after)
        {
            yield return Failing(reached);
            after();
        }

        [Fact]
        public void SafeEnumeratorReportsAnExceptionOfANestedCoroutineAndStopsTheWhole()
        {
            Exception caught = null;
            bool reached = false, after = false;
            GameInstances.coroutineRunner.StartCoroutine(new SafeEnumerator(Outer(() => reached = true, () => after = true), e => caught = e));

            // The frames let Failing resume past its yield, call reached and throw; the exception
            // goes to the callback, and Outer never runs its code after the nested yield.
            Engine.Step(3);

            Assert.True(reached);
            Assert.False(after);
            Assert.Equal("boom", caught.Message);
        }

        [Fact]
        public void ReadingBehaviourMeasuresThePageTimeOnTheEngineClock()
        {
            var fast = new DialogueReadingBehaviour(new SystemClock());
            var slow = new DialogueReadingBehaviour(new SystemClock());
            fast.StartReadingPage();
            slow.StartReadingPage();

            // Trace: fast starts its next page after 1.5 s and is judged Skip. Slow, still on its
            // first page, reads as Skim at 1.5 s and as Read at 4.5 s. A reader that never started
            // a page answers Halt.
            Engine.Advance(1.5f);
            fast.StartReadingPage();
            Assert.Equal(ReadingBehaviour.Skip, fast.Get());
            Assert.Equal(ReadingBehaviour.Skim, slow.Get());
            Engine.Advance(3f);
            Assert.Equal(ReadingBehaviour.Read, slow.Get());
            Assert.Equal(ReadingBehaviour.Halt, new DialogueReadingBehaviour(new SystemClock()).Get());
        }
    }
}
