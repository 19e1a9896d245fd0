/*
 * Keeps friend toggles, stored by id, in step with a select-all toggle. Setting select-all changes
 * every toggle, and changing a toggle sets select-all on only when none is off. Setting isOn fires
 * the toggles' value-changed listeners, and those call back into this group. Execute marks an
 * invoker while it runs, so calls made during a change are ignored instead of looping.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SocialToggleGroup : MonoBehaviour
    {
        public Toggle SelectAllToggle;

        readonly Dictionary<string, Toggle> _toggles = new Dictionary<string, Toggle>();

        Toggle _invoker;

        public void RegisterToggle(string toggleId, Toggle toggle)
        {
            // A repeated id replaces the earlier toggle instead of adding a second one.
            _toggles[toggleId] = toggle;
        }

        public void SetAllToggleOff()
        {
            Execute(SelectAllToggle, SetAllOnStatus, false);
        }

        public void SetAllToggleOn()
        {
            Execute(SelectAllToggle, SetAllOnStatus, true);
        }

        public void NotifySelectionChange(string toggleId)
        {
            // The id must already be registered, or the lookup throws. Example: with three toggles
            // and one off, select-all is set off; with all three on, it is set on.
            Execute(_toggles[toggleId], SetSelectAllState, !AnyTogglesOff());
        }

        bool IsReadyToChange()
        {
            return _invoker != null;
        }

        void Execute(Toggle toggle, System.Action<bool> action, bool state)
        {
            // A non-null invoker means a change is in progress, so this nested call does nothing.
            if (IsReadyToChange()) return;

            _invoker = toggle;
            action(state);
            _invoker = null;
        }

        void SetSelectAllState(bool newState)
        {
            SelectAllToggle.isOn = newState;
        }

        void SetAllOnStatus(bool newState)
        {
            for (int i = 0; i < _toggles.Count; i++)
                _toggles.Values.ElementAt(i).isOn = newState;

            SelectAllToggle.isOn = newState;
        }

        bool AnyTogglesOff()
        {
            // An empty group counts as having no toggle off, so select-all would be set on.
            return _toggles.Values.ToList().Find(x => x.isOn == false) != null;
        }

        public List<string> GetSelectedToggleIds()
        {
            // Returns the ids in the dictionary's enumeration order.
            return _toggles.Where(item => item.Value.isOn)
                           .Select(item => item.Key).ToList();
        }
    }
}
