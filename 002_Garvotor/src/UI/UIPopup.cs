/*
 * Base for popups opened and closed through UIManager. Open stores the close callback, wires the
 * OK and Cancel buttons, runs the awake and init hooks, and then scales the popup in from zero.
 * ClosePopup runs once per popup: it calls OnClosing and scales the popup out to zero when it can.
 * FinishClosing then destroys the popup, removes it from UIManager, reports the result to the
 * callback and asks UIManager for the next queued popup.
 */
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	public abstract class UIPopup : UIView
	{
		public delegate void OnPopupClosedDelegate(UIPopup popup, UIPopupResult result);

		public UIPopupAnimation Animation = new UIPopupAnimation();
		public Button OkButton;
		public Button CancelButton;

		private OnPopupClosedDelegate popupClosedCallback;
		private bool closing;

		internal readonly List<UIPopup> hiddenPopups = new List<UIPopup>();
		internal GameObject blocker;

		public virtual bool UseBlocker
		{
			get { return true; }
		}

		public bool IsClosing
		{
			get { return closing; }
		}

		public virtual Transform GetContainer()
		{
			return MonoBehaviourSingleton<UIManager>.Instance.PopupsContainer;
		}

		protected virtual void OnPopupAwake()
		{
		}

		protected virtual void OnPopupInit(UIPopupParameters parameters)
		{
		}

		public virtual void OnOpeningComplete()
		{
		}

		public virtual void OnAndroidBackKey()
		{
			ClosePopup(UIPopupResult.CANCEL);
		}

		protected virtual void OnClosing()
		{
		}

		protected virtual void OnPopupClosed()
		{
		}

		public void SetPopupClosedCallback(OnPopupClosedDelegate callback)
		{
			popupClosedCallback = callback;
		}

		public void Close()
		{
			ClosePopup(UIPopupResult.CLOSED);
		}

		public void ClosePopup(UIPopupResult result)
		{
			// Repeated calls, such as Cancel pressed during the outro, are ignored, so the
			// callback fires only once.
			if (closing) return;
			closing = true;
			OnClosing();
			// With no outro duration, or with the popup inactive in the hierarchy, closing
			// finishes within this call.
			if (Animation.OutroDuration > 0f && gameObject.activeInHierarchy)
			{
				TweenScale.Begin(gameObject, Animation.OutroDuration, Vector3.zero).SetOnFinished(() => FinishClosing(result));
			}
			else
			{
				FinishClosing(result);
			}
		}

		internal void Open(UIPopupParameters parameters, OnPopupClosedDelegate callback)
		{
			popupClosedCallback = callback;
			if (OkButton != null) OkButton.onClick.AddListener(() => ClosePopup(UIPopupResult.OK));
			if (CancelButton != null) CancelButton.onClick.AddListener(() => ClosePopup(UIPopupResult.CANCEL));
			OnPopupAwake();
			OnPopupInit(parameters);
			// An init hook that closed the popup has already started closing it, so no intro tween
			// is started on top of that.
			if (closing) return;
			if (Animation.IntroDuration > 0f)
			{
				transform.localScale = Vector3.zero;
				TweenScale.Begin(gameObject, Animation.IntroDuration, Vector3.one).SetPlayMethod(Tweener.Method.BackOut).SetOnFinished(OnOpeningComplete);
			}
			else
			{
				OnOpeningComplete();
			}
		}

		private void FinishClosing(UIPopupResult result)
		{
			// Unity destroys the object at the end of the frame, so the lines below still run on a
			// live popup.
			Destroy(gameObject);
			OnPopupClosed();
			UIManager manager = MonoBehaviourSingleton<UIManager>.Instance;
			manager.RemovePopup(this);
			if (popupClosedCallback != null)
			{
				popupClosedCallback(this, result);
			}
			manager.ShowNextQueuedPopup();
		}

	}
}
