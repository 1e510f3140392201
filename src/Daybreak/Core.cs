/*
 * The framework's core services: a log file in the temp folder, a call wrapper that turns an
 * exception into a logged failure, and the button labels that every page shares.
 */
using System;
using System.IO;
using fbt;

namespace Daybreak.Core
{
    public static class Lumberjack
    {
        public enum Severity { Debug, Info, Error }

        private static readonly object _lock = new object();
        private static readonly string _logPath = Path.Combine(Path.GetTempPath(), "LinkSetup.log");

        /// <summary>
        /// Appends one timestamped line; the lock keeps lines from the UI and worker threads whole.
        /// </summary>
        public static void Log(Severity severity, string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_logPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{severity}] {message}{Environment.NewLine}");
            }
        }
    }

    public static class Mixins
    {
        /// <summary>
        /// Returns the call's result; an exception is logged under the type and method names and
        /// counts as false.
        /// </summary>
        public static bool SafeCallMixin(Func<bool> call, string typeName, string methodName)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $@"{typeName}.{methodName} failed: {ex}");
                return false;
            }
        }
    }

    public static class L10n
    {
        public static string Cancel => fb.t("Cancel", "Button label to abandon the current action.");
        public static string Exit => fb.t("Exit", "Button label to quit the installer.");
    }
}
