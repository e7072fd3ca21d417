using Client.IssueArea.Client;
using Client.IssueArea.Enums;
using Client.IssueArea.Models;
using Newtonsoft.Json;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Keeps each event's rendered message and level in parallel lists, so Lines[i] and Levels[i]
    /// describe the same entry. Logger builds a new logger around this sink on every read.
    /// </summary>
    public class LogSink : ILogEventSink
    {
        public List<string> Lines { get; } = new List<string>();
        public List<LogEventLevel> Levels { get; } = new List<LogEventLevel>();
        public ILogger Logger => new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();

        public void Emit(LogEvent logEvent)
        {
            Lines.Add(logEvent.RenderMessage());
            Levels.Add(logEvent.Level);
        }
    }

    /// <summary>Starts the device stand-in (stubs/PlatformDevice) on 127.0.0.1 and stops it after.</summary>
    public class PlatformDevice : IDisposable
    {
        private readonly Process _process = Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "PlatformDevice.dll"));

        public PlatformDevice()
        {
            // The field initializer has already launched the process, and this loop polls port 80
            // every 200 ms. After 100 failed attempts (about 20 seconds), the filter lets the
            // SocketException escape and the fixture fails.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 80))
                        return;
                }
                catch (SocketException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, and waiting for exit makes sure the process
            // is gone before the next fixture starts.
            _process.Kill(true);
            _process.WaitForExit();
        }
    }

    public class PlatformClientTests
    {
        [Fact]
        public void GetInfo_DeviceNeverAnswers_TimesOutAndLogsError()
        {
            // The listener accepts connections into its backlog but never replies, so the client
            // connects and then waits until its timeout.
            var listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 80);
            listener.Start();
            try
            {
                var sink = new LogSink();
                var response = new PlatformClient(sink.Logger).GetInfo(IPAddress.Parse("127.0.0.2"));

                // The timeout is returned in the response rather than thrown, as a
                // TaskCanceledException with one Error-level log entry.
                Assert.False(response.IsSuccessful);
                Assert.IsType<TaskCanceledException>(response.ErrorException);
                Assert.Equal(LogEventLevel.Error, Assert.Single(sink.Levels));
                Assert.EndsWith("failed: Response timed out.", sink.Lines[0]);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void SetInfo_NothingListens_ReturnsTheError()
        {
            var response = new PlatformClient(new LogSink().Logger).SetInfo(IPAddress.Parse("127.0.0.3"), new PlatformParam("1", "A", 0, 0));

            Assert.False(response.IsSuccessful);
            Assert.IsType<HttpRequestException>(response.ErrorException);
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("th-TH")]
        public void PlatformResponse_ReadsDeviceJson(string cultureName)
        {
            var culture = CultureInfo.CurrentCulture;
            // th-TH uses a Thai calendar with different year numbers, so getting the same dates
            // under both cultures shows that parsing ignores the current culture. The finally
            // block restores the culture for other tests.
            CultureInfo.CurrentCulture = new CultureInfo(cultureName);
            try
            {
                // "never" must map to DateTime.MinValue, and "03/09/24 - 14:05:06" is read as
                // month/day/year, giving 9 March 2024 at 14:05:06.
                var info = JsonConvert.DeserializeObject<PlatformResponse>(
                    "{\"state\":\"Deactivated\",\"last activation\":\"never\",\"last order_number_update\":\"03/09/24 - 14:05:06\"}");

                Assert.Equal(PlatformState.Deactivated, info.State);
                Assert.Equal(DateTime.MinValue, info.LastActivation);
                Assert.Equal(new DateTime(2024, 3, 9, 14, 5, 6), info.LastOrderNumberUpdate);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    /// <summary>
    /// One device process is shared by both tests and its state carries over between them, so each
    /// test sets values before reading them.
    /// </summary>
    public class PlatformDeviceTests : IClassFixture<PlatformDevice>
    {
        [Fact]
        public void GetInfo_ReturnsWhatSetInfoSet()
        {
            var client = new PlatformClient(new LogSink().Logger);

            Assert.True(client.SetInfo(IPAddress.Loopback, new PlatformParam("A-17", "Order ready", 2, 1)).IsSuccessful);
            var info = client.GetInfo(IPAddress.Loopback).Data;

            // The device stamps the update time on each POST, so after SetInfo it is no longer
            // MinValue.
            Assert.Equal(("A-17", "Order ready", 2, 1), (info.OrderNumber, info.Text, info.Color, info.Effect));
            Assert.Equal(PlatformState.Activated, info.State);
            Assert.NotEqual(DateTime.MinValue, info.LastOrderNumberUpdate);
        }

        [Fact]
        public void Requests_AreLogged()
        {
            var sink = new LogSink();
            var client = new PlatformClient(sink.Logger);

            client.SetInfo(IPAddress.Loopback, new PlatformParam("B-42", "Logged", 1, 0));
            client.GetInfo(IPAddress.Loopback);

            // Lines[0] is SetInfo's entry with the serialized request body, and Lines[1] is
            // GetInfo's entry with the status and response content.
            Assert.Contains("Body: {\"order_number\":\"B-42\"", sink.Lines[0]);
            Assert.Contains("OK (200)", sink.Lines[1]);
            Assert.Matches("Content: .*\"order_number\":\"B-42\"", sink.Lines[1]);
        }
    }
}
