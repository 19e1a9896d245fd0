/*
 * Runs one HTTP exchange for a request handler as a coroutine and writes the outcome into a shared
 * AsyncResult. The request is rebuilt and resent until the result is done. On success the result
 * is filled with the handler's parsed data; on a server or connection error the handler returns a
 * FlowDirective, where Abort fails the result and any other directive leads to another attempt.
 * RequestHandlerHelper supplies ready-made directives, either from popups that ask the player to
 * retry or as an immediate Abort.
 */
using System;
using System.Collections;
using Game.Settings;
using Game.UI;
using Game.Utils;
using Game.Utils.Http;
using UnityEngine;

namespace Game.Api 
{
	public class RequestBroker<T> : IRequestBroker
	{
	    private IRequestHandler<T> handler;
		private AsyncResult<T> result;

		public RequestBroker(IRequestHandler<T> handler, AsyncResult<T> result)	{
			this.handler = handler;
			this.result = result;
		}

		/// <summary>
		/// HandleException is passed to SafeEnumerator together with the request coroutine; it logs
		/// the exception and fails the result with the code exception.
		/// </summary>
		public IEnumerator Send() {
			return new SafeEnumerator(SendRequest(), HandleException);
		}

		private void HandleException(Exception e)
		{
		    UnityEngine.Debug.LogException(e);
		    result.SetError("exception", e.Message);
		}

	    private IEnumerator SendRequest() {
			Debug.LogFormat("Send http request for {0}", handler.Description);
			// Each pass builds a new request from the handler, so a retry never reuses a request
			// that was already sent; the using block disposes of it at the end of the pass.
			while (!result.IsDone)
			{
			    using (var request = handler.CreateRequest())
			    {
                    Debug.LogFormat("Http request {0} timeout {1}", request, request.Timeout);
			        // A timeout of zero or less is replaced by GameSettings.HttpTimeout.
			        if (request.Timeout <= 0)
			        {
			            request.Timeout = GameSettings.HttpTimeout;
			        }
			        yield return request.Send(); 
				
			        var response = request.GetResponse();
                    // A null response or a connection-error status counts as a connection error;
                    // any other response is treated as a success or a server error according to
                    // its status code.
                    if (response != null && !HttpUtils.IsConnectionErrorCode(response.StatusCode))     
			        {
			            if (HttpUtils.IsSuccessCode(response.StatusCode))
			            {
			                Debug.LogFormat("Http response: {0}", response);
			                result.FillData(handler.HandleResponse(response));
			            }
			            else
			            {
			                Debug.LogErrorFormat("Http response error: {0}", response);
			                AsyncResult<FlowDirective> handleResult = handler.HandleServerError(response);
			                // The coroutine waits on the handler's directive, which may only
			                // complete once the player answers a popup.
			                yield return handleResult;
			                if (handleResult.Success)
			                {
			                    // A directive other than Abort leaves the result unset, so the
			                    // loop sends a fresh request.
			                    if (handleResult.Data == FlowDirective.Abort)
			                    {
			                        result.SetError("server.error", response.Text);
			                    }
			                }
			                else
			                {
			                    // If the handler's own result failed, its error code and message
			                    // are copied into the request result.
			                    result.SetError(handleResult.ErrorCode, handleResult.ErrorMessage);
			                }
			            }
			        }
			        else
			        {
			            // The error text is the request's error if it has one, otherwise the
			            // status code, or "unknown" when there is no response at all.
			            var error = request.Error ?? ((response != null) ? response.StatusCode.ToString() : "unknown");
                        Debug.LogErrorFormat("Http request error: {0}", error);
			            AsyncResult<FlowDirective> handleResult = handler.HandleConnectionError(error);
                        yield return handleResult;
                        if (handleResult.Success)
                        {
                            if (handleResult.Data == FlowDirective.Abort)
                            {
                                result.SetError("connection.error", error);
                            }
                        }
                        else
                        {
                            result.SetError(handleResult.ErrorCode, handleResult.ErrorMessage);
                        }
			        }
                }
			}
		}
        
		/// <summary>
		/// Fails the result with the code abort without calling the handler.
		/// </summary>
		public void Abort() {
			result.SetError("abort", "Request aborted");
		}
    }

    public class RequestHandlerHelper {

        /// <summary>
        /// Shows a single-button message, CONNECTION_PROBLEM or NO_INTERNET depending on
        /// HasInternet, and completes with Retry only when the popup callback runs, so this path
        /// offers no way to abort.
        /// </summary>
        public static AsyncResult<FlowDirective> ForceConnectionRetry()
        {
            var result = new AsyncResult<FlowDirective>();
            string messageToShow = HttpUtils.HasInternet() ? "CONNECTION_PROBLEM" : "NO_INTERNET";
            MessagePopup.Show("ERROR", messageToShow,
                delegate { result.FillData(FlowDirective.Retry); }
            );
            return result;
        }

        public static AsyncResult<FlowDirective> AskConnectionRetry()
        {
            var result = new AsyncResult<FlowDirective>();
            string messageToShow = HttpUtils.HasInternet() ? "CONNECTION_PROBLEM" : "NO_INTERNET";
            ConfirmationPopup.Show("ERROR", messageToShow,
                delegate(Garvotor.UI.UIPopup popup, Garvotor.UI.UIPopupResult res)
                {
                    // OK maps to Retry, and any other popup result maps to Abort.
                    result.FillData(res == Garvotor.UI.UIPopupResult.OK ? FlowDirective.Retry : FlowDirective.Abort);
                }
            );
            return result;
        }

        public static AsyncResult<FlowDirective> Abort()
        {
            // Returns an Abort that is already complete, so the broker fails the result without
            // waiting.
            return new AsyncResult<FlowDirective>(FlowDirective.Abort);
        }
        
    }
}
