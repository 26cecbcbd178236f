/*
 * Checks JalmenexLogging against memory and file targets. Level helpers return the text they log
 * and pass method, parameters and extra info as event properties, while the Off variants log
 * nothing. Fixed-logger entries carry their own properties, and ReconfigLoggers and the sniffer
 * lock rewrite existing file targets in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalmenex.Common.Tools.Logging;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Jalmenex.Common.Tools.Tests
{
    [Collection(LogCapture.Name)]
    public class LoggingTests
    {
        /// <summary>
        /// One field per event property, in the order the helpers take their arguments: level,
        /// logger type, method, parameters, additional info, message.
        /// </summary>
        private const string Layout =
            "${level}|${logger}|${event-properties:MethodName}|${event-properties:Parameters}|${event-properties:AdditionalInfo}|${message}";

        private static readonly string Prefix = "|" + typeof(LoggingTests) + "|Send|port = 5|retry|";

        [Fact]
        public void MessagesLogAtTheirLevelWithProperties()
        {
            var log = LogCapture.Configure(Layout);
            var methods = new Func<Type, string, string, string, string, string>[]
            {
                JalmenexLogging.LogTraceMessage, JalmenexLogging.LogDebugMessage, JalmenexLogging.LogInfoMessage,
                JalmenexLogging.LogWarnMessage, JalmenexLogging.LogErrorMessage, JalmenexLogging.LogFatalMessage,
                JalmenexLogging.LogOffMessage
            };

            foreach (var method in methods)
            {
                Assert.Equal("sent", method(typeof(LoggingTests), "Send", "port = 5", "sent", "retry"));
            }

            // Seven calls yield six lines: LogOffMessage returns "sent" like the rest but writes
            // nothing, so the expected list stops at Fatal.
            Assert.Equal(new[] { "Trace", "Debug", "Info", "Warn", "Error", "Fatal" }.Select(l => l + Prefix + "sent"), log.Logs);
        }

        [Fact]
        public void ExceptionsLogCallersMessageTypeAndExceptionWithAdditionalInfo()
        {
            var log = LogCapture.Configure(Layout);
            var ex = new IOException("link down");
            // The exception text is the exception's type name, a newline, then the exception's own
            // string; with a message, that message is put verbatim in front.
            string exceptionText = typeof(IOException) + Environment.NewLine + ex;
            string text = "Send failed: " + exceptionText;
            var withMessage = new Func<Type, string, string, string, Exception, string, string>[]
            {
                JalmenexLogging.LogTraceException, JalmenexLogging.LogDebugException, JalmenexLogging.LogInfoException,
                JalmenexLogging.LogWarnException, JalmenexLogging.LogErrorException, JalmenexLogging.LogFatalException,
                JalmenexLogging.LogOffException
            };
            var withoutMessage = new Func<Type, string, string, Exception, string, string>[]
            {
                JalmenexLogging.LogTraceException, JalmenexLogging.LogDebugException, JalmenexLogging.LogInfoException,
                JalmenexLogging.LogWarnException, JalmenexLogging.LogErrorException, JalmenexLogging.LogFatalException,
                JalmenexLogging.LogOffException
            };

            foreach (var method in withMessage)
            {
                Assert.Equal(text, method(typeof(LoggingTests), "Send", "port = 5", "Send failed: ", ex, "retry"));
            }
            foreach (var method in withoutMessage)
            {
                Assert.Equal(exceptionText, method(typeof(LoggingTests), "Send", "port = 5", ex, "retry"));
            }

            var levels = new[] { "Trace", "Debug", "Info", "Warn", "Error", "Fatal" };
            // All six lines with a message come first, then the six without, matching call order;
            // again the Off overloads add no line.
            Assert.Equal(levels.Select(l => l + Prefix + text).Concat(levels.Select(l => l + Prefix + exceptionText)), log.Logs);
        }

        [Fact]
        public void MethodStartingFinishedLogsResourceTextsAndFlattensDictionaries()
        {
            var log = LogCapture.Configure(Layout);
            var parameters = new Dictionary<string, object> { { "port", 5 }, { "id", null } };

            JalmenexLogging.LogMethodStartingFinished(typeof(LoggingTests), "Open", "port = 5", true);
            // false selects the finished text; the parameters dictionary is flattened into the
            // Parameters property and the extra dictionary into AdditionalInfo.
            JalmenexLogging.LogMethodStartingFinished(typeof(LoggingTests), "Open", parameters, false,
                new Dictionary<string, object> { { "user", "ann" } });

            // Both are Trace entries whose message is the unformatted template with its
            // placeholders. Pairs render as "key = value" joined by ", ", and a null value renders
            // as " (null)" after "id = ", hence the two spaces.
            Assert.Equal(new[]
            {
                "Trace|" + typeof(LoggingTests) + "|Open|port = 5||{0}: {1} has just started {2}",
                "Trace|" + typeof(LoggingTests) + "|Open|port = 5, id =  (null)|user = ann|{0}: {1} has finished {2}"
            }, log.Logs);
            Assert.Equal("Open(port = 5, id =  (null))", JalmenexLogging.FormatAsMethodParameters("Open", parameters));
            // A null or empty dictionary gives the bare method name, without parentheses.
            Assert.Equal("Open", JalmenexLogging.FormatAsMethodParameters("Open", null));
            Assert.Equal("Open", JalmenexLogging.FormatAsMethodParameters("Open", new Dictionary<string, object>()));
        }

        [Fact]
        public void ElapsedTimeSnifferPacketAndWatchGoToTheirLoggers()
        {
            // Properties are printed back to back with no separator, so any property an entry
            // lacks renders empty and the rest run together.
            var log = LogCapture.Configure("${logger}|${event-properties:MethodName}|${event-properties:Logger}|${event-properties:Elapsed}"
                + "${event-properties:Index}${event-properties:Protocol}${event-properties:ProtocolDescription}"
                + "${event-properties:Name}${event-properties:Value}${event-properties:Source}");

            JalmenexLogging.LogElapsedTime(typeof(LoggingTests), "Send", TimeSpan.FromMilliseconds(1500));
            JalmenexLogging.LogSnifferPacket("1", "t", "eth0", "eth1", "TCP", "60", "data", "d", "00", "tcp/ip");
            JalmenexLogging.LogWatch("t", "speed", "12", "gw");

            // Elapsed is in seconds, so 1500 ms gives 1.5, and the calling type goes to the Logger
            // property, not the logger name. Only the first, fifth and last sniffer arguments
            // show, as Index, Protocol and ProtocolDescription.
            Assert.Equal(new[]
            {
                "TimeElapsedLogger|Send|" + typeof(LoggingTests) + "|1.5",
                "GatewaySnifferLogger|||1TCPtcp/ip",
                "WatchLogger|||speed12gw"
            }, log.Logs);
        }

        [Fact]
        public void ReconfigLoggersPutsEachFileTargetInItsFolderAndSnifferLockTouchesOnlySniffer()
        {
            // A fresh folder under the temp path, so runs do not share files; finally deletes it.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var config = new LoggingConfiguration();
            // Each path holds the {LOGDIRECTORY} placeholder that ReconfigLoggers replaces;
            // KeepFileOpen starts false so the lock's change can be seen.
            var targets = new[] { "gatewaySniffer", "watch", "app" }
                .Select(name => new FileTarget(name) { FileName = "{LOGDIRECTORY}/" + name + ".log", Layout = "${message}", KeepFileOpen = false })
                .ToArray();
            foreach (var target in targets)
            {
                config.AddRuleForAllLevels(target);
            }
            LogManager.Configuration = config;

            try
            {
                // The log folder is passed with trailing backslashes, yet the rendered path has
                // none, so trailing separators are dropped before the file name is joined.
                JalmenexLogging.ReconfigLoggers(root + "/logs\\\\", root + "/sniffer", root + "/watch");
                JalmenexLogging.LogInfoMessage(typeof(LoggingTests), "Send", "", "hello");
                JalmenexLogging.LockSnifferLogFile();

                // Targets are matched by name: gatewaySniffer goes to the sniffer folder, watch to
                // the watch folder, and app to the log folder.
                Assert.Equal(new[] { root + "/sniffer/gatewaySniffer.log", root + "/watch/watch.log", root + "/logs/app.log" },
                    targets.Select(t => t.FileName.Render(LogEventInfo.CreateNullEvent())));
                // Locking changes only the sniffer target, which keeps its file open and forbids
                // deletion; unlocking puts both settings back.
                Assert.Equal(new[] { true, false, false }, targets.Select(t => t.KeepFileOpen));
                Assert.Equal(new[] { false, true, true }, targets.Select(t => t.EnableFileDelete));

                JalmenexLogging.UnLockSnifferLogFile();
                Assert.False(targets[0].KeepFileOpen);
                Assert.True(targets[0].EnableFileDelete);

                LogManager.Flush();
                // The message reached app.log through the rewritten target; Trim drops the line
                // ending the file target appends.
                Assert.Equal("hello", File.ReadAllText(root + "/logs/app.log").Trim());
            }
            finally
            {
                LogManager.Configuration = null;
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }
    }
}
