/*
 * A session over the stub config, an unreachable one, and install paths with and without room;
 * and the native processor check against /proc/cpuinfo.
 */
using System;
using System.IO;
using System.Linq;
using Daybreak.Win32;
using Xunit;

namespace Dawn.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Stubs goes four directory levels above the test binaries' base directory to a folder
        /// named stubs, and GetFullPath collapses the ".." segments so the result can become a file
        /// URI or a PATH entry.
        /// </summary>
        internal static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

        /// <summary>
        /// A session whose config has loaded and whose Program Files is a new temp folder.
        /// </summary>
        internal static DawnSession Session(string configUri)
        {
            // Each call gets a new GUID-named folder so it never reuses an earlier run's files,
            // but ProgramFiles is a process-wide variable, so each call replaces the value the
            // previous call set.
            var programFiles = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(programFiles);
            Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
            var session = new DawnSession(DawnFlags.Parse(new[] { "--config", configUri }));
            // Tests read Config and InstallPath as soon as this returns, so the config load is
            // awaited here first.
            session.AwaitConfig();
            return session;
        }

        internal static DawnSession StubSession() => Session(new Uri(Path.Combine(Stubs, "config.json")).AbsoluteUri);

        [Fact]
        public void SessionLoadsTheStubConfig()
        {
            var session = StubSession();
            Assert.Equal(5, session.Config.Applications.Count);
            Assert.Contains(session.Config.Applications, app => app.CanonicalName == "oculus-librarian");
            Assert.Equal(2, session.Config.Gestalt);
            Assert.True(session.CleanInstall);
            Assert.NotNull(session.InstallPath);
        }

        [Fact]
        public void AnUnreachableConfigLeavesConfigNull()
        {
            // Port 9 on the loopback address normally has no listener, so the load fails; the
            // session is still built and awaited without throwing, and only Config is left null.
            Assert.Null(Session("http://127.0.0.1:9/config.json").Config);
        }

        [Fact]
        public void InstallPathIsNullWhenTheDriveLacksTheRequiredSpace()
        {
            var config = Path.GetTempFileName();
            // The doubled braces are literal braces in the interpolated verbatim string, so the
            // file holds { "RequiredDiskSpace": 9223372036854775807 }, more than any drive can
            // have free.
            File.WriteAllText(config, $@"{{ ""RequiredDiskSpace"": {long.MaxValue} }}");
            Assert.Null(Session(new Uri(config).AbsoluteUri).InstallPath);
        }

        [Fact]
        public void NativeSse42CheckAgreesWithCpuinfo()
        {
            // Only the first "flags" line is used, and Contains on the split array needs an exact
            // token, so "sse4_2" is not matched inside a longer flag name.
            var flags = File.ReadLines("/proc/cpuinfo").First(line => line.StartsWith("flags")).Split(' ');
            Assert.Equal(flags.Contains("sse4_2"), Native.IsSSE42OrLater());
        }
    }
}
