/*
 * Stands in for the WMI query side of the framework's System.Management (ManagementObjectSearcher,
 * ManagementObjectCollection, ManagementScope, ObjectQuery, WqlObjectQuery, SelectQuery and
 * EnumerationOptions) where Windows is not there. Only the members that the core library calls are
 * here. A search runs its WQL text against the classes that WmiRepository serves for the scope's
 * namespace; an unknown namespace, class or property fails with a ManagementException as on Windows.
 */
namespace System.Management
{
    #region

    using System.Collections;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Runs a WMI query and returns the instances it selects
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        #region Fields

        private readonly ManagementScope _scope;
        private readonly ObjectQuery _query;

        #endregion

        #region Constructors

        /// <summary>
        /// Searcher for a WQL query in the given namespace
        /// </summary>
        /// <param name="scope">Namespace path, such as root\CIMV2</param>
        /// <param name="queryString">WQL query</param>
        public ManagementObjectSearcher(string scope, string queryString)
            : this(new ManagementScope(scope), new ObjectQuery(queryString), null)
        {
        }

        /// <summary>
        /// Searcher for a query in the given scope
        /// </summary>
        /// <param name="scope">Scope of the query</param>
        /// <param name="query">Query</param>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
            : this(scope, query, null)
        {
        }

        /// <summary>
        /// Searcher for a query in the given scope with enumeration options
        /// </summary>
        /// <param name="scope">Scope of the query</param>
        /// <param name="query">Query</param>
        /// <param name="options">Enumeration options, null for the defaults</param>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query, EnumerationOptions options)
        {
            _scope = scope;
            _query = query;
            Options = options ?? new EnumerationOptions();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Enumeration options of the search
        /// </summary>
        public EnumerationOptions Options { get; set; }

        /// <summary>
        /// Runs the query
        /// </summary>
        /// <returns>The selected instances</returns>
        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(WmiRepository.Query(_scope.Path, _query.QueryString));
        }

        /// <summary>
        /// Releases the searcher
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }

    /// <summary>
    /// Instances returned by a search
    /// </summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        /// <summary>
        /// Enumerates the instances
        /// </summary>
        /// <returns>Enumerator over the instances</returns>
        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        /// <summary>
        /// Releases the instances
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// WMI namespace that a query runs in
    /// </summary>
    public class ManagementScope
    {
        /// <summary>
        /// Scope of a namespace
        /// </summary>
        /// <param name="path">Namespace path, such as root/wmi</param>
        public ManagementScope(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }
    }

    /// <summary>
    /// Query given as text
    /// </summary>
    public class ObjectQuery
    {
        /// <summary>
        /// Query of the given text
        /// </summary>
        /// <param name="query">Query text</param>
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        /// <summary>
        /// Query text
        /// </summary>
        public string QueryString { get; protected set; }
    }

    /// <summary>
    /// Query in WQL
    /// </summary>
    public class WqlObjectQuery : ObjectQuery
    {
        /// <summary>
        /// WQL query of the given text
        /// </summary>
        /// <param name="query">WQL text</param>
        public WqlObjectQuery(string query) : base(query)
        {
        }
    }

    /// <summary>
    /// WQL select query, given whole or by the name of a class
    /// </summary>
    public class SelectQuery : WqlObjectQuery
    {
        /// <summary>
        /// Select query of the given text, or of all instances of the given class
        /// </summary>
        /// <param name="queryOrClassName">WQL select text or class name</param>
        public SelectQuery(string queryOrClassName) : base(queryOrClassName)
        {
            if (queryOrClassName.IndexOf(' ') < 0)
            {
                QueryString = "select * from " + queryOrClassName;
            }
        }
    }

    /// <summary>
    /// Options of an enumeration
    /// </summary>
    public class EnumerationOptions
    {
        /// <summary>
        /// Whether the returned objects carry their full paths (all of them do here)
        /// </summary>
        public bool EnsureLocatable { get; set; }
    }
}
