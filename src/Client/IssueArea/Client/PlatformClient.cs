/*
 * Talks to a device's HTTP API on port 80 of a given IP address, reading and writing the single
 * /api/v1/info resource with RestSharp and Newtonsoft.Json. Each call builds and disposes its own
 * RestClient. It then sends the request through the Execute extension with this instance's logger
 * and LoggingSettings. Any exception thrown on the way comes back as a response carrying
 * ErrorException. The constructor plugs GetLogString into those settings as the formatter for
 * logged requests.
 */
using Client.IssueArea.Interfaces;
using Client.IssueArea.Models;
using Clients.General.Extensions;
using Clients.General.Settings;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using System;
using System.Net;
using System.Threading.Tasks;
using Serilog;

namespace Client.IssueArea.Client
{
    public class PlatformClient : IPlatformClient
    {
        /// <summary>
        /// One resource serves both directions: GetInfo reads it with GET and SetInfo writes it
        /// with POST.
        /// </summary>
        private const string UriInfo = "/api/v1/info";

        private readonly ILogger _logger;
        private readonly LoggingSettings _settings;

        public PlatformClient(ILogger logger)
        {
            _logger = logger;

            #pragma warning disable SYSLIB0014
            ServicePointManager.UseNagleAlgorithm = false;
            #pragma warning restore SYSLIB0014
            // Built once per instance and shared by both calls, so every request from this client
            // is logged through the same formatter and handling modes.
            _settings = new LoggingSettings
            {
                GetLogStringFunc = GetLogString,
                SentryHandling = Clients.General.Enums.HandlingType.Common,
                ExceptionHandling = Clients.General.Enums.HandlingType.Common
            };
        }

        /// <summary>
        /// Picks one of three line shapes. With no response at all, it writes a bare "failed."
        /// line. A response whose exception is exactly TaskCanceledException (subclasses don't
        /// match) is reported as a timeout. Everything else, unsuccessful responses included, gets
        /// the status name, numeric code, elapsed ms and payload; for example, a GET answered with
        /// 200 after 42 ms gives "[GET] [host] /api/v1/info OK (200) 42 ms Content: ...".
        /// </summary>
        private string GetLogString(LoggingArgs args, LoggingSettings settings) {
            var logString = new System.Text.StringBuilder();
            if (args.RestResponse == null)
            {
                logString.AppendFormat("[{0}] [{1}] {2} failed.", Enum.GetName(typeof(Method), args.RestRequest.Method).ToUpper(),
                    args.RestClient.Options.BaseUrl.Host,
                    args.RestClient.BuildUri(args.RestRequest).AbsolutePath);

                return logString.ToString();
            }
            if (args.RestResponse.ErrorException != null || !args.RestResponse.IsSuccessful)
            {
                if (args.RestResponse.ErrorException?.GetType() == typeof(TaskCanceledException))
                {
                    logString.AppendFormat("[{0}] [{1}] {2} failed: Response timed out.", Enum.GetName(typeof(Method), args.RestRequest.Method).ToUpper(),
                       args.RestClient.Options.BaseUrl.Host,
                       args.RestClient.BuildUri(args.RestRequest).AbsolutePath);

                    return logString.ToString();
                }
            }

            logString.AppendFormat("[{0}] [{1}] {2} {3} ({4}) {5} ms",
                Enum.GetName(typeof(Method), args.RestRequest.Method).ToUpper(),
                args.RestClient.Options.BaseUrl.Host,
                args.RestClient.BuildUri(args.RestRequest).AbsolutePath,
                Enum.GetName(typeof(HttpStatusCode), args.RestResponse.StatusCode),
                ((int)args.RestResponse.StatusCode).ToString(),
                args.StopWatch.ElapsedMilliseconds.ToString("#.###"));

            // GET lines show the response content; every other method shows the request body that
            // was sent.
            if (args.RestRequest.Method == Method.Get)
                logString.AppendFormat(" Content: {0}", args.Content);
            else
                logString.AppendFormat(" Body: {0}", args.Body);

            return logString.ToString();
        }

        /// <param name="ipAddress">Contoh: 192.168.1.1</param>
        /// <param name="extendedLogging">Default: true</param>
        public RestResponse<PlatformResponse> GetInfo(IPAddress ipAddress, bool extendedLogging = true)
        {
            // The base URL is http on port 80 with a 1500 ms timeout, shorter than the 2500 ms
            // that SetInfo allows.
            var clientOption = new RestClientOptions
            {
                BaseUrl = new UriBuilder("http", ipAddress.ToString(), 80).Uri,
                MaxTimeout = 1500
            };
            // The client is disposed at the end of each call, so nothing is reused between calls.
            using (var client = new RestClient(clientOption))
            {
                client.UseNewtonsoftJson();

                try
                {
                    var request = new RestRequest
                    {
                        Resource = UriInfo,
                        Method = Method.Get
                    };

                    return client.Execute<PlatformResponse>(request, _logger, _settings);
                }
                catch (Exception ex)
                {
                    return new RestResponse<PlatformResponse>()
                    {
                        ErrorException = ex,
                        ErrorMessage = ex.Message
                    };
                }
            }
        }

        /// <param name="ipAddress">Contoh: 192.168.1.1</param>
        public RestResponse SetInfo(IPAddress ipAddress, PlatformParam info)
        {
            var clientOption = new RestClientOptions
            {
                BaseUrl = new UriBuilder("http", ipAddress.ToString(), 80).Uri,
                MaxTimeout = 2500
            };
            using (var client = new RestClient(clientOption))
            {
                client.UseNewtonsoftJson();

                try
                {
                    var request = new RestRequest
                    {
                        Resource = UriInfo,
                        Method = Method.Post,
                    };

                    // Serialized by Newtonsoft.Json because of UseNewtonsoftJson above, so
                    // PlatformParam's JsonProperty names become the body's keys.
                    request.AddJsonBody(info);

                    return client.Execute(request, _logger, _settings);
                }
                catch (Exception ex)
                {
                    return new RestResponse()
                    {
                        ErrorException = ex,
                        ErrorMessage = ex.Message
                    };
                }
            }
        }
    }
}
