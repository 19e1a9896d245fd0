/*
 * Wraps one Command for the requests manager. It builds the request with client headers and reads
 * version and server-time headers from each handled reply. It also decides what happens on server
 * and connection errors. Server errors either force a store update and retry, or pass to
 * HandleDomainError, which for fail-fast commands aborts all requests and offers an app restart.
 */
using System;
using System.Text;
using Garvotor.UI;
using Game.Facades;
using Game.Metrics;
using Game.Shop.Markets;
using Game.UI;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;
using UnityEngine;

namespace Game.Api
{
    public class CommandHandler<T> : IRequestHandler<JSONNode>
    {
        private Command<T> command;

        private string requestId;
		
        public CommandHandler (Command<T> command, bool enqueue = true)
        {
            this.command = command;
            Enqueue = enqueue;
            requestId = GenerateRequestId();
        }

	    private PlayerFacade PlayerFacade { get { return AbstractFacade<PlayerFacade>.Instance; } }
	    
        public string Description {
            get { return command.ToString(); }
        }

        public bool Enqueue { get; private set; }
        
        /// <summary>
        /// The id joins three hex parts: the user id (or a random number before sign-up), the
        /// execution time's ticks, and a random number. For example, user 42, ticks 255 and random
        /// 26 give "42-FF-1A". It is made once in the constructor, so every CreateRequest on this
        /// handler sends the same id.
        /// </summary>
        private string GenerateRequestId()
        {
	        var random = new System.Random();
	        
	        string userId = PlayerFacade.IsSignedUp() ? PlayerFacade.GetUserId() : random.Next().ToString("X");
	        string clickId = random.Next().ToString("X");
	        
	        return userId + "-" + command.executionTime.Ticks.ToString("X") + "-" + clickId;
        }

        public IHttpRequest CreateRequest()
        {
	        var request = command.CreateRequest();
	        request.SetHeader("Weldaza-Platform", EnvironmentUtils.MainPlatform());
	        request.SetHeader("Weldaza-Client-Version", Application.version);
	        // executionTime is read again here, so this time is taken when the request is built,
	        // not when the handler was created.
	        request.SetHeader("Weldaza-Client-Time", (TimeHelper.GetTimestamp(command.executionTime)).ToString());
	        request.SetHeader("Weldaza-Client-Zone", TimeHelper.GetZoneOffset().TotalHours.ToString());
	        request.SetHeader("Weldaza-Language", GameInstances.LocalizationManager.UserLanguage.ToString());
	        request.SetHeader("Weldaza-Request-Id", requestId);
	        
	        if (AbstractFacade<PlayerFacade>.Instance.IsSignedUp()) {
		        request.SetHeader("Weldaza-Access-Token", AbstractFacade<PlayerFacade>.Instance.GetUserToken());
	        }
	        
	        return request;
        }
        
        public virtual JSONNode HandleResponse(IHttpResponse response)
        {
            var suggestedVersion = response.GetHeader("Weldaza-Suggested-Version");

            if (!string.IsNullOrEmpty(suggestedVersion))
            {
                var prevSuggestedVersion = GameInstances.storage.GetString("suggestedVersion", 
                    string.Empty);
                
                // The suggestion is saved before the popup is shown, so each distinct suggested
                // version prompts once while storage keeps the value.
                if (!string.Equals(suggestedVersion, prevSuggestedVersion))
                {
                    GameInstances.storage.SetString("suggestedVersion", suggestedVersion);
                    GameInstances.storage.Save();
                
                    ConfirmationPopup.Show("BOMB", "UPDATE", delegate(UIPopup popup, UIPopupResult res) 
                    {
                        if (res == UIPopupResult.OK)
                        {
                            Application.OpenURL(MarketSettings.AppUrl);
                        }
                    });    
                }   
            }
	        
	        var serverTime = response.GetHeader("Weldaza-Server-Time");
	        
	        if (!string.IsNullOrEmpty(serverTime))
	        {
		        long serverTimestamp;
		        
				// A value that does not parse as a long is ignored, and the previous ServerTime
				// stays.
				if (long.TryParse(serverTime, out serverTimestamp))
				{        
			        TimeHelper.ServerTime = TimeHelper.GetDateTime(serverTimestamp);
				}
	        }

            // A null body is parsed as an empty JSON object.
            return JSON.Parse(response.Text ?? "{}");
        }

        public virtual AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            string requiredVersion = response.GetHeader("Weldaza-Required-Version");

            if (!string.IsNullOrEmpty(requiredVersion))
            {
                // The result is returned unfilled; it gets Retry only when the popup closes, after
                // the store page is opened, whatever button was pressed.
                var result = new AsyncResult<FlowDirective>();
                
                MessagePopup.Show("ERROR", "FORCED_UPDATE", delegate (UIPopup popup, UIPopupResult res)
                {
                    Application.OpenURL(MarketSettings.AppUrl);
                    result.FillData(FlowDirective.Retry);
                });
                
                return result;
            }

            HandleDomainError();

            return RequestHandlerHelper.Abort();
        }

        protected virtual void HandleDomainError()
        {
            // For commands with FailFast false, such as GetUserCollectionsCommand, nothing happens
            // here and only the Abort from HandleServerError applies.
            if (command.FailFast)
            {
                GameInstances.requestsManager.AbortAll();

                GameInstances.analyticsManager.SendEvent(
                    MetricEvents.EVENT_RELOAD_ERROR,
                    MetricsDataGenerator.DataForErrorReloadEvent("Server Error", Description));

                MessagePopup.Show("ERROR", "ERROR_RELOAD", delegate (UIPopup popup, UIPopupResult res)
                {
                    Garvotor.Utils.MonoBehaviourSingleton<Logic.GameLogic>.Instance.RestartApp();
                });
            }
        }

        public virtual AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            // Connection errors always ask for a forced retry, whatever the error text.
            return RequestHandlerHelper.ForceConnectionRetry();
        }
    }
}
