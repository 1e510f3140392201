/*
 * Gates installation on a fixed sequence of machine and configuration checks, each reporting pass
 * or fail and supplying the error page for its failure. PreflightPhase.RunChecks runs them in
 * order, stops at the first failure and returns that check so its ErrorPanel can be shown, or
 * returns null when all pass. Several checks read the shared DawnSession, and later ones assume
 * earlier ones passed; the gestalt check, for example, dereferences the config the initialisation
 * check waited for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using Microsoft.Win32;
using Daybreak.Core;
using Daybreak.Win32;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    internal class CpuArchitectureCheck : PreflightCheck
    {
        /// <summary>
        /// Static, so once a missing native DLL is seen it stays false for the life of the process,
        /// and every later ErrorPanel read from any instance reports the load failure.
        /// </summary>
        private static bool LoadedDll = true;

        protected override bool RunCheckImpl()
        {
            try
            {
                // A DllNotFoundException from the native call is reported with a different page
                // from a CPU that simply lacks the instruction set.
                return Native.IsSSE42OrLater();
            }
            catch (DllNotFoundException)
            {
                LoadedDll = false;
                return false;
            }
        }

        public override ErrorPanel ErrorPanel
        {
            get
            {
                if (!LoadedDll)
                {
                    return new InstallFailedAVErrorContent().GetPanel();
                }
                return new UnsupportedCpuErrorContent().GetPanel();
            }
        }
    }

    public class ConfigInitialisedCheck : PreflightCheck
    {
        private readonly DawnSession _session;

        public ConfigInitialisedCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            // Waits through AwaitConfig first; a config that is still null afterwards fails the
            // check.
            _session.AwaitConfig();
            return _session.Config != null;
        }

        public override ErrorPanel ErrorPanel => new ConnectionFailureErrorContent().GetPanel();
    }

    public class ConfigGestaltCheck : PreflightCheck
    {
        private readonly DawnSession _session;

        public ConfigGestaltCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            var availableApplications = new HashSet<string>(_session.Config.Applications.Select(app => app.CanonicalName));
            // Passes only when Gestalt is 2 or lower and all five required applications are
            // listed; a Gestalt of 3, or a config missing any one name, shows the
            // outdated-installer page. Config is dereferenced without a null test, relying on
            // ConfigInitialisedCheck running earlier.
            return _session.Config.Gestalt <= 2
                   && availableApplications.Contains("oculus-librarian")
                   && availableApplications.Contains("oculus-runtime")
                   && availableApplications.Contains("oculus-drivers")
                   && availableApplications.Contains("oculus-home")
                   && availableApplications.Contains("oculus-client");
        }

        public override ErrorPanel ErrorPanel => new OutdatedInstallerErrorContent().GetPanel();
    }

    public class InstallLocationCheck : PreflightCheck
    {
        private readonly DawnSession _session;

        public InstallLocationCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            // only enforced on a fresh install
            if (!_session.CleanInstall)
            {
                return true;
            }
            return _session.InstallPath != null;
        }

        public override ErrorPanel ErrorPanel
        {
            get
            {
                // The same formatted required size appears in either message; a drive-letter
                // override switches to the page saying the chosen drive is ineligible rather than
                // short of space.
                var formattedSize = Shlwapi.FormatByteSize(_session.Config.RequiredDiskSpace);
                if (_session.Flags.DriveLetterOverride != null)
                {
                    return new IneligibleDriveSelectedErrorContent(formattedSize).GetPanel();
                }
                return new InsufficientDiskSpaceErrorContent(formattedSize).GetPanel();
            }
        }
    }

    public class OsVersionCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            var osVersion = WindowsEnvironment.OSVersion;
            if (osVersion == null)
            {
                return false;
            }

            if (!WindowsEnvironment.Is64Bit)
            {
                return false;
            }

            // Anything below 6.1 build 7601 fails, and 6.2 is rejected on its own, so 6.1.7601 and
            // 6.3 pass while any 6.2 build does not; a null version or a non-64-bit system has
            // already failed above.
            var win7SP1 = new Version(6, 1, 7601);
            if (osVersion < win7SP1)
            {
                return false;
            }

            if (osVersion.Major == 6 && osVersion.Minor == 2)
            {
                return false;
            }
            return true;
        }

        public override ErrorPanel ErrorPanel => new BadOsVersionErrorContent().GetPanel();
    }

    public abstract class PreflightCheck
    {
        public abstract ErrorPanel ErrorPanel { get; }

        protected abstract bool RunCheckImpl();

        public bool RunCheck()
        {
            // Delegates to Mixins.SafeCallMixin, passing the implementation along with the
            // concrete type name and method name.
            return Mixins.SafeCallMixin(RunCheckImpl, GetType().ToString(), nameof(RunCheck));
        }
    }

    public class HotfixCheck : PreflightCheck
    {
        private const string DirectXHotfixId = "KB2670838";
        private const string Sha2HotfixId = "KB3033929";

        private readonly DawnSession _session;

        public HotfixCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            if (_session.Flags.BypassHotfixCheck)
            {
                return true;
            }

            // Reads Environment.OSVersion here rather than WindowsEnvironment, and only version
            // 6.1 is queried; every other version passes.
            var osVersion = Environment.OSVersion.Version;
            // hotfix check only applies to Windows 7
            if (osVersion.Major == 6 && osVersion.Minor == 1)
            {
                using (var query = new ManagementObjectSearcher(new ObjectQuery($@"SELECT * FROM Win32_QuickFixEngineering WHERE HotFixID = ""{DirectXHotfixId}"" OR HotFixID = ""{Sha2HotfixId}""")))
                using (var hotfixes = query.Get())
                {
                    // The query matches either hotfix ID, so a count of exactly two means both are
                    // installed; one or zero fails.
                    return hotfixes.Count == 2;
                }
            }
            return true;
        }

        public override ErrorPanel ErrorPanel => new MissingHotfixesErrorContent().GetPanel();
    }

    public class PreflightPhase
    {
        public static PreflightCheck RunChecks(DawnSession session, CancellationToken token, bool knownLocation = false)
        {
            // Order matters: config must be initialised before the gestalt and location checks
            // read it, and the first failure ends the run.
            PreflightCheck[] checks =
            {
                new ConfigInitialisedCheck(session),
                new ConfigGestaltCheck(session),
                new CpuArchitectureCheck(),
                new OsVersionCheck(),
                new HotfixCheck(session),
                new InstallLocationCheck(session),
                new RuntimeInstalledCheck(),
                new RebootScheduledCheck(),
            };

            Lumberjack.Log(Lumberjack.Severity.Debug, "Starting preflight checks.");
            foreach (var check in checks)
            {
                // Cancellation is tested before each check, so a cancel throws
                // OperationCanceledException instead of returning a check.
                token.ThrowIfCancellationRequested();
                if (!check.RunCheck())
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, "Aborting installation due to failed preflight check.");
                    return check;
                }
            }
            Lumberjack.Log(Lumberjack.Severity.Debug, "All preflight checks passed.");
            return null;
        }
    }

    public class RebootScheduledCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            // Opens the 64-bit view of HKLM so a 32-bit process still sees the native RunOnce key.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce"))
            {
                var isRebootScheduled = false;

                if (key != null)
                {
                    // Either value name, with or without the leading asterisk, counts as a pending
                    // reboot; a missing key means none is pending.
                    isRebootScheduled = key.GetValue("*OVRDisplayReboot") != null
                        || key.GetValue("OVRDisplayReboot") != null;
                }

                return !isRebootScheduled;
            }
        }

        public override ErrorPanel ErrorPanel => new RebootNeededErrorContent().GetPanel();
    }

    public class RuntimeInstalledCheck : PreflightCheck
    {
        protected override bool RunCheckImpl()
        {
            // Looks in the 32-bit registry view; the check passes only when this key is absent.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = baseKey.OpenSubKey(@"SOFTWARE\Oculus VR, LLC\Oculus Runtime"))
            {
                return key == null;
            }
        }

        public override ErrorPanel ErrorPanel => new OldRuntimeInstalledErrorContent().GetPanel();
    }
}
