using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model.Coding
{
    /// <summary>
    /// Class that is used to deserialize the ImportFile.xml into a list of ModuleTypes
    /// </summary>
    [XmlRoot("SystemParameters")]
    public class BridelixTestPlanImport
    {
        /// <summary>
        /// Stays null until assigned or filled by deserialization, so callers should check it
        /// before use.
        /// </summary>
        private List<ModuleType> modules;

        /// <summary>
        /// The list of ModuleTypes from the ImportFile.xml
        /// </summary>
        [XmlElement("Module")]
        public List<ModuleType> Modules
        {
            get { return modules; }
            set { modules = value; }
        }

        /// <summary>
        /// Method to Serialize this Class
        /// </summary>
        /// <param name="stream">The stream to write the xml to</param>
        public void Serialize(Stream stream)
        {
            // The serializer is built per call, so this method keeps no state between calls.
            XmlSerializer x = new XmlSerializer(typeof(BridelixTestPlanImport));
            x.Serialize(stream, this);
        }

        /// <summary>
        /// Method to Deserialize the given stream
        /// </summary>
        /// <param name="stream">The stream to deserialize</param>
        /// <returns>The deserialized class</returns>
        public static BridelixTestPlanImport Deserialize(Stream stream)
        {
            // Throws InvalidOperationException when the stream is not a SystemParameters document.
            // The stream stays open for the caller to dispose.
            XmlSerializer x = new XmlSerializer(typeof(BridelixTestPlanImport));
            return (BridelixTestPlanImport)x.Deserialize(stream);
        }


    }
}
