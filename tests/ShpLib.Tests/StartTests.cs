/*
 * Runs the program's start and its two jobs on small inputs: three polygons with OBJECT_IDs A, B
 * and C, and a one-column CSV listing A and C. The start is launched as ShpLib.exe under mono in
 * the input folder. CoordTransTest is run after moving the process's working folder there, and
 * LSWBDataProcess.Do is called directly, either in place or into a destination folder. Results are
 * read back with the Dbf reader, ogrinfo and the .shp header box.
 */
using System;
using System.IO;
using System.Linq;
using ShpLib.Tool;
using Xunit;

namespace ShpLib.Tests
{
    /// <summary>The start (Program.Main) and the jobs it runs: CoordTransTest and LSWBDataProcess.</summary>
    public class StartTests
    {
        private static string Lswbpoly(string folder)
        {
            return TestData.Shapefile(folder, "lswbpoly", "POLYGON",
                "OBJECT_ID,WKT",
                "A,\"POLYGON((0 0,0 1,1 1,0 0))\"",
                "B,\"POLYGON((2 2,2 3,3 3,2 2))\"",
                "C,\"POLYGON((4 4,4 5,5 5,4 4))\"");
        }

        private static string Ids(string folder)
        {
            string csv = Path.Combine(folder, "ids.csv");
            // The first line is a header, so only A and C are listed as ids to keep.
            File.WriteAllLines(csv, new[] { "id", "A", "C" });
            return csv;
        }

        private static string[] ObjectIds(string shp)
        {
            return new Dbf(Path.ChangeExtension(shp, ".dbf")).Records.Select(r => r["OBJECT_ID"]).ToArray();
        }

        [Fact]
        public void Start_ShiftsTestPointsThenKeepsListedFeatures()
        {
            string folder = TestData.NewFolder();
            Lswbpoly(folder);
            Ids(folder);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShpLib.exe");

            // The paths are relative, so the program must resolve them against its working folder.
            TestData.Run("mono", "\"" + exe + "\" lswbpoly.shp ids.csv", folder);

            Assert.Equal(new[] { "A", "C" }, ObjectIds(Path.Combine(folder, "lswbpoly.shp")));
            // Twenty test points, 100..119, shifted by (1000, 2000) give the box 1100, 2100 to
            // 1119, 2119.
            Assert.Equal(new double[] { 1100, 2100, 1119, 2119 }, TestData.HeaderBox(Path.Combine(folder, "point_out.shp")));
        }

        [Fact]
        public void CoordTransTest_WritesTwentyShiftedPointsInWorkingFolder()
        {
            string folder = TestData.NewFolder();
            string before = Environment.CurrentDirectory;
            // The job writes point_out.shp to the current directory, which is process-wide; the
            // finally block restores it even when the job throws.
            Environment.CurrentDirectory = folder;
            try
            {
                new CoordTransTest().Test();
            }
            finally
            {
                Environment.CurrentDirectory = before;
            }

            string features = TestData.Features(Path.Combine(folder, "point_out.shp"));
            for (int i = 100; i < 120; i++)
            {
                Assert.Contains("POINT (" + (i + 1000) + " " + (i + 2000) + ")", features);
            }
            Assert.Equal(20, new Dbf(Path.Combine(folder, "point_out.dbf")).Records.Count);
        }

        [Fact]
        public void Do_InPlace_KeepsListedFeaturesAndRepacks()
        {
            string folder = TestData.NewFolder();
            string shp = Lswbpoly(folder);

            new LSWBDataProcess().Do(shp, Ids(folder));

            Dbf dbf = new Dbf(Path.ChangeExtension(shp, ".dbf"));
            Assert.Equal(new[] { "A", "C" }, dbf.Records.Select(r => r["OBJECT_ID"]).ToArray());
            // Both remaining records carry the dBase active flag (a space), so deleted rows were
            // removed rather than just marked.
            Assert.Equal(new[] { ' ', ' ' }, dbf.DeletionFlags.ToArray());
            Assert.Contains("POLYGON ((4 4,4 5,5 5,4 4))", TestData.Features(shp));
        }

        [Fact]
        public void Do_WithDstFolder_CleansCopyAndLeavesSourceWhole_MissingShapefileChangesNothing()
        {
            string folder = TestData.NewFolder();
            string shp = Lswbpoly(folder);
            string dst = TestData.NewFolder();
            string empty = TestData.NewFolder();

            new LSWBDataProcess().Do(shp, Ids(folder), dst);
            // A missing shapefile must leave its destination folder empty.
            new LSWBDataProcess().Do(Path.Combine(folder, "missing.shp"), Ids(folder), empty);

            Assert.Equal(new[] { "A", "C" }, ObjectIds(Path.Combine(dst, "lswbpoly.shp")));
            // The source keeps all three records when a destination is given.
            Assert.Equal(new[] { "A", "B", "C" }, ObjectIds(shp));
            Assert.Empty(Directory.GetFiles(empty));
        }
    }
}
