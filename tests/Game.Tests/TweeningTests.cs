/*
 * Checks tweens and the resource pool against the engine's simulated clock. Engine.Advance moves
 * time by the given seconds, and positions and scales are read at those points. The cases are a
 * slide-out popup, a delayed eased scale, a ping-pong that stops only when Begin is called again,
 * reverse play, and reuse of pooled objects.
 */
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class TweeningTests : EngineTest
    {
        [Fact]
        public void SlideOutroMovesThePopupOffScreenOverItsDurationThenCallsBack()
        {
            // With an 800x600 reference resolution and a direction of -1, the slide ends at y =
            // -600. Halfway through the linear 0.5 s that gives about -300, inside the checked
            // range of -340 to -260.
            new GameObject("Canvas").AddComponent<CanvasScaler>().referenceResolution = new Vector2(800, 600);
            var popup = new GameObject("Popup");
            int finished = 0;

            SlidePopupAnim.PlayOutroTween(popup.transform, 0.5f, Tweener.Method.Linear, () => finished++, 0f, -1f);
            Engine.Advance(0.25f);
            Assert.InRange(popup.transform.localPosition.y, -340f, -260f);
            Assert.Equal(0, finished);

            Engine.Advance(0.5f);
            // At 0.75 s the 0.5 s tween is over: y is -600 to three decimals, the callback has run
            // once, and the TweenPosition is disabled.
            Assert.Equal(-600f, popup.transform.localPosition.y, 3);
            Assert.Equal(1, finished);
            Assert.False(popup.GetComponent<TweenPosition>().enabled);
        }

        [Fact]
        public void DelayedEasedTweenWaitsThenEndsOnItsTarget()
        {
            var go = new GameObject("Voxel");
            // Scales from 1 to 0 over 1 s after a 0.5 s delay. At 0.5 s the scale is still 1. At
            // 1.0 s, halfway through, EaseIn's slow start keeps it above 0.5. At 1.6 s it sits at
            // 0.
            TweenScale.Begin(go, 1f, Vector3.zero).SetPlayMethod(Tweener.Method.EaseIn).SetDelay(0.5f);

            Engine.Advance(0.5f);
            Assert.Equal(1f, go.transform.localScale.x, 3);
            Engine.Advance(0.5f);
            Assert.True(go.transform.localScale.x > 0.5f);
            Engine.Advance(0.6f);
            Assert.Equal(0f, go.transform.localScale.x, 3);
        }

        [Fact]
        public void PingPongNeverFinishesAndBeginResetsItToOnce()
        {
            var go = new GameObject("Spot");
            int finished = 0;
            // Goes from 1 to 2 in 0.5 s and back. At 0.75 s it is halfway back down, about 1.5,
            // and even after 2 more seconds no finish has been reported.
            TweenScale.Begin(go, 0.5f, Vector3.one * 2f).SetPlayStyle(Tweener.Style.PingPong).SetOnFinished(() => finished++);

            Engine.Advance(0.75f);
            Assert.InRange(go.transform.localScale.x, 1.4f, 1.6f);
            Engine.Advance(2f);
            Assert.Equal(0, finished);

            // Calling Begin again on the same object sets the style back to once, so the callback
            // fires a single time and the scale settles at 1.
            TweenScale.Begin(go, 0.5f, Vector3.one).SetOnFinished(() => finished++);
            Engine.Advance(0.6f);
            Assert.Equal(1, finished);
            Assert.Equal(1f, go.transform.localScale.x, 3);
        }

        [Fact]
        public void PlayReverseRunsBackToTheStart()
        {
            var go = new GameObject("Hud");
            // Moves x from 0 to 10 in 0.5 s. After reversing, 0.25 s in it is about 5, and after
            // 0.55 s it is back at 0.
            var tween = TweenPosition.Begin(go, 0.5f, new Vector3(10f, 0f, 0f));
            Engine.Advance(0.6f);

            tween.PlayReverse();
            Engine.Advance(0.25f);
            Assert.InRange(go.transform.localPosition.x, 4f, 6f);
            Engine.Advance(0.3f);
            Assert.Equal(0f, go.transform.localPosition.x, 3);
        }

        [Fact]
        public void PooledObjectsAreReusedAndThePoolGrowsByItsIncrement()
        {
            var pools = ResourceManager.Instance;
            // The pool starts with one object and grows by 2, so a second request still yields a
            // different object.
            pools.InitPool("Managers/Clock", 1, PoolInflationType.INCREMENT, 2);

            var first = pools.GetObjectFromPool("Managers/Clock", 0);
            var second = pools.GetObjectFromPool("Managers/Clock", 0);
            Assert.NotSame(first, second);
            Assert.Equal(1, pools.transform.childCount);

            pools.ReturnObjectToPool(first);
            // A returned object is deactivated and is the next one handed out.
            Assert.False(first.activeSelf);
            Assert.Same(first, pools.GetObjectFromPool("Managers/Clock", 0));
            // A path with no pool gives null rather than throwing.
            Assert.Null(pools.GetObjectFromPool("Managers/Nothing", 3));
        }
    }
}
