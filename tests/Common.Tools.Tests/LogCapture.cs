using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Jalmenex.Common.Tools.Tests
{
    /// <summary>
    /// NLog's configuration is global, so every test that configures it runs in this collection, one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class LogCapture
    {
        public const string Name = "NLog";

        public static MemoryTarget Configure(string layout)
        {
            var target = new MemoryTarget("memory") { Layout = layout };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;
            return target;
        }
    }
}
