/*
 * The client side of the COM+ ComponentService. One shared instance is created on first use: the
 * client picks a pipe name, calls Initialize, connects to the pipe and reads the answer byte; only
 * a signed client is answered with 1, and every call of a refused client fails. The privileged
 * calls (BIOS calling interface, SMBIOS, system data, registry writes, service control) go through
 * the component; the methods here build calling-interface buffers and check their return codes, and
 * read the simulator's file for the values that the simulator takes from the OS.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Service;
using Torritix.CommandPowerManager.Simulation.Bios;
using Torritix.CommandPowerManager.SmbiosTables;
using Torritix.CommandPowerManager.Utilities;

[assembly: InternalsVisibleTo("Torritix.CommandPowerManager.Tests")]

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Shared connection to the ComponentService and the calls made through it
    /// </summary>
    internal static class ComponentServiceClient
    {
        #region Constants

        private const string PIPE_NAME_FORMAT = "Torritix.CommandPowerManager.{0}";
        private const int PIPE_CONNECT_TIMEOUT = 5000;
        private const int CLIENT_ACCEPTED = 1;

        private const int CLASS_OFFSET = 0;
        private const int SELECTOR_OFFSET = 2;
        private const int CBRES1_OFFSET = 0x14;
        private const uint CBRES1_INITIAL_VALUE = (uint)ErrorEnum.InterfaceNotExecuted;

        #endregion

        #region Fields

        private static readonly object _lock = new object();
        private static ComponentService _service;
        private static Dictionary<int, SmbiosTable> _smbiosTables;
        private static BiosSimulationConfig _lastSimulationConfig;

        #endregion

        #region Properties

        /// <summary>
        /// The authenticated component; created and authenticated on first use
        /// </summary>
        /// <exception cref="UnauthorizedAccessException">The component refused this client</exception>
        internal static ComponentService Service
        {
            get
            {
                lock (_lock)
                {
                    return _service ?? (_service = Connect());
                }
            }
            set
            {
                lock (_lock)
                {
                    _service = value;
                    _smbiosTables = null;
                }
            }
        }

        /// <summary>
        /// The SMBIOS tables of the system, read once through the component
        /// </summary>
        internal static Dictionary<int, SmbiosTable> SmbiosTables
        {
            get
            {
                lock (_lock)
                {
                    if (_smbiosTables == null)
                    {
                        byte[] raw = Service.GetRawSmbiosData();
                        _smbiosTables = raw != null ? SmbiosTableParser.ParseSmbiosTables(raw) : new Dictionary<int, SmbiosTable>();
                    }
                    return _smbiosTables;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tables of one kind among the SMBIOS tables
        /// </summary>
        /// <typeparam name="T">Table class</typeparam>
        /// <returns>The tables of that class</returns>
        internal static List<T> GetSmbiosTables<T>() where T : SmbiosTable
        {
            List<T> tables = new List<T>();
            foreach (SmbiosTable table in SmbiosTables.Values)
            {
                if (table is T)
                {
                    tables.Add((T)table);
                }
            }
            return tables;
        }

        /// <summary>
        /// A calling-interface buffer of the size the component uses, with class and selector set
        /// and the first result marked as not executed
        /// </summary>
        /// <param name="callClass">Class of the call</param>
        /// <param name="selector">Selector of the call</param>
        /// <returns>The buffer</returns>
        internal static byte[] CreateBuffer(ushort callClass, ushort selector)
        {
            int size = Service.GetInterfaceBufferSize();
            if (size <= CBRES1_OFFSET)
            {
                throw new InvalidOperationException("The BIOS calling interface is not available");
            }
            byte[] buffer = new byte[size];
            Buffer.BlockCopy(BitConverter.GetBytes(callClass), 0, buffer, CLASS_OFFSET, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(selector), 0, buffer, SELECTOR_OFFSET, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(CBRES1_INITIAL_VALUE), 0, buffer, CBRES1_OFFSET, 4);
            return buffer;
        }

        /// <summary>
        /// Writes a structure into a calling-interface buffer, keeping the buffer's size and the first
        /// result marked as not executed
        /// </summary>
        /// <typeparam name="T">Request structure</typeparam>
        /// <param name="buffer">Buffer from CreateBuffer</param>
        /// <param name="request">Request</param>
        /// <param name="offset">Where the structure goes</param>
        internal static void Write<T>(byte[] buffer, T request, int offset = 0) where T : struct
        {
            byte[] bytes = ByteMapper.StructToBytes(request);
            Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
            if (offset <= CBRES1_OFFSET && offset + bytes.Length >= CBRES1_OFFSET + 4)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(CBRES1_INITIAL_VALUE), 0, buffer, CBRES1_OFFSET, 4);
            }
        }

        /// <summary>
        /// Runs a calling-interface call
        /// </summary>
        /// <param name="buffer">Request, replaced by the answer</param>
        /// <returns>The first result of the call (ErrorEnum.NoError on success)</returns>
        internal static ErrorEnum Execute(ref byte[] buffer)
        {
            if (Service.ExecuteDACommand(ref buffer) == false)
            {
                return ErrorEnum.InterfaceError;
            }
            return (ErrorEnum)BitConverter.ToUInt32(buffer, CBRES1_OFFSET);
        }

        /// <summary>
        /// Runs a calling-interface call that must succeed
        /// </summary>
        /// <param name="buffer">Request, replaced by the answer</param>
        /// <exception cref="InvalidOperationException">The BIOS did not carry out the call</exception>
        internal static void ExecuteOrThrow(ref byte[] buffer)
        {
            ErrorEnum result = Execute(ref buffer);
            if (result != ErrorEnum.NoError)
            {
                throw new InvalidOperationException(String.Format("BIOS call {0}/{1} failed: {2}",
                    BitConverter.ToUInt16(buffer, CLASS_OFFSET), BitConverter.ToUInt16(buffer, SELECTOR_OFFSET), result));
            }
        }

        /// <summary>
        /// The simulator's configuration, read from its file, or null when the BIOS is not simulated.
        /// While the simulator rewrites its file, the configuration last read from it is returned.
        /// </summary>
        /// <returns>The configuration or null</returns>
        internal static BiosSimulationConfig ReadSimulationConfig()
        {
            string file = null;
            try
            {
                SystemRegistry registry = new SystemRegistry(RegistryView.Registry64);
                file = registry.GetRegValue(Simulation.Bios.RegistryPath.BiosSimulationMode, string.Empty) as string;
                if (String.IsNullOrWhiteSpace(file) || File.Exists(file) == false)
                {
                    return null;
                }
                BiosSimulationConfig config = XmlSerialized.LoadFromFile<BiosSimulationConfig>(file);
                config.FilePath = file;
                _lastSimulationConfig = config;
                return config;
            }
            catch (Exception ex)
            {
                BiosSimulationConfig last = _lastSimulationConfig;
                if (last != null && last.FilePath == file)
                {
                    return last;
                }
                Logger.TryWriteLogText("Unable to read the BIOS simulation file", ex, "OBJ-CSC2", EventLogEntryType.Warning);
                return null;
            }
        }

        private static ComponentService Connect()
        {
            ComponentService service = new ComponentService();
            string pipeName = String.Format(PIPE_NAME_FORMAT, Guid.NewGuid().ToString("N"));
            service.Initialize(pipeName);

            int answer = -1;
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    client.Connect(PIPE_CONNECT_TIMEOUT);
                    answer = client.ReadByte();
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Unable to authenticate with the component service", ex, "OBJ-CSC1", EventLogEntryType.Error);
            }

            if (answer != CLIENT_ACCEPTED)
            {
                throw new UnauthorizedAccessException("The component service refused this program");
            }
            return service;
        }

        #endregion
    }
}
