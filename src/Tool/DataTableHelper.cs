using System.Data;
using System.IO;
using System.Text;

namespace ShpLib.Tool
{
    public class DataTableHelper
    {
        /// <summary>
        /// Reads a CSV file into a DataTable: the first line's comma-separated names are the
        /// columns and each further line is a row. The text is read in the system's ANSI code page
        /// unless the file starts with a byte order mark.
        /// </summary>
        public DataTable OpenCSV(string filePath)
        {
            string[] lines = File.ReadAllLines(filePath, Encoding.Default);
            DataTable dt = new DataTable();
            foreach (string name in lines[0].Split(','))
            {
                dt.Columns.Add(name);
            }
            for (int i = 1; i < lines.Length; i++)
            {
                dt.Rows.Add(lines[i].Split(','));
            }
            return dt;
        }
    }
}
