using System.IO;
using System.Xml.Serialization;

namespace Torritix.CommandPowerManager.Utilities
{
    /// <summary>
    /// Base of the classes that are kept in XML files
    /// </summary>
    public abstract class XmlSerialized
    {
        /// <summary>
        /// Loads an object from an XML file. IO errors are passed to the caller.
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="path">Path of the file</param>
        /// <returns>The object read</returns>
        public static T LoadFromFile<T>(string path) where T : XmlSerialized
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Saves this object to an XML file
        /// </summary>
        /// <param name="path">Path of the file</param>
        public void SaveToFile(string path)
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                serializer.Serialize(stream, this);
            }
        }
    }
}
