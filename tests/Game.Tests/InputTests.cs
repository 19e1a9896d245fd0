/*
 * Drives tap and hold handling through a test subclass of ClickeableGameObject that counts its
 * OnTap and OnHold calls. Pointer down and up are raised by calling the base class's non-public
 * message handlers through reflection. The engine time that passes between them decides whether a
 * press is a tap or a hold. The second half turns off the default tag and enables only spot1, so
 * only the tagged object keeps reacting.
 */
using System.Reflection;
using Game.Inputs;
using Game.Utils;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests
{
    public class InputTests : EngineTest
    {
        class Tappable : ClickeableGameObject
        {
            public int Taps, Holds;
            public override void OnTap() { Taps++; }
            public override void OnHold() { Holds++; }
        }

        // What Unity does when the pointer goes down or up on the object's collider.
        static void Send(Component target, string message)
        {
            // The handlers are looked up on the base type, where they are declared, because
            // Tappable derives directly from ClickeableGameObject.
            target.GetType().BaseType.GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
        }

        [Fact]
        public void ShortPressTapsLongPressHoldsAndOnlyObjectsWithAnEnabledTagReact()
        {
            var voxel = new GameObject("voxel").AddComponent<Tappable>();
            var spot = new GameObject("spot").AddComponent<Tappable>();
            spot.AddTag("spot1");
            Engine.Step();

            Send(voxel, "OnMouseDown");
            Engine.Step();
            Send(voxel, "OnMouseUp");
            Send(spot, "OnMouseDown");
            // Half a second between down and up makes this press a hold, while the single Step
            // between voxel's down and up counts as a tap.
            Engine.Advance(0.5f);
            Send(spot, "OnMouseUp");

            Assert.Equal((1, 0), (voxel.Taps, voxel.Holds));
            Assert.Equal((0, 1), (spot.Taps, spot.Holds));

            InputManager.Instance.SetDefaultTagEnabled(false);
            InputManager.Instance.EnableTag("spot1");
            foreach (var target in new[] { voxel, spot })
            {
                Send(target, "OnMouseDown");
                Engine.Step();
                Send(target, "OnMouseUp");
            }

            // voxel stays at 1 because its untagged input is now off, while spot goes from 0 to 1
            // because spot1 is enabled.
            Assert.Equal(1, voxel.Taps);
            Assert.Equal(1, spot.Taps);
        }
    }
}
