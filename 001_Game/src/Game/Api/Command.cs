/*
 * Base class for the game's server calls. A subclass supplies the request and maps the JSON reply
 * to T, while Execute, run as a coroutine, drives validation, sending, effect application and
 * callbacks in a fixed order. GetUrl builds URLs on GameSettings.TargetUrl with the user id and
 * language filled in. The request handler, by default CommandHandler, adds headers and deals with
 * errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Facades;
using Game.Settings;
using Game.UI;
using Game.Utils;
using Game.Utils.Http;
using Game.Utils.Infrastructure;
using SimpleJSON;

namespace Game.Api
{
    public abstract class Command<T>
    {
        protected PlayerFacade playerFacade;
        protected bool waitForResponse;

        protected Command()
        {
            playerFacade = PlayerFacade.Instance;
        }
        
	    protected IClock clock = new SystemClock();
	    
	    /// <summary>
	    /// Reads the clock on every access, so each caller gets the time of its own read rather
	    /// than one fixed execution time.
	    /// </summary>
	    public DateTime executionTime { get { return clock.Now(); } }

        public virtual bool WaitForResponse
        {
            get { return waitForResponse; }
        }

        public virtual bool FailFast
        {
            get { return true; }
        }

        public abstract IHttpRequest CreateRequest();
        
        /// <summary>
        /// When validation passes, the request goes to the requests manager first, then PreProcess
        /// runs and the validation callback fires before the coroutine yields for the reply. When
        /// validation fails, only the validation callback is called and nothing is sent.
        /// </summary>
        public IEnumerator Execute(Action<Validation> validationCallback, Action<T> successCallback, 
            Action<string, string> failCallback)
        {
            var validation = Validate();
            
            if (validation.Success)
            {
                var result = GameInstances.requestsManager.SendRequest(GetRequestHandler());

                PreProcess();
                
                if (validationCallback != null) validationCallback(validation);
                
                yield return result;
                
                if (result.Success)
                {
                    JSONNode response = result.Data;
                    
                    // Effects are applied before MapResponse, so a subclass can collect them in
                    // GetEffects and return them as its mapped result, as ClaimCollectionCommand
                    // does.
                    ProcessDirectives(response);

                    T data = MapResponse(response);

                    PostProcess(data);

                    if (successCallback != null) successCallback(data);
                }
                else if (failCallback != null) 
                {
                    failCallback(result.ErrorCode, result.ErrorMessage);
                }
            }
            else if (validationCallback != null) 
            {
                validationCallback(validation);
            }
        }

        protected abstract T MapResponse(JSONNode response);

        protected virtual IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CommandHandler<T>(this);
        }

        protected virtual Validation Validate()
        {
            return Validation.Ok;
        }

        protected virtual void PreProcess()
        {
        }

        protected virtual void ProcessDirectives(JSONNode response)
        {
            if (response != null)
            {
                foreach (var effect in GetEffects(response))
                {
                    effect.Apply();
                }
            }
        }

        protected virtual IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            var effects = response["effects"];

            // A null effects node yields an empty sequence, so ProcessDirectives applies nothing.
            return effects != null ? EffectsParser.Instance.Parse(effects.AsArray) : new IEffect[]{};
        }

        protected virtual void PostProcess(T data)
        {
        }

        protected string GetUrl(string path, params object[] args)
        {
            if (playerFacade.IsSignedUp())
            {
                path = path.Replace("{userId}", playerFacade.GetUserId());
            }

			string language = GameInstances.LocalizationManager.UserLanguage.ToString ();
			path = HttpUtils.AddQueryParameter (path, "language", language);

            // Positional args fill {0} after the language parameter has been added. For example,
            // "users/{userId}/cheats/challenge/{0}" with user u1 and argument m7 becomes
            // users/u1/cheats/challenge/m7 plus the language query, appended to TargetUrl.
            return HttpUtils.AppendPath(GameSettings.TargetUrl, string.Format(path, args));
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
