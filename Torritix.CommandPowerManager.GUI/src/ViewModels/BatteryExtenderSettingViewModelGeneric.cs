/*
 * Holds one battery extender setting for data binding: whether the hardware supports it, whether
 * the user has selected it, and a typed user value, each of which raises a change notification
 * when set. Subclasses supply the provider reads and the save through the abstract methods, and
 * may hook value edits through the virtual ones. LoadValues reads provider state and snapshots the
 * selection and user value, SaveValues refreshes that snapshot and then writes through the
 * provider, and CancelChanges restores the snapshot. IsSupported gates the public load-defaults,
 * save and cancel methods, so LoadValues must run first.
 */
using System;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// BatteryExtenderSettingViewModelGeneric
    /// </summary>
    public abstract class BatteryExtenderSettingViewModelGeneric<T> : Torritix.Clarity.MVVM.ViewModel
    {
        /// <summary>
        /// Snapshot of the selection and user value taken at load or save; CancelChanges rolls the
        /// live values back to these.
        /// </summary>
        protected bool _cachedIsSelected = false;
        protected T _cachedUserValue = default(T);

        /// <summary>
        /// Stays false until LoadValues reads it from the provider; while false, LoadDefaultValues,
        /// SaveValues and CancelChanges return without acting.
        /// </summary>
        protected bool _isSupported = false;

        protected bool _isSelected = false;

        protected string _settingLabel = string.Empty;

        protected T _userValue = default(T);

        #region Abstract function definitions

        /// <summary>
        /// Provider hooks each subclass maps onto its own setting object;
        /// SaveSettingValuesToProvider is expected to read the current IsSelected and UserValue.
        /// </summary>
        protected abstract bool GetIsSupportedValueFromProvider();

        protected abstract bool GetIsSelectedValueFromProvider();

        protected abstract bool GetDefaultIsSelectedValueFromProvider();

        protected abstract T GetUserValueFromProvider();

        protected abstract T GetDefaultUserValueFromProvider();

        protected abstract BatteryExtenderStatusCode SaveSettingValuesToProvider();

        #endregion

        #region Virtual function definitions

        /// <summary>
        /// Runs inside the UserValue setter before the value is stored and announced, so an
        /// override can clamp, round or react to every edit; the base returns the value unchanged.
        /// </summary>
        protected virtual T PreprocessUserValueChange(T value)
        {
            return value;
        }

        protected virtual T GetSystemValueFromProvider()
        {
            return default(T);
        }

        protected virtual void SetSystemValueViaProvider(T value)
        {
        }

        protected virtual void SetCachedSystemValueViaProvider(T value)
        {
        }
        #endregion

        #region Properties, etc.

        public string SettingLabel
        {
            get
            {
                return _settingLabel;
            }

            set
            {
                _settingLabel = value;
                RaisePropertyChanged(() => SettingLabel);
            }
        }

        public bool IsSupported
        {
            get
            {
                return _isSupported;
            }

            set
            {
                _isSupported = value;
                RaisePropertyChanged(() => IsSupported);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public T UserValue
        {
            get
            {
                return _userValue;
            }

            set
            {
                _userValue = PreprocessUserValueChange(value);
                RaisePropertyChanged(() => UserValue);
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification; the slider subclass reads them to
        /// decide whether an edit is pushed to the system at once.
        /// </summary>
        public bool InPreviewMode { get; set; }

        public bool InRestoreDefaultsPressed { get; set; }
        #endregion
        #region Loading/default/caching private methods
        private void LoadIsSupportedValue()
        {
            IsSupported = GetIsSupportedValueFromProvider();
        }

        private void LoadDefaultIsSelectedValue()
        {
            IsSelected = GetDefaultIsSelectedValueFromProvider();
        }

        private void CacheIsSelectedValue()
        {
            _cachedIsSelected = _isSelected;
        }

        /// <summary>
        /// Assigning through the property only when the values differ avoids a redundant change
        /// notification.
        /// </summary>
        private void CancelIsSelectedValueChange()
        {
            if (_isSelected != _cachedIsSelected)
            {
                IsSelected = _cachedIsSelected;
            }
        }

        private void LoadDefaultUserValue()
        {
            UserValue = GetDefaultUserValueFromProvider();
        }

        private void CacheUserValue()
        {
            _cachedUserValue = _userValue;
        }

        /// <summary>
        /// Restoring through the UserValue setter reruns PreprocessUserValueChange on the snapshot,
        /// so a slider subclass in preview mode may push the restored value to the system.
        /// </summary>
        private void CancelUserValueChange()
        {
            if (!_userValue.Equals(_cachedUserValue))
            {
                UserValue = _cachedUserValue;
            }
        }
        #endregion
        #region Loading/default/caching protected methods

        /// <summary>
        /// Reads the provider's current state and snapshots it at once, giving CancelChanges a
        /// baseline; subclass constructors call these directly.
        /// </summary>
        protected void LoadIsSelectedValue()
        {
            IsSelected = GetIsSelectedValueFromProvider();
            _cachedIsSelected = _isSelected;
        }

        protected void LoadUserValue()
        {
            // The provider value passes through PreprocessUserValueChange first, so the snapshot
            // holds the processed value.
            UserValue = GetUserValueFromProvider();
            _cachedUserValue = _userValue;
        }
        #endregion
        #region Public methods

        /// <summary>
        /// IsSupported is loaded first; for an unsupported setting the selection and user value are
        /// left as they were.
        /// </summary>
        public void LoadValues()
        {
            LoadIsSupportedValue();

            if (!IsSupported)
                return;

            LoadIsSelectedValue();
            LoadUserValue();
        }

        /// <summary>
        /// Replaces the live values with provider defaults without touching the snapshot, so
        /// CancelChanges can still undo them until SaveValues runs.
        /// </summary>
        public void LoadDefaultValues()
        {
            if (!IsSupported)
                return;

            LoadDefaultIsSelectedValue();
            LoadDefaultUserValue();
        }

        /// <summary>
        /// Unsupported settings return the default status code; otherwise the snapshot is taken
        /// before the provider write and is kept whatever status comes back.
        /// </summary>
        public BatteryExtenderStatusCode SaveValues()
        {
            BatteryExtenderStatusCode statusCode = default(BatteryExtenderStatusCode);

            if (!IsSupported)
                return default(BatteryExtenderStatusCode);

            CacheIsSelectedValue();
            CacheUserValue();

            statusCode = SaveSettingValuesToProvider();

            return statusCode;
        }

        public void CancelChanges()
        {
            if (!IsSupported)
                return;

            CancelIsSelectedValueChange();
            CancelUserValueChange();
        }
        #endregion
    }
}
