/*
 * Pushes administrator-enforced power policies to the hardware in one background pass, then shuts
 * the WPF application down. RunExe is the entry point: it makes the process single-instance, runs
 * App, and forwards any later launch to App.RunNext. App.OnStartup starts a worker thread that
 * waits a few seconds and then runs the battery, advanced-charge, peak-shift and thermal steps in
 * that order, each only when MainProvider reports the feature as supported. The State and _restart
 * fields connect the two threads: a launch during the wait pushes the wait back, and a launch
 * during the pass makes the worker skip the remaining steps and start over. Each step logs and
 * swallows its own failure, so the later steps still run.
 */
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Utilities;
using Microsoft.VisualBasic.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.Tools.PolicySetup
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Enumerations

        /// <summary>
        /// Phase of the worker loop. RunNext reads it to decide how to handle a repeated launch,
        /// and Main adds it to the error data.
        /// </summary>
        public enum AppState
        {
            Idle,
            Running,
            Closing
        }

        #endregion

        /// <summary>
        /// Compared with the feature-enablement policy value read from the advanced-charge and
        /// peak-shift providers. ON makes the feature active and OFF makes it inactive. Any other
        /// value, REMOVE included, leaves IsActive as it is.
        /// </summary>
        private const int POLICY_ON = 0;
        private const int POLICY_OFF = 1;
        private const int POLICY_REMOVE = 2;

        /// <summary>
        /// Set by RunNext when a repeated launch arrives while the pass is running or closing.
        /// Every later step checks it and is skipped, and the loop goes round again, clearing the
        /// flag before the next wait.
        /// </summary>
        private bool _restart;

        public AppState State { get; private set; }
        /// <summary>
        /// Start of the current wait, in milliseconds from Environment.TickCount. RunNext resets it
        /// so that the wait counts from the latest launch.
        /// </summary>
        private Int32 _ticks;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            State = AppState.Idle;
            // Policies are applied on a separate thread so the dispatcher keeps running. The
            // worker ends the application through Dispatcher.Invoke because Shutdown has to run on
            // the dispatcher's thread.
            System.Threading.Thread thread = new System.Threading.Thread(Process);
            thread.Start();
        }

        /// <summary>
        /// Handles a later launch of the program. While idle it only restarts the wait, so several
        /// quick launches lead to a single pass. While running or closing it asks the worker to
        /// drop the pass and repeat it from the wait.
        /// </summary>
        public void RunNext(StartupNextInstanceEventArgs eventArgs)
        {
            switch (State)
            {
                case AppState.Idle:
                    _ticks = Environment.TickCount;
                    break;

                case AppState.Running:
                    _restart = true;
                    break;

                case AppState.Closing:
                    _restart = true;
                    break;
            }
        }

        private void Process()
        {
            bool exit;

            try
            {
                exit = false;

                
                while (!exit)
                {
                    State = AppState.Idle;

                    // Wait for 5 seconds
                    _ticks = Environment.TickCount;
                    _restart = false;
                    // Waits at least 5*1024 = 5120 ms after the last reset of _ticks and checks
                    // every 1024 to 2047 ms, so the wait ends between about 5.1 and 7.2 seconds.
                    // For example, a launch at 3000 ms moves the end past 8120 ms.
                    while (Environment.TickCount - _ticks < 5*1024)
                    {
                        System.Threading.Thread.Sleep(new Random().Next(1024, 2048));
                    }
                    State = AppState.Running;

                    // Steps run in a fixed order and each one checks _restart first. A restart
                    // therefore lets the current step finish but skips the ones after it.
                    if (!_restart && MainProvider.IsFeatureSupported(PowerManagerFeatures.BatteryInformation))
                    {
                        ProcessBatteryInformationPolicies();
                    }

                    if (!_restart && MainProvider.IsFeatureSupported(PowerManagerFeatures.AdvancedCharge))
                    {
                        ProcessAdvancedChargePolicies();
                    }

                    if (!_restart && MainProvider.IsFeatureSupported(PowerManagerFeatures.PeakShift))
                    {
                        ProcessPeakShiftPolicies();
                    }

                    if (!_restart && MainProvider.IsFeatureSupported(PowerManagerFeatures.ThermalManagement))
                    {
                        ProcessThermalManagementPolicies();
                    }

                    // The Closing state gives a late launch a window of 2048 to 4095 ms to force
                    // another pass. Only when no launch arrives does the loop exit and shut down
                    // with OK.
                    if (!_restart)
                    {
                        State = AppState.Closing;
                        System.Threading.Thread.Sleep(new Random().Next(2048, 4096));
                        if (!_restart)
                        {
                            exit = true;
                            this.Dispatcher.Invoke(new Action(() => Shutdown((int)ReturnCodes.OK)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the loop ends the application with FatalError.
                // Failures inside the four step methods are caught there and do not reach this
                // handler.
                Logger.TryWriteLogText("An unexpected fatal error occurred.", ex, "POLSET-APP1", EventLogEntryType.Error);
                this.Dispatcher.Invoke(new Action(() => Shutdown((int)ReturnCodes.FatalError)));
            }
        }

        /// <summary>
        /// Applies the enforced charge mode only when the battery settings are read-only and a mode
        /// other than None is enforced. Each present battery gets the option from its own list
        /// whose Value matches the policy, and a battery without that option is skipped. Custom
        /// options take their start and stop thresholds from the policy after clamping, and other
        /// options are saved unchanged.
        /// </summary>
        private void ProcessBatteryInformationPolicies()
        {
            try
            {
                if (MainProvider.IsFeatureEnabled(PowerManagerFeatures.BatteryInformation))
                {
                    BatteryInfoProvider provider = MainProvider.GetBatteryInfoProvider();
                    if (provider.IsReadOnly)
                    {
                        var policyMode = provider.PolicyEnforcedChargeMode;
                        if (policyMode.Value != BatteryChargeMode.None)
                        {
                            foreach (var batteryInfo in provider.BatteryInformation)
                            {
                                if (batteryInfo.Health != BatteryHealthState.NotPresent)
                                {
                                    BatteryChargeModeOption option = batteryInfo.ChargeModeOptions.Find(o => o.Value == policyMode.Value);
                                    if (option != null)
                                    {
                                        if (option is CustomChargeModeOption)
                                        {
                                            var customOption = option as CustomChargeModeOption;
                                            if (customOption != null)
                                            {
                                                var customPolicy = policyMode as CustomChargeModeOption;
                                                if (customPolicy != null)
                                                {
                                                    // start and stop are the policy's start and stop
                                                    // thresholds, adjusted to this battery's Minimum,
                                                    // Maximum and DeadBand. The second pass lets the
                                                    // earlier rules check again any change made by a
                                                    // later rule. Example with Minimum 20, Maximum 100
                                                    // and DeadBand 5: a policy of 10 to 12 drops start to 7,
                                                    // raises it to 20, then sets stop to 25, giving 20 to
                                                    // 25. A policy of 98 to 100 gives 95 to 100.
                                                    int start = customPolicy.Start;
                                                    int stop = customPolicy.Stop;

                                                    for (int i = 0; i < 2; i++)
                                                    {
                                                        if (stop > customOption.Maximum)
                                                        {
                                                            stop = customOption.Maximum;
                                                        }
                                                        if ((stop - customOption.DeadBand < start) && (start != customOption.Minimum))
                                                        {
                                                            start = stop - customOption.DeadBand;
                                                        }
                                                        if ((start == customOption.Minimum) && (stop < start + customOption.DeadBand))
                                                        {
                                                            stop = start + customOption.DeadBand;
                                                        }
                                                        if (start < customOption.Minimum)
                                                        {
                                                            start = customOption.Minimum;
                                                        }
                                                        if ((start + customOption.DeadBand > stop) && (stop != customOption.Maximum))
                                                        {
                                                            stop = start + customOption.DeadBand;
                                                        }
                                                        if ((stop == customOption.Maximum) && (start > stop - customOption.DeadBand))
                                                        {
                                                            start = stop - customOption.DeadBand;
                                                        }
                                                    }

                                                    // Each of the two passes writes Stop before Start,
                                                    // so on the second pass each setter sees the other
                                                    // bound already updated. If a setter throws, the
                                                    // option's Maximum or Minimum is written instead.
                                                    for (int i = 0; i < 2; i++)
                                                    {
                                                        try
                                                        {
                                                            customOption.Stop = stop;
                                                        }
                                                        catch
                                                        {
                                                            customOption.Stop = customOption.Maximum;
                                                        }
                                                        try
                                                        {
                                                            customOption.Start = start;
                                                        }
                                                        catch
                                                        {
                                                            customOption.Start = customOption.Minimum;
                                                        }
                                                    }
                                                    // customOption and option are the same object, so saving
                                                    // option stores the clamped thresholds.
                                                    batteryInfo.SaveBatteryChargeMode(option);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            batteryInfo.SaveBatteryChargeMode(option);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Battery Information policy setup failed", ex, "POLSET-APP4", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// When the weekly schedule is enforced, the seven per-day policy settings, Sunday to
        /// Saturday in enum order, are written as one list, and a registry flag records that a
        /// policy was applied. When the schedule is not enforced but the flag is still set, the
        /// per-day policy settings are written once more and the flag is cleared, so this branch
        /// runs only on the first pass after the policy is gone. When the feature is disabled,
        /// advanced charging is switched off.
        /// </summary>
        private void ProcessAdvancedChargePolicies()
        {
            try
            {
                if (MainProvider.IsFeatureEnabled(PowerManagerFeatures.AdvancedCharge))
                {
                    AdvancedChargeProvider provider = MainProvider.GetAdvancedChargeProvider();
                    if (provider.IsDOWSettingsPolicySet)
                    {

                        var settings = new List<AdvancedChargeSetting>();
                        foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                        {
                            settings.Add(provider.GetPolicySetting(day));
                        }
                        provider.ChangeSettings(settings);

                        RegistryPath.SaveValue(RegistryPath.AdvancedChargePolicyWasSetup, true);
                    }
                    else if (RegistryPath.ReadValue(RegistryPath.AdvancedChargePolicyWasSetup, false)) // remove policy.
                    {
                        var settings = new List<AdvancedChargeSetting>();
                        foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                        {
                            settings.Add(provider.GetPolicySetting(day));
                        }
                        provider.ChangeSettings(settings);

                        RegistryPath.SaveValue(RegistryPath.AdvancedChargePolicyWasSetup, false);
                    }

                    // Now the may-charge policy value.
                    int policy = provider.GetACFeatureEnablementPolicyValue();
                    // IsActive is written only when it differs from what the policy asks for, so
                    // an unchanged state causes no write.
                    if (policy == POLICY_OFF)
                    {
                        if (provider.IsActive)
                        {
                            provider.IsActive = false;
                        }
                    }
                    else if (policy == POLICY_ON)
                    {
                        if (!provider.IsActive)
                        {
                            provider.IsActive = true;
                        }
                    }
                }
                else
                {
                    AdvancedChargeProvider provider = MainProvider.GetAdvancedChargeProvider();
                    if (provider.IsActive)
                    {
                        provider.IsActive = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Advanced Charge policy setup failed", ex, "POLSET-APP2", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Follows the same steps as the advanced-charge method, using the peak-shift provider and
        /// its own registry flag, and then also applies the restore power threshold.
        /// </summary>
        private void ProcessPeakShiftPolicies()
        {
            try
            {
                if (MainProvider.IsFeatureEnabled(PowerManagerFeatures.PeakShift))
                {
                    PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();
                    if (provider.IsDOWSettingsPolicySet)
                    {

                        var settings = new List<PeakShiftSetting>();
                        foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                        {
                            settings.Add(provider.GetPolicySetting(day));
                        }
                        provider.ChangeSettings(settings);

                        RegistryPath.SaveValue(RegistryPath.PeakShiftPolicyWasSetup, true);
                    }
                    else if (RegistryPath.ReadValue(RegistryPath.PeakShiftPolicyWasSetup, false)) // remove policy.
                    {
                        var settings = new List<PeakShiftSetting>();
                        foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                        {
                            settings.Add(provider.GetPolicySetting(day));
                        }
                        provider.ChangeSettings(settings);

                        RegistryPath.SaveValue(RegistryPath.PeakShiftPolicyWasSetup, false);
                    }

                    // Now the may-shift policy value.
                    int policy = provider.GetPSFeatureEnablementPolicyValue();
                    if (policy == POLICY_OFF)
                    {
                        if (provider.IsActive)
                        {
                            provider.IsActive = false;
                        }
                    }
                    else if (policy == POLICY_ON)
                    {
                        if (!provider.IsActive)
                        {
                            provider.IsActive = true;
                        }
                    }

                    // Set the restore power threshold if it is within the policy settings.
                    if (provider.IsRestorePowerThresholdReadOnly)
                    {
                        // The current threshold is passed to GetRestorePowerThresholdPolicyValue,
                        // and the result is written back as the new threshold.
                        provider.RestorePowerThreshold = provider.GetRestorePowerThresholdPolicyValue(provider.RestorePowerThreshold);
                    }
                }
                else
                {
                    // With the feature disabled, peak shift is switched off if it is active.
                    PeakShiftProvider provider = MainProvider.GetPeakShiftProvider();
                    if (provider.IsActive)
                    {
                        provider.IsActive = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText("Peak Shift policy setup failed", ex, "POLSET-APP3", EventLogEntryType.Error);
            }
        }
        
        /// <summary>
        /// With the feature enabled, a read-only thermal mode is set to the policy value. A
        /// read-only AAC setting becomes Automatic or Manual from the policy's true or false, and
        /// is left alone when the policy has no value or the mode is NotAvailable. With the feature
        /// disabled, the thermal mode falls back to Quiet where supported and AAC is set to Manual.
        /// </summary>
        private void ProcessThermalManagementPolicies() {
            try {
                if (MainProvider.IsFeatureEnabled(PowerManagerFeatures.ThermalManagement)) {
                    ThermalManagementProvider provider = MainProvider.GetThermalManagementProvider();
                    if (provider.IsThermalModeReadOnly) {
                        ThermalModes thermalModePolicyValue = provider.ThermalModePolicyValue;
                        ThermalModes supportedThermalModes = provider.SupportedThermalModes;
                        // HasFlag returns true for Unknown against any value, so Unknown is excluded
                        // separately. A policy mode is applied only when all of its bits are among
                        // the supported modes.
                        if (thermalModePolicyValue != ThermalModes.Unknown && supportedThermalModes.HasFlag(thermalModePolicyValue)) {
                            provider.SetThermalMode(thermalModePolicyValue);
                        }
                    }

                    if (provider.IsAACReadOnly) {
                        if (provider.AACPolicyValue.HasValue && provider.AACMode != AACModeOptions.NotAvailable) {
                            provider.AACMode = provider.AACPolicyValue.Value ? AACModeOptions.Automatic : AACModeOptions.Manual;
                        }
                    }
                }
                else {
                    ThermalManagementProvider provider = MainProvider.GetThermalManagementProvider();
                    ThermalModes supportedThermalModes = provider.SupportedThermalModes;
                    if (supportedThermalModes.HasFlag(ThermalModes.Quiet) && provider.CurrentThermalMode != ThermalModes.Quiet) {
                        provider.SetThermalMode(ThermalModes.Quiet);
                    }
                    if (provider.AACMode == AACModeOptions.Automatic) {
                        provider.AACMode = AACModeOptions.Manual;
                    }
                }
            }
            catch (Exception ex) {
                Logger.TryWriteLogText("Thermal Mode policy setup failed", ex, "POLSET-APP4", EventLogEntryType.Error);
            }
        }
    }

    /// <summary>
    /// Entry-point host. The VB application base handles single-instance behaviour and delivers
    /// later launches to OnStartupNextInstance in this process.
    /// </summary>
    public sealed class RunExe : WindowsFormsApplicationBase
    {
        public App Application { get; private set; }

        /// <summary>
        /// Exit code that the App was shut down with, returned by Main.
        /// </summary>
        public int ExitCode { get; private set; }

        public RunExe()
            : base()
        {
            this.IsSingleInstance = true;
            this.ShutdownStyle = Microsoft.VisualBasic.ApplicationServices.ShutdownMode.AfterAllFormsClose;

            this.Application = new App();
        }

        /// <summary>
        /// Application.Run blocks until App shuts down. Returning false afterwards tells the base
        /// class not to start its own form loop.
        /// </summary>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            ExitCode = Application.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            // Passes the later launch on to App so it can delay or restart the pass.
            Application.RunNext(eventArgs);
        }

        /// <summary>
        /// WPF needs the entry thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(String[] args)
        {
            ReturnCodes exitCode = ReturnCodes.OK;
            RunExe exe = null;
            try
            {
                exe = new RunExe();
                exe.Run(args);
                exitCode = (ReturnCodes)exe.ExitCode;
            }
            catch (Exception ex)
            {
                // Attaches the command line and, when the host was created, the worker's current
                // State to the exception before logging it. The process then returns FatalError.
                ex.Data.Add("Commandline", Environment.CommandLine);
                if (exe != null)
                {
                    ex.Data.Add("State", exe.Application.State);
                }
                Logger.TryWriteLogText("Policy setup failure", ex, "POLSET-RE1", EventLogEntryType.Error);
                exitCode = ReturnCodes.FatalError;
            }

            return (int)exitCode;
        }
    }

    /// <summary>
    /// Process exit codes, whose int values are what Shutdown and Main return.
    /// </summary>
    public enum ReturnCodes
    {
        OK,
        FatalError,
        Error
    }
}
