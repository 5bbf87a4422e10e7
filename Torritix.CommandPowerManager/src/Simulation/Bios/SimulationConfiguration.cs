/*
 * Defines the object model that XmlSerializer reads and writes for a BIOS simulation configuration
 * file, rooted at a Configuration element that holds batteries, system information and further
 * sections. Many settings are stored twice. One copy is a raw int bound to an XML attribute and
 * hidden from the property grid; the other is an enum property that XML ignores and the grid
 * shows, converting by cast both ways. Field initializers and constructors give every section a
 * default, so an element missing from the file leaves that default in place after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Simulation.Bios
{
    [XmlRoot("Configuration")]
    public class BiosSimulationConfig : XmlSerialized
    {
        /// <summary>
        /// Not written to XML and hidden from the grid, so it exists only in memory.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string FilePath = String.Empty;

        /// <summary>
        /// Stored as an attribute on the root element; a new configuration starts with
        /// "BatteryInformation".
        /// </summary>
        [XmlAttribute("Type")]
        public string Type = "BatteryInformation";

        [XmlElement("Batteries")]
        public BatteryList Batteries = new BatteryList();

        [XmlElement("SystemInformation")]
        public OtherInfo Other = new OtherInfo();

        [XmlElement("AdvBatteryConfiguration")]
        public AdvBatteryConfiguration AdvBatteryConfig = new AdvBatteryConfiguration();
        
        /// <summary>
        /// The XML element name differs from the member name, so files must use the name given in
        /// the attribute.
        /// </summary>
        [XmlElement("PeakShiftStartTime")]
        public PeakShiftBattConfiguration PeakShiftConfig = new PeakShiftBattConfiguration();

        [XmlElement("PortableBattInterfaceBuffer")]
        public PortableBattInterfaceBuffer InterfaceBuffer = new PortableBattInterfaceBuffer();

        [XmlElement("OSBatteryInformation")]
        public OSBatteryInformation PlatformStateInfo = new OSBatteryInformation();

        [XmlElement("SystemThermalManagement")]
        public SystemThermalManagement SystemThermalManagementConfig = new SystemThermalManagement();
        
    }

    /// <summary>
    /// Because Items is marked XmlElement, each battery appears as a Battery element directly
    /// inside Batteries, with no extra wrapper for the list.
    /// </summary>
    public class BatteryList
    {
        [XmlElement("Battery")]
        public List<BatteryConfig> Items = new List<BatteryConfig>();
    }

    
    /// <summary>
    /// Every battery field is an XML attribute except the custom charge parameters, which form a
    /// child element.
    /// </summary>
    [Browsable(true)]
    public class BatteryConfig
    {
        /// <summary>
        /// Starts as battery 0 with health NotSet and a custom-charge profile of start 50, stop 98,
        /// minimum 50, maximum 100 and deadband 5. XML holding a CustomChargeParameters element
        /// replaces that profile.
        /// </summary>
        public BatteryConfig()
        {
            Id = 0;
            Health = BatteryHealthState.NotSet;
            CustomParameters = new CustomChargeModeParams()
                {
                    Deadband = 5,
                    Maximum = 100,
                    Minimum = 50,
                    Start = 50,
                    Stop = 98
                };
        }
        [Category("Battery")]
        [XmlAttribute("id")]
        public int Id { get; set; }

        /// <summary>
        /// Raw code kept in XML; Status casts it both ways. An integer with no matching member
        /// still round-trips, since a C# enum cast does not validate.
        /// </summary>
        [XmlAttribute("status")]
        [Browsable(false)]
        public int StatusCode { get; set; }

        [Category("Battery")]
        [XmlIgnore]
        public BatteryHealthStatus Status
        {
            get { return (BatteryHealthStatus)StatusCode; }
            set { StatusCode = (int)value; }
        }

        [Browsable(false)]
        [XmlAttribute("ACLineStatus")]
        public int ACLineCode { get; set; }
        [Category("Battery")]
        [XmlIgnore]
        public ACLineStatus LineStatus
        {
            get { return (ACLineStatus)ACLineCode; }
            set { ACLineCode = (int)value; }
        }

        [XmlAttribute("FailureCode")]
        [Browsable(false)]
        public int FailureCode { get; set; }
        [XmlIgnore]
        [Category("Battery")]
        public PermanentFailureCode PermanentFailure
        {
            get { return (PermanentFailureCode)FailureCode; }
            set { FailureCode = (int)value; }
        }

        [Browsable(false)]
        [XmlAttribute("health")]
        public int HealthCode { get; set; }
        [Category("Battery Health")]
        [XmlIgnore]
        public BatteryHealthState Health
        {
            get { return (BatteryHealthState)HealthCode; }
            set { HealthCode = (int)value; }
        }

        [Browsable(false)]
        [XmlAttribute("BatteryFlag")]
        public int FlagCode { get; set; }
        [XmlIgnore]
        [Category("Battery Health")]
        public BatteryFlagCode BatteryFlag
        {
            get { return (BatteryFlagCode)FlagCode; }
            set { FlagCode = (int)value; }
        }

        /// <summary>
        /// Stored directly as an int, with no enum wrapper and no range check.
        /// </summary>
        [Category("Battery Health")]
        [XmlAttribute("HealthPercentage")]
        public int HealthPercentage { get; set; }
        
        [Browsable(false)]
        [XmlAttribute("TimeUnits")]
        public int TimeCode { get; set; }
        [Category("Battery Health")]
        [XmlIgnore]
        public BatteryTimeUnitsCode BatteryChargeTimeUnits
        {
            get { return (BatteryTimeUnitsCode)TimeCode; }
            set { TimeCode = (int)value; }
        }

        /// <summary>
        /// Capability flags are plain bool attributes, written by XmlSerializer as true or false.
        /// </summary>
        [Category("Battery Capability")]
        [XmlAttribute("SupportsAdvancedCharging")]
        public bool SupportsAdvanceChargeMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsPermanentLonglife")]
        public bool SupportsPermanentLonglifeMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsCustomCharging")]
        public bool SupportsCustomChargingMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsAutoCharging")]
        public bool SupportsAutoChargingMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsPredominatelyACCharging")]
        public bool SupportsPredominatelyACChargingMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsExpressCharging")]
        public bool SupportsExpressChargingMode { get; set; }

        [Category("Battery Capability")]
        [XmlAttribute("SupportsStandardCharging")]
        public bool SupportsStandardChargingMode { get; set; }
             
        [Browsable(false)] 
        [XmlAttribute("connection")]
        public int ConnectionCode { get; set; }
        [Category("Battery")]
        [XmlIgnore]
        public BatteryConnection Connection
        {
            get { return (BatteryConnection)ConnectionCode; }
            set { ConnectionCode = (int)value; }
        }

        [Browsable(false)]
        [XmlAttribute("chargemode")]
        public int ChargeModeCode { get; set; }
        /// <summary>
        /// XML sets ChargeModeCode directly, because this property is ignored by the serializer.
        /// The null check in the setter therefore runs only when code assigns ChargeMode.
        /// </summary>
        [XmlIgnore]
        [Category("Battery Setting")]
        public BatteryChargeMode ChargeMode
        {
            get { return (BatteryChargeMode)ChargeModeCode; }
            set
            {
                ChargeModeCode = (int)value;
                // Switching to CustomMode creates a parameter object when none exists; unlike the
                // constructor's profile, all its values are zero.
                if (value == BatteryChargeMode.CustomMode 
                    && CustomParameters == null)
                {
                    CustomParameters = new CustomChargeModeParams();
                }
            }
        }
        /// <summary>
        /// CustomChargeParamsConverter controls how the nested parameters are shown and edited in
        /// the grid.
        /// </summary>
        [TypeConverter(typeof(CustomChargeParamsConverter))]
        [Category("Battery Setting")]
        [XmlElement("CustomChargeParameters")]
        public CustomChargeModeParams CustomParameters { get; set; }


        /// <summary>
        /// Gives a label such as "Battery 2" for Id 2.
        /// </summary>
        public override string ToString()
        {
            return "Battery " + Id.ToString();
        }
    }
    /// <summary>
    /// Same flat-list mapping as BatteryList: each option is a ChargeMode element.
    /// </summary>
    public class ChargeModeOptionList
    {
        [XmlElement("ChargeMode")]
        public List<ChargeModeOption> Items = new List<ChargeModeOption>();
    }
    public class ChargeModeOption
    {
        /// <summary>
        /// A new option holds 8 until a value attribute from XML or a setter replaces it.
        /// </summary>
        public ChargeModeOption()
        {
            Value = 8;
        }
        [Browsable(false)]
        [XmlAttribute("value")]
        public int Value { get; set; }
        [XmlIgnore]
        public BatteryChargeMode ValueCode
        {
            get { return (BatteryChargeMode)Value; }
            set { Value = (int)value; }
        }

        public override string ToString()
        {
            return ValueCode.ToString();
        }
    } 
    /// <summary>
    /// Attribute-only holder with Start and Stop under the Value category and the limits under
    /// Constraint; nothing here checks that Start and Stop fall inside Minimum and Maximum.
    /// </summary>
    public class CustomChargeModeParams
    {
        [Category("Value")]
        [XmlAttribute("start")]
        public int Start { get; set; }

        [Category("Value")]
        [XmlAttribute("stop")]
        public int Stop { get; set; }

        [Category("Constraint")]
        [XmlAttribute("minimum")]
        public int Minimum { get; set; }

        [Category("Constraint")]
        [XmlAttribute("maximum")]
        public int Maximum { get; set; }

        [Category("Constraint")]
        [XmlAttribute("deadband")]
        public int Deadband { get; set; }
    }

    [Browsable(true)]
    public class OtherInfo
    {
        /// <summary>
        /// Fills the sample identity strings and sets ACPIWMISupported, SupportsFDEHDD and
        /// Supported to true. Every other flag stays false and the SMBIOS path stays empty.
        /// </summary>
        public OtherInfo()
        {
            OrderUrl = "http://www.vendor.example/batteryhealthmeter";
            ACPIWMISupported = true;
            SupportsFDEHDD = true;
            Supported = true;
            BiosVersion = "2.1.0";
            ServiceTag = "D497BW1";
            ModelName = "Latitude E7440";
            OsSystemTitle = "Microsoft Windows 7 Enterprise";
       }

        /// <summary>
        /// The element name is spelled differently from the property; XML files must use the
        /// attribute's spelling.
        /// </summary>
        [XmlElement("RemoteBIOSUpdateSuppoerted")]
        public bool RemoteBIOSUpdateSupported { get; set; }

        [XmlElement("ACPIWMISupported")]
        public bool ACPIWMISupported { get; set; }

        [XmlElement("LOMCableDetectSupported")]
        public bool LOMCableDetectSupported { get; set; }

        [XmlElement("KeyboardIlluminationSupported")]
        public bool KeyboardIlluminationSupported { get; set; }

        [XmlElement("KeyboardIlluminationMethod")]
        public bool KeyboardIlluminationMethod { get; set; }

        [XmlElement("IsSystemAllTerrainGrade")]
        public bool AllTerrainGrade { get; set; }

        [XmlElement("BSS-Supported")]
        public bool BSS_Supported { get; set; }

        [XmlElement("SupportsFDEHDD")]
        public bool SupportsFDEHDD { get; set; }

        [XmlElement("FeatureSupported")]
        public bool Supported { get; set; }

        [XmlElement("OrderBatteryUrl")]
        public string OrderUrl { get; set; }

        [XmlElement("BiosVersion")]
        public string BiosVersion { get; set; }

        [XmlElement("ServiceTag")]
        public string ServiceTag { get; set; }

        [XmlElement("ModelName")]
        public string ModelName { get; set; }

        [XmlElement("OsSystemTitle")]
        public string OsSystemTitle { get; set; }


        /// <summary>
        /// Path to a separate SMBIOS data file, stored as an attribute on SystemInformation and
        /// hidden from the grid.
        /// </summary>
        [Browsable(false)]
        [XmlAttribute("SMBiosData")]
        public string SMBiosFilePath = String.Empty;


        /// <summary>
        /// Both lists map to repeated elements directly inside SystemInformation: active batteries
        /// use PortableBattery and inactive ones InactivePortableBattery.
        /// </summary>
        [XmlElement("PortableBattery")]
        public List<PortableBatteryInformation> PortableBatteryInfo = new List<PortableBatteryInformation>();

        [XmlElement("InactivePortableBattery")]
        public List<PortableBatteryInformation> InactivePortableBatteryInfo = new List<PortableBatteryInformation>();
    }

    public class PortableBatteryInformation
    {
        /// <summary>
        /// Sets three sample strings; all other strings stay null and the int members zero.
        /// XmlSerializer omits null string attributes when writing.
        /// </summary>
        public PortableBatteryInformation()
        {
            OEMSpecificePPID = "12";
            Manufacturer = "Sanyo";
            SerialNumber = "100";

        }
        [XmlAttribute("Location")]
        [Category("PortableBattery")]
        public String Location { get; set; }

        [XmlAttribute("Manufacturer")]
        [Category("PortableBattery")]
        public String Manufacturer { get; set; }

        [XmlAttribute("ManufactureDate")]
        [Category("PortableBattery")]
        public String ManufactureDate { get; set; }

        [XmlAttribute("Serialnumber")]
        [Category("PortableBattery")]
        public String SerialNumber { get; set; }

        [XmlAttribute("DeviceName")]
        [Category("PortableBattery")]
        public String DeviceName { get; set; }

        [XmlAttribute("DeviceChemistry")]
        [Category("PortableBattery")]
        public String DeviceChemistry { get; set; }

        [XmlAttribute("DesignCapacity")]
        [Category("PortableBattery")]
        public int DesignCapacity { get; set; }

        [XmlAttribute("DesignVoltage")]
        [Category("PortableBattery")]
        public int DesignVoltage { get; set; }

        [XmlAttribute("SBDSVersionNumber")]
        [Category("PortableBattery")]
        public String SBDSVersionNumber { get; set; }

        [XmlAttribute("MaxErrinBatteryData")]
        [Category("PortableBattery")]
        public String MaxErrinBatteryData { get; set; }

        [XmlAttribute("SBDSSerialNumber")]
        [Category("PortableBattery")]
        public int SBDSSerialNumber { get; set; }

        [XmlAttribute("SBDSManufactureDate")]
        [Category("PortableBattery")]
        public int SBDSManufactureDate { get; set; }

        [XmlAttribute("SBDSDeviceChemistry")]
        [Category("PortableBattery")]
        public String SBDSDeviceChemistry { get; set; }

        [XmlAttribute("DesignCapacityMult")]
        [Category("PortableBattery")]
        public int DesignCapacityMult { get; set; }

        /// <summary>
        /// The attribute name carries a hyphen, which a C# property name cannot.
        /// </summary>
        [XmlAttribute("OEM-SpecificBattery")]
        [Category("PortableBattery")]
        public int OEMSpecificBattery { get; set; }

        [XmlAttribute("OEMSpecificePPID")]
        [Category("PortableBattery")]
        public String OEMSpecificePPID { get; set; } 
       
    }

    /// <summary>
    /// The XML holds only the CDATA element, never MessageText directly.
    /// </summary>
    [Serializable]
    [Browsable(true)]
    public class PortableBattInterfaceBuffer
    {
        public PortableBattInterfaceBuffer()
        {
        }

        /// <summary>
        /// Holds the actual text; XmlIgnore keeps it out of the XML so it is written once, through
        /// Message.
        /// </summary>
        [XmlIgnore]
        public string MessageText { get; set; }

        /// <summary>
        /// Wraps MessageText in a CDATA section so markup characters in the text reach the file
        /// unescaped; each read builds a new XmlDocument just to create the section. The setter
        /// copies the section's text back and expects a non-null section.
        /// </summary>
        [XmlElement("CDataElement")]
        [Browsable(false)]
        public XmlCDataSection Message
        {
            get
            {
                XmlDocument xmldoc = new XmlDocument();
                return xmldoc.CreateCDataSection(MessageText);
            }
            set
            {
                MessageText = value.Value;
            }
        }

    }

}
