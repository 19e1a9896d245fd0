/*
 * Base for editor ads that display a prefab loaded from Resources. The first Show instantiates the
 * prefab at ResourcePath and lets the subclass wire it up through ConfigureAdView; later calls go
 * to AlreadyShownHandler instead. Dispose marks the ad expired before the subclass tears down its
 * view.
 */
using System;
using Garvotor.Ads.Formats;
using UniRx;
using UnityEngine;

namespace Garvotor.Ads.UnityEditorAds.Abstractions
{
    public abstract class UnityEditorAd<T> : IAd where T : UnityEditorAdView
    {
        protected readonly string providerId;
        protected readonly string adUnitId;
        protected readonly ISubject<Unit> onCloseEmmiter = new Subject<Unit>();
        protected readonly ISubject<Unit> onLeavingApplicationEmmiter = new Subject<Unit>();

        protected T view;
        /// <summary>
        /// Set only by Dispose and never cleared, so IsExpired stays true from then on.
        /// </summary>
        private bool expired;

        protected UnityEditorAd(string providerId, string adUnitId)
        {
            this.providerId = providerId;
            this.adUnitId = adUnitId;
        }

        public IObservable<Unit> OnClose
        {
            get { return onCloseEmmiter; }
        }

        public IObservable<Unit> OnLeavingApplication
        {
            get { return onLeavingApplicationEmmiter; }
        }

        public bool IsExpired()
        {
            return expired;
        }

        public virtual void Show()
        {
            // view is assigned only in the else branch, so a non-null view also records that the
            // ad has been shown before.
            if (view != null)
            {
                Debug.Log("ad was already shown, calling fallback AlreadyShownHandler()");
                AlreadyShownHandler();
            }
            else
            {
                var prefab = Resources.Load<T>(ResourcePath);
                var go = UnityEngine.Object.Instantiate(prefab);
                view = go;
                ConfigureAdView(view);
            }
        }

        protected abstract string ResourcePath { get; }

        protected abstract void ConfigureAdView(T view);

        protected virtual void AlreadyShownHandler() {}

        public void Dispose()
        {
            // Set before DisposeHandler, so the flag holds even if the subclass teardown throws.
            expired = true;
            DisposeHandler();
        }

        protected abstract void DisposeHandler();

    }
}
