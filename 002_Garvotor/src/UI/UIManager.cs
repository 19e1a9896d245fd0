/*
 * Keeps the UI's screens and popups, loaded as prefabs by path and placed in containers under one
 * canvas. Screens form a stack: REPLACE closes them all, STACK hides the top one, and closing the
 * top one shows the one below again. Popups sit in an active list and can open at once, be queued
 * until every open popup closes, close all others or hide them; RemovePopup and
 * ShowNextQueuedPopup undo a popup's bookkeeping and advance the queue. A counted wait blocker
 * mutes the back key, which otherwise goes to the top popup or else the visible screen.
 */
using System;
using System.Collections.Generic;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	public class UIManager : MonoBehaviourSingleton<UIManager>, IUIManager
	{
		public const string POPUPS_PATH = "Prefabs/Popups/";
		public const string SCREENS_PATH = "Prefabs/Screens/";

		/// <summary>
		/// Arguments of a SHOW_ONLY_AFTER_PREVIOUS_CLOSE request, held until ShowNextQueuedPopup
		/// opens them; the callback is already resolved from the parameters.
		/// </summary>
		private class QueuedPopup
		{
			public string name;
			public UIPopupParameters parameters;
			public UIPopup.OnPopupClosedDelegate callback;
		}

		public Transform mainContainer;
		public Transform PopupsContainer;
		public Transform frontContainer;
		public GameObject waitBlocker;

		public event EventHandler<ShowPopupEventArgs> OnShowPopup;
		public event EventHandler<ShowScreenEventArgs> OnShowScreen;

		/// <summary>
		/// In open order; OnBackKey treats the last entry as topmost. Destroyed entries are pruned
		/// only by the readers that call RemoveAll.
		/// </summary>
		private readonly List<UIPopup> activePopups = new List<UIPopup>();
		private readonly Queue<QueuedPopup> queuedPopups = new Queue<QueuedPopup>();
		/// <summary>
		/// A stack: the last entry is the visible screen, and those under it are inactive after a
		/// STACK show.
		/// </summary>
		private readonly List<UIScreen> activeScreens = new List<UIScreen>();
		/// <summary>
		/// Outstanding ShowWaitBlocker calls; the blocker stays up while this is above 0.
		/// </summary>
		private int waitBlockerRequests;
		private bool backKeyCloseEnabled = true;

		public bool AnyPopupActive
		{
			get { return OpenenedPopupsCount > 0; }
		}

		/// <summary>
		/// Pruning here keeps destroyed popups, which compare equal to null in Unity, out of the
		/// count; this getter changes the list.
		/// </summary>
		public int OpenenedPopupsCount
		{
			get
			{
				activePopups.RemoveAll(popup => popup == null);
				return activePopups.Count;
			}
		}

		/// <summary>
		/// Reuses a child named Canvas or creates one, then creates any container not already
		/// assigned; the wait blocker is made the last child of its parent so it draws over its
		/// siblings, and starts hidden.
		/// </summary>
		protected override void Initialize()
		{
			Transform canvas = transform.Find("Canvas");
			if (canvas == null)
			{
				canvas = new GameObject("Canvas").transform;
				canvas.SetParent(transform, false);
				canvas.gameObject.AddComponent<Canvas>();
			}
			if (mainContainer == null) mainContainer = CreateContainer(canvas, "MainContainer");
			if (PopupsContainer == null) PopupsContainer = CreateContainer(canvas, "PopupsContainer");
			if (frontContainer == null) frontContainer = CreateContainer(canvas, "FrontContainer");
			if (waitBlocker == null)
			{
				waitBlocker = CreateContainer(frontContainer, "WaitBlocker").gameObject;
			}
			waitBlocker.transform.SetAsLastSibling();
			waitBlocker.SetActive(false);
		}

		private static Transform CreateContainer(Transform parent, string name)
		{
			Transform container = new GameObject(name).transform;
			container.SetParent(parent, false);
			return container;
		}

		private void Update()
		{
			if (backKeyCloseEnabled && Input.GetKeyDown(KeyCode.Escape))
			{
				OnBackKey();
			}
		}

		public void OnBackKey()
		{
			// While the blocker is up the back key does nothing.
			if (waitBlockerRequests > 0) return;
			if (OpenenedPopupsCount > 0)
			{
				// The count check just pruned nulls, so the last entry is a live popup.
				activePopups[activePopups.Count - 1].OnAndroidBackKey();
			}
			else
			{
				UIScreen screen = GetVisibleScreen();
				if (screen != null) screen.OnAndroidBackKey();
			}
		}

		public void SetBackKeyCloseEnabled(bool enabled)
		{
			backKeyCloseEnabled = enabled;
		}

		public UIPopup ShowPopup(string name, UIPopupParameters parameters = null, UIPopupShowMode mode = UIPopupShowMode.SHOW_IMMEDIATELY)
		{
			return ShowPopup(name, parameters, null, mode);
		}

		public UIPopup ShowPopup(string name, UIPopup.OnPopupClosedDelegate callback, UIPopupShowMode mode)
		{
			return ShowPopup(name, null, callback, mode);
		}

		/// <summary>
		/// An explicit callback wins over parameters.popupClosedCallback.
		/// </summary>
		public UIPopup ShowPopup(string name, UIPopupParameters parameters, UIPopup.OnPopupClosedDelegate callback, UIPopupShowMode mode = UIPopupShowMode.SHOW_IMMEDIATELY)
		{
			if (callback == null && parameters != null)
			{
				callback = parameters.popupClosedCallback;
			}
			switch (mode)
			{
				case UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE:
					// Queued when a popup is open or another is already waiting, so queued popups
					// keep their order; the caller gets null then.
					if (OpenenedPopupsCount > 0 || queuedPopups.Count > 0)
					{
						queuedPopups.Enqueue(new QueuedPopup { name = name, parameters = parameters, callback = callback });
						return null;
					}
					break;
				case UIPopupShowMode.CLOSE_OTHERS:
					CloseAllPopups();
					break;
			}
			List<UIPopup> hidden = null;
			if (mode == UIPopupShowMode.HIDE_OTHERS)
			{
				// Copied before opening, so the new popup isn't among those it hides.
				hidden = new List<UIPopup>(activePopups);
			}
			UIPopup popup = OpenPopup(name, parameters, callback);
			// The hidden popups stay in activePopups and are recorded on the new popup so
			// RemovePopup can show them again; if opening failed nothing is hidden.
			if (popup != null && hidden != null)
			{
				foreach (UIPopup other in hidden)
				{
					other.gameObject.SetActive(false);
					popup.hiddenPopups.Add(other);
				}
			}
			return popup;
		}

		/// <summary>
		/// Instantiates the prefab under POPUPS_PATH, e.g. Settings loads Prefabs/Popups/Settings,
		/// parents it to the popup's own container or PopupsContainer, registers and opens it; logs
		/// and returns null when the prefab or its UIPopup is missing.
		/// </summary>
		private UIPopup OpenPopup(string name, UIPopupParameters parameters, UIPopup.OnPopupClosedDelegate callback)
		{
			GameObject prefab = AssetsManager.LoadPrefab(POPUPS_PATH + name);
			if (prefab == null)
			{
				Debug.LogErrorFormat("UIManager: popup {0} not found", name);
				return null;
			}
			GameObject go = Instantiate(prefab);
			go.name = name;
			UIPopup popup = go.GetComponent<UIPopup>();
			if (popup == null)
			{
				Debug.LogErrorFormat("UIManager: {0} has no UIPopup", name);
				Destroy(go);
				return null;
			}
			Transform container = popup.GetContainer();
			go.transform.SetParent(container != null ? container : PopupsContainer, false);
			if (popup.UseBlocker)
			{
				// A clear full-size Image under the same parent, put at the popup's sibling index
				// so it sits just behind the popup and takes raycasts meant for what lies beneath.
				popup.blocker = new GameObject(name + "Blocker", typeof(RectTransform));
				popup.blocker.transform.SetParent(go.transform.parent, false);
				SetRectTransformToFillParent((RectTransform)popup.blocker.transform);
				popup.blocker.AddComponent<Image>().color = Color.clear;
				popup.blocker.transform.SetSiblingIndex(go.transform.GetSiblingIndex());
			}
			// Added before Open, so the popup already counts as active while it opens.
			activePopups.Add(popup);
			popup.Open(parameters, callback);
			if (OnShowPopup != null)
			{
				OnShowPopup(this, new ShowPopupEventArgs(name));
			}
			return popup;
		}

		/// <summary>
		/// Undoes OpenPopup's bookkeeping: drops the popup, destroys its blocker and re-shows the
		/// popups it hid that are still active; it neither destroys the popup nor opens a queued
		/// one.
		/// </summary>
		internal void RemovePopup(UIPopup popup)
		{
			activePopups.Remove(popup);
			if (popup.blocker != null)
			{
				Destroy(popup.blocker);
			}
			foreach (UIPopup hidden in popup.hiddenPopups)
			{
				// A hidden popup closed in the meantime is no longer in activePopups and stays
				// down.
				if (hidden != null && activePopups.Contains(hidden))
				{
					hidden.gameObject.SetActive(true);
				}
			}
		}

		internal void ShowNextQueuedPopup()
		{
			// Runs only once no popup is open; a queued entry that fails to open is skipped and
			// the next one tried.
			if (OpenenedPopupsCount > 0 || queuedPopups.Count == 0) return;
			QueuedPopup next = queuedPopups.Dequeue();
			if (OpenPopup(next.name, next.parameters, next.callback) == null)
			{
				ShowNextQueuedPopup();
			}
		}

		public void CloseAllPopups()
		{
			// Queue cleared first, so popups closing now can't pull a queued one in; the loop
			// walks a copy because closing may change activePopups.
			queuedPopups.Clear();
			foreach (UIPopup popup in activePopups.ToArray())
			{
				popup.ClosePopup(UIPopupResult.CLOSED);
			}
		}

		public List<UIPopup> GetActivePopups()
		{
			activePopups.RemoveAll(popup => popup == null);
			return new List<UIPopup>(activePopups);
		}

		public UIScreen ShowScreen(string name, UIScreenShowMode mode)
		{
			return ShowScreen(name, null, mode);
		}

		/// <summary>
		/// The prefab is loaded before anything closes, so a missing prefab leaves the current
		/// screens untouched; REPLACE closes every screen, STACK deactivates the top one before the
		/// new one goes on top.
		/// </summary>
		public UIScreen ShowScreen(string name, UIBaseParameters parameters = null, UIScreenShowMode mode = UIScreenShowMode.REPLACE)
		{
			GameObject prefab = AssetsManager.LoadPrefab(SCREENS_PATH + name);
			if (prefab == null)
			{
				Debug.LogErrorFormat("UIManager: screen {0} not found", name);
				return null;
			}
			if (mode == UIScreenShowMode.REPLACE)
			{
				foreach (UIScreen active in activeScreens.ToArray())
				{
					CloseScreen(active);
				}
			}
			else if (activeScreens.Count > 0)
			{
				activeScreens[activeScreens.Count - 1].gameObject.SetActive(false);
			}
			GameObject go = Instantiate(prefab);
			go.name = name;
			UIScreen screen = go.GetComponent<UIScreen>();
			if (screen == null)
			{
				Debug.LogErrorFormat("UIManager: {0} has no UIScreen", name);
				Destroy(go);
				return null;
			}
			Transform container = screen.GetContainer();
			go.transform.SetParent(container != null ? container : mainContainer, false);
			activeScreens.Add(screen);
			screen.Open(parameters);
			if (OnShowScreen != null)
			{
				OnShowScreen(this, new ShowScreenEventArgs(name));
			}
			return screen;
		}

		/// <summary>
		/// Calls Closing, removes and deactivates the screen, destroys it and calls Closed; a
		/// screen not in the list is ignored. Unity's Destroy takes effect at frame end, so Closed
		/// still runs on a live object.
		/// </summary>
		internal void CloseScreen(UIScreen screen)
		{
			int index = activeScreens.IndexOf(screen);
			if (index < 0) return;
			screen.Closing();
			activeScreens.RemoveAt(index);
			screen.gameObject.SetActive(false);
			Destroy(screen.gameObject);
			screen.Closed();
			// Only closing the top screen reveals another: with three screens, closing index 2
			// reactivates index 1, while closing index 0 changes nothing shown.
			if (index == activeScreens.Count && activeScreens.Count > 0)
			{
				activeScreens[activeScreens.Count - 1].gameObject.SetActive(true);
			}
		}

		// Closes the screens under the top one, or all of them when none is kept.
		internal void CloseCoveredScreens(int kept = 1)
		{
			// Nulls are pruned first so destroyed screens don't count; with kept 2 and four
			// screens, the two oldest are closed.
			activeScreens.RemoveAll(screen => screen == null);
			while (activeScreens.Count > kept)
			{
				CloseScreen(activeScreens[0]);
			}
		}

		public UIScreen GetActiveScreen(string name)
		{
			activeScreens.RemoveAll(screen => screen == null);
			// Searched from the top, so with duplicate names the most recent screen wins.
			for (int i = activeScreens.Count - 1; i >= 0; i--)
			{
				if (activeScreens[i].name == name) return activeScreens[i];
			}
			return null;
		}

		public T GetActiveScreen<T>(string name) where T : UIScreen
		{
			return GetActiveScreen(name) as T;
		}

		public UIScreen GetVisibleScreen()
		{
			activeScreens.RemoveAll(screen => screen == null);
			return activeScreens.Count > 0 ? activeScreens[activeScreens.Count - 1] : null;
		}

		public void ShowWaitBlocker()
		{
			// Counted, so each Show needs a matching Hide before the blocker drops.
			waitBlockerRequests++;
			waitBlocker.SetActive(true);
		}

		public void HideWaitBlocker()
		{
			// Floored at 0, so an extra Hide can't cancel a later Show.
			waitBlockerRequests = Mathf.Max(0, waitBlockerRequests - 1);
			waitBlocker.SetActive(waitBlockerRequests > 0);
		}

		public void SetWaitBlockerVisibility(bool visible)
		{
			// Overrides the count: true sets it to 1, false to 0, dropping any outstanding
			// requests.
			waitBlockerRequests = visible ? 1 : 0;
			waitBlocker.SetActive(visible);
		}

		public static void SetRectTransformToFillParent(RectTransform rectTransform)
		{
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.sizeDelta = Vector2.zero;
			rectTransform.anchoredPosition = Vector2.zero;
		}

		/// <summary>
		/// A non-empty ButtonId.Id takes precedence over the GameObject name.
		/// </summary>
		internal static string ButtonName(Button button)
		{
			ButtonId id = button.GetComponent<ButtonId>();
			return id != null && !string.IsNullOrEmpty(id.Id) ? id.Id : button.name;
		}

		internal static Button FindButton(GameObject root, string buttonName)
		{
			// Includes inactive children; the first match in hierarchy order is returned, or null.
			foreach (Button button in root.GetComponentsInChildren<Button>(true))
			{
				if (ButtonName(button) == buttonName) return button;
			}
			return null;
		}
	}
}
