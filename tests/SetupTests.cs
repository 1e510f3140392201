/*
 * InstallRegisterDllStep on a real session, with the cmd.exe and regsvr32 stand-ins of stubs/ on
 * PATH or without them.
 */
using System;
using System.IO;
using System.Threading;
using Dawn.Setup;
using Xunit;

namespace Dawn.Tests
{
    public class SetupTests
    {
        /// <summary>
        /// One extracted and registered file is expected per entry, so this array's length is
        /// compared with the line count of the registration list.
        /// </summary>
        private static readonly string[] Filters = { "magicdsfilterQuest2.dll", "magicdsfilterQuest3.dll", "magicdsfilterQuest3s.dll", "magicdsfilterQuestPro.dll" };
        /// <summary>
        /// PATH is captured once when the type initializes, so each test can put stubs in front of
        /// the original value or restore it without stacking earlier prefixes.
        /// </summary>
        private static readonly string SystemPath = Environment.GetEnvironmentVariable("PATH");

        [Fact]
        public void InstallExtractsAndRegistersTheFourFiltersAndUninstallUnregistersThem()
        {
            var list = Path.GetTempFileName();
            // The test reads this file to see what was registered: after Install it must hold one
            // line per filter path, and after Uninstall no lines.
            Environment.SetEnvironmentVariable("REGSVR32_LIST", list);
            // Putting stubs first on PATH means its programs are found before any of the same name
            // elsewhere on PATH.
            Environment.SetEnvironmentVariable("PATH", SessionTests.Stubs + Path.PathSeparator + SystemPath);
            var session = SessionTests.StubSession();
            var tracker = new InstallProgressTracker();
            var percentDone = 0;
            // Only the last reported percent is kept, and it must end at 1 after Install.
            tracker.ProgressChanged += (sender, percent) => percentDone = percent;
            var step = new InstallRegisterDllStep(session, CancellationToken.None, tracker);

            Assert.True(step.Install());
            var supportPath = session.GetSupportPath("oculus-librarian");
            var registered = File.ReadAllLines(list);
            Assert.Equal(Filters.Length, registered.Length);
            foreach (var filter in Filters)
            {
                var path = Path.Combine(supportPath, filter);
                // The content prefix names each file's own filter, so files that are swapped,
                // empty or missing fail here.
                Assert.StartsWith("Placeholder for " + filter, File.ReadAllText(path));
                Assert.Contains(path, registered);
            }
            Assert.Equal(1, percentDone);

            Assert.True(step.Uninstall());
            Assert.Empty(File.ReadAllLines(list));
        }

        [Fact]
        public void StepFailsWithoutARegistrarOnceCancelledOrWhenRegistrationFails()
        {
            var session = SessionTests.StubSession();
            Environment.SetEnvironmentVariable("PATH", SessionTests.Stubs + Path.PathSeparator + SystemPath);
            // With an already-cancelled token, Install returns false and no Support folder exists
            // afterwards, so cancellation is checked before anything is extracted.
            Assert.False(new InstallRegisterDllStep(session, new CancellationToken(true), new InstallProgressTracker()).Install());
            Assert.False(Directory.Exists(Path.Combine(session.InstallPath, "Support")));

            // The list path sits inside a folder that does not exist, so the registration cannot
            // record its output and Install must return false.
            Environment.SetEnvironmentVariable("REGSVR32_LIST", Path.Combine(session.InstallPath, "missing", "list"));
            Assert.False(new InstallRegisterDllStep(session, CancellationToken.None, new InstallProgressTracker()).Install());

            // Restoring the original PATH removes stubs, so no registrar is found; it also leaves
            // PATH as it was for later tests.
            Environment.SetEnvironmentVariable("PATH", SystemPath);
            Assert.False(new InstallRegisterDllStep(session, CancellationToken.None, new InstallProgressTracker()).Install());
        }
    }
}
