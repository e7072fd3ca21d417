/*
 * Per-client logging choices: a formatter that builds the log text from the call's args, plus
 * Sentry and exception handling modes.
 */
using Clients.General.Enums;
using System;

namespace Clients.General.Settings
{
    public class LoggingSettings
    {
        public Func<LoggingArgs, LoggingSettings, string> GetLogStringFunc { get; set; }
        public HandlingType SentryHandling { get; set; }
        public HandlingType ExceptionHandling { get; set; }
    }
}
