/*
 * Holds the simulated settings for two weekly charging schedules and for the battery state the OS
 * reports, as objects that are saved to XML and edited in a property grid. AdvBatteryConfiguration
 * and PeakShiftBattConfiguration each hold seven per-day objects that the constructor creates, so
 * no day is null unless a caller clears it. In the grid, WorkingHoursConverter shows each day as
 * one comma-separated line that can be expanded. Minute values are kept as integer codes, which
 * are what XML saves, with enum-typed wrappers over the same integer for the grid.
 * OSBatteryInformation and PlatformBatteryInfo hold plain charge and connection values.
 */

namespace Torritix.CommandPowerManager.Simulation.Bios
{
    using System;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Collections.Generic;

    /// <summary>
    /// The advanced-charge schedule is a master Enabled flag plus one WorkingHours object per
    /// weekday. The XML element names end in "Parameters" and differ from the property names.
    /// Changing the strings in the attributes, not the property names, is what breaks reading files
    /// that were already saved.
    /// </summary>
    [Browsable(true)]
    public class AdvBatteryConfiguration
    {
        /// <summary>
        /// XmlSerializer calls this constructor before it applies file contents, so a day element
        /// missing from the XML keeps the sample values set here rather than ending up null.
        /// </summary>
        public AdvBatteryConfiguration()
        {
            // Hours are text here while minutes are integer codes, and the converter prints both
            // as they are, so Sunday's summary reads "True,21,30,11,30".
            this.SundayWorkingHours = new WorkingHours()
            {
                WorkingMode = true,
                BODHour = "21",
                BODMinutesCode = 30,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.MondayWorkingHours = new WorkingHours()
            {
                WorkingMode = false,
                BODHour = "1",
                BODMinutesCode = 30,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.TuesdayWorkingHours = new WorkingHours()
            {
                WorkingMode = true,
                BODHour = "11",
                BODMinutesCode = 30,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.WednesdayWorkingHours = new WorkingHours()
            {
                WorkingMode = true,
                BODHour = "12",
                BODMinutesCode = 30,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.ThursdayWorkingHours = new WorkingHours()
            {
                WorkingMode = false,
                BODHour = "22",
                BODMinutesCode = 45,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.FridayWorkingHours = new WorkingHours()
            {
                WorkingMode = true,
                BODHour = "23",
                BODMinutesCode = 30,
                WPHour = "11",
                WPMinutesCode = 30
            };

            this.SaturdayWorkingHours = new WorkingHours()
            {
                WorkingMode = true,
                BODHour = "2",
                BODMinutesCode = 0,
                WPHour = "11",
                WPMinutesCode = 30
            };
        }

        /// <summary>
        /// Enabled is never set by the constructor, so a new object starts with it false. It has no
        /// TypeConverter and shows as a plain boolean.
        /// </summary>
        [Category("Advanced Charge Mode")]
        [System.Xml.Serialization.XmlElement("Enabled")]
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Each day property carries WorkingHoursConverter, which gives the collapsed one-line
        /// summary in the grid. The sub-properties still expand because the converter derives from
        /// ExpandableObjectConverter.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SundayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Sunday")]
        public WorkingHours SundayWorkingHours
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("MondayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Monday")]
        public WorkingHours MondayWorkingHours
        {
            get;
            set;
        }

        [Category("Tuesday")]
        [System.Xml.Serialization.XmlElement("TuesdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        public WorkingHours TuesdayWorkingHours
        {
            get;
            set;
        }

        [Category("Wednesday")]
        [System.Xml.Serialization.XmlElement("WednesdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        public WorkingHours WednesdayWorkingHours
        {
            get;
            set;
        }

        [Category("Thursday")]
        [System.Xml.Serialization.XmlElement("ThursdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        public WorkingHours ThursdayWorkingHours
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("FridayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Friday")]
        public WorkingHours FridayWorkingHours
        {
            get;
            set;
        }

        [TypeConverter(typeof(WorkingHoursConverter))]
        [System.Xml.Serialization.XmlElement("SaturdayWorkingHoursParameters")]
        [Category("Saturday")]
        public WorkingHours SaturdayWorkingHours
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One day of the advanced-charge schedule. Each minute value has two public faces that share
    /// one int: the Code property is saved to XML and hidden from the grid, and the Minutes-typed
    /// property is ignored by XML but shown in the grid. Because both read and write the same
    /// storage, they cannot disagree.
    /// </summary>
    [Browsable(true)]
    public class WorkingHours
    {
        [System.Xml.Serialization.XmlAttribute("WorkingMode")]
        public bool WorkingMode
        {
            get;
            set;
        }

        /// <summary>
        /// The hour is free text with no parsing or range check, so whatever string is assigned
        /// goes through XML unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("BODHour")]
        public string BODHour
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("WPHour")]
        public string WPHour { get; set; }

        /// <summary>
        /// The XML attribute is named "BODMinutes", which matches the enum wrapper's name and not
        /// this property's name.
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlAttribute("BODMinutes")]
        public int BODMinutesCode
        {
            get;
            set;
        }

        [XmlIgnore]
        public Minutes BODMinutes
        {
            // The cast does no validation. An integer with no matching Minutes member still
            // converts, and it shows as its bare number.
            get { return (Minutes)BODMinutesCode; }
            set { BODMinutesCode = (int)value; }
        }

        [System.Xml.Serialization.XmlAttribute("WPMinutes")]
        [Browsable(false)]
        public int WPMinutesCode
        {
            get;
            set;
        }

        /// <summary>
        /// Same int-code wrapper pattern as BODMinutes, here over WPMinutesCode.
        /// </summary>
        [XmlIgnore]
        public Minutes WPMinutes
        {
            get { return (Minutes)WPMinutesCode; }
            set { WPMinutesCode = (int)value; }
        }
    }

    /// <summary>
    /// The peak-shift schedule uses the same seven-day layout as AdvBatteryConfiguration, but hours
    /// are integers and each day has three times: begin, end and start-charge. The thresholds and
    /// PeakShiftEnabled are not set in the constructor, so they start at 0 and false.
    /// </summary>
    [Browsable(true)]
    public class PeakShiftBattConfiguration
    {
        public PeakShiftBattConfiguration()
        {
            // Through WorkingHoursConverter this day shows as "True,21,30,11,30,11,30", which is
            // WorkingMode followed by each hour and minute-code pair in the order begin, end,
            // start charge.
            this.SundayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = true,
                PeakShiftBeginHour = 21,
                PeakShiftBeginMinutesCode = 30,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.MondayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = false,
                PeakShiftBeginHour = 1,
                PeakShiftBeginMinutesCode = 30,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.TuesdayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = true,
                PeakShiftBeginHour = 11,
                PeakShiftBeginMinutesCode = 30,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.WednesdayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = true,
                PeakShiftBeginHour = 12,
                PeakShiftBeginMinutesCode = 30,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.ThursdayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = false,
                PeakShiftBeginHour = 22,
                PeakShiftBeginMinutesCode = 45,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.FridayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = true,
                PeakShiftBeginHour = 23,
                PeakShiftBeginMinutesCode = 30,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };

            this.SaturdayWorkingHours = new PSWorkingHours()
            {
                WorkingMode = true,
                PeakShiftBeginHour = 2,
                PeakShiftBeginMinutesCode = 0,
                PeakShiftEndHour = 11,
                PeakShiftEndMinutesCode = 30,
                StartChargeHour = 11,
                StartChargeMinutesCode = 30
            };
        }

        /// <summary>
        /// This is saved as an attribute named CurrentPeakShiftSetting. The three thresholds are
        /// also attributes, and none of them is range-checked, so any int is kept.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CurrentPeakShiftSetting")]
        [Category("CurrentSettings")]
        public bool PeakShiftEnabled { get; set; }

        [Category("CurrentSettings")]
        [System.Xml.Serialization.XmlAttribute("PeakShiftBatteryThreshold")]
        public int PeakShiftThreshold { get; set; }

        [System.Xml.Serialization.XmlAttribute("PeakShiftLowerBatteryThreshold")]
        [Category("CurrentSettings")]
        public int PeakShiftThresholdLower { get; set; }

        [Category("CurrentSettings")]
        [System.Xml.Serialization.XmlAttribute("PeakShiftUpperBatteryThreshold")]
        public int PeakShiftThresholdUpper
        {
            get; set;
        }

        /// <summary>
        /// The day properties reuse WorkingHoursConverter, which has a separate branch for
        /// PSWorkingHours, so the summary here has seven fields instead of five.
        /// </summary>
        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Sunday")]
        [System.Xml.Serialization.XmlElement("SundayWorkingHoursParameters")]
        public PSWorkingHours SundayWorkingHours
        {
            get;
            set;
        }

        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Monday")]
        [System.Xml.Serialization.XmlElement("MondayWorkingHoursParameters")]
        public PSWorkingHours MondayWorkingHours
        {
            get;
            set;
        }

        [Category("Tuesday")]
        [System.Xml.Serialization.XmlElement("TuesdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        public PSWorkingHours TuesdayWorkingHours
        {
            get;
            set;
        }

        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Wednesday")]
        [System.Xml.Serialization.XmlElement("WednesdayWorkingHoursParameters")]
        public PSWorkingHours WednesdayWorkingHours
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("ThursdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        [Category("Thursday")]
        public PSWorkingHours ThursdayWorkingHours
        {
            get;
            set;
        }

        [TypeConverter(typeof(WorkingHoursConverter))]
        [System.Xml.Serialization.XmlElement("FridayWorkingHoursParameters")]
        [Category("Friday")]
        public PSWorkingHours FridayWorkingHours
        {
            get;
            set;
        }

        [Category("Saturday")]
        [System.Xml.Serialization.XmlElement("SaturdayWorkingHoursParameters")]
        [TypeConverter(typeof(WorkingHoursConverter))]
        public PSWorkingHours SaturdayWorkingHours
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One day of the peak-shift schedule. The hours are plain ints with no range check, and each
    /// of the three minute values uses the same int-code and enum-wrapper pairing as WorkingHours.
    /// </summary>
    [Browsable(true)]
    public class PSWorkingHours
    {
        [System.Xml.Serialization.XmlAttribute("WorkingMode")]
        public bool WorkingMode
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("PeakShiftBeginHour")]
        public int PeakShiftBeginHour
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("PeakShiftEndHour")]
        public int PeakShiftEndHour
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("StartChargeHour")]
        public int StartChargeHour
        {
            get;
            set;
        }

        [Browsable(false)]
        [System.Xml.Serialization.XmlAttribute("PeakShiftBeginMinutes")]
        public int PeakShiftBeginMinutesCode
        {
            get;
            set;
        }

        /// <summary>
        /// This reads and writes PeakShiftBeginMinutesCode directly. An undefined code goes through
        /// the cast unchanged in both directions.
        /// </summary>
        [XmlIgnore]
        public Minutes PeakShiftBeginMinutes
        {
            get { return (Minutes)PeakShiftBeginMinutesCode; }
            set { PeakShiftBeginMinutesCode = (int)value; }
        }

        [Browsable(false)]
        [System.Xml.Serialization.XmlAttribute("PeakShiftEndMinutes")]
        public int PeakShiftEndMinutesCode
        {
            get;
            set;
        }

        /// <summary>
        /// Enum view over PeakShiftEndMinutesCode, and the same no-validation rule applies.
        /// </summary>
        [XmlIgnore]
        public Minutes PeakShiftEndMinutes
        {
            get { return (Minutes)PeakShiftEndMinutesCode; }
            set { PeakShiftEndMinutesCode = (int)value; }
        }

        [Browsable(false)]
        [System.Xml.Serialization.XmlAttribute("StartChargeMinutes")]
        public int StartChargeMinutesCode
        {
            get;
            set;
        }

        /// <summary>
        /// Enum view over StartChargeMinutesCode, and the same no-validation rule applies.
        /// </summary>
        [XmlIgnore]
        public Minutes StartChargeMinutes
        {
            get { return (Minutes)StartChargeMinutesCode; }
            set { StartChargeMinutesCode = (int)value; }
        }
    }

    /// <summary>
    /// The battery state as seen through OS calls: a system-wide charge level, connection flags and
    /// a list of individual batteries.
    /// </summary>
    [Browsable(true)]
    public class OSBatteryInformation
    {
        /// <summary>
        /// The list is a public field created inline, so it is empty rather than null after
        /// construction. XmlElement on a collection writes each entry as a sibling Battery element
        /// with no wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Battery")]
        public List<PlatformBatteryInfo> PlatformBatteryList = new List<PlatformBatteryInfo>();

        /// <summary>
        /// The defaults are a 50 charge level, plugged in and battery connected. SystemChargeLevel
        /// has no range check.
        /// </summary>
        public OSBatteryInformation()
        {
            this.SystemChargeLevel = 50;
            this.IsSystemPluggedIn = true;
            this.IsBatteryConnected = true;
        }

        [Category("OS Calls")]
        [System.Xml.Serialization.XmlElement("BatteryConnected")]
        public bool IsBatteryConnected
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("SystemChargeLevel")]
        [Category("OS Calls")]
        public int SystemChargeLevel
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("PluggedIn")]
        [Category("OS Calls")]
        public bool IsSystemPluggedIn
        {
            get;
            set;
        }
    }

    /// <summary>
    /// All four values are XML attributes on one Battery element. Id is saved under the attribute
    /// name OSID.
    /// </summary>
    [Browsable(true)]
    public class PlatformBatteryInfo
    {
        [Category("Battery Information")]
        [System.Xml.Serialization.XmlAttribute("chargelevel")]
        public int ChargeLevel
        {
            get;
            set;
        }

        [Category("Battery Information")]
        [System.Xml.Serialization.XmlAttribute("charging")]
        public bool IsCharging
        {
            get;
            set;
        }

        [Category("Battery Information")]
        [System.Xml.Serialization.XmlAttribute("OSID")]
        public int Id
        {
            get;
            set;
        }

        [Category("Battery Information")]
        [System.Xml.Serialization.XmlAttribute("SerialNumber")]
        public int SerialNumber
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This class provides support for converting a WorkingHours or PSWorkingHours class instance
    /// into a comma-separated string of its values, as displayed in a property grid.
    /// </summary>
    public class WorkingHoursConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns true for the two schedule types as destinations. Every other destination,
        /// including string, goes to the base converter, which already accepts string.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(WorkingHours) || destinationType == typeof(PSWorkingHours))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Checks WorkingHours first and PSWorkingHours second. The two types are unrelated, so at
        /// most one branch runs. Booleans print as True or False, so Saturday's advanced-charge day
        /// gives "True,2,0,11,30".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is WorkingHours)
            {
                WorkingHours p = (WorkingHours)value;

                // Generate a string of the format param1Value,param2Value,param3Value,..., etc.
                return string.Format("{0},{1},{2},{3},{4}", 
                    p.WorkingMode, 
                    p.BODHour, p.BODMinutesCode, 
                    p.WPHour, p.WPMinutesCode);
            }

            // This conversion is for Peak Shift Configuration
            if (destinationType == typeof(string) && value is PSWorkingHours)
            {
                PSWorkingHours p = (PSWorkingHours)value;

                // Generate a string of the format param1Value,param2Value,param3Value,..., etc.
                return string.Format("{0},{1},{2},{3},{4},{5},{6}",
                    p.WorkingMode,
                    p.PeakShiftBeginHour, p.PeakShiftBeginMinutesCode,
                    p.PeakShiftEndHour, p.PeakShiftEndMinutesCode,
                    p.StartChargeHour, p.StartChargeMinutesCode);
            }

            // Any other value or destination type is handled by the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
    }
}
