/*
 * Wraps NLog so callers log through static methods that take the calling type, a method name,
 * parameter text and extra information, which are attached to each event as named properties for
 * the configured layouts. The message and exception helpers all funnel into one private Log that
 * looks up a logger named after the type, builds a LogEventInfo and returns the logged text.
 * Elapsed times, sniffer packets and watch values go instead to three fixed logger names, each
 * with its own set of properties. The reconfiguration methods edit the file targets of the current
 * global configuration in place and then reapply it, so they affect every logger in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Targets;
using Jalmenex.Common.Tools.Extensions;

namespace Jalmenex.Common.Tools.Logging
{
    public static class JalmenexLogging
    {
        /// <summary>
        /// The logger is named with the type's full name from ToString, so a type Gw.Port gets the
        /// logger "Gw.Port" and configuration rules can match on namespace patterns.
        /// </summary>
        private static Logger GetLogger(Type t)
        {
            return LogManager.GetLogger(t.ToString());
        }

        /// <summary>
        /// This methods allows changing of cite path and snifferpath during runtime and reconfigure loggers (hopefully).
        /// </summary>
        /// <param name="logPath">Path to folder where logs of applicaiton will be saved.</param>
        /// <param name="snifferLogPath">Path to folder where logs of gateway sniffer logger will be saved.</param>
        /// <param name="watchLogPath">Path to folder where logs of guardian watch logger will be saved.</param>
        public static void ReconfigLoggers(string logPath, string snifferLogPath, string watchLogPath)
        {
            // This edits the live configuration object: its targets are changed in place, and the
            // object is set back afterwards so NLog picks up the new file names.
            LoggingConfiguration logConfig = LogManager.Configuration;

            // Only file targets are touched. Each one gets the sniffer folder, the watch folder or
            // the general log folder, chosen by its configured target name.
            foreach (FileTarget target in logConfig.AllTargets.Where(x => x is FileTarget).Cast<FileTarget>())
            {
                if (target.Name == "gatewaySniffer")
                {
                    // Single quotes are stripped from the layout's text form, and the literal
                    // {LOGDIRECTORY} is replaced with the folder minus trailing backslashes. For
                    // example, "C:\Logs\" turns "{LOGDIRECTORY}\gw.log" into "C:\Logs\gw.log".
                    // Once replaced, the placeholder is gone, so a later call leaves this file
                    // name as it is.
                    var newFileValue = target.FileName.ToString()
                        .Replace("'", "")
                        .Replace("{LOGDIRECTORY}",
                            snifferLogPath.TrimEnd('\\'));

                    // Assigning the string converts it back into a layout for the target.
                    target.FileName = newFileValue;
                }
                else if (target.Name == "watch")
                {
                    var newFileValue = target.FileName.ToString()
                        .Replace("'", "")
                        .Replace("{LOGDIRECTORY}",
                            watchLogPath.TrimEnd('\\'));

                    target.FileName = newFileValue;
                }
                else
                {
                    // Every other file target, whatever its name, takes the general log folder.
                    var newFileValue = target.FileName.ToString()
                        .Replace("'", "")
                        .Replace("{LOGDIRECTORY}", logPath.TrimEnd('\\'));

                    target.FileName = newFileValue;
                }
            }

            // Reassigning the configuration reinitialises the targets, and ReconfigExistingLoggers
            // refreshes loggers that were already handed out so they also write to the new paths.
            LogManager.Configuration = logConfig;
            LogManager.ReconfigExistingLoggers();
        }

        /// <summary>
        /// Locks log file for Gateway Sniffer logger (sets KeepFileOpen property to true).
        /// </summary>
        public static void LockSnifferLogFile()
        {
            // This follows the same edit-and-reapply pattern as ReconfigLoggers but touches only
            // the file target named gatewaySniffer. If no such target exists, nothing changes, but
            // the configuration is still reapplied.
            LoggingConfiguration logConfig = LogManager.Configuration;

            foreach (
                var target in
                    logConfig.AllTargets.Where(x => x is FileTarget).Cast<FileTarget>())
            {
                if (target.Name == "gatewaySniffer")
                {
                    // NLog keeps the file handle open between writes instead of reopening it for
                    // each event, and it is told not to delete the file. UnLockSnifferLogFile sets
                    // both back.
                    target.KeepFileOpen = true;
                    target.EnableFileDelete = false;
                }
            }

            LogManager.Configuration = logConfig;
            LogManager.ReconfigExistingLoggers();
        }

        /// <summary>
        /// This reverses LockSnifferLogFile: the sniffer target reopens the file for each write
        /// again, file deletion is re-enabled, and the configuration is reapplied.
        /// </summary>
        public static void UnLockSnifferLogFile()
        {
            LoggingConfiguration logConfig = LogManager.Configuration;

            foreach (
                var target in
                    logConfig.AllTargets.Where(x => x is FileTarget).Cast<FileTarget>())
            {
                if (target.Name == "gatewaySniffer")
                {
                    target.KeepFileOpen = false;
                    target.EnableFileDelete = true;
                }
            }

            LogManager.Configuration = logConfig;
            LogManager.ReconfigExistingLoggers();
        }

        private static string MakeMessage(Exception ex)
        {
            // The exception text is built as its type name, a line break, and then the exception's
            // full ToString output.
            return $"{ex.GetType()}{Environment.NewLine}{ex}";
        }

        private static string MakeMessage(string message, Exception ex)
        {
            // The caller's message sits directly before the exception type name. For example,
            // "Send failed: " with an IOException gives "Send failed: System.IO.IOException", a
            // new line, and then the exception text.
            return $"{message}{ex.GetType()}{Environment.NewLine}{ex}";
        }

        /// <summary>
        /// This composes the exception text, logs it at the given level through the common Log
        /// path, and returns the composed text rather than the original message.
        /// </summary>
        private static string LogException(Type type, LogLevel level, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            string fullMessage = MakeMessage(message, ex);

            Log(type, level, methodName, parameters, fullMessage, additionalInfo);

            return fullMessage;
        }

        private static string LogException(Type type, LogLevel level, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            string fullMessage = MakeMessage(ex);

            Log(type, level, methodName, parameters, fullMessage, additionalInfo);

            return fullMessage;
        }

        #region messages

        /// <summary>
        /// Each level-specific method in this region only picks the LogLevel, logs the message, and
        /// returns it unchanged.
        /// </summary>
        public static string LogDebugMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Debug, methodName, parameters, message, additionalInfo);
        }

        public static string LogErrorMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Error, methodName, parameters, message, additionalInfo);
        }

        public static string LogFatalMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Fatal, methodName, parameters, message, additionalInfo);
        }

        public static string LogInfoMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Info, methodName, parameters, message, additionalInfo);
        }

        public static string LogOffMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Off, methodName, parameters, message, additionalInfo);
        }

        public static string LogTraceMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Trace, methodName, parameters, message, additionalInfo);
        }

        public static string LogWarnMessage(Type type, string methodName, string parameters, string message,
            string additionalInfo = "")
        {
            return Log(type, LogLevel.Warn, methodName, parameters, message, additionalInfo);
        }

        #endregion

        #region exceptions

        /// <summary>
        /// These overloads log only the composed exception text. The variants further down that
        /// take a message put the caller's message in front of it.
        /// </summary>
        public static string LogDebugException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Debug, methodName, parameters, ex, additionalInfo);
        }

        public static string LogErrorException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Error, methodName, parameters, ex, additionalInfo);
        }

        public static string LogFatalException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Fatal, methodName, parameters, ex, additionalInfo);
        }

        public static string LogInfoException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Info, methodName, parameters, ex, additionalInfo);
        }

        public static string LogOffException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Off, methodName, parameters, ex, additionalInfo);
        }

        public static string LogTraceException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Trace, methodName, parameters, ex, additionalInfo);
        }

        public static string LogWarnException(Type type, string methodName, string parameters, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Warn, methodName, parameters, ex, additionalInfo);
        }

        public static string LogDebugException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Debug, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogErrorException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Error, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogFatalException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Fatal, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogInfoException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Info, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogOffException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Off, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogTraceException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Trace, methodName, parameters, message, ex, additionalInfo);
        }

        public static string LogWarnException(Type type, string methodName, string parameters, string message, Exception ex,
            string additionalInfo = "")
        {
            return LogException(type, LogLevel.Warn, methodName, parameters, message, ex, additionalInfo);
        }

        #endregion

        /// <summary>
        /// The type's logger is resolved on every call, and the message passed in is returned, so
        /// the public helpers hand back exactly the text that was logged.
        /// </summary>
        private static string Log(Type type, LogLevel level, string methodName, string parameters, string message,
            string additionalInfo)
        {
            Log(GetLogger(type), level, methodName, parameters, message, additionalInfo);

            return message;
        }

        private static void Log(Logger logger, LogLevel level, string methodName, string parameters, string message,
            string additionalInfo)
        {
            // MethodName, Parameters and AdditionalInfo travel as event properties rather than in
            // the message, so they appear in output only where a target layout reads these keys.
            LogEventInfo logEvent = new LogEventInfo(level, logger.Name, message);

            logEvent.Properties["MethodName"] = methodName;
            logEvent.Properties["Parameters"] = parameters;
            logEvent.Properties["AdditionalInfo"] = additionalInfo;

            // Whether anything is written depends on the current configuration's rules for this
            // logger name and level.
            logger.Log(logEvent);
        }

        public static void LogElapsedTime(Type type, string methodName, TimeSpan elapsedTime)
        {
            // The type's logger is fetched only for its name, which goes into the Logger property.
            // The event itself goes to the fixed TimeElapsedLogger.
            Logger typeLogger = GetLogger(type);
            Logger logger = LogManager.GetLogger("TimeElapsedLogger");

            // The message is empty and the level is Trace; all the data is carried in the
            // properties.
            LogEventInfo logEvent = new LogEventInfo(LogLevel.Trace, logger.Name, "");

            logEvent.Properties["MethodName"] = methodName;
            logEvent.Properties["Logger"] = typeLogger.Name;
            // The time is stored as fractional seconds, so a TimeSpan of 1500 ms becomes 1.5.
            logEvent.Properties["Elapsed"] = elapsedTime.TotalSeconds;
            logger.Log(logEvent);
        }

        public static void LogSnifferPacket(string index, string time, string sourceInterface, string receiverInterface, string protocol,
            string length, string type, string description, string rawData, string protocolDescription)
        {
            // Every packet goes to the fixed GatewaySnifferLogger at Trace level with an empty
            // message. All ten fields are passed through as strings without checking or
            // formatting.
            Logger logger = LogManager.GetLogger("GatewaySnifferLogger");

            LogEventInfo logEvent = new LogEventInfo(LogLevel.Trace, logger.Name, "");

            logEvent.Properties["Index"] = index;
            logEvent.Properties["Time"] = time;
            logEvent.Properties["SourceInterface"] = sourceInterface;
            logEvent.Properties["ReceiverInterface"] = receiverInterface;
            logEvent.Properties["Protocol"] = protocol;
            logEvent.Properties["Length"] = length;
            logEvent.Properties["Type"] = type;
            logEvent.Properties["Description"] = description;
            logEvent.Properties["RawData"] = rawData;
            logEvent.Properties["ProtocolDescription"] = protocolDescription;

            logger.Log(logEvent);
        }

        public static void LogWatch(string time, string name, string value, string source)
        {
            // Watch entries likewise go to the fixed WatchLogger at Trace level, with the four
            // values carried only as event properties.
            Logger logger = LogManager.GetLogger("WatchLogger");

            LogEventInfo logEvent = new LogEventInfo(LogLevel.Trace, logger.Name, "");

            logEvent.Properties["Time"] = time;
            logEvent.Properties["Name"] = name;
            logEvent.Properties["Value"] = value;
            logEvent.Properties["Source"] = source;

            logger.Log(logEvent);
        }

        public static string LogMethodStartingFinished(Type type, string method, string parameters, bool starting,
            string additionalInfo = "")
        {
            // The flag only selects between the resource texts for method start and method end;
            // both are logged at Trace level.
            if (starting)
            {
                return LogTraceMessage(type, method, parameters, LoggingResources.InfoMethodStarting, additionalInfo);
            }

            return LogTraceMessage(type, method, parameters, LoggingResources.InfoMethodFinished, additionalInfo);
        }

        public static string LogMethodStartingFinished(Type type, string method, IDictionary<string, object> parameters, bool starting,
            IDictionary<string, object> otherValues = null)
        {
            // Both dictionaries are flattened into key = value text, and a null otherValues
            // becomes an empty string for the additional-info property.
            string stringParams = FormatAsParameters(parameters);
            string otherValuesStr = FormatAsParameters(otherValues);

            return LogMethodStartingFinished(type, method, stringParams, starting, otherValuesStr);
        }

        public static string FormatAsParameters(IDictionary<string, object> values)
        {
            StringBuilder builder = new StringBuilder();

            // A null dictionary gives an empty string, and an empty dictionary gives the same
            // result.
            if (values == null)
            {
                return builder.ToString();
            }

            foreach (var i in values)
            {
                // A separator goes before every entry except the first, so {port: 5, id: null}
                // yields "port = 5, id = " followed by the null placeholder text. Entries appear
                // in the dictionary's enumeration order.
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(i.Key);
                builder.Append(" = ");
                // Non-null values are appended in their ToString form through
                // StringBuilder.Append(object).
                builder.Append(i.Value ?? LoggingResources.TxtNullValue);
            }

            return builder.ToString();
        }

        public static string FormatAsMethodParameters(string methodName, IDictionary<string, object> parameters)
        {
            string result = methodName;
            string stringParams = FormatAsParameters(parameters);

            // Parentheses are added only when formatting produced visible text, so "Open" with
            // {port: 5} gives "Open(port = 5)", while a null or empty dictionary gives just
            // "Open".
            if (!string.IsNullOrWhiteSpace(stringParams))
            {
                result = $"{methodName}({stringParams})";
            }

            return result;
        }
    }
}
