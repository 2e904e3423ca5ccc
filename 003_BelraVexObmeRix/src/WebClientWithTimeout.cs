/*
 * A WebClient that stamps each request with the timeout given to its constructor, in milliseconds,
 * as WebRequest.Timeout expects.
 */
using System;
using System.Net;

namespace BelraVex.ObmeRix
{
    class WebClientWithTimeout : WebClient
    {
        private readonly int _timeout;

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest r = base.GetWebRequest(uri);
            r.Timeout = _timeout;
            return r;
        }

        public WebClientWithTimeout(int timeout)
        {
            this._timeout = timeout;
        }
    }
}
