using System.IO;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.DataAbstraction;
using Torritix.CommandPowerManager.Objects;
using Torritix.CommandPowerManager.Utilities;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// The Battery Extender, its service and its settings, on the BIOS simulator behind the gate
    /// </summary>
    public class BatteryExtenderProviderTests
    {
        private const string ServiceKey = @"System\CurrentControlSet\Services\" + DataAbstractor.BATTERY_EXTENDER_SERVICE_NAME;

        /// <summary>
        /// Runs a test on the simulator, on battery or on AC power, and removes what the Battery Extender wrote
        /// </summary>
        private static void OnSimulator(bool pluggedIn, System.Action<BatteryExtenderProvider> test)
        {
            SystemRegistry registry = new SystemRegistry();
            // Both checks are made before the test, so cleanup removes the key and the state file
            // only when the test created them.
            bool serviceInstalled = registry.RegKeyExists(@"HKLM\" + ServiceKey);
            string stateFile = Path.Combine(Path.GetTempPath(), "ServiceControlManager", DataAbstractor.BATTERY_EXTENDER_SERVICE_NAME + ".state");
            bool stateKept = File.Exists(stateFile);
            using (new Simulator(config => config.PlatformStateInfo.IsSystemPluggedIn = pluggedIn))
            {
                MainProvider.Reset(ServiceGate.Authenticated());
                try
                {
                    test(MainProvider.GetBatteryExtenderProvider(true));
                }
                finally
                {
                    MainProvider.Reset(null);
                    // Removes the on and off state, the AC permission and the screen brightness
                    // values that these tests write.
                    registry.DeleteRegValue(RegistryCalls.BatteryExtender.BatteryExtenderIsOn);
                    registry.DeleteRegValue(RegistryCalls.BatteryExtender.AllowBEonAC);
                    registry.DeleteRegValue(RegistryCalls.BatteryExtender.GetRegKeyName(BatteryExtenderSettingsType.ScreenBrightness, BatteryExtenderSettingsMemberType.IsSelected));
                    registry.DeleteRegValue(RegistryCalls.BatteryExtender.GetRegKeyName(BatteryExtenderSettingsType.ScreenBrightness, BatteryExtenderSettingsMemberType.UserValue));
                    if (serviceInstalled == false)
                    {
                        // Passing false means no exception is thrown when the key is already gone.
                        Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
                    }
                    if (stateKept == false)
                    {
                        File.Delete(stateFile);
                    }
                }
            }
        }

        [Fact]
        public void TurningOnWritesTheStateAndStartsTheServiceAndOffStopsIt()
        {
            OnSimulator(false, provider =>
            {
                ServiceController service = new ServiceController { ServiceName = DataAbstractor.BATTERY_EXTENDER_SERVICE_NAME };
                SystemRegistry registry = new SystemRegistry();
                string startType = string.Format(RegistryCalls.BatteryExtender.StartValueServices, service.ServiceName);

                // On battery power turning on succeeds, and the test expects "True" in the
                // registry, the service Running, its start type Automatic and delayed start set to
                // 1.
                Assert.Equal(BatteryExtenderStatusCode.Success, provider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOn));

                Assert.True(provider.IsActive);
                Assert.Equal("True", registry.GetRegValue(RegistryCalls.BatteryExtender.BatteryExtenderIsOn, null));
                Assert.Equal(ServiceControllerStatus.Running, service.Status);
                Assert.Equal((int)ServiceStartType.Automatic, registry.GetRegValue(startType, null));
                Assert.Equal(1, registry.GetRegValue(string.Format(RegistryCalls.BatteryExtender.DelayStartValueServices, service.ServiceName), null));

                // Turning off with both flags true is expected to stop the service and set its
                // start type back to Manual.
                Assert.Equal(BatteryExtenderStatusCode.Success, provider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOff, true, true));

                Assert.False(provider.IsActive);
                Assert.Equal(ServiceControllerStatus.Stopped, service.Status);
                Assert.Equal((int)ServiceStartType.Manual, registry.GetRegValue(startType, null));
            });
        }

        [Fact]
        public void TurningOnOnAcPowerIsRefusedUnlessAllowed()
        {
            OnSimulator(true, provider =>
            {
                Assert.True(provider.IsPowerAdapterConnected);
                // On AC power the request is refused with UnsupportedOnAC and nothing is switched
                // on, until SetAllowBEonAC(true) permits it.
                Assert.Equal(BatteryExtenderStatusCode.UnsupportedOnAC, provider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOn, true, true));
                Assert.False(provider.IsActive);

                ComponentServiceClient.Service.SetAllowBEonAC(true);

                Assert.Equal(BatteryExtenderStatusCode.Success, provider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOn, true, true));
                Assert.True(provider.IsActive);
                // Switched off again before cleanup, which also deletes the AllowBEonAC value.
                provider.TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType.TurnOff);
            });
        }

        [Fact]
        public void SavedSettingReadsBackAndRestoringDefaultsGivesTheDefaults()
        {
            OnSimulator(false, provider =>
            {
                ScreenBrightnessSetting setting = provider.ScreenBrightnessSetting;
                // The default is kept first, so the saved value is its opposite and a save that
                // changed nothing would fail.
                bool defaultIsSelected = setting.DefaultIsSelectedValue;

                Assert.Equal(BatteryExtenderStatusCode.Success, setting.SetBatteryExtenderSetting(!defaultIsSelected, 25));

                // Read through a provider fetched again from MainProvider, showing the value was
                // stored and not only held in this setting object.
                Assert.Equal(!defaultIsSelected, MainProvider.GetBatteryExtenderProvider(true).ScreenBrightnessSetting.IsSelected);
                Assert.Equal(25, setting.UserValue);

                // Passing the defaults back is how the settings are restored.
                Assert.Equal(BatteryExtenderStatusCode.Success, setting.SetBatteryExtenderSetting(setting.DefaultIsSelectedValue, setting.DefaultUserValue));

                Assert.Equal(defaultIsSelected, setting.IsSelected);
                Assert.Equal(setting.DefaultUserValue, setting.UserValue);
            });
        }

        [Fact]
        public void WorkingFlagAndMutexAreHeldByOneAtATime()
        {
            OnSimulator(false, provider =>
            {
                Assert.True(provider.AcquireWorkingFlag());
                // A second acquire while the flag is held is refused.
                Assert.False(provider.AcquireWorkingFlag());
                provider.FreeIsWorkingFlag();
                Assert.True(provider.AcquireWorkingFlag());
                provider.FreeIsWorkingFlag();

                BatteryExtenderStatusCode other = BatteryExtenderStatusCode.Failure;
                // With a timeout of 0 the attempt does not wait; the other thread, with its own
                // provider, tries while this one still holds the mutex and is joined before the
                // release, so it is expected to get Busy.
                Assert.Equal(BatteryExtenderStatusCode.Success, provider.AquireBatteryExtenderMutex(0));
                Thread thread = new Thread(() => other = new BatteryExtenderProvider().AquireBatteryExtenderMutex(0));
                thread.Start();
                thread.Join();
                provider.ReleaseBatteryExtenderMutex();

                Assert.Equal(BatteryExtenderStatusCode.Busy, other);
            });
        }
    }
}
