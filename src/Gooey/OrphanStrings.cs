/*
 * Holds localised strings used outside any single page's controls: the window title, the exit
 * confirmation, install titles, status texts and button labels. Every member is an
 * expression-bodied property, so fb.t runs on each read instead of once at startup; the second
 * argument describes the string for translators.
 */
using fbt;

namespace Dawn.Gooey
{
    /// <summary>
    /// Strings which are not directly bound to UI elements.
    /// </summary>
    public static class OrphanStrings
    {
        public static string WindowTitle => fb.t("Link Setup", "Window title for the Link Setup application.");

        public static string ExitConfirmationAlertBoxTitle => fb.t("Confirm", "Title text of a Yes/No dialog box.");
        public static string ExitConfirmationAlertBoxText =>
            fb.t("Are you sure you want to exit?", "Body of a Yes/No dialog box, displayed when the user attempts to quit the application.");

        public static string InstallTitle => fb.t("Set up Northwind Horizon Link", "Title text on confirm installation and downloading/installing screens.");
        /// <summary>
        /// The trailing ellipsis is a single character and part of the text to translate.
        /// </summary>
        public static string InstallingTitle => fb.t("Setting up Northwind Horizon Link…", "Title text on downloading/installing screen.");

        /// <summary>
        /// Status lines shown beside an indeterminate spinner during short work, cancellation
        /// rollback or system verification.
        /// </summary>
        public static class StatusTexts
        {
            public static string Working => fb.t("Working…", "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer performs short chunks of work.");
            public static string CleaningUp => fb.t("Cleaning up…", "Status text, displayed alongside an indeterminate progress spinner; displayed when an installation is cancelled, while the installer reverts its work.");
            public static string VerifyingSystemSetup => fb.t("Verifying system setup…", "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer confirms the computer meets install requirements.");
        }

        /// <summary>
        /// Labels for actions on an existing installation; the descriptions set repair, which keeps
        /// data, apart from uninstall and update.
        /// </summary>
        public static class Buttons
        {
            public static string Repair => fb.t("Repair", "Button label to repair (reinstall, preserving data) an existing Link installation.");
            public static string Uninstall => fb.t("Uninstall", "Button label to uninstall an existing Link installation.");
            public static string Update => fb.t("Update", "Button label to update an existing Link installation.");
            public static string OpenOculus => fb.t("Open Northwind Horizon Link", "Button label to launch the existing Northwind Horizon Link installation, exiting the installer.");
        }
    }
}
