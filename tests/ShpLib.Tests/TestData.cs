using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

// GDAL's settings and the working folder are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShpLib.Tests
{
    /// <summary>Input made in a temporary folder with Debian's gdal-bin, and results read back.</summary>
    internal static class TestData
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "shplib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Runs a program without a display and gives what it printed; it must succeed.</summary>
        public static string Run(string program, string arguments, string workingFolder = null)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.StandardOutputEncoding = Encoding.UTF8;
            start.WorkingDirectory = workingFolder ?? Path.GetTempPath();
            start.EnvironmentVariables.Remove("DISPLAY");
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + errors);
                return output;
            }
        }

        /// <summary>Makes folder/name.shp from CSV lines holding a WKT column, values stored as UTF-8.</summary>
        public static string Shapefile(string folder, string name, string geometryType, params string[] csvLines)
        {
            string csv = Path.Combine(folder, name + ".csv");
            File.WriteAllLines(csv, csvLines);
            string shp = Path.Combine(folder, name + ".shp");
            Run("ogr2ogr", "-f \"ESRI Shapefile\" -lco ENCODING=UTF-8 -oo KEEP_GEOM_COLUMNS=NO -nlt " + geometryType + " \"" + shp + "\" \"" + csv + "\"");
            File.Delete(csv);
            return shp;
        }

        /// <summary>The geometry lines (WKT) and attribute lines that ogrinfo prints for every feature.</summary>
        public static string Features(string path)
        {
            return Run("ogrinfo", "-ro -al -q \"" + path + "\"");
        }

        /// <summary>The .shp header's box: xmin, ymin, xmax, ymax.</summary>
        public static double[] HeaderBox(string shp)
        {
            byte[] header = File.ReadAllBytes(shp);
            return new[] { BitConverter.ToDouble(header, 36), BitConverter.ToDouble(header, 44), BitConverter.ToDouble(header, 52), BitConverter.ToDouble(header, 60) };
        }
    }

    /// <summary>A .dbf read byte by byte: field names in code page 936, values in UTF-8.</summary>
    internal class Dbf
    {
        public readonly Dictionary<string, int> Widths = new Dictionary<string, int>();
        public readonly List<Dictionary<string, string>> Records = new List<Dictionary<string, string>>();
        public readonly List<char> DeletionFlags = new List<char>();

        public Dbf(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            List<string> names = new List<string>();
            for (int p = 32; bytes[p] != 0x0D; p += 32)
            {
                string name = Encoding.GetEncoding(936).GetString(bytes, p, 11).TrimEnd('\0');
                names.Add(name);
                Widths[name] = bytes[p + 16];
            }
            int headerLength = BitConverter.ToInt16(bytes, 8);
            int recordLength = BitConverter.ToInt16(bytes, 10);
            for (int r = 0; r < BitConverter.ToInt32(bytes, 4); r++)
            {
                int position = headerLength + r * recordLength;
                DeletionFlags.Add((char)bytes[position++]);
                Dictionary<string, string> record = new Dictionary<string, string>();
                foreach (string name in names)
                {
                    record[name] = Encoding.UTF8.GetString(bytes, position, Widths[name]).Trim();
                    position += Widths[name];
                }
                Records.Add(record);
            }
        }
    }
}
