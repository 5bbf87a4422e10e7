/*
 * Stands in for the WMI object side of the framework's System.Management (ManagementBaseObject,
 * ManagementObject, ManagementClass, PropertyDataCollection, PropertyData, ObjectGetOptions,
 * InvokeMethodOptions and ManagementException) where Windows is not there. Only the members that
 * the core library calls are here. Property names are matched without regard to case, as WMI
 * does, and a property that the object does not carry fails with "Not found". None of the classes
 * that WmiRepository serves has methods, and the BIOS classes (WMI_Query, BDat, BFn) are not
 * there, as on a machine without that BIOS interface.
 */
namespace System.Management
{
    #region

    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// WMI object: a bag of named properties
    /// </summary>
    public class ManagementBaseObject : IDisposable
    {
        #region Fields

        private readonly Dictionary<string, object> _properties;

        #endregion

        #region Constructors

        internal ManagementBaseObject(IDictionary<string, object> properties)
        {
            _properties = new Dictionary<string, object>(properties, StringComparer.OrdinalIgnoreCase);
            Properties = new PropertyDataCollection(this);
        }

        #endregion

        #region Public members

        /// <summary>
        /// Value of a property
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>The value, null when the property is empty</returns>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!_properties.TryGetValue(propertyName, out value))
                {
                    throw new ManagementException("Not found");
                }

                return value;
            }
            set
            {
                SetPropertyValue(propertyName, value);
            }
        }

        /// <summary>
        /// Properties of the object
        /// </summary>
        public PropertyDataCollection Properties { get; private set; }

        /// <summary>
        /// Sets the value of a property of the object
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">New value</param>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (!_properties.ContainsKey(propertyName))
            {
                throw new ManagementException("Not found");
            }

            _properties[propertyName] = propertyValue;
        }

        /// <summary>
        /// Releases the object
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Internal members

        internal bool HasProperty(string propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

        #endregion
    }

    /// <summary>
    /// Properties of a WMI object, by name
    /// </summary>
    public class PropertyDataCollection
    {
        private readonly ManagementBaseObject _owner;

        internal PropertyDataCollection(ManagementBaseObject owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Property of the given name
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>The property</returns>
        public PropertyData this[string propertyName]
        {
            get
            {
                if (!_owner.HasProperty(propertyName))
                {
                    throw new ManagementException("Not found");
                }

                return new PropertyData(_owner, propertyName);
            }
        }
    }

    /// <summary>
    /// One property of a WMI object
    /// </summary>
    public class PropertyData
    {
        private readonly ManagementBaseObject _owner;
        private readonly string _name;

        internal PropertyData(ManagementBaseObject owner, string name)
        {
            _owner = owner;
            _name = name;
        }

        /// <summary>
        /// Value of the property
        /// </summary>
        public object Value
        {
            get { return _owner[_name]; }
        }
    }

    /// <summary>
    /// WMI instance
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> properties) : base(properties)
        {
        }

        /// <summary>
        /// Gets the input parameters of a method of the object's class
        /// </summary>
        /// <param name="methodName">Method name</param>
        /// <returns>The input parameters</returns>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // None of the classes served here has methods
            throw new ManagementException("Not found");
        }

        /// <summary>
        /// Calls a method of the object
        /// </summary>
        /// <param name="methodName">Method name</param>
        /// <param name="inParameters">Input parameters</param>
        /// <param name="options">Call options</param>
        /// <returns>The output parameters</returns>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            throw new ManagementException("Not found");
        }
    }

    /// <summary>
    /// WMI class
    /// </summary>
    public class ManagementClass : ManagementObject
    {
        private readonly string _scope;
        private readonly string _className;

        /// <summary>
        /// Class of the given name in the given namespace
        /// </summary>
        /// <param name="scope">Namespace path</param>
        /// <param name="path">Class name</param>
        /// <param name="options">Options, null for the defaults</param>
        public ManagementClass(string scope, string path, ObjectGetOptions options)
            : base(new Dictionary<string, object>())
        {
            _scope = scope;
            _className = path;
        }

        /// <summary>
        /// Makes a new, empty instance of the class
        /// </summary>
        /// <returns>The instance</returns>
        public ManagementObject CreateInstance()
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            foreach (string name in WmiRepository.GetPropertyNames(_scope, _className))
            {
                properties[name] = null;
            }

            return new ManagementObject(properties);
        }
    }

    /// <summary>
    /// Options of getting a WMI object
    /// </summary>
    public class ObjectGetOptions
    {
    }

    /// <summary>
    /// Options of calling a WMI method
    /// </summary>
    public class InvokeMethodOptions
    {
    }

    /// <summary>
    /// Failure of a WMI operation
    /// </summary>
    public class ManagementException : SystemException
    {
        /// <summary>
        /// Failure with the given message
        /// </summary>
        /// <param name="message">Message, the text WMI gives for the error</param>
        public ManagementException(string message) : base(message)
        {
        }
    }
}
