/*
 * One battery of the system. Its identity (number, manufacturer, serial number, piece part id) comes
 * from its SMBIOS portable battery table; its state from two class-8 calls: the battery information
 * call (selector = battery number: status, flags, health, permanent failure) and GetBatteryInfoEx
 * command 3 (battery property: charge mode, capabilities, custom limits, location). The charge level
 * and charging state are read anew on each request, from the OS battery list of the simulator's
 * file when the BIOS is simulated and from the battery information call otherwise. A charge mode is
 * saved with SetBatteryInfoEx command 0 for this battery only.
 */
using System;
using System.Collections.Generic;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.SmbiosTables;
using Torritix.CommandPowerManager.Utilities;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// A battery, its state and its charge modes
    /// </summary>
    public class BatteryInfo
    {
        #region Constants

        private const int COMMAND_OFFSET = 4;
        private const int BATTERY_NUMBER_OFFSET = 5;

        #endregion

        #region Fields

        private readonly SmbiosTablePortableBattery _table;
        private readonly BatteryHealth _health;
        private readonly bool _policyReadOnly;
        private readonly HashSet<BatteryChargeMode> _restrictedModes;
        private BatteryProperty _property;
        private BatteryChargeModeOption _chargeMode;
        private List<BatteryChargeModeOption> _chargeModeOptions;

        #endregion

        #region Constructors

        /// <summary>
        /// Reads the state of the battery of an SMBIOS table
        /// </summary>
        /// <param name="table">SMBIOS table of the battery</param>
        /// <param name="simulation">The simulator's configuration, null when the BIOS is not simulated</param>
        /// <param name="policyReadOnly">True when a policy fixes the charge mode</param>
        /// <param name="restrictedModes">Charge modes that policies withhold</param>
        internal BatteryInfo(SmbiosTablePortableBattery table, Sim.BiosSimulationConfig simulation, bool policyReadOnly, HashSet<BatteryChargeMode> restrictedModes)
        {
            _table = table;
            _policyReadOnly = policyReadOnly;
            _restrictedModes = restrictedModes;
            _health = ReadHealth(table.BatteryNumber);
            Health = IsPresent(table, _health, simulation) ? ToHealthState(_health) : BatteryHealthState.NotPresent;
            ReadProperty();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Battery number of the BIOS (1 for the first battery)
        /// </summary>
        public int BiosId
        {
            get
            {
                return _table.BatteryNumber;
            }
        }

        /// <summary>
        /// Whether the battery is one of the system maker's; Unknown when the BIOS does not tell
        /// </summary>
        public BatteryManufacturerType BatteryManufacturerType
        {
            get
            {
                if (Health == BatteryHealthState.NotPresent || _health.FailureInformationAvailable == false)
                {
                    return BatteryManufacturerType.Unknown;
                }
                return _health.FailureInformation == BatteryFailureCodeEnum.NonTorritixApprovedBattery ? BatteryManufacturerType.NonTorritix : BatteryManufacturerType.Torritix;
            }
        }

        /// <summary>
        /// True for a battery of the system maker
        /// </summary>
        public bool IsTorritixBattery
        {
            get
            {
                return BatteryManufacturerType == BatteryManufacturerType.Torritix;
            }
        }

        /// <summary>
        /// Charge level in percent, read now
        /// </summary>
        public int ChargeLevel
        {
            get
            {
                int level;
                bool charging;
                ReadCharge(out level, out charging);
                return level;
            }
        }

        /// <summary>
        /// True while the battery charges, read now
        /// </summary>
        public bool IsCharging
        {
            get
            {
                int level;
                bool charging;
                ReadCharge(out level, out charging);
                return charging;
            }
        }

        /// <summary>
        /// Manufacturer of the battery
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return _table.Manufacturer;
            }
        }

        /// <summary>
        /// Serial number of the battery
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _table.SerialNumber;
            }
        }

        /// <summary>
        /// Piece part id of the battery
        /// </summary>
        public string PiecePartId
        {
            get
            {
                return _table.PiecePartId;
            }
        }

        /// <summary>
        /// Health of the battery when it was read
        /// </summary>
        public BatteryHealthState Health { get; private set; }

        /// <summary>
        /// Type of the battery: a battery with the permanent long life mode is a warranty battery
        /// </summary>
        public BatteryType Type
        {
            get
            {
                if (_property != null && (_property.SupportsPermanentLongLifeMode || _property.CurrentChargingMode == BatteryChargingModeEnum.PermanentLongLife))
                {
                    return BatteryType.ThreeYearWarranty;
                }
                return BatteryType.Unknown;
            }
        }

        /// <summary>
        /// Where the battery is connected
        /// </summary>
        public BatteryConnection Connection
        {
            get
            {
                return _property != null ? (BatteryConnection)_property.Location : BatteryConnection.Unknown;
            }
        }

        /// <summary>
        /// Whether the charge mode can be changed, and why not
        /// </summary>
        public BatteryChargeModeModifyFlag ChargeModeModifyState
        {
            get
            {
                if (Health == BatteryHealthState.NotPresent || BatteryManufacturerType == BatteryManufacturerType.NonTorritix || _chargeModeOptions.Count == 0)
                {
                    return BatteryChargeModeModifyFlag.NotSupported;
                }
                if (_policyReadOnly)
                {
                    return BatteryChargeModeModifyFlag.RestrictiveByPolicy;
                }
                switch (_chargeMode.Value)
                {
                    case BatteryChargeMode.Warranty:
                        return BatteryChargeModeModifyFlag.WarrantyBattery;
                    case BatteryChargeMode.ChargeAdvance:
                        return BatteryChargeModeModifyFlag.ChargeAdvanced;
                    default:
                        return BatteryChargeModeModifyFlag.Modifiable;
                }
            }
        }

        /// <summary>
        /// The charge mode in force; a CustomChargeModeOption for the custom mode, None when unknown
        /// </summary>
        public BatteryChargeModeOption ChargeMode
        {
            get
            {
                return _chargeMode;
            }
        }

        /// <summary>
        /// The charge modes the battery offers and policies allow
        /// </summary>
        public List<BatteryChargeModeOption> ChargeModeOptions
        {
            get
            {
                return _chargeModeOptions;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Puts the battery in a charge mode
        /// </summary>
        /// <param name="option">The mode, with its start and stop for the custom mode</param>
        /// <exception cref="InvalidOperationException">The BIOS refused the mode</exception>
        public void SaveBatteryChargeMode(BatteryChargeModeOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }

            byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.SetBatteryInfoEx);
            DA_CALL_CHARGE_MODE_HEADER request = ByteMapper.BytesToStruct<DA_CALL_CHARGE_MODE_HEADER>(buffer, 0);
            request.Command = (byte)BatteryChargeSettingEnum.ChargeMode;
            request.BatteryNumber = (byte)BiosId;
            request.ChargeMode = (byte)option.Value;
            CustomChargeModeOption custom = option as CustomChargeModeOption;
            if (custom != null)
            {
                request.StartChargingLimit = (byte)custom.Start;
                request.StopChargingLimit = (byte)custom.Stop;
            }
            ComponentServiceClient.Write(buffer, request);
            ComponentServiceClient.ExecuteOrThrow(ref buffer);

            ReadProperty();
        }

        /// <summary>
        /// Tells whether the battery of an SMBIOS table is in the system
        /// </summary>
        /// <param name="table">SMBIOS table of the battery</param>
        /// <param name="health">Answer of the battery information call, null when the call failed</param>
        /// <param name="simulation">The simulator's configuration, null when the BIOS is not simulated</param>
        /// <returns>False for an inactive table, a battery the BIOS does not know or reports missing,
        /// and a simulated battery whose health is not set (the simulator's removed battery)</returns>
        internal static bool IsPresent(SmbiosTablePortableBattery table, BatteryHealth health, Sim.BiosSimulationConfig simulation)
        {
            if (table.IsActive == false || health == null || health.FlagNoBatteryInstalled)
            {
                return false;
            }
            return simulation == null || simulation.Batteries.Items.Exists(b => b.Id == table.BatteryNumber && b.Health != Sim.BatteryHealthState.NotSet);
        }

        /// <summary>
        /// Runs the battery information call of a battery
        /// </summary>
        /// <param name="batteryNumber">Battery number</param>
        /// <returns>The answer, null when the BIOS did not answer</returns>
        internal static BatteryHealth ReadHealth(int batteryNumber)
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)batteryNumber);
            return ComponentServiceClient.Execute(ref buffer) == ErrorEnum.NoError ? new BatteryHealth(buffer) : null;
        }

        private static BatteryHealthState ToHealthState(BatteryHealth health)
        {
            if (health.FailureInformationAvailable && health.FailureInformation != BatteryFailureCodeEnum.NoFailure
                && health.FailureInformation != BatteryFailureCodeEnum.NonTorritixApprovedBattery)
            {
                return BatteryHealthState.NoOrFaultyBattery;
            }
            if (health.HealthInformationAvailable == false)
            {
                return BatteryHealthState.Unknown;
            }
            switch (health.HealthInformation)
            {
                case BatteryHealthEnum.Normal:
                    return BatteryHealthState.Excellent;
                case BatteryHealthEnum.Caution1:
                    return BatteryHealthState.Good;
                case BatteryHealthEnum.Caution2:
                    return BatteryHealthState.Fair;
                case BatteryHealthEnum.ReplacementNeeded:
                    return BatteryHealthState.Poor;
                default:
                    return BatteryHealthState.Unknown;
            }
        }

        private void ReadProperty()
        {
            byte[] buffer = ComponentServiceClient.CreateBuffer(MainProvider.BATTERY_CLASS, (ushort)BatteryClassSelectEnum.GetBatteryInfoEx);
            buffer[COMMAND_OFFSET] = (byte)BatteryInfoExEnum.BatteryProperty;
            buffer[BATTERY_NUMBER_OFFSET] = (byte)BiosId;
            BatteryProperty property = ComponentServiceClient.Execute(ref buffer) == ErrorEnum.NoError ? new BatteryProperty(buffer) : null;
            _property = property != null && property.Error == ErrorEnum.NoError ? property : null;

            _chargeMode = new BatteryChargeModeOption(BatteryChargeMode.None);
            _chargeModeOptions = new List<BatteryChargeModeOption>();
            if (_property == null)
            {
                return;
            }

            if (_property.CurrentChargingMode == BatteryChargingModeEnum.Custom)
            {
                _chargeMode = NewCustomOption();
            }
            else if (_property.CurrentChargingMode != BatteryChargingModeEnum.Unknown)
            {
                _chargeMode = new BatteryChargeModeOption((BatteryChargeMode)_property.CurrentChargingMode);
            }

            AddOption(BatteryChargeMode.Standard, _property.SupportsStandardChargingMode);
            AddOption(BatteryChargeMode.ExpressCharge, _property.SupportsExpressChargingMode);
            AddOption(BatteryChargeMode.PrimarilyAC, _property.SupportsPredominatelyAcChargingMode);
            AddOption(BatteryChargeMode.Adaptive, _property.SupportsAutoChargingMode);
            if (_property.SupportsCustomChargingMode && _restrictedModes.Contains(BatteryChargeMode.Custom) == false)
            {
                _chargeModeOptions.Add(NewCustomOption());
            }
        }

        private void AddOption(BatteryChargeMode mode, bool supported)
        {
            if (supported && _restrictedModes.Contains(mode) == false)
            {
                _chargeModeOptions.Add(new BatteryChargeModeOption(mode));
            }
        }

        /// <summary>
        /// A custom option at the battery's custom levels, or at its widest range when it is in another mode
        /// </summary>
        private CustomChargeModeOption NewCustomOption()
        {
            bool custom = _property.CurrentChargingMode == BatteryChargingModeEnum.Custom;
            return new CustomChargeModeOption(
                custom ? _property.CurrentStartChargingLimit : _property.AllowableStartChargingLimit,
                custom ? _property.CurrentStopChargingLimit : _property.AllowableStopChargingLimit,
                _property.AllowableStartChargingLimit, _property.AllowableStopChargingLimit, _property.Granularity);
        }

        private void ReadCharge(out int level, out bool charging)
        {
            Sim.BiosSimulationConfig simulation = ComponentServiceClient.ReadSimulationConfig();
            if (simulation != null)
            {
                List<Sim.PlatformBatteryInfo> osBatteries = simulation.PlatformStateInfo.PlatformBatteryList;
                Sim.PlatformBatteryInfo osBattery = osBatteries.Find(b => b.SerialNumber.ToString() == SerialNumber) ?? osBatteries.Find(b => b.Id == BiosId);
                if (osBattery != null)
                {
                    level = osBattery.ChargeLevel;
                    charging = osBattery.IsCharging;
                    return;
                }
            }

            BatteryHealth health = ReadHealth(BiosId);
            level = health != null ? Math.Max(0, health.ChargeRemainingPercentage) : 0;
            charging = health != null && health.FlagCharging;
        }

        #endregion
    }
}
