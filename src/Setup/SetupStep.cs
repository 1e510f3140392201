/*
 * The base of every setup step: Install and Uninstall run the step's own work through
 * Mixins.SafeCallMixin, do nothing once the run is cancelled, and on success add the step's share
 * of the whole setup to the progress tracker.
 */
using System;
using System.Threading;
using Daybreak.Core;

namespace Dawn.Setup
{
    public abstract class SetupStep
    {
        protected readonly DawnSession _session;
        private readonly CancellationToken _token;
        private readonly InstallProgressTracker _tracker;

        protected SetupStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker)
        {
            _session = session;
            _token = token;
            _tracker = tracker;
        }

        public abstract int PercentOfTotalSetup { get; }

        protected abstract bool InstallImpl();

        protected abstract bool UninstallImpl();

        public bool Install() => Run(InstallImpl, nameof(Install));

        public bool Uninstall() => Run(UninstallImpl, nameof(Uninstall));

        private bool Run(Func<bool> impl, string methodName)
        {
            if (_token.IsCancellationRequested)
            {
                return false;
            }
            var succeeded = Mixins.SafeCallMixin(impl, GetType().ToString(), methodName);
            if (succeeded)
            {
                _tracker.Report(PercentOfTotalSetup);
            }
            return succeeded;
        }
    }

    /// <summary>
    /// Adds up the percent of the setup done; ProgressChanged carries the total.
    /// </summary>
    public class InstallProgressTracker
    {
        private int _percentDone;

        public event EventHandler<int> ProgressChanged;

        public void Report(int percent) => ProgressChanged?.Invoke(this, Interlocked.Add(ref _percentDone, percent));
    }
}
