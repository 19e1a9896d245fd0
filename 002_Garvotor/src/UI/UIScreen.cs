/*
 * Base for full screens placed in UIManager's main container. Open subscribes every child Button,
 * inactive ones included, to OnButtonPress by name, and then runs OnAwake and OnInit. Closing and
 * Closed are internal hooks, and Close only asks UIManager to close this screen.
 */
using System.Collections.Generic;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	public abstract class UIScreen : UIView
	{
		public virtual Transform GetContainer()
		{
			return MonoBehaviourSingleton<UIManager>.Instance.mainContainer;
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnInit(UIBaseParameters parameters)
		{
		}

		protected virtual void OnButtonPress(string btnName)
		{
		}

		public virtual void OnAndroidBackKey()
		{
		}

		protected virtual void OnClosing()
		{
		}

		protected virtual void OnClose()
		{
		}

		public void Close()
		{
			MonoBehaviourSingleton<UIManager>.Instance.CloseScreen(this);
		}

		internal void Open(UIBaseParameters parameters)
		{
			foreach (Button button in GetComponentsInChildren<Button>(true))
			{
				// Each lambda keeps its own button, so the name passed is the name of the button
				// that was pressed.
				Button pressed = button;
				pressed.onClick.AddListener(() => OnButtonPress(UIManager.ButtonName(pressed)));
			}
			OnAwake();
			OnInit(parameters);
		}

		internal void Closing()
		{
			OnClosing();
		}

		internal void Closed()
		{
			OnClose();
		}

		public List<UIGroup> GetGroups(string groupName)
		{
			List<UIGroup> groups = new List<UIGroup>();
			foreach (UIGroup group in GetComponentsInChildren<UIGroup>(true))
			{
				if (group.GroupName == groupName) groups.Add(group);
			}
			// No match gives null, not an empty list; group names are compared exactly and
			// case-sensitively.
			return groups.Count > 0 ? groups : null;
		}

		public void SetGroupVisible(string groupName, bool visible)
		{
			List<UIGroup> groups = GetGroups(groupName);
			if (groups == null) return;
			foreach (UIGroup group in groups)
			{
				group.SetVisible(visible);
			}
		}
	}
}
