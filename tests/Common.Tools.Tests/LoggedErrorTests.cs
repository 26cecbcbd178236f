/*
 * Checks that failures are logged as errors into a memory target. A property command whose setter
 * throws returns false and logs once under its own type's logger, naming Execute and carrying the
 * setter's message. Malformed XML logs one Error tagged Deserialize and the exception still
 * escapes.
 */
using System;
using Jalmenex.Common.Tools.UndoRedo;
using Xunit;
using SerializationHelper = Jalmenex.Common.Tools.Serialization.Serialization;

namespace Jalmenex.Common.Tools.Tests
{
    [Collection(LogCapture.Name)]
    public class LoggedErrorTests
    {
        [Fact]
        public void PropertyCommandLogsSetterFailureWithMethodName()
        {
            var log = LogCapture.Configure("${level}|${logger}|${event-properties:MethodName}|${message}");
            // The locked setter throws "read only" when Execute tries to apply "other".
            var command = new UndoRedoPropertyChangedCommand(new UndoRedoTests.Lockable { IsLocked = true }, new PropertyState("Name", "other"));

            Assert.False(command.Execute());
            Assert.Single(log.Logs);
            Assert.StartsWith("Error|" + typeof(UndoRedoPropertyChangedCommand) + "|Execute|", log.Logs[0]);
            Assert.Contains("read only", log.Logs[0]);
        }

        [Fact]
        public void DeserializeOfMalformedXmlLogsAndRethrows()
        {
            var log = LogCapture.Configure("${level}|${event-properties:MethodName}");

            Assert.ThrowsAny<Exception>(() => SerializationHelper.Deserialize("<PropertyState", typeof(PropertyState), new Type[0]));
            Assert.Equal(new[] { "Error|Deserialize" }, log.Logs);
        }
    }
}
