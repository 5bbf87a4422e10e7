/*
 * Exposes power, battery and SMBIOS operations as a COM+ serviced component, and admits a caller
 * only after a one-time client check. Initialize starts a background task that opens a named pipe
 * and waits for a single client. That task looks up the client's executable, passes its path to
 * Secure.Verify, stores the result in the shared _clientAuthenticated flag and sends it back as
 * one byte. Every public operation throws InvalidOperationException until the flag is true. After
 * that, each operation forwards to a lazily created DataAbstractor, and the WMI descriptor is
 * obtained once from that abstractor.
 */
namespace Torritix.CommandPowerManager.Service
{
    using System;
    using System.Diagnostics;
    using System.EnterpriseServices;
    using System.IO.Pipes;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using Torritix.CommandPowerManager.AcpiWmi;
    using Torritix.CommandPowerManager.DataAbstraction;
    using Torritix.CommandPowerManager.Utilities;
    using Torritix.CommandPowerManager.Wmi;

    [EventTrackingEnabled(true)]
    [ComVisible(true)]
    public class ComponentService : ServicedComponent
    {
        /// <summary>
        /// Genaral flag to control any call
        /// </summary>
        private bool _clientAuthenticated = false;
        /// <summary>
        /// Communicate with SMBIOS tables via WMI
        /// </summary>
        private DataAbstractor _dataAbstractor;

        /// <summary>
        /// Builds the DataAbstractor on first use after authentication and reuses it afterwards;
        /// before authentication the getter throws, so no abstractor is created for an unverified
        /// caller.
        /// </summary>
        private DataAbstractor Abstractor
        {
            get
            {
                return _clientAuthenticated == false ? throw new InvalidOperationException() : _dataAbstractor ?? (_dataAbstractor = new DataAbstractor());
            }
        }

        /// <summary>
        /// Wmi API manager
        /// </summary>
        private WmiDescriptor _wmiDescriptor;

        /// <summary>
        /// Caches the descriptor returned by Abstractor.Initialize; if Initialize returns null,
        /// nothing is cached and the next read calls Initialize again.
        /// </summary>
        private WmiDescriptor WmiDescriptor
        {
            get
            {
                return _clientAuthenticated == false ? throw new InvalidOperationException() : _wmiDescriptor ?? (_wmiDescriptor = this.Abstractor.Initialize());
            }
        }

        /// <summary>
        /// Reports the process id of the client connected to a server pipe handle; it returns false
        /// on failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out uint ClientProcessId);

        public ComponentService()
        {
        }

        /// <summary>
        /// The hosting application calls this method to initialize the Component.
        /// Until a signed client has connected to the authentication pipe, every call is rejected.
        /// </summary>
        /// <param name="authenticationPipeName">Authentication Pipe Name</param>
        public void Initialize(string authenticationPipeName)
        {
            // Once a client has been verified, later calls do nothing.
            if (_clientAuthenticated == false)
            {
                // A blank pipe name starts no listener, so the component keeps rejecting every
                // call.
                if (string.IsNullOrWhiteSpace(authenticationPipeName) == false)
                {
                    _pipeNameForAuthentication = authenticationPipeName;
                    // Runs the handshake in the background so Initialize returns at once; the flag
                    // changes only when that task finishes.
                    Task.Factory.StartNew(ClientAuthenticationThread);
                }
            }
        }

