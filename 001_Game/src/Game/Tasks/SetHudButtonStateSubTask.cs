/*
 * Changes the visibility and interactability of buttons on the currently visible UI screen. Both
 * flags are optional, and an absent flag leaves that property alone. A comma-separated "buttons"
 * list limits the change to those names; without the list, every button on the screen is changed.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetHudButtonStateSubTask : AbstractSubTask
    {
        public SetHudButtonStateSubTask(ParametersDictionary parameters)
            : base(parameters)
        {

        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // Null means the parameter was not supplied, and only flags that have a value are
            // applied.
            bool? visible = TryGetParameterValue("visible", default(bool?));
            bool? interactable = TryGetParameterValue("interactable", default(bool?));
            string buttonsStr = TryGetParameterValue("buttons", default(string));

            UIScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            if (buttonsStr != null)
            {
                // Names are used exactly as split, so "a, b" passes " b" with its leading space.
                // For example, "play,shop" with visible false hides both buttons and keeps their
                // interactable state when that parameter is absent.
                string[] buttons = buttonsStr.Split(',');
                foreach (string button in buttons)
                {
                    if (visible.HasValue)
                    {
                        screen.SetButtonVisible(button, visible.Value);
                    }

                    if (interactable.HasValue)
                    {
                        screen.SetButtonInteractable(button, interactable.Value);
                    }
                }
            }
            else
            { // Apply to everything
                if (visible.HasValue)
                {
                    screen.SetAllButtonsVisible(visible.Value);
                }

                if (interactable.HasValue)
                {
                    screen.SetAllButtonsInteractable(interactable.Value);
                }
            }

            yield return null;
        }

    }
}
