/*
 * Contract for a disposable HTTP request whose Send returns an IEnumerator, so a coroutine can
 * drive it.
 */
using System;
using System.Collections;

namespace Game.Utils.Http
{
    public interface IHttpRequest : IDisposable
    {
        int Timeout { get; set; }
        string Error { get; }

        void SetHeader(string name, string value);
        IEnumerator Send();
        IHttpResponse GetResponse();
    }
}
