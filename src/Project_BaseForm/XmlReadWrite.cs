/*
 * Loads XML files into DataSets and reads image files as bytes through the DataLib passed to the
 * constructor. Both XML methods parse through an XmlReader built by CreateReaderSettings. WriteXml
 * then saves the loaded DataSet to a second path and returns it.
 */
namespace Bralerio.Windows.Forms.VMGold
{
    using Bralerio.Shared.DataAccess;
    using System.Xml;

    public class XmlReadWrite
    {
        private DataLib dataLibrary = null;

        public XmlReadWrite(DataLib dataLib)
        {
            this.dataLibrary = dataLib;
        }

        public byte[] ReadBinaryFile(string imageFilePath)
        {
            byte[] imageFromFile = null;

            try
            {
                // If the instance was built with a null DataLib, this line throws
                // NullReferenceException.
                imageFromFile = this.dataLibrary.GetImageFromFile(imageFilePath);
            }
            catch
            {
                throw;
            }
            return imageFromFile;
        }

        public System.Data.DataSet ReadXml(string xmlFilePath)
        {
            System.Data.DataSet set = null;

            try
            {
                set = new System.Data.DataSet();
                using (XmlReader reader = XmlReader.Create(xmlFilePath, CreateReaderSettings()))
                {
                    // If the file has no inline schema, DataSet.ReadXml infers tables and columns
                    // from the elements it reads.
                    set.ReadXml(reader);
                }
            }
            catch
            {
                throw;
            }
            return set;
        }

        public System.Data.DataSet WriteXml(string xmlReadFilePath, string xmlWriteFilePath)
        {
            System.Data.DataSet set = null;

            try
            {
                set = new System.Data.DataSet();
                using (XmlReader reader = XmlReader.Create(xmlReadFilePath, CreateReaderSettings()))
                {
                    set.ReadXml(reader);
                }
                // WriteSchema puts the schema in the output file, so a later ReadXml of that file
                // gets back the column types instead of inferring them.
                set.WriteXml(xmlWriteFilePath, System.Data.XmlWriteMode.WriteSchema);
            }
            catch
            {
                throw;
            }
            return set;
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A document that contains a DOCTYPE throws XmlException here instead of being parsed.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            // With no resolver, the reader fetches no external resources that the XML refers to.
            settings.XmlResolver = null;
            return settings;
        }
    }
}
