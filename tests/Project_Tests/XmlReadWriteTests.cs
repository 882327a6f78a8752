/*
 * xUnit tests for XmlReadWrite built over a DataLib. They cover reading a file's raw bytes,
 * loading XML into a DataSet with a DOCTYPE refused, and writing a copy with its schema that reads
 * back to the same data. Each test writes its inputs into its own temporary folder from
 * TempFolderTest.
 */
namespace Bralerio.Tests
{
    using System.Data;
    using System.IO;
    using System.Xml;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Windows.Forms.VMGold;
    using Xunit;

    public class XmlReadWriteTests : TempFolderTest
    {
        /// <summary>
        /// Repeated item and owner elements under the root become two tables, item with three rows
        /// and owner with two.
        /// </summary>
        private const string CatalogXml =
            "<catalog>" +
            "<item><name>bolt</name><price>1.5</price></item>" +
            "<item><name>nut</name><price>0.25</price></item>" +
            "<item><name>washer</name><price>0.1</price></item>" +
            "<owner><name>Ann</name></owner>" +
            "<owner><name>Bo</name></owner>" +
            "</catalog>";

        private readonly XmlReadWrite xmlReadWrite = new XmlReadWrite(new DataLib());

        [Fact]
        public void ReadBinaryFileReturnsTheFileBytesAndThrowsForAMissingFile()
        {
            // Values such as 0x00, 0xff and 0x0d 0x0a would be altered or cut by text handling, so
            // equality shows a raw read.
            byte[] bytes = new byte[] { 0x89, 0x50, 0x4e, 0x47, 0x00, 0xff, 0xfe, 0x0d, 0x0a, 0xc3 };
            File.WriteAllBytes(this.PathOf("image.png"), bytes);

            Assert.Equal(bytes, this.xmlReadWrite.ReadBinaryFile(this.PathOf("image.png")));
            // A missing file must surface as FileNotFoundException and not be wrapped in another
            // type.
            Assert.Throws<FileNotFoundException>(() => this.xmlReadWrite.ReadBinaryFile(this.PathOf("missing.png")));
        }

        [Fact]
        public void ReadXmlGivesTheTablesAndRowsAndRefusesADoctype()
        {
            File.WriteAllText(this.PathOf("catalog.xml"), CatalogXml);
            // This is the same content behind a DOCTYPE that declares an entity, and reading it is
            // expected to fail with XmlException.
            File.WriteAllText(this.PathOf("doctype.xml"), "<!DOCTYPE catalog [<!ENTITY x \"y\">]>" + CatalogXml);

            DataSet set = this.xmlReadWrite.ReadXml(this.PathOf("catalog.xml"));

            Assert.Equal(2, set.Tables.Count);
            Assert.Equal(3, set.Tables["item"].Rows.Count);
            // Rows follow document order, so index 1 is the second item.
            Assert.Equal("nut", set.Tables["item"].Rows[1]["name"]);
            Assert.Equal(2, set.Tables["owner"].Rows.Count);
            Assert.Throws<XmlException>(() => this.xmlReadWrite.ReadXml(this.PathOf("doctype.xml")));
        }

        [Fact]
        public void WriteXmlWritesTheSchemaAndTheSameData()
        {
            File.WriteAllText(this.PathOf("catalog.xml"), CatalogXml);

            // The returned DataSet serves as the expected data for the read-back.
            DataSet written = this.xmlReadWrite.WriteXml(this.PathOf("catalog.xml"), this.PathOf("copy.xml"));
            DataSet readBack = this.xmlReadWrite.ReadXml(this.PathOf("copy.xml"));

            // The copy must contain an inline XSD schema element.
            Assert.Contains("<xs:schema", File.ReadAllText(this.PathOf("copy.xml")));
            Assert.Equal(written.Tables.Count, readBack.Tables.Count);
            foreach (DataTable table in written.Tables)
            {
                Assert.Equal(table.Rows.Count, readBack.Tables[table.TableName].Rows.Count);
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // ItemArray holds every column value in order, so both row order and values
                    // must survive the round trip.
                    Assert.Equal(table.Rows[i].ItemArray, readBack.Tables[table.TableName].Rows[i].ItemArray);
                }
            }
        }
    }
}
