using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using Torritix.CommandPowerManager.GUI.Views;
using Torritix.CommandPowerManager.Objects;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// View model representing the data and logic for the current battery state.
    /// </summary>
    public class BatteryViewModel : ViewModel
    {
        #region Backing Fields
        /// <summary>
        /// Backing field for Info.
        /// </summary>
        private BatteryInfo _info;

        /// <summary>
        /// Backing field for SupportedInfoFeatures.
        /// </summary>
        private BatteryInformationFeatures _supportedInfoFeatures;

        /// <summary>
        /// Backing field for Id.
        /// </summary>
        private int _id;

        /// <summary>
        /// Backing field for Charge.
        /// </summary>
        private int _charge;

        /// <summary>
        /// Backing field for IsCharging.
        /// </summary>
        private bool _isCharging;

        /// <summary>
        /// Backing field for IsPowerAdapterConnected.
        /// </summary>
        private bool _isPowerAdapterConnected;

        /// <summary>
        /// Backing field for checking if Battery Details are being shown.
        /// </summary>
        private bool _isBatteryExpanded;

        /// <summary>
        /// Backing field for ManufacturerType.
        /// </summary>
        private BatteryManufacturerType _batteryManufacturerType;

        /// <summary>
        /// Backing field for the ChargeMode property.
        /// </summary>
        private BatteryChargeMode _chargeMode;

        /// <summary>
        /// Backing field for the WorkingChargeMode property.
        /// </summary>
        private BatteryChargeMode _workingChargeMode;

        /// <summary>
        /// Backing field for BatteryChargeModeModifyState.
        /// </summary>
        private BatteryChargeModeModifyFlag _batteryChargeModeModifyState;

        /// <summary>
        /// Backing field for the available charge modes.
        /// </summary>
        private ObservableCollection<SelectionItem<BatteryChargeModeOption, BatteryChargeMode>> _availableChargeModes;

        /// <summary>
        /// Backing field for the custom charge mode value.
        /// </summary>
        private CustomChargeModeParameters _customChargeModeValue;

        /// <summary>
        /// Backing field for the WorkingCustomChargeModeValue property.
        /// </summary>
        private CustomChargeModeParameters _workingCustomChargeModeValue;

        /// <summary>
        /// Backing field for the Health property.
        /// </summary>
        private BatteryHealthState _health = BatteryHealthState.Unknown;

        /// <summary>
        /// Backing field for the Connection property.
        /// </summary>
        private BatteryConnection _connection = BatteryConnection.Unknown;

        /// <summary>
        /// Backing field for the BatteryType property.
        /// </summary>
        private BatteryType _batteryType;

        /// <summary>
        /// Backing field for the IsTorritix property.
        /// </summary>
        private bool _isTorritix;

        /// <summary>
        /// Backing field for Manufacturer.
        /// </summary>
        private string _manufacturer = Application.Current.FindResource("localValueUnknown") as string;

        /// <summary>
        /// Backing field for SerialNumber.
        /// </summary>
        private string _serialNumber = Application.Current.FindResource("localValueUnknown") as string;

        /// <summary>
        /// Backing field for PiecePartId.
        /// </summary>
        private string _piecePartId = Application.Current.FindResource("localValueUnknown") as string;

        /// <summary>
        /// Backing field for NewInstancePend.
        /// </summary>
        private bool _isNewInstancePending;

        /// <summary>
        /// Indicates whether the More Info part of a battery should be visible or now.
        /// </summary>
        private bool _isShowMoreInfo;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryViewModel"/> class.
        /// </summary>
        /// <param name="info">the battery info</param>
        /// <param name="isSystemPluggedIn">Is the system plugged in.</param>
        public BatteryViewModel(BatteryInfo info, bool isSystemPluggedIn)
        {
            _info = info;
            if (info != null)
            {
                try
                {
                    this.Id = info.BiosId;
                    this.ManufacturerType = info.BatteryManufacturerType;
                    this.Charge = info.ChargeLevel;
                    this.IsTorritix = info.IsTorritixBattery;
                    this.Manufacturer = info.Manufacturer;
                    this.SerialNumber = info.SerialNumber;
                    this.IsCharging = info.IsCharging;
                    this.PiecePartId = info.PiecePartId;
                    this.Health = info.Health;
                    this.BatteryType = info.Type;
                    this.Connection = info.Connection;
                    this.BatteryChargeModeModifyState = info.ChargeModeModifyState;
                    this.ChargeMode = info.ChargeMode.Value;
                    this.IsPowerAdapterConnected = isSystemPluggedIn;
                }
                catch (Exception exception)
                {
                    App.ProcessError(AppErrorType.Error, exception, "GUI-BVM1", false); 
                }

                IList<BatteryChargeModeOption> availableModeOptions = null;

                try
                {
                    this.AvailableChargeModes = new ObservableCollection<SelectionItem<BatteryChargeModeOption, BatteryChargeMode>>();
                    availableModeOptions = info.ChargeModeOptions;
                }
                catch (Exception exception)
                {
                    App.ProcessError(AppErrorType.Error, exception, "GUI-BVM2", false);
                }

                if (availableModeOptions != null)
                {
                    SelectionItem<BatteryChargeModeOption, BatteryChargeMode> selectedItem = null;

                    foreach (var item in availableModeOptions)
                    {
                        SelectionItem<BatteryChargeModeOption, BatteryChargeMode> selection = null;

                        try
                        {
                            selection = new SelectionItem<BatteryChargeModeOption, BatteryChargeMode> { Item = item, Value = item.Value };
                        }
                        catch (Exception ex)
                        {
                            App.ProcessError(AppErrorType.Error, ex, "GUI-BVM3", false);
                        }

                        this.AvailableChargeModes.Add(selection);

                        if (selection.Value == BatteryChargeMode.Custom)
                        {
                            selectedItem = selection;
                        }
                    }

                    if (selectedItem != null)
                    {
                        //// move the custom option to the end when more options are added in the future to keep custom to be the last item
                        var index = this.AvailableChargeModes.IndexOf(selectedItem);
                        this.AvailableChargeModes.Move(index, this.AvailableChargeModes.Count - 1);
                        CustomChargeModeOption customOption = null;

                        try
                        {
                            customOption = (CustomChargeModeOption)selectedItem.Item;

                            this.CustomChargeModeValue = new CustomChargeModeParameters();
                            this.CustomChargeModeValue.DeadBand = customOption.DeadBand;
                            this.CustomChargeModeValue.MinValue = customOption.Minimum;
                            this.CustomChargeModeValue.MaxValue = customOption.Maximum;
                            this.CustomChargeModeValue.Start = customOption.Start;
                            this.CustomChargeModeValue.Stop = customOption.Stop;
                        }
                        catch (Exception exception)
                        {
                            App.ProcessError(AppErrorType.Error, exception, "GUI-BVM4", false);
                        }
                    }
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the features that this battery supports.
        /// </summary>
        public BatteryInformationFeatures SupportedInfoFeatures
        {
            get
            {
                return _supportedInfoFeatures;
            }

            set
            {
                this._supportedInfoFeatures = value;
                this.RaisePropertyChanged(() => this.SupportedInfoFeatures);
            }
        }

        /// <summary>
        /// Gets or sets the Id of the battery being represented.
        /// </summary>
        public int Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
                this.RaisePropertyChanged(() => this.Id);
            }
        }

        /// <summary>
        /// Gets or sets the charge of the battery between 0 and 100.
        /// </summary>
        public int Charge
        {
            get
            {
                return this._charge;
            }

            set
            {
                this._charge = value;
                this.RaisePropertyChanged(() => this.Charge);
            }
        }

        /// <summary>
        /// Gets or sets whether this battery is currently charging.
        /// </summary>
        public bool IsCharging
        {
            get
            {
                return this._isCharging;
            }

            set
            {
                this._isCharging = value;
                this.RaisePropertyChanged(() => this.IsCharging);
            }
        }


        /// <summary>
        /// Gets or sets whether the battery is plugged in to a power adapter.
        /// </summary>
        public bool IsPowerAdapterConnected
        {
            get
            {
                return this._isPowerAdapterConnected;
            }

            set
            {
                this._isPowerAdapterConnected = value;
                this.RaisePropertyChanged(() => this.IsPowerAdapterConnected);
            }
        }


        /// <summary>
        /// Gets or sets whether the GUI for Battery Details is being shown.
        /// </summary>
        public bool IsBatteryExpanded
        {
            get
            {
                return this._isBatteryExpanded;
            }

            set
            {
                this._isBatteryExpanded = value;
                this.RaisePropertyChanged(() => this.IsBatteryExpanded);
            }
        }

        /// <summary>
        /// Gets or sets the health of the battery.
        /// </summary>
        public BatteryHealthState Health
        {
            get
            {
                return _health;
            }
            set
            {
                _health = value;
                RaisePropertyChanged(() => this.Health);
            }
        }

        /// <summary>
        /// Gets or sets the Battery's Manufacturer Type.
        /// </summary>
        public BatteryManufacturerType ManufacturerType
        {
            get
            {
                return this._batteryManufacturerType;
            }

            set
            {
                this._batteryManufacturerType = value;
                this.RaisePropertyChanged(() => this.ManufacturerType);
            }
        }

        /// <summary>
        /// Gets or sets the Battery's Charge Mode. 
        /// </summary>
        public BatteryChargeMode ChargeMode
        {
            get
            {
                return _chargeMode;
            }

            set
            {
                _chargeMode = value;
                this.RaisePropertyChanged(() => this.ChargeMode);
            }
        }

        /// <summary>
        /// Gets or sets the Charge Mode that is currently selected for the battery. This value should be set first before any charging changes can be made.
        /// This is typically the same thing as the <see cref="Torritix.CommandPowerManager.GUI.ViewModels.BatteryViewModel.ChargeMode"/>. 
        /// </summary>
        public BatteryChargeMode WorkingChargeMode
        {
            get
            {
                return _workingChargeMode;
            }
            set
            {
                _workingChargeMode = value;
                this.RaisePropertyChanged(() => this.WorkingChargeMode);
            }
        }

        /// <summary>
        /// Gets or sets whether the charg mode can be modified on this battery
        /// </summary>
        public BatteryChargeModeModifyFlag BatteryChargeModeModifyState
        {
            get
            {
                return _batteryChargeModeModifyState;
            }

            set
            {
                _batteryChargeModeModifyState = value;
                this.RaisePropertyChanged(() => this.BatteryChargeModeModifyState);
            }
        }

        /// <summary>
        /// Gets or sets a collection of charge modes that this battery supports.
        /// </summary>
        public ObservableCollection<SelectionItem<BatteryChargeModeOption, BatteryChargeMode>> AvailableChargeModes
        {
            get
            {
                return _availableChargeModes;
            }

            set
            {
                _availableChargeModes = value;
                this.RaisePropertyChanged(() => this.AvailableChargeModes);
            }
        }

        /// <summary>
        /// Gets or sets any parameters need for custom charge mode. This may be null.
        /// </summary>
        public CustomChargeModeParameters CustomChargeModeValue
        {
            get
            {
                return _customChargeModeValue;
            }

            set
            {
                _customChargeModeValue = value;
                this.RaisePropertyChanged(() => this.CustomChargeModeValue);
            }
        }

        /// <summary>
        /// Gets or sets any parameters need for custom charge mode that are currently selected. This value should be 
        /// set first before any custom charging changes are made.  This is typically the same thing as the <see cref="Torritix.CommandPowerManager.GUI.ViewModels.BatteryViewModel.CustomChargeModeValue"/> 
        /// in value.
        /// </summary>
        public CustomChargeModeParameters WorkingCustomChargeModeValue
        {
            get
            {
                return _workingCustomChargeModeValue;
            }
            set
            {
                _workingCustomChargeModeValue = value;
                this.RaisePropertyChanged(() => this.WorkingCustomChargeModeValue);
            }
        }

        /// <summary>
        /// Gets or sets the connection latch method of this battery.
        /// </summary>
        public BatteryConnection Connection
        {
            get
            {
                return _connection;
            }

            set
            {
                _connection = value;
                this.RaisePropertyChanged(() => this.Connection);
            }
        }

        /// <summary>
        /// Gets or sets the type of battery, whether it's a primary battery or auxillary battery.
        /// </summary>
        public BatteryType BatteryType
        {
            get
            {
                return _batteryType;
            }

            set
            {
                _batteryType = value;
                this.RaisePropertyChanged(() => this.BatteryType);
            }
        }

        /// <summary>
        /// Gets or sets whether the battery is a Torritix battery or not.
        /// </summary>
        public bool IsTorritix
        {
            get
            {
                return _isTorritix;
            }

            set
            {
                _isTorritix = value;
                this.RaisePropertyChanged(() => this.IsTorritix);
            }
        }

        /// <summary>
        /// Gets or sets the name of the manufacturer of the battery.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }

            set
            {
                _manufacturer = value;

                // set the manufacturer name to 'unknown' if value is null.
                if (string.IsNullOrEmpty(_manufacturer))
                {
                    _manufacturer = Application.Current.FindResource("localValueUnknown") as string;
                }

                this.RaisePropertyChanged(() => this.Manufacturer);
            }
        }

        /// <summary>
        /// Gets or sets the serial number of the battery.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                _serialNumber = value;

                // set the serial number to 'unknown' if value is null.
                if (string.IsNullOrEmpty(_serialNumber))
                {
                    _serialNumber = Application.Current.FindResource("localValueUnknown") as string;
                }

                this.RaisePropertyChanged(() => this.SerialNumber);
            }
        }

        /// <summary>
        /// Gets or sets the part id of the battery.
        /// </summary>
        public string PiecePartId
        {
            get
            {
                return _piecePartId;
            }

            set
            {
                _piecePartId = value;

                // set the part id to 'unknown' if value is null.
                if (string.IsNullOrEmpty(_piecePartId))
                {
                    _piecePartId = Application.Current.FindResource("localValueUnknown") as string;
                }

                this.RaisePropertyChanged(() => this.PiecePartId);
            }
        }

        /// <summary>
        /// Gets or sets whether the battery was just added to the number of batteries on the system
        /// </summary>
        public bool IsNewInstancePending
        {
            get
            {
                return _isNewInstancePending;
            }
            set
            {
                _isNewInstancePending = value;
                RaisePropertyChanged(() => this.IsNewInstancePending);
            }
        }

        /// <summary>
        /// Gets or sets whether the more info in a battery should be visible.  
        /// </summary>
        public bool IsShowMoreInfo
        {
            get
            {
                return _isShowMoreInfo;
            }
            set
            {
                _isShowMoreInfo = value;
                RaisePropertyChanged(() => this.IsShowMoreInfo);
            }
        }
        #endregion

        /// <summary>
        /// Raises the PropertyChanged event for all properties in this
        /// ViewModel to refresh the battery info.
        /// </summary>
        internal void RefreshAll()
        {
            this.RaisePropertyChanged(() => this.BatteryChargeModeModifyState);
            this.RaisePropertyChanged(() => this.BatteryType);
            this.RaisePropertyChanged(() => this.Charge);
            this.RaisePropertyChanged(() => this.ChargeMode);
            this.RaisePropertyChanged(() => this.Connection);
            this.RaisePropertyChanged(() => this.Health);
            this.RaisePropertyChanged(() => this.Id);
            this.RaisePropertyChanged(() => this.IsCharging);
            this.RaisePropertyChanged(() => this.IsTorritix);
            this.RaisePropertyChanged(() => this.IsNewInstancePending);
            this.RaisePropertyChanged(() => this.Manufacturer);
            this.RaisePropertyChanged(() => this.PiecePartId);
            this.RaisePropertyChanged(() => this.SerialNumber);
            this.RaisePropertyChanged(() => this.SupportedInfoFeatures);
        }

        #region LaunchBatterySettingsCommand

        /// <summary>
        /// Backing field for the LaunchBatterySettingsCommand property.
        /// </summary>
        private DelegateCommand<Torritix_Window> _launchBatterySettingsCmd;

        /// <summary>
        /// Gets a command to launch the battery settings dialog.
        /// </summary>
        public ICommand LaunchBatterySettingsCommand
        {
            get
            {
                if (_launchBatterySettingsCmd == null)
                {
                    _launchBatterySettingsCmd = new DelegateCommand<Torritix_Window>(DoLaunchBatterySettings);
                }

                return _launchBatterySettingsCmd;
            }
        }

        /// <summary>
        /// Triggers the battery setting charge mode dialog to load and setup the GUI for it.
        /// </summary>
        /// <param name="owner">The owner of the GUI.</param>
        private void DoLaunchBatterySettings(Torritix_Window owner)
        {
            if (owner == null)
            {
                return;
            }

            var dialog = new BatterySettingsView();

            // CRITICAL SUBTLETY: In order for the dialog to bind to 
            //                    the same ViewModel, it has to have
            //                    the identical DataContext as the 
            //                    current DataContext.
            dialog.DataContext = this;

            owner.ShadeDown();
            InitWorkingChargeModeValues();
            dialog.ShowDialog(owner);
        }

        #endregion

        #region Save Charge Mode Command

        /// <summary>
        /// Backing field for the SaveChargeMode command.
        /// </summary>
        private DelegateCommand<Torritix_Window> _saveChargeModeCmd;

        /// <summary>
        /// Gets a command to trigger the saving of user defined charge mode.
        /// </summary>
        public ICommand SaveChargeModeCommand
        {
            get
            {
                if (this._saveChargeModeCmd == null)
                {
                    _saveChargeModeCmd = new DelegateCommand<Torritix_Window>(DoSaveChargeMode, CanSaveChargeMode);
                }

                return _saveChargeModeCmd;
            }
        }

        /// <summary>
        /// The process to save the charge mode changes made on a battery.
        /// </summary>
        /// <param name="dialog">the <see cref="Torritix_Window"/> representation of this gui</param>
        private void DoSaveChargeMode(Torritix_Window dialog)
        {
            if (_info != null && this._availableChargeModes != null)
            {
                ApplyWorkingChargeModeValues();

                var selectedOption = this.AvailableChargeModes.FirstOrDefault(option => option.Value == this.ChargeMode);
                if (selectedOption == null)
                {
                    return;
                }

                if (selectedOption.Item.Value == BatteryChargeMode.Custom)
                {
                    var option = (CustomChargeModeOption)selectedOption.Item;
                    try
                    {
                        //// Make sure that you put the start/stop values on their correct setting since the start value is supposed to be less than the stop value.  If the start value
                        //// does not meet that requirement, the setting will got to the CM.  
                        if (this.CustomChargeModeValue.Start > option.Start)
                        {
                            option.Stop = Convert.ToInt16(this.CustomChargeModeValue.Stop);
                            option.Start = Convert.ToInt16(this.CustomChargeModeValue.Start);
                        }
                        else
                        {
                            option.Start = Convert.ToInt16(this.CustomChargeModeValue.Start);
                            option.Stop = Convert.ToInt16(this.CustomChargeModeValue.Stop);
                        }
                    }
                    catch (Exception exception)
                    {
                        App.ProcessError(exception, "GUI-BVM8");
                    }
                }

                try
                {
                    _info.SaveBatteryChargeMode(selectedOption.Item);
                    this.ChargeMode = _info.ChargeMode.Value;

                    if (this.ChargeMode == BatteryChargeMode.Custom)
                    {
                        var option = (CustomChargeModeOption)_info.ChargeMode;
                        this.CustomChargeModeValue.Start = option.Start;
                        this.CustomChargeModeValue.Stop = option.Stop;
                    }
                }
                catch (Exception exception)
                {
                    App.ProcessError(exception, "GUI-BVM5");

                    //// the battery kept its mode, so the page shows it again in place of the one that was not saved
                    this.ChargeMode = _info.ChargeMode.Value;
                    if (this.ChargeMode == BatteryChargeMode.Custom)
                    {
                        var option = (CustomChargeModeOption)_info.ChargeMode;
                        this.CustomChargeModeValue.Start = option.Start;
                        this.CustomChargeModeValue.Stop = option.Stop;
                    }
                }
            }

            if (dialog != null)
            {
                dialog.DialogResult = true;
                dialog.Close();
            }
        }

        /// <summary>
        /// Determines whether the charge mode changes should be saved on the battery
        /// </summary>
        /// <param name="dialog">the <see cref="Torritix_Window"/> representation of this gui</param>
        /// <returns>If Charge Mode Changes Can be Saved</returns>
        private bool CanSaveChargeMode(Torritix_Window dialog)
        {
            bool result = false;
            try
            {
                if (_info == null)
                {
                    return result;
                }

                if (this.WorkingChargeMode == BatteryChargeMode.None)
                {
                    return result;
                }

                var selectedOption = this.AvailableChargeModes.FirstOrDefault(option => option.Value == this.WorkingChargeMode);

                if (selectedOption == null)
                {
                    return result;
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                App.ProcessError(AppErrorType.Error, ex, "GUI-BVM6", false);
            }

            return result;
        }

        #endregion

        #region Cancel Charge Mode Command

        /// <summary>
        /// Backing field for the CancelChargeMode command.
        /// </summary>
        private DelegateCommand<Torritix_Window> _cancelChargeModeChangesCmd;

        /// <summary>
        /// Gets a command to cancel charge mode changes and dismiss the dialog.
        /// </summary>
        public ICommand CancelChargeModeChangesCommand
        {
            get
            {
                if (_cancelChargeModeChangesCmd == null)
                {
                    _cancelChargeModeChangesCmd = new DelegateCommand<Torritix_Window>(DoCancelChargeModeChanges, CanCancelChargeModeChanges);
                }

                return _cancelChargeModeChangesCmd;
            }
        }

        /// <summary>
        /// Discards charge mode changes made for a battery
        /// </summary>
        /// <param name="dialog">the <see cref="Torritix_Window"/> representation of this gui</param>
        private void DoCancelChargeModeChanges(Torritix_Window dialog)
        {
            if (dialog != null)
            {
                dialog.DialogResult = false;
                dialog.Close();
            }
        }

        /// <summary>
        /// Determines whether the user can cancel over the charge mode changes
        /// </summary>
        /// <param name="dialog">the <see cref="Torritix_Window"/> representation of this gui</param>
        /// <returns>Charge Mode Settings Can Be Canceled.</returns>
        private bool CanCancelChargeModeChanges(Torritix_Window dialog)
        {
            return true;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Init and creates copies of charge mode values.
        /// </summary>
        private void InitWorkingChargeModeValues()
        {
            this.WorkingChargeMode = ChargeMode;
            if (this.CustomChargeModeValue != null)
            {
                this.WorkingCustomChargeModeValue = new CustomChargeModeParameters();
                this.WorkingCustomChargeModeValue.DeadBand = CustomChargeModeValue.DeadBand;
                this.WorkingCustomChargeModeValue.MinValue = CustomChargeModeValue.MinValue;
                this.WorkingCustomChargeModeValue.MaxValue = CustomChargeModeValue.MaxValue;
                this.WorkingCustomChargeModeValue.Start = CustomChargeModeValue.Start;
                this.WorkingCustomChargeModeValue.Stop = CustomChargeModeValue.Stop;
            }
        }

        /// <summary>
        /// Applies the Charge Mode values to the battery.
        /// </summary>
        private void ApplyWorkingChargeModeValues()
        {
            this.ChargeMode = this.WorkingChargeMode;
            if (this.WorkingCustomChargeModeValue != null)
            {
                this.CustomChargeModeValue = WorkingCustomChargeModeValue;
            }
        }

        /// <summary>
        /// Updates the values in this view model to match that of the source.
        /// </summary>
        /// <returns>Whether any changes have been found.</returns>
        public bool UpdateChargeValues(bool isSystemPluggedIn)
        {
            bool hasChanged = false;
            if (_info != null)
            {
                try
                {
                    hasChanged = this.Charge != _info.ChargeLevel || this.IsCharging != _info.IsCharging
                        || this.IsPowerAdapterConnected != isSystemPluggedIn;

                    if (hasChanged)
                    {
                        this.Charge = _info.ChargeLevel;
                        this.IsCharging = _info.IsCharging;
                        this.IsPowerAdapterConnected = isSystemPluggedIn;
                    }
                }
                catch (Exception exception)
                {
                    App.ProcessError(AppErrorType.Error, exception, "GUI-BVM7", false); 
                }
            }

            return hasChanged;
        }

        #endregion
        
        #region ShowMoreInfo Command

        /// <summary>
        /// Backing field for the ShowMoreInfoCommand property.
        /// </summary>
        private DelegateCommand _showMoreInfoCmd;

        /// <summary>
        /// Gets a command to show More Info.
        /// </summary>
        public ICommand ShowMoreInfoCommand
        {
            get
            {
                if (_showMoreInfoCmd == null)
                {
                    _showMoreInfoCmd = new DelegateCommand(DoShowMoreInfo);
                }

                return _showMoreInfoCmd;
            }
        }

        /// <summary>
        /// Starts the process to trigger the More Info to showup in a Battery once the More Info Link is selected.
        /// </summary>
        private void DoShowMoreInfo()
        {
            IsShowMoreInfo = true;
        }

        #endregion

        #region ShowLessInfo Command

        /// <summary>
        /// Backing field for the ShowLessInfoCommand property.
        /// </summary>
        private DelegateCommand _showLessInfoCmd;

        /// <summary>
        /// Gets a command to Hide More Info
        /// </summary>
        public ICommand ShowLessInfoCommand
        {
            get
            {
                if (_showLessInfoCmd == null)
                {
                    _showLessInfoCmd = new DelegateCommand(DoShowLessInfo);
                }

                return _showLessInfoCmd;
            }
        }

        /// <summary>
        /// Starts the process to trigger the More Info to be hidden in a Battery once the Less Info Link is selected.
        /// </summary>
        private void DoShowLessInfo()
        {
            IsShowMoreInfo = false;
        }

        #endregion

        #region Help Command

        /// <summary>
        /// Backing field for the HelpCommand property.
        /// </summary>
        private DelegateCommand _helpCmd;

        /// <summary>
        /// Gets a command to show help for this page.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCmd == null)
                {
                    _helpCmd = new DelegateCommand(DoHelp);
                }

                return _helpCmd;
            }
        }

        /// <summary>
        /// Initiates the help for this page.
        /// </summary>
        private void DoHelp()
        {
            MainViewModel.LaunchHelpPage(PageKeys.BatterySettingsView);
        }
        #endregion
    }

    /// <summary>
    /// Holds values for custom charge mode.
    /// </summary>
    public class CustomChargeModeParameters : ViewModel
    {
        /// <summary>
        /// Backing field for Start.
        /// </summary>
        private double _start;

        /// <summary>
        /// Backing field for Stop.
        /// </summary>
        private double _stop;

        /// <summary>
        /// Backing field for MinValue.
        /// </summary>
        private double _minValue;

        /// <summary>
        /// Maximum Battery Value (Not a hard value)
        /// </summary>
        private double _maxValue = 10;

        /// <summary>
        /// Indicates the gap between the start and stop values.
        /// </summary>
        private double _deadBand = 1;

        /// <summary>
        /// If their is an error due to modifying one of the three values.
        /// </summary>
        private string _errorMessage = string.Empty;

        /// <summary>
        /// Gets or sets the start value of the slider control.
        /// </summary>
        public double Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
                StartChanged();
                this.RaisePropertyChanged(() => this.Start);
            }
        }

        /// <summary>
        /// Gets or sets the stop value of the slider control.
        /// </summary>
        public double Stop
        {
            get
            {
                return _stop;
            }
            set
            {
                _stop = value;
                StopChanged();
                this.RaisePropertyChanged(() => this.Stop);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value that can be set value.
        /// </summary>
        public double MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
                this.RaisePropertyChanged(() => this.MinValue);
            }
        }

        /// <summary>
        /// Gets or sets the highest possible charge value.
        /// </summary>
        public double MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                this.RaisePropertyChanged(() => this.MaxValue);
            }
        }

        /// <summary>
        /// Gets or sets the difference between the Start and Stop values.
        /// </summary>
        public double DeadBand
        {
            get
            {
                return _deadBand;
            }
            set
            {
                _deadBand = value;
                this.RaisePropertyChanged(() => this.DeadBand);
            }
        }

        /// <summary>
        /// Gets or sets an Error Message
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                this.RaisePropertyChanged(() => this.ErrorMessage);
            }
        }

        #region Start Process Methods
        /// <summary>
        /// The main start method for the Start Slider Handle.
        /// </summary>
        protected void StartChanged()
        {
            ErrorMessage = string.Empty;

            //// Check the current value of start to make sure it isn't less than the minimum value.
            if (_start < _minValue)
            {
                Start = _minValue;
                ErrorMessage = string.Format(Application.Current.FindResource("localStartTooLow") as string, _minValue);
            }

            //// Check to see if the current value of start when added to the deadband time is larger than stop. 
            //// Also, make sure that stop isn't at max value when this logic is applied
            if (_start + _deadBand > _stop && _stop != _maxValue)
            {
                Stop = _start + _deadBand;
                ErrorMessage = string.Format(Application.Current.FindResource("localDeadbandToSmall") as string, _deadBand);
            }

            //// Make sure that when stop is at the max value set the start value to stop - deadband
            if (_stop == _maxValue && _start > _stop - _deadBand)
            {
                Start = _stop - _deadBand;
                ErrorMessage = string.Format(Application.Current.FindResource("localStartTooHigh") as string, _stop - _deadBand);
            }
        }
        #endregion

        #region Stop Process Methods
        /// <summary>
        /// The main stop method for the Stop Slider Handle.
        /// </summary>
        protected void StopChanged()
        {
            ErrorMessage = string.Empty;

            //// Check the current stop value if it larger than the maximum value.
            if (_stop > _maxValue)
            {
                Stop = _maxValue;
                ErrorMessage = string.Format(Application.Current.FindResource("localStopTooHigh") as string, _maxValue);
            }

            //// Check to see if the current value of stop subtracted by the deadband time has passed start.
            //// Also, make sure that start isn't at minimum value when this logic is applied
            if (_stop - _deadBand < _start && _start != _minValue)
            {
                Start = _stop - _deadBand;
                ErrorMessage = string.Format(Application.Current.FindResource("localDeadbandToSmall") as string, _deadBand);
            }

            //// Make sure that when start is at the min value set the stop value to start + deadband
            if (_start == _minValue && _stop < _start + _deadBand)
            {
                Stop = _start + _deadBand;
                ErrorMessage = string.Format(Application.Current.FindResource("localStopTooLow") as string, _start + _deadBand);
            }
        }
        #endregion
    }
}
