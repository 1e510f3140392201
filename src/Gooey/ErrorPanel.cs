/*
 * The page a failed preflight check or setup step shows: a title, a body and one Exit button that
 * raises Continue. Each error content supplies its own translated title and body, and the analytics
 * step that names the error.
 */
using System.Collections.Generic;
using Daybreak.Core;
using Daybreak.Gooey;
using fbt;

namespace Dawn.Gooey
{
    public class ErrorPanel : ContentPanel
    {
        private readonly string _analyticsStep;

        public ErrorPanel(string title, string body, string analyticsStep)
        {
            _analyticsStep = analyticsStep;
            Children.Add(new TitleTextBlock(title));
            Children.Add(new BodyTextBlock(body));
        }

        public override List<SleekTextButton> GetButtons()
        {
            var exitButton = new SleekTextButton { Text = L10n.Exit };
            exitButton.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton>
            {
                exitButton,
            };
        }

        public override string AnalyticsWaterfallStep => _analyticsStep;

        public override string AnalyticsProgressionType => "error";
    }

    public abstract class ErrorContent
    {
        private readonly string _title;
        private readonly string _body;
        private readonly string _analyticsStep;

        protected ErrorContent(string title, string body, string analyticsStep)
        {
            _title = title;
            _body = body;
            _analyticsStep = analyticsStep;
        }

        public ErrorPanel GetPanel() => new ErrorPanel(_title, _body, _analyticsStep);
    }

    public class InstallFailedAVErrorContent : ErrorContent
    {
        public InstallFailedAVErrorContent() : base(
            fb.t("Setup Failed", "Title text on the error screen shown when a file the installer needs could not be loaded."),
            fb.t("A file that Link Setup needs could not be loaded. It may have been removed by antivirus software. Allow Link Setup in your antivirus software, then download it and run it again.", "Body text on the 'Setup Failed' error screen, shown when a file the installer needs is missing, likely removed by antivirus software."),
            "error_install_failed_av")
        {
        }
    }

    public class UnsupportedCpuErrorContent : ErrorContent
    {
        public UnsupportedCpuErrorContent() : base(
            fb.t("Unsupported Processor", "Title text on the error screen shown when the computer's processor cannot run Link."),
            fb.t("Your computer's processor does not support SSE4.2, which Northwind Horizon Link requires.", "Body text on the 'Unsupported Processor' error screen."),
            "error_unsupported_cpu")
        {
        }
    }

    public class ConnectionFailureErrorContent : ErrorContent
    {
        public ConnectionFailureErrorContent() : base(
            fb.t("Can't Connect", "Title text on the error screen shown when the installer cannot download its setup information."),
            fb.t("Link Setup could not reach the Northwind servers. Check your internet connection and try again.", "Body text on the 'Can't Connect' error screen."),
            "error_connection_failure")
        {
        }
    }

    public class OutdatedInstallerErrorContent : ErrorContent
    {
        public OutdatedInstallerErrorContent() : base(
            fb.t("Update Required", "Title text on the error screen shown when this installer is too old for the current release."),
            fb.t("This version of Link Setup is out of date. Download the latest version and run it again.", "Body text on the 'Update Required' error screen."),
            "error_outdated_installer")
        {
        }
    }

    public class IneligibleDriveSelectedErrorContent : ErrorContent
    {
        public IneligibleDriveSelectedErrorContent(string formattedSize) : base(
            fb.t("Drive Not Available", "Title text on the error screen shown when the drive chosen for installation cannot be used."),
            string.Format(fb.t("The drive you chose is not ready or has less than {0} free. Choose another drive and try again.", "Body text on the 'Drive Not Available' error screen; {0} is the required disk space, such as '4.50 GB'."), formattedSize),
            "error_ineligible_drive")
        {
        }
    }

    public class InsufficientDiskSpaceErrorContent : ErrorContent
    {
        public InsufficientDiskSpaceErrorContent(string formattedSize) : base(
            fb.t("Not Enough Space", "Title text on the error screen shown when the system drive lacks the space to install."),
            string.Format(fb.t("Northwind Horizon Link needs {0} of free space. Free up space on your drive and try again.", "Body text on the 'Not Enough Space' error screen; {0} is the required disk space, such as '4.50 GB'."), formattedSize),
            "error_insufficient_disk_space")
        {
        }
    }

    public class BadOsVersionErrorContent : ErrorContent
    {
        public BadOsVersionErrorContent() : base(
            fb.t("Unsupported Windows Version", "Title text on the error screen shown when the version of Windows cannot run Link."),
            fb.t("Northwind Horizon Link requires 64-bit Windows 7 SP1, Windows 8.1 or later.", "Body text on the 'Unsupported Windows Version' error screen."),
            "error_bad_os_version")
        {
        }
    }

    public class MissingHotfixesErrorContent : ErrorContent
    {
        public MissingHotfixesErrorContent() : base(
            fb.t("Windows Updates Required", "Title text on the error screen shown when Windows 7 lacks updates that Link needs."),
            fb.t("Install the Windows 7 updates KB2670838 and KB3033929 through Windows Update, then run Link Setup again.", "Body text on the 'Windows Updates Required' error screen; the KB numbers are not translated."),
            "error_missing_hotfixes")
        {
        }
    }

    public class RebootNeededErrorContent : ErrorContent
    {
        public RebootNeededErrorContent() : base(
            fb.t("Restart Required", "Title text on the error screen shown when a restart is pending from an earlier installation."),
            fb.t("Restart your computer to finish an earlier installation, then run Link Setup again.", "Body text on the 'Restart Required' error screen."),
            "error_reboot_needed")
        {
        }
    }

    public class OldRuntimeInstalledErrorContent : ErrorContent
    {
        public OldRuntimeInstalledErrorContent() : base(
            fb.t("Older Runtime Installed", "Title text on the error screen shown when an old runtime must be removed before installing."),
            fb.t("An older runtime is installed. Uninstall it from Programs and Features, then run Link Setup again.", "Body text on the 'Older Runtime Installed' error screen."),
            "error_old_runtime_installed")
        {
        }
    }
}
