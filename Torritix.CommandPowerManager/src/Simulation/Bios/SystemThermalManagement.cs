/*
 * Models a platform's thermal settings as sets of support flags that gate which modes can be
 * selected or enabled. The four support booleans limit what CurrentThermalMode accepts, and the
 * four AAC support booleans limit which per-mode AAC enabled flags can be set or read as true.
 * Three get-only properties combine these booleans into ThermalMode flag sets, and they are
 * recomputed on every read. The setters check support at the moment they run, so support flags
 * must be assigned before the values that depend on them. This holds for the constructor and for
 * any caller that loads state.
 */
namespace Torritix.CommandPowerManager.Simulation.Bios
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    [Browsable(true)]
    public class SystemThermalManagement
    {
        #region Private Members
        /// <summary>
        /// The only storage for CurrentThermalMode, which always holds None or a single mode that
        /// was supported when it was set.
        /// </summary>
        private ThermalMode _thermalMode = default(ThermalMode);
        private ThermalMode _aacMode = default(ThermalMode);

        /// <summary>
        /// These hold the AAC enabled choices. A stored true stays here even after its support flag
        /// is turned off, and it becomes visible again when support is turned back on.
        /// </summary>
        private bool _aacOptimizedEnabled = default(bool);
        private bool _aacCoolEnabled = default(bool);
        private bool _aacQuietEnabled = default(bool);
        private bool _aacPerformanceEnabled = default(bool);
        #endregion

        #region Properties
        [Category("Current Settings")]
        [System.Xml.Serialization.XmlElement("CurrentThermalMode")]
        public ThermalMode CurrentThermalMode
        {
            get 
            { 
                return _thermalMode;
            }
            // The setter starts from None and accepts the value only if it is a single mode whose
            // support flag is true. For example, with Cool false, setting Cool leaves None. A
            // combined value such as Optimized|Cool matches no case and also gives None.
            set 
            {
                _thermalMode = ThermalMode.None;
                switch(value)
                {
                    case ThermalMode.Optimized:
                        if (this.Optimized)
                        {
                            _thermalMode = value;
                        }
                        break;
                    case ThermalMode.Cool:
                        if (this.Cool)
                        {
                            _thermalMode = value;
                        }
                        break;
                    case ThermalMode.Quiet:
                        if (this.Quiet)
                        {
                            _thermalMode = value;
                        }
                        break;
                    case ThermalMode.Performance:
                        if (this.Performance)
                        {
                            _thermalMode = value;
                        }
                        break;
                    default:
                        _thermalMode = ThermalMode.None;
                        break;
                }
            }
        }

        [System.Xml.Serialization.XmlElement("SupportedThermalModes")]
        [Category("Current Settings")]
        public ThermalMode SupportedThermalModes
        {
            // Builds the set of supported modes by OR-ing in one flag per true boolean. With only
            // Optimized and Quiet true, the result is Optimized|Quiet, and with none true it is
            // None.
            get
            {
                ThermalMode supportedThermalModes = ThermalMode.None;
                if (this.Optimized)
                {
                    supportedThermalModes |= ThermalMode.Optimized;
                }
                if (this.Cool)
                {
                    supportedThermalModes |= ThermalMode.Cool;
                }
                if (this.Quiet)
                {
                    supportedThermalModes |= ThermalMode.Quiet;
                }
                if (this.Performance)
                {
                    supportedThermalModes |= ThermalMode.Performance;
                }
                return supportedThermalModes;
            }
        }

        /// <summary>
        /// The XML attribute for this flag is named "Balanced", not "Optimized".
        /// </summary>
        [Category("Supported Thermal Modes")]
        [System.Xml.Serialization.XmlAttribute("Balanced")]
        public bool Optimized
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("Cool")]
        [Category("Supported Thermal Modes")]
        public bool Cool
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("Quiet")]
        [Category("Supported Thermal Modes")]
        public bool Quiet
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("Performance")]
        [Category("Supported Thermal Modes")]
        public bool Performance
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("CurrentAACMode")]
        [Category("Current Settings")]
        public ThermalMode CurrentAACMode
        {
            // Reports the AAC modes that are both supported and enabled, because each flag read
            // goes through the gated getters below.
            get
            {
                ThermalMode enabledAACModes = ThermalMode.None;
                if (this.AAC_Optimized_Enabled)
                {
                    enabledAACModes |= ThermalMode.Optimized;
                }
                if (this.AAC_Cool_Enabled)
                {
                    enabledAACModes |= ThermalMode.Cool;
                }
                if (this.AAC_Quiet_Enabled)
                {
                    enabledAACModes |= ThermalMode.Quiet;
                }
                if (this.AAC_Performance_Enabled)
                {
                    enabledAACModes |= ThermalMode.Performance;
                }
                return enabledAACModes;
            }
        }

        [Category("Supported AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Optimized")]
        public bool AAC_Optimized
        {
            get;
            set;
        }

        [Category("Supported AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Cool")]
        public bool AAC_Cool
        {
            get;
            set;
        }

        [Category("Supported AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Quiet")]
        public bool AAC_Quiet
        {
            get;
            set;
        }

        [Category("Supported AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Performance")]
        public bool AAC_Performance
        {
            get;
            set;
        }

        [Category("Enabled AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Optimized_Enabled")]
        public bool AAC_Optimized_Enabled
        {
            // Reads as true only while AAC_Optimized is also true, whatever the stored value is.
            get
            {
                return this.AAC_Optimized && _aacOptimizedEnabled;
            }
            // A write made while AAC_Optimized is false is dropped without any error. Setting the
            // enabled flag before the support flag therefore loses the value.
            set
            {
                if (this.AAC_Optimized)
                {
                    _aacOptimizedEnabled = value;
                }
            }
        }

        [System.Xml.Serialization.XmlAttribute("AAC_Cool_Enabled")]
        [Category("Enabled AAC Modes")]
        public bool AAC_Cool_Enabled
        {
            // Reads as true only while AAC_Cool is also true.
            get
            {
                return this.AAC_Cool && _aacCoolEnabled;
            }
            // A write is ignored unless AAC_Cool is already true.
            set
            {
                if (this.AAC_Cool)
                {
                    _aacCoolEnabled = value;
                }
            }
        }

        [System.Xml.Serialization.XmlAttribute("AAC_Quiet_Enabled")]
        [Category("Enabled AAC Modes")]
        public bool AAC_Quiet_Enabled
        {
            // Reads as true only while AAC_Quiet is also true.
            get 
            {
                return this.AAC_Quiet && _aacQuietEnabled;
            }
            // A write is ignored unless AAC_Quiet is already true.
            set 
            {
                if (this.AAC_Quiet)
                {
                    _aacQuietEnabled = value;
                }
            }
        }

        [Category("Enabled AAC Modes")]
        [System.Xml.Serialization.XmlAttribute("AAC_Performance_Enabled")]
        public bool AAC_Performance_Enabled
        {
            // Reads as true only while AAC_Performance is also true.
            get
            {
                return this.AAC_Performance && _aacPerformanceEnabled;
            }
            // A write is ignored unless AAC_Performance is already true.
            set
            {
                if (this.AAC_Performance)
                {
                    _aacPerformanceEnabled = value;
                }
            }
        }

        [System.Xml.Serialization.XmlElement("SupportedAACModes")]
        [Category("Current Settings")]
        public ThermalMode SupportedAACModes
        {
            // Depends only on the four AAC support flags and ignores the enabled flags. A new
            // object has all four false, so this returns None.
            get
            {
                ThermalMode supportedAACModes = ThermalMode.None;
                if (this.AAC_Optimized)
                {
                    supportedAACModes |= ThermalMode.Optimized;
                }
                if (this.AAC_Cool)
                {
                    supportedAACModes |= ThermalMode.Cool;
                }
                if (this.AAC_Quiet)
                {
                    supportedAACModes |= ThermalMode.Quiet;
                }
                if (this.AAC_Performance)
                {
                    supportedAACModes |= ThermalMode.Performance;
                }

                return supportedAACModes;
            }
        }

        [Category("Current Settings")]
        [System.Xml.Serialization.XmlElement("IndividualAACModeConfigurationSupported")]
        public bool IndividualAACModeConfigurationSupported
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("CurrentFanFailureMode")]
        [Category("Current Settings")]
        public FanFailureModes CurrentFanFailureMode
        {
            get;
            set;
        }
        #endregion

        #region Construction
        /// <summary>
        /// The support flags must be set before CurrentThermalMode. Otherwise the gated setter
        /// would find Optimized false and store None. The AAC flags are left false, so both AAC
        /// sets start as None.
        /// </summary>
        public SystemThermalManagement()
        {
            // Enable thermal modes for this platform by default
            this.Optimized = true;
            this.Cool = true;
            this.Quiet = true;
            this.Performance = true;
            this.CurrentThermalMode = ThermalMode.Optimized;
        }
        #endregion
    }
}
