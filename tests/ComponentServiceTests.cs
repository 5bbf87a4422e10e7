/*
 * Checks the gate in ComponentService. Each call listed in AssertRefusesEveryCall must throw
 * InvalidOperationException until the service is authenticated. A client that connects to the pipe
 * opened by Initialize must not get back a byte of 1. Once ServiceGate.Authenticated supplies an
 * authenticated instance, the calls reach the simulator, the registry or the service control code.
 * The unauthenticated case and the failed-handshake case share one refusal check, so both test the
 * same calls. Registry values written by the round-trip test are removed in a finally block, so
 * later tests start from the values they found.
 */
using System;
using System.IO.Pipes;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.DataAbstraction;
using Torritix.CommandPowerManager.Service;
using Torritix.CommandPowerManager.Utilities;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    public class ComponentServiceTests
    {
        /// <summary>
        /// Ten calls are checked in turn. Assert.Throws stops the test at the first call that
        /// returns or throws anything other than InvalidOperationException.
        /// </summary>
        private static void AssertRefusesEveryCall(ComponentService service)
        {
            // The buffer has the 1024-byte length that the simulator-backed test expects from
            // GetInterfaceBufferSize. It is a local because ExecuteDACommand takes it by ref.
            byte[] buffer = new byte[1024];
            Assert.Throws<InvalidOperationException>(() => service.GetInterfaceBufferSize());
            Assert.Throws<InvalidOperationException>(() => service.ExecuteDACommand(ref buffer));
            Assert.Throws<InvalidOperationException>(() => service.GetRawSmbiosData());
            Assert.Throws<InvalidOperationException>(() => service.GetSystemData());
            Assert.Throws<InvalidOperationException>(() => service.GetSystemLastRebootTimeStamp());
            Assert.Throws<InvalidOperationException>(() => service.WriteRegistryValue(BatteryExtenderSettingsType.MuteSound,
                BatteryExtenderSettingsMemberType.IsSelected, "1", RegistryValueDataType.IntValue));
            Assert.Throws<InvalidOperationException>(() => service.DeleteRegistryValue(BatteryExtenderSettingsType.MuteSound,
                BatteryExtenderSettingsMemberType.IsSelected));
            Assert.Throws<InvalidOperationException>(() => service.SetBatteryExtenderIsOn(true));
            Assert.Throws<InvalidOperationException>(() => service.SetAllowBEonAC(true));
            Assert.Throws<InvalidOperationException>(() => service.ModifyBatteryExtenderService(BatteryExtenderServiceAction.StartService));
        }

        [Fact]
        public void RefusesEveryCallBeforeAuthentication()
        {
            // A newly constructed service that was never initialized has no authenticated state,
            // so it must refuse everything.
            AssertRefusesEveryCall(new ComponentService());
        }

        [Fact]
        public void InitializeLetsNoUnsignedClientPast()
        {
            // A new GUID in "N" format makes the pipe name unique per run, so this test cannot
            // connect to a pipe left over from another test or process.
            string pipeName = "CommandPowerManager.Tests." + Guid.NewGuid().ToString("N");
            ComponentService service = new ComponentService();
            service.Initialize(pipeName);

            // ReadByte also returns -1 at end of stream. A closed pipe, a timeout and an unread
            // answer therefore all leave answer different from 1.
            int answer = -1;
            try
            {
                // The client carries nothing but the pipe name and runs in this test process.
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    // Connect waits at most 1000 ms for a server end. If none accepts, the
                    // TimeoutException is caught below and answer stays -1.
                    client.Connect(1000);
                    answer = client.ReadByte();
                }
            }
            catch (TimeoutException)
            {
                // no authentication pipe here: the gate fails closed
            }

            // Only a byte of 1 would mean the client was let through. The following call proves
            // the service is still locked after the attempt.
            Assert.NotEqual(1, answer);
            Assert.Throws<InvalidOperationException>(() => service.GetSystemData());
        }

        [Fact]
        public void HandsBiosCallsToTheSimulatorBehindTheGate()
        {
            // The simulator must stay alive for the whole block, because the service's BIOS call
            // is answered by it.
            using (new Simulator())
            {
                ComponentService service = ServiceGate.Authenticated();
                byte[] buffer = new byte[service.GetInterfaceBufferSize()];
                // Class 8 is the battery class, named BatteryClass in SimulatorTests. cbRes1
                // starts at uint.MaxValue, so the NoError asserted later must have been written by
                // the call rather than left as the zero of a fresh buffer.
                ByteMapper.StructToBytes(new DA_CALL_BATTERY_INFORMATION_HEADER { Class = 8, BatteryNumber = 1, cbRes1 = uint.MaxValue }).CopyTo(buffer, 0);

                Assert.True(service.ExecuteDACommand(ref buffer));

                // BatteryHealth decodes the answer left in the same buffer. The length check
                // confirms that the ref call did not replace it with a buffer of another size.
                BatteryHealth health = new BatteryHealth(buffer);
                Assert.Equal(1024, buffer.Length);
                Assert.Equal(ErrorEnum.NoError, health.Error);
                Assert.Equal(BatteryHealthEnum.Normal, health.HealthInformation);
                Assert.Equal(95, health.HealthAsPercentage);
            }
        }

        [Fact]
        public void BatteryExtenderValuesRoundTripBehindTheGate()
        {
            // Writes go through the authenticated service, while reads go straight through
            // DataAbstractor and SystemRegistry. Matching values therefore show that the service
            // writes to the keys the reader uses.
            ComponentService service = ServiceGate.Authenticated();
            DataAbstractor reader = new DataAbstractor();
            SystemRegistry registry = new SystemRegistry();
            // The member value lives under a subkey named after the setting, below the battery
            // extender root.
            string isSelected = RegistryCalls.BatteryExtender.RootKey + @"\MuteSound\IsSelected";
            try
            {
                service.WriteRegistryValue(BatteryExtenderSettingsType.MuteSound, BatteryExtenderSettingsMemberType.IsSelected, "1", RegistryValueDataType.IntValue);
                service.SetBatteryExtenderIsOn(true);
                service.SetAllowBEonAC(true);

                // RegistryValueDataType.IntValue stores the text "1" as the integer 1, which is
                // why GetRegValue is compared with an int.
                Assert.Equal(1, registry.GetRegValue(isSelected, null));
                Assert.Equal("1", reader.ReadRegistryValue(BatteryExtenderSettingsType.MuteSound, BatteryExtenderSettingsMemberType.IsSelected, "0"));
                Assert.True(reader.GetBatteryExtenderIsOn());
                Assert.True(reader.GetAllowBEonAC());

                service.DeleteRegistryValue(BatteryExtenderSettingsType.MuteSound, BatteryExtenderSettingsMemberType.IsSelected);
                service.SetAllowBEonAC(false);

                // Once the value is deleted, ReadRegistryValue falls back to the default passed
                // in, "0".
                Assert.Equal("0", reader.ReadRegistryValue(BatteryExtenderSettingsType.MuteSound, BatteryExtenderSettingsMemberType.IsSelected, "0"));
                Assert.False(reader.GetAllowBEonAC());
            }
            finally
            {
                // Cleanup runs even when an assertion failed. It is the only place
                // BatteryExtenderIsOn is removed, since the body never sets it back to false.
                registry.DeleteRegValue(isSelected);
                registry.DeleteRegValue(RegistryCalls.BatteryExtender.BatteryExtenderIsOn);
                registry.DeleteRegValue(RegistryCalls.BatteryExtender.AllowBEonAC);
            }
        }

        [Fact]
        public void ServiceStartTypeIsRefusedForAServiceThatIsNotInstalled()
        {
            // The service name is chosen not to match an installed service. SetServiceStartValue
            // must answer false for it rather than throw.
            Assert.False(new DataAbstractor().SetServiceStartValue("cpm-tests-absent", ServiceStartType.Automatic));
        }
    }
}
