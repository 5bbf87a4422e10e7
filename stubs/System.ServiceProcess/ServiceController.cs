/*
 * Stands in for ServiceController and ServiceControllerStatus of the framework's
 * System.ServiceProcess where Windows and its service control manager are not there. Only the
 * members that the core library calls are here.
 * As on Windows, a service is installed when its key HKLM\System\CurrentControlSet\Services\<name>
 * exists (Mono keeps that registry in files); a service without it is not found and every call on
 * it throws InvalidOperationException. The product's own service, dcpm-notify, is installed in that
 * registry when this stand-in is built, as the product's setup does before any program runs (see
 * System.ServiceProcess.csproj). A service's state
 * (Running or Stopped) is kept in <temp folder>/ServiceControlManager/<name>.state, so that it holds
 * between calls and between processes; no file means Stopped. No program runs for the service: a
 * start or stop takes effect at once.
 */
namespace System.ServiceProcess
{
    #region

    using System.IO;
    using System.Threading;
    using Microsoft.Win32;

    #endregion

    /// <summary>
    /// State of a service
    /// </summary>
    public enum ServiceControllerStatus
    {
        /// <summary>The service is not running</summary>
        Stopped = 1,

        /// <summary>The service is running</summary>
        Running = 4
    }

    /// <summary>
    /// Starts, stops and reports a service of this machine
    /// </summary>
    public class ServiceController : IDisposable
    {
        #region Constants

        private const string SERVICES_KEY = @"System\CurrentControlSet\Services";
        private const int POLL_MILLISECONDS = 250;

        #endregion

        #region Constructors

        /// <summary>
        /// Controller of no service yet; ServiceName names it
        /// </summary>
        public ServiceController()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Name of the service
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Current state of the service
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                string stateFile = GetStateFile();
                return File.Exists(stateFile) && File.ReadAllText(stateFile).Trim() == ServiceControllerStatus.Running.ToString()
                    ? ServiceControllerStatus.Running
                    : ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// Starts the service
        /// </summary>
        /// <param name="args">Arguments given to the service</param>
        public void Start(string[] args)
        {
            if (Status == ServiceControllerStatus.Running)
            {
                throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '.'. An instance of the service is already running.", ServiceName));
            }

            SetStatus(ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        public void Stop()
        {
            if (Status == ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException(string.Format("Cannot stop {0} service on computer '.'. The service has not been started.", ServiceName));
            }

            SetStatus(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Waits, without end, until the service reaches a state
        /// </summary>
        /// <param name="desiredStatus">State to wait for</param>
        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus)
            {
                Thread.Sleep(POLL_MILLISECONDS);
            }
        }

        /// <summary>
        /// Releases the controller; it holds nothing open between calls
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Path of the file that holds the state of the service; throws when the service is not installed
        /// </summary>
        /// <returns>The path</returns>
        private string GetStateFile()
        {
            using (RegistryKey key = string.IsNullOrEmpty(ServiceName) ? null : Registry.LocalMachine.OpenSubKey(SERVICES_KEY + "\\" + ServiceName))
            {
                if (key == null)
                {
                    throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", ServiceName));
                }
            }

            return Path.Combine(Path.Combine(Path.GetTempPath(), "ServiceControlManager"), ServiceName.ToLowerInvariant() + ".state");
        }

        private void SetStatus(ServiceControllerStatus status)
        {
            string stateFile = GetStateFile();
            Directory.CreateDirectory(Path.GetDirectoryName(stateFile));
            File.WriteAllText(stateFile, status.ToString());
        }

        #endregion
    }
}
