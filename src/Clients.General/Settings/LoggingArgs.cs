/*
 * Carries one call's client, request, response, timing, response content and serialized body to
 * the log formatter. The response fields stay null when execution throws.
 */
using RestSharp;
using System.Diagnostics;

namespace Clients.General.Settings
{
    public class LoggingArgs
    {
        public RestClient RestClient { get; set; }
        public RestRequest RestRequest { get; set; }
        public RestResponse RestResponse { get; set; }
        public Stopwatch StopWatch { get; set; }
        public string Content { get; set; }
        public string Body { get; set; }
    }
}
