/*
 * Wraps RestSharp's synchronous Execute calls so that each request is timed and writes exactly one
 * log entry, whether the call returns or throws. Both public overloads pass their call to
 * ExecuteLogged as a delegate. ExecuteLogged records the request body and elapsed time in
 * LoggingArgs, and Write then builds the text with the settings' formatter, may report the
 * exception to Sentry, and picks the log level.
 */
using Clients.General.Enums;
using Clients.General.Settings;
using Newtonsoft.Json;
using RestSharp;
using Sentry;
using Serilog;
using Serilog.Events;
using System;
using System.Diagnostics;
using System.Linq;

namespace Clients.General.Extensions
{
    public static class RestClientExtensions
    {
        public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger, LoggingSettings settings)
        {
            return ExecuteLogged(client, request, logger, settings, () => client.Execute(request));
        }

        public static RestResponse<T> Execute<T>(this RestClient client, RestRequest request, ILogger logger, LoggingSettings settings)
        {
            return ExecuteLogged(client, request, logger, settings, () => client.Execute<T>(request));
        }

        private static TResponse ExecuteLogged<TResponse>(RestClient client, RestRequest request, ILogger logger, LoggingSettings settings,
            Func<TResponse> execute) where TResponse : RestResponse
        {
            // Only the first request-body parameter is logged, serialized with Newtonsoft, so a
            // string body comes out JSON-quoted and a missing body becomes an empty string.
            var body = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.RequestBody)?.Value;
            var args = new LoggingArgs
            {
                RestClient = client,
                RestRequest = request,
                StopWatch = Stopwatch.StartNew(),
                Body = body == null ? string.Empty : JsonConvert.SerializeObject(body)
            };

            try
            {
                // Transport errors and timeouts usually come back in ErrorException instead of
                // being thrown. Anything that is thrown is logged as a failure and rethrown
                // unchanged.
                var response = execute();
                args.StopWatch.Stop();
                args.RestResponse = response;
                args.Content = response.Content;
                Write(logger, settings, args, response.ErrorException, response.IsSuccessful);
                return response;
            }
            catch (Exception ex)
            {
                args.StopWatch.Stop();
                Write(logger, settings, args, ex, false);
                throw;
            }
        }

        private static void Write(ILogger logger, LoggingSettings settings, LoggingArgs args, Exception exception, bool isSuccessful)
        {
            var logString = settings.GetLogStringFunc(args, settings);

            if (exception != null && settings.SentryHandling == HandlingType.Common)
                SentrySdk.CaptureException(exception);

            // The level is Error only when there is an exception and ExceptionHandling is Common.
            // Otherwise it is Information on success and Warning on failure, so a timeout with
            // handling None is logged as a Warning. The :l specifier writes the text without
            // quotes.
            if (exception != null && settings.ExceptionHandling == HandlingType.Common)
                logger.Error(exception, "{LogString:l}", logString);
            else
                logger.Write(isSuccessful ? LogEventLevel.Information : LogEventLevel.Warning, "{LogString:l}", logString);
        }
    }
}
