/*
 * Runs EntryPoint against a PlainHost that writes into a StringWriter, then reads the host's log
 * back as lines to check what the plug-in reported. Each test first replaces the static host
 * PluginContext, and the plug-in sets Serilog's global Log and the Sentry SDK, so the tests share
 * static state. They also check the Sentry scope tags and the level and culture mapping of the
 * IikoSink.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Serilog;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class EntryPointTests
    {
        private static readonly Guid TerminalId = Guid.NewGuid();
        private readonly StringWriter hostLog = new StringWriter();

        /// <summary>
        /// Empty entries are dropped, so HostLines[0] is the first message the plug-in wrote to the
        /// host.
        /// </summary>
        private string[] HostLines => hostLog.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

        private void SetHost(bool withOperations)
        {
            var host = new PlainHost(hostLog, new Terminal { Id = TerminalId, Name = "Till 2" }, new Restaurant { Name = "Harbour Cafe", DepartmentCode = "HC-01" });
            PluginContext.Log = host;
            // With withOperations false, any plug-in call to GetHostTerminal hits a null service
            // and throws NullReferenceException, which the second test expects in the host log.
            PluginContext.Operations = withOperations ? host : null;
        }

        [Fact]
        public void StartReportsToHostLogAndSentry()
        {
            SetHost(true);
            using (var plugin = new EntryPoint())
            {
                Assert.Contains("Till 2", HostLines[0]);
                // The first host line names the terminal. The second is a Warning-level start
                // line, so PlainHost prefixes it with Warn.
                Assert.Equal("Warn Start project:\"iiko-sailplay\", version:\"10.7\", env:\"dev\"", HostLines[1]);
                Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);

                SentryEvent captured = null;
                Breadcrumb[] crumbs = null;
                SentrySdk.ConfigureScope(scope =>
                {
                    // The processor returns null, so each later event is stored in captured and
                    // then dropped instead of sent.
                    scope.AddEventProcessor(e => { captured = e; return null; });
                    crumbs = scope.Breadcrumbs.ToArray();
                });
                // The Information start line, without its host prefix, must also be a breadcrumb,
                // which shows that it reached both sinks.
                Assert.Contains(crumbs, crumb => crumb.Message == HostLines[0].Substring("Info ".Length));

                // A Warning reaches the event processor. Its tags show that the scope carries the
                // terminal, restaurant and release data, and its level maps to
                // SentryLevel.Warning.
                Log.Warning("late");
                Assert.Equal(TerminalId.ToString(), captured.Tags["TerminalId"]);
                Assert.Equal("Till 2", captured.Tags["TerminalName"]);
                Assert.Equal("Harbour Cafe", captured.Tags["RestaurantName"]);
                Assert.Equal("HC-01", captured.Tags["DepartmentCode"]);
                Assert.Equal("iiko-sailplay", captured.Tags["ProjectName"]);
                Assert.Equal("plugin", captured.Tags["SourceName"]);
                Assert.Equal("10.7", captured.Tags["ReleaseVersion"]);
                Assert.Equal("dev", captured.Tags["ReleaseType"]);
                Assert.Equal(SentryLevel.Warning, captured.Level);

                captured = null;
                // captured stays null, so Information is below the event minimum the plug-in sets,
                // but it is still kept as a breadcrumb.
                Log.Information("only a crumb");
                Assert.Null(captured);
                SentrySdk.ConfigureScope(scope => Assert.Equal("only a crumb", scope.Breadcrumbs.Last().Message));
            }
        }

        [Fact]
        public void StartWithoutHostApiLogsTheErrorAndStillStops()
        {
            SetHost(false);
            // Dispose must still run after the failed start and write the final stop line.
            new EntryPoint().Dispose();
            Assert.StartsWith("Error ", HostLines[0]);
            Assert.Contains("Object reference not set", HostLines[0]);
            Assert.Equal("Info Plugin stopped.", HostLines.Last());
        }

        [Fact]
        public void StopWritesModuleLineThenPluginStopped()
        {
            SetHost(true);
            new EntryPoint().Dispose();
            // The module's stop line comes second to last, before the entry point's own line.
            // Serilog renders the string project name in quotes.
            Assert.Equal("Info \"iiko-sailplay\" stopped", HostLines[HostLines.Length - 2]);
            Assert.Equal("Info Plugin stopped.", HostLines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsAndRendersWithTheFormatProvider()
        {
            SetHost(true);
            var exception = new InvalidOperationException("boom");
            // The de-DE culture renders 1.5 as 1,5. The Verbose minimum lets every level reach the
            // sink.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink(new CultureInfo("de-DE")).CreateLogger())
            {
                logger.Information("{Amount}", 1.5);
                logger.Error(exception, "failed");
                logger.Error("plain");
                logger.Warning("w");
                logger.Debug("d");
                logger.Verbose("v");
                logger.Fatal("f");
            }
            // Information maps to Info, and Error maps to Error with the exception message
            // appended. Warning, Debug, Verbose and Fatal all map to Warn.
            Assert.Equal(new[] { "Info 1,5", "Error failed boom", "Error plain", "Warn w", "Warn d", "Warn v", "Warn f" }, HostLines);
        }
    }
}
