// Stand-in for the phone's own services: the application lifecycle (Microsoft.Phone.Shell), the
// share task (Microsoft.Phone.Tasks), the vibration motor (Microsoft.Devices) and the Silverlight
// application object (System.Windows). The start raises the lifecycle events; sharing and
// vibration print what the phone would do.
using System;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        public bool IsApplicationInstancePreserved { get; private set; }

        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }
    }

    public class PhoneApplicationService
    {
        public static readonly PhoneApplicationService Current = new PhoneApplicationService();

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        /// <summary>
        /// No method here raises Deactivated, so its handlers never run in this stub, unlike on the
        /// phone, which raises it when the user leaves the app.
        /// </summary>
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        public void RaiseActivated(bool isApplicationInstancePreserved)
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        public void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class ShareStatusTask
    {
        public string Status { get; set; }

        public void Show()
        {
            Console.WriteLine("[Share] " + Status);
        }
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static readonly VibrateController Default = new VibrateController();

        public void Start(TimeSpan duration)
        {
            Console.WriteLine("[Vibrate] " + duration.TotalMilliseconds + " ms");
        }
    }
}

namespace System.Windows
{
    /// <summary>
    /// Unlike the Silverlight class, these arguments have no Handled flag, so a handler cannot keep
    /// the process running after an unhandled exception.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; private set; }

        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }
    }

    /// <summary>
    /// Hands the process's unhandled exceptions to UnhandledException.
    /// </summary>
    public class Application
    {
        public static readonly Application Current = new Application();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        Application()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => RaiseUnhandledException(e.ExceptionObject as Exception);
        }

        internal void RaiseUnhandledException(Exception exception)
        {
            if (UnhandledException != null && exception != null)
                UnhandledException(this, new ApplicationUnhandledExceptionEventArgs(exception));
        }
    }
}
