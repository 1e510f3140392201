/*
 * Registers four capture filter DLLs with the system during install and unregisters them during
 * uninstall, as one setup step. Each DLL is first written out of the installer's embedded
 * resources into a support directory obtained from the session, then handed to regsvr32 in a
 * hidden, elevated process. Both directions chain the four calls with &&, so the first failure
 * stops the rest and fails the step.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Daybreak.Core;
using Dawn.Gooey;

namespace Dawn.Setup
{
    public class InstallRegisterDllStep : SetupStep
    {
        /// <summary>
        /// Counts for one percent of the whole setup's progress.
        /// </summary>
        public override int PercentOfTotalSetup => 1;

        public InstallRegisterDllStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker)
            : base(session, token, tracker)
        {
        }
        
        protected override bool InstallImpl()
        {
            // Because && short-circuits, a failure on the second DLL leaves the third and fourth
            // unregistered and returns false at once.
            return InstallDLL("magicdsfilterQuest2.dll") &&
                   InstallDLL("magicdsfilterQuest3.dll") &&
                   InstallDLL("magicdsfilterQuest3s.dll") &&
                   InstallDLL("magicdsfilterQuestPro.dll");
        }

        protected override bool UninstallImpl()
        {           
            return UninstallDLL("magicdsfilterQuest2.dll") &&
                   UninstallDLL("magicdsfilterQuest3.dll") &&
                   UninstallDLL("magicdsfilterQuest3s.dll") &&
                   UninstallDLL("magicdsfilterQuestPro.dll");
        }

        private bool InstallDLL(string directshowDllName)
        {
            var destinationDir = _session.GetSupportPath("oculus-librarian");

            Assets.ExtractAsset(destinationDir, directshowDllName);
            var filePath = Path.Combine(destinationDir, directshowDllName);
            // cmd /c runs regsvr32 and then exits with its exit code; /s suppresses regsvr32's
            // message boxes, and the path is quoted so directories containing spaces stay one
            // argument.
            var args = $@"/c regsvr32 /s ""{filePath}""";
            // The "runas" verb with UseShellExecute asks Windows for elevation, since registering
            // COM servers writes machine-wide registry keys; a declined prompt makes Process.Start
            // throw, which lands in the catch and returns false.
            var startInfo = new ProcessStartInfo("cmd.exe", args)
            {
                UseShellExecute = true,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden
            };
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    // Blocks until regsvr32 finishes, so the next DLL is handled only after this
                    // one.
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Lumberjack.Log(Lumberjack.Severity.Error, $@"regsvr32 failed to register magic directshow filter, exit code {process.ExitCode}.");
                        return false;
                    }
                    Lumberjack.Log(Lumberjack.Severity.Info, "Successfully register magic directshow filter.");
                }
            }
            catch (Exception ex)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $@"An error occurred install magic directshow filter: {ex}");
                return false;
            }
            return true;
        }

        private bool UninstallDLL(string directshowDllName)
        {
            var destinationDir = _session.GetSupportPath("oculus-librarian");

            Assets.ExtractAsset(destinationDir, directshowDllName);

            var filePath = Path.Combine(destinationDir, directshowDllName);
            // /u unregisters and /s keeps it silent; here regsvr32 is launched directly rather
            // than through cmd.
            var args = $@"/u /s ""{filePath}""";
            var startInfo = new ProcessStartInfo("regsvr32.exe", args)
            {
                UseShellExecute = true,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden
            };
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Lumberjack.Log(Lumberjack.Severity.Error, $@"regsvr32 failed to unregister magic directshow filter, exit code {process.ExitCode}.");
                        return false;
                    }
                    Lumberjack.Log(Lumberjack.Severity.Info, "Successfully unregister magic directshow filter.");
                }
            }
            catch (Exception ex)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $@"An error occurred unregister magic directshow filter: {ex}");
                return false;
            }
            return true;
        }
    }
}
