/*
 * Starts the wizard: parses the flags, makes the session, whose config fetch starts at once, and
 * opens the main window. The window shows one page at a time above its button row and help link,
 * and walks the install path (welcome, preflight checks, setup step) or, with --uninstall, the
 * uninstall path. Closing it before the end asks first; Yes cancels the checks and steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Daybreak.Core;
using Daybreak.Gooey;
using Dawn.Gooey;
using Dawn.Preflight;
using Dawn.Setup;
using fbt;

namespace Dawn
{
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Lumberjack.Log(Lumberjack.Severity.Info, $@"Link Setup started with '{string.Join(" ", args)}'.");
            var session = new DawnSession(DawnFlags.Parse(args));
            new App().Run(new MainWindow(session));
        }
    }

    public class MainWindow : Window
    {
        private readonly DawnSession _session;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly InstallProgressTracker _tracker = new InstallProgressTracker();
        private readonly ContentControl _page = new ContentControl { Margin = new Thickness(48, 48, 48, 0) };
        private readonly DawnButtonPanel _buttonPanel = new DawnButtonPanel();
        private readonly Run _helpText = new Run();
        private readonly Hyperlink _helpLink;
        private ProgressBar _progress;
        /// <summary>
        /// Set once the wizard has reached an end, so closing no longer asks.
        /// </summary>
        private bool _done;

        public MainWindow(DawnSession session)
        {
            _session = session;
            Width = 720;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _helpLink = new Hyperlink(_helpText) { Style = Gooey.Assets.HelpCenterStyle() };
            _helpLink.RequestNavigate += (sender, args) => Process.Start(args.Uri.AbsoluteUri);
            var help = new TextBlock(_helpLink) { Margin = new Thickness(48, 0, 0, 24), VerticalAlignment = VerticalAlignment.Bottom };
            var footer = new DockPanel();
            DockPanel.SetDock(help, Dock.Left);
            footer.Children.Add(help);
            footer.Children.Add(_buttonPanel);
            var layout = new DockPanel();
            DockPanel.SetDock(footer, Dock.Bottom);
            layout.Children.Add(footer);
            layout.Children.Add(_page);
            Content = layout;

            _tracker.ProgressChanged += (sender, percent) => Dispatcher.Invoke(() =>
            {
                _progress.IsIndeterminate = false;
                _progress.Value = percent;
            });
            Closing += (sender, args) =>
            {
                if (_done)
                {
                    return;
                }
                args.Cancel = MessageBox.Show(this, OrphanStrings.ExitConfirmationAlertBoxText, OrphanStrings.ExitConfirmationAlertBoxTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes;
                if (!args.Cancel)
                {
                    _cancellation.Cancel();
                }
            };

            UpdateStrings();
            if (session.Flags.Uninstall)
            {
                ShowUninstallConfirm();
            }
            else
            {
                ShowWelcome();
            }
        }

        private void UpdateStrings()
        {
            Title = OrphanStrings.WindowTitle;
            _helpText.Text = fb.t("Help Center", "Link label at the bottom of every screen, opening the online help center.");
        }

        private void Show(ContentPanel page)
        {
            Lumberjack.Log(Lumberjack.Severity.Info, $@"Showing page '{page.AnalyticsWaterfallStep}' ({page.AnalyticsProgressionType}).");
            _page.Content = page;
            _buttonPanel.Buttons = page.GetButtons();
            _helpLink.NavigateUri = new Uri(page.HelpCenterUri);
        }

        /// <summary>
        /// Shows a page whose Continue ends the program.
        /// </summary>
        private void ShowLast(ContentPanel page)
        {
            page.Continue += (sender, args) => End();
            Show(page);
        }

        /// <summary>
        /// Shows a title and status line over a spinner, with no buttons, while work runs.
        /// </summary>
        private void ShowStatus(string title, string status)
        {
            _progress = new ProgressBar { Height = 4, IsIndeterminate = true, Margin = new Thickness(0, 12, 0, 0) };
            var page = new StackPanel();
            page.Children.Add(new TitleTextBlock(title));
            page.Children.Add(new TextBlock { Text = status, Style = Gooey.Assets.StatusTextStyle() });
            page.Children.Add(_progress);
            _page.Content = page;
            _buttonPanel.Buttons = new List<SleekTextButton>();
        }

        private void End()
        {
            _done = true;
            Close();
        }

        private void ShowWelcome()
        {
            var welcome = new WelcomeContentPanel();
            welcome.LanguageChanged += (sender, args) => UpdateStrings();
            welcome.Continue += (sender, args) => Install();
            Show(welcome);
        }

        private async void Install()
        {
            try
            {
                ShowStatus(OrphanStrings.InstallingTitle, OrphanStrings.StatusTexts.VerifyingSystemSetup);
                var failedCheck = await Task.Run(() => PreflightPhase.RunChecks(_session, _cancellation.Token));
                if (failedCheck != null)
                {
                    ShowLast(failedCheck.ErrorPanel);
                    return;
                }
                ShowStatus(OrphanStrings.InstallingTitle, OrphanStrings.StatusTexts.Working);
                var step = new InstallRegisterDllStep(_session, _cancellation.Token, _tracker);
                if (await Task.Run(() => step.Install()))
                {
                    End();
                }
                else
                {
                    ShowLast(new InstallFailedAVErrorContent().GetPanel());
                }
            }
            catch (OperationCanceledException)
            {
                Lumberjack.Log(Lumberjack.Severity.Info, "Installation cancelled.");
            }
        }

        private void ShowUninstallConfirm()
        {
            var confirm = new UninstallConfirmContentPanel();
            confirm.Cancel += (sender, args) => End();
            confirm.Continue += async (sender, args) =>
            {
                ShowStatus(fb.t("Uninstalling Link…", "Title text on the uninstalling screen."), OrphanStrings.StatusTexts.Working);
                var step = new InstallRegisterDllStep(_session, _cancellation.Token, _tracker);
                await Task.Run(() => step.Uninstall());
                ShowLast(new UninstallFinishContentPanel());
            };
            Show(confirm);
        }
    }
}
