/*
 * Loads the XML file named by the first argument into a DataSet through XmlReadWrite and prints
 * each table's row count. It then passes the input and second paths to WriteXml, and prints the
 * byte length of the third argument's file. It returns 1 with a usage line unless exactly three
 * arguments are given, and 0 otherwise.
 */
namespace Bralerio.Examples
{
    using System;
    using System.Data;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Windows.Forms.VMGold;

    public class Program
    {
        public static int Main(string[] args)
        {
            // Any other count, including none, stops before a file is touched.
            if (args.Length != 3)
            {
                Console.WriteLine("Usage: Project_Example <input.xml> <output.xml> <binary file>");
                return 1;
            }

            XmlReadWrite xmlReadWrite = new XmlReadWrite(new DataLib());
            DataSet set = xmlReadWrite.ReadXml(args[0]);
            foreach (DataTable table in set.Tables)
            {
                Console.WriteLine(table.TableName + ": " + table.Rows.Count + " rows");
            }
            // WriteXml gets the input path again, not the DataSet read above.
            xmlReadWrite.WriteXml(args[0], args[1]);
            Console.WriteLine("Wrote " + args[1] + " with its schema");
            byte[] bytes = xmlReadWrite.ReadBinaryFile(args[2]);
            Console.WriteLine(args[2] + ": " + bytes.Length + " bytes");
            return 0;
        }
    }
}
