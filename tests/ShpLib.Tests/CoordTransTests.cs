/*
 * Exercises SHPCoordTrans with a shift of (+100, +200) that leaves z unchanged, on shapefiles and
 * File Geodatabases built by ogr2ogr in fresh temporary folders. Shift supplies the per-point
 * delegate and Parcels supplies a two-triangle polygon input. Each test writes into a separate
 * destination folder and then checks the copied geometry, attributes, header box or layer layout,
 * and the progress reported. It also checks that the source still reads the same as before.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ShpLib.Tests
{
    /// <summary>SHPCoordTrans: shifting shapefiles and File Geodatabases by (100, 200).</summary>
    public class CoordTransTests
    {
        private static SHPCoordTrans Shift()
        {
            SHPCoordTrans trans = new SHPCoordTrans();
            // The delegate receives each vertex and returns the moved one through out parameters;
            // z passes straight through, so Z coordinates in the results stay as they were.
            trans.method = (double x, double y, double z, out double resX, out double resY, out double resZ) =>
            {
                resX = x + 100;
                resY = y + 200;
                resZ = z;
            };
            return trans;
        }

        private static string Parcels(string folder)
        {
            return TestData.Shapefile(folder, "parcels", "POLYGON",
                "DKBH,WKT",
                "DK-01,\"POLYGON((0 0,0 10,10 10,0 0))\"",
                "DK-02,\"POLYGON((20 20,20 30,30 30,20 20))\"");
        }

        [Fact]
        public void CoordTransForShp_ShiftsTheCopyAndItsHeaderBox()
        {
            string shp = Parcels(TestData.NewFolder());
            string before = TestData.Features(shp);
            string dst = TestData.NewFolder();
            SHPCoordTrans trans = Shift();
            // Each progress event overwrites this, so after the call it holds the last report: 2
            // features of 2, and 8 points, four per closed triangle ring.
            SHPCoordTrans.MainProgressEventArgs progress = null;
            trans.MainProgressEvent = (sender, e) => progress = e;

            trans.CoordTransForShp(shp, dst);

            string shifted = TestData.Features(Path.Combine(dst, "parcels.shp"));
            Assert.Contains("POLYGON ((100 200,100 210,110 210,100 200))", shifted);
            Assert.Contains("POLYGON ((120 220,120 230,130 230,120 220))", shifted);
            Assert.Contains("DKBH (String) = DK-02", shifted);
            // The header box is the union of the shifted shapes: x ranges 0..10 and 20..30 become
            // 100..130, and y becomes 200..230.
            Assert.Equal(new double[] { 100, 200, 130, 230 }, TestData.HeaderBox(Path.Combine(dst, "parcels.shp")));
            Assert.Equal(2, progress.Total);
            Assert.Equal(2, progress.Value);
            Assert.Equal(8, progress.ProcessedPointNum);
            Assert.Equal(before, TestData.Features(shp));
        }

        [Fact]
        public void CoordTransForShp_WithoutMethodOrFile_ChangesNothing()
        {
            string folder = TestData.NewFolder();
            string shp = Parcels(folder);
            string dst = TestData.NewFolder();

            // An instance whose method was never set, and a shapefile that does not exist, must
            // both return without writing anything to dst.
            new SHPCoordTrans().CoordTransForShp(shp, dst);
            Shift().CoordTransForShp(Path.Combine(folder, "missing.shp"), dst);

            Assert.Empty(Directory.GetFiles(dst));
            Assert.Contains("POLYGON ((0 0,0 10,10 10,0 0))", TestData.Features(shp));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CoordTransForFileGDB_ShiftsEveryFeatureClass(bool updateRowsInPlace)
        {
            string folder = TestData.NewFolder();
            File.WriteAllLines(Path.Combine(folder, "parks.csv"), new[] { "NAME,WKT", "迎泽公园,\"POLYGON((0 0,0 10,10 10,0 0))\"", "汾河公园,\"POLYGON((20 20,20 30,30 30,20 20))\"" });
            File.WriteAllLines(Path.Combine(folder, "roads.csv"), new[] { "LABEL,WKT", "迎泽大街,\"LINESTRING Z (0 0 7,5 5 8,10 0 9)\"" });
            string gdb = Path.Combine(folder, "city.gdb");
            TestData.Run("ogr2ogr", "-f OpenFileGDB -oo KEEP_GEOM_COLUMNS=NO -a_srs EPSG:4547 -nlt POLYGON city.gdb parks.csv", folder);
            // The second layer goes into the feature dataset transport, so the copy must rebuild a
            // grouped layer as well as a root one.
            TestData.Run("ogr2ogr", "-f OpenFileGDB -update -oo KEEP_GEOM_COLUMNS=NO -a_srs EPSG:4547 -nlt LINESTRINGZ -lco FEATURE_DATASET=transport city.gdb roads.csv", folder);
            string before = TestData.Features(gdb);
            string dst = TestData.NewFolder();

            if (updateRowsInPlace)
            {
                Shift().CoordTransForFileGDB_bak(gdb, dst);
            }
            else
            {
                Shift().CoordTransForFileGDB(gdb, dst);
            }

            string result = Path.Combine(dst, "city.gdb");
            // The copy must keep the group layout: parks at the root, and roads under transport
            // with its 3D line type.
            Assert.Contains("Layer: parks (Multi Polygon)\nGroup transport:\n  Layer: roads (3D Multi Line String)", TestData.Run("ogrinfo", "-ro \"" + result + "\""));
            string shifted = TestData.Features(result);
            Assert.Equal(3, Regex.Matches(shifted, "OGRFeature").Count);
            Assert.Contains("NAME (String) = 迎泽公园\n  MULTIPOLYGON (((100 200,100 210,110 210,100 200)))", shifted);
            Assert.Contains("NAME (String) = 汾河公园\n  MULTIPOLYGON (((120 220,120 230,130 230,120 220)))", shifted);
            // Only x and y move: (0 0 7) becomes (100 200 7), and z stays as it was.
            Assert.Contains("LABEL (String) = 迎泽大街\n  MULTILINESTRING Z ((100 200 7,105 205 8,110 200 9))", shifted);
            // The spatial reference must carry over to the copied feature class.
            Assert.Contains("ID[\"EPSG\",4547]", TestData.Run("ogrinfo", "-ro -so \"" + result + "\" roads"));
            Assert.Equal(before, TestData.Features(gdb));
        }
    }
}