        private string _pipeNameForAuthentication = string.Empty;
        /// <summary>
        /// Get the named pipe client process id and verifies if it is signed
        /// </summary>
        private void ClientAuthenticationThread()
        {
            // Declared outside the try so the final trace line can report the path, which stays
            // empty if the client lookup failed.
            string file = string.Empty;
            try
            {
                PipeSecurity ps = GetPipeSecurity();

                // One pipe instance in byte mode with 64-byte buffers and the rules from
                // GetPipeSecurity; the pipe is disposed after a single handshake, so each listener
                // checks one client.
                using (NamedPipeServerStream ns = new NamedPipeServerStream(_pipeNameForAuthentication, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 64, 64, ps))
                {
                    ns.WaitForConnection();
                    uint pid = 0;
#pragma warning disable 618
                    // If the pid cannot be read, no reply byte is sent and the flag stays false.
                    if (GetNamedPipeClientProcessId(ns.SafePipeHandle.DangerousGetHandle(), out pid))
#pragma warning restore 618
                    {
                        using (Process client = Process.GetProcessById((int)pid))
                        {
                            // The path of the client's main executable is what gets verified;
                            // nothing the client writes to the pipe is read.
                            file = client.MainModule.FileName;
                        }
                        Secure security = new Secure();
                        _clientAuthenticated = security.Verify(file);
                        // Convert.ToByte turns the result into 1 when verified and 0 otherwise.
                        ns.WriteByte(Convert.ToByte(_clientAuthenticated));
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message);
                Trace.WriteLine(exc.StackTrace);
                // Any failure, such as a client that exits before its module can be read, leaves
                // the component locked.
                _clientAuthenticated = false;
            }

            string m = string.Format(@"""{0}"" is {1}", file, _clientAuthenticated ? "signed" : "not signed");
            Trace.WriteLine(m);
        }

        /// <summary>
        /// Build the rules for the pipe creation
        /// </summary>
        /// <returns></returns>
        private PipeSecurity GetPipeSecurity()
        {
            // Authenticated users may read and write, network logons are denied, and the account
            // running this code gets full control.
            PipeSecurity ps = new PipeSecurity();
            SecurityIdentifier si = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            PipeAccessRule rule = new PipeAccessRule(si, PipeAccessRights.ReadWrite, AccessControlType.Allow);
            ps.AddAccessRule(rule);

            si = new SecurityIdentifier(WellKnownSidType.NetworkSid, null);
            // The deny entry matches tokens carrying the Network SID, so remote callers are
            // refused even though they are also authenticated users.
            rule = new PipeAccessRule(si, PipeAccessRights.FullControl, AccessControlType.Deny);
            ps.AddAccessRule(rule);

            rule = new PipeAccessRule(WindowsIdentity.GetCurrent().Name, PipeAccessRights.FullControl, AccessControlType.Allow);
            ps.AddAccessRule(rule);

            return ps;
        }

        public int GetInterfaceBufferSize()
        {
            // Returns -1 when no WMI descriptor could be obtained, otherwise that descriptor's
            // buffer length.
            return _clientAuthenticated == false ? throw new InvalidOperationException() : this.WmiDescriptor != null ? this.WmiDescriptor.BufferLength : -1;
        }

        public bool ExecuteDACommand(ref byte[] interfaceBuffer)
        {
            bool status = false;
            if (_clientAuthenticated == false)
            {
                throw new InvalidOperationException();
            }
            // Returns false and leaves the buffer alone when no descriptor is available; otherwise
            // the abstractor receives interfaceBuffer by reference and may replace it.
            if (this.WmiDescriptor != null)
            {
                status = this.Abstractor.ExecuteDACommand(this.WmiDescriptor, ref interfaceBuffer);
            }
            return status;
        }

        /// <summary>
        /// This and the remaining operations follow one pattern: the flag check, then a direct call
        /// to the matching abstractor method, with nothing cached here.
        /// </summary>
        public byte[] GetRawSmbiosData()
        {
            return _clientAuthenticated == false ? throw new InvalidOperationException() : this.Abstractor.GetRawSmbiosData();
        }

        public SystemData GetSystemData()
        {
            return _clientAuthenticated == false ? throw new InvalidOperationException() : this.Abstractor.GetSystemData();
        }

        public void WriteRegistryValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type, string value, RegistryValueDataType dataType)
        {
            if (_clientAuthenticated == false)
            {
                throw new InvalidOperationException();
            }
            this.Abstractor.WriteRegistryValue(setting, type, value, dataType);
        }

        public void DeleteRegistryValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type)
        {
            if (_clientAuthenticated == false)
            { 
                throw new InvalidOperationException();
            }
            this.Abstractor.DeleteRegistryValue(setting, type);
        }

        public void SetBatteryExtenderIsOn(bool value)
        {
            if (_clientAuthenticated == false)
            {
                throw new InvalidOperationException();
            }
            this.Abstractor.SetBatteryExtenderIsOn(value);            
        }

        public void SetAllowBEonAC(bool value)
        {
            if (_clientAuthenticated == false)
            {
                throw new InvalidOperationException();
            }
            this.Abstractor.SetAllowBEonAC(value);
        }

        public bool ModifyBatteryExtenderService(BatteryExtenderServiceAction actionType)
        {
            return _clientAuthenticated == false ? throw new InvalidOperationException() : this.Abstractor.ModifyBatteryExtenderService(actionType);
        }

        public DateTime GetSystemLastRebootTimeStamp()
        {
            return _clientAuthenticated == false ? throw new InvalidOperationException() : this.Abstractor.GetSystemLastRebootTime();
        }
    }
}
