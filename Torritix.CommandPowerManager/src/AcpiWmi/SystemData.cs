/*
 * Serializable holder for four descriptive strings about the machine. The constructor sets each
 * one to an empty string, so none reads null before a caller assigns it.
 */
namespace Torritix.CommandPowerManager.AcpiWmi
{
    /// <summary>
    /// System Probe Data
    /// </summary>
    [System.Serializable]
    public class SystemData
    {
        public string BiosVersion { get; set; }
        public string ModelName { get; set; }
        public string OsSystemTitle { get; set; }
        public string ServiceTag { get; set; }

        private void Initialize()
        {
            this.BiosVersion = string.Empty;
            this.ModelName = string.Empty;
            this.OsSystemTitle = string.Empty;
            this.ServiceTag = string.Empty;
        }

        public SystemData()
        {
            this.Initialize();
        }
    }
}
