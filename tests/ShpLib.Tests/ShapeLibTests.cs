/*
 * Checks ShapeLib's helpers against shapefiles written by ogr2ogr or by ShapeLib itself, reading
 * the results back through the byte-level Dbf reader and ogrinfo. The MAX model writers and
 * readers are tested as a round trip, for truncated and fixed attribute values, and for text field
 * widths. The polygon, gray-box and POI readers are tested for which rings, attributes and derived
 * names they return. TestGDAL's probe is tested for running over a DXF file without failing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ShpLib.Tests
{
    /// <summary>ShapeLib's MAX writers and readers, its shapefile readers, and TestGDAL's DXF probe.</summary>
    public class ShapeLibTests
    {
        [Fact]
        public void WriteThenReadMAXInfo_GivesTheModelsBack()
        {
            string shp = Path.Combine(TestData.NewFolder(), "max.shp");
            List<MaxModelClass> models = new List<MaxModelClass>
            {
                new MaxModelClass { object_id = "JZ001", buildingname = "迎泽大厦", presentuse = "办公", totalnumfloors = 28, buildingheight = 96.5, grossfloorarea = 32000.25, population = 1500, completiontime = "2012-10-01", centerPointX = 512345.5, centerPointY = 4191234.25 },
                new MaxModelClass { object_id = "JZ002", projectname = "长风商务区", propertyunit = "太原市某公司", undergroundnumfloors = 3, officearea = 880.75, centerPointX = 512400, centerPointY = 4191300 }
            };

            ShapeLib.WriteMAXInfoToShpCZ(shp, models);
            List<MaxModelClass> read = null;
            // The list goes in as null; the reader must create it and fill one model per point
            // feature.
            ShapeLib.ReadMAXInfoFromShpCZ(shp, ref read);

            Assert.Equal(2, read.Count);
            // Reflection compares every public field, so any field the writer drops or the reader
            // misparses fails here, including the double and date-string fields.
            foreach (var field in typeof(MaxModelClass).GetFields())
            {
                Assert.Equal(field.GetValue(models[0]), field.GetValue(read[0]));
                Assert.Equal(field.GetValue(models[1]), field.GetValue(read[1]));
            }
        }

        [Fact]
        public void ReadMAXInfo_SkipsFeaturesThatAreNotPoints_MissingFileGivesEmptyList()
        {
            string folder = TestData.NewFolder();
            string polygons = TestData.Shapefile(folder, "max", "POLYGON", "object_id,WKT", "JZ001,\"POLYGON((0 0,0 1,1 1,0 0))\"");
            List<MaxModelClass> read = null;
            // The list is prefilled with one model, so an empty result proves the reader resets
            // the list when the file is missing.
            List<MaxModelClass> missing = new List<MaxModelClass> { new MaxModelClass() };

            ShapeLib.ReadMAXInfoFromShpCZ(polygons, ref read);
            ShapeLib.ReadMAXInfoFromShpCZ(Path.Combine(folder, "missing.shp"), ref missing);

            // Polygon features yield no models rather than an error.
            Assert.Empty(read);
            Assert.Empty(missing);
        }

        [Fact]
        public void CreateMAXInfoShp_WritesPointsWithDerivedAndFixedFields()
        {
            string folder = TestData.NewFolder();
            string shp = Path.Combine(folder, "tower" + "_modelinfo.shp");
            var fields = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "模型名称", "晋阳湖公园北区" }, { "三角面", 1200 }, { "X", 10.5 } },
                new Dictionary<string, object> { { "模型名称", "迎泽大街十号楼" }, { "备注", "复核" }, { "Y", 20.25f } }
            };
            // There is one point per field dictionary, matched by position.
            var points = new List<Point3> { new Point3 { x = 10.5, y = 20.25 }, new Point3 { x = 30, y = 40 } };

            ShapeLib.CreateMAXInfoShp(shp, fields, points);

            Dbf dbf = new Dbf(Path.ChangeExtension(shp, ".dbf"));
            Assert.Equal(2, dbf.Records.Count);
            // 单元名称 is expected to hold the first five characters of 模型名称: 晋阳湖公园北区 gives 晋阳湖公园.
            Assert.Equal("晋阳湖公园", dbf.Records[0]["单元名称"]);
            Assert.Equal("迎泽大街十", dbf.Records[1]["单元名称"]);
            // Values of other types come back as text: the int 1200 as 1200, and the float 20.25f
            // as a string that parses to 20.25, which is exact in binary.
            Assert.Equal("1200", dbf.Records[0]["三角面"]);
            Assert.Equal("复核", dbf.Records[1]["备注"]);
            Assert.Equal(20.25, double.Parse(dbf.Records[1]["Y"]));
            // These four fields hold the same fixed text in every record, whatever the input
            // dictionaries contain.
            foreach (var record in dbf.Records)
            {
                Assert.Equal("示例制作公司", record["制作单位"]);
                Assert.Equal("太原独立坐标系", record["平面基准"]);
                Assert.Equal("大沽高程系", record["高程基准"]);
                Assert.Equal("制作", record["数据源"]);
            }
            string features = TestData.Features(shp);
            Assert.Contains("POINT (10.5 20.25)", features);
            Assert.Contains("POINT (30 40)", features);
        }

        [Fact]
        public void MAXWriters_GiveTextFieldsTheirWidthOf50()
        {
            string folder = TestData.NewFolder();
            string property = Path.Combine(folder, "property.shp");
            string info = Path.Combine(folder, "info.shp");

            // A model with all defaults and a call with only a path are enough, since only the
            // field layout is checked.
            ShapeLib.WriteMAXInfoToShpCZ(property, new List<MaxModelClass> { new MaxModelClass() });
            ShapeLib.CreateMAXInfoShp(info);

            Dbf propertyDbf = new Dbf(Path.ChangeExtension(property, ".dbf"));
            // Width is the length byte of each field descriptor, as the Dbf reader reads it.
            Assert.Equal(50, propertyDbf.Widths["SSXMMC"]);
            Assert.Equal(50, propertyDbf.Widths["CQDW"]);
            Dbf infoDbf = new Dbf(Path.ChangeExtension(info, ".dbf"));
            foreach (string name in new[] { "光照图名称", "数据源", "原名称", "原验收日期", "原制作单位", "原三角面数", "接收日期", "验收日期", "备注" })
            {
                Assert.Equal(50, infoDbf.Widths[name]);
            }
        }

        [Fact]
        public void GetPolygonFeatures_GivesOuterRingsFidsAndFields()
        {
            // The first parcel has a hole; the reader is expected to keep only its outer ring of
            // five points, closing point included.
            string shp = TestData.Shapefile(TestData.NewFolder(), "parcels", "POLYGON",
                "DKBH,NAME,WKT",
                "DK-01,文庙,\"POLYGON((0 0,0 10,10 10,10 0,0 0),(2 2,4 2,4 4,2 2))\"",
                "DK-02,钟楼,\"POLYGON((20 20,20 30,30 30,20 20))\"");
            List<Polygon> polys = new List<Polygon>();
            List<string> fieldNames = new List<string>();

            new ShapeLib().GetPolygonFeatures(shp, polys, fieldNames);

            Assert.Equal(new[] { "DKBH", "NAME" }, fieldNames);
            // polygonId is the zero-based feature index, and propertyList follows the order of
            // fieldNames.
            Assert.Equal(new[] { 0, 1 }, polys.Select(p => p.polygonId));
            Assert.Equal(new[] { "DK-01", "文庙" }, polys[0].propertyList);
            Assert.Equal(new[] { "DK-02", "钟楼" }, polys[1].propertyList);
            Assert.Equal(new[] { 0.0, 0, 10, 10, 0 }, polys[0].pts.Select(p => p.x));
            Assert.Equal(new[] { 0.0, 10, 10, 0, 0 }, polys[0].pts.Select(p => p.y));
            // The triangle keeps its closing vertex, so three corners give four points.
            Assert.Equal(4, polys[1].pts.Count);
        }

        [Fact]
        public void GetGrayBoxsProperty_ReadsAttributesAndTextureNames()
        {
            string shp = TestData.Shapefile(TestData.NewFolder(), "boxes", "POLYGON",
                "OBJECT_ID,DKBH,JZGD,YDDM,BEGINTIME,XMMC,WKT",
                "7,DK-07,45.5,r2a,2019-01-23,迎泽公园,\"POLYGON((0 0,0 1,1 1,0 0))\"",
                "8,DK-08,12,b,,,\"POLYGON((2 2,2 3,3 3,2 2))\"");
            List<GrayBox> boxes = null;

            // As with the MAX reader, the list starts as null and is created by the call.
            ShapeLib.GetGrayBoxsProperty(shp, ref boxes);

            Assert.Equal(2, boxes.Count);
            Assert.Equal("7", boxes[0].OBJECT_ID);
            Assert.Equal("DK-07", boxes[0].DKBH);
            Assert.Equal("DK-07", boxes[0].dxbh);
            // JZGD is read both as the float height and as its text.
            Assert.Equal(45.5f, boxes[0].height);
            Assert.Equal("45.5", boxes[0].JZGD);
            Assert.Equal("r2a", boxes[0].YDDM);
            // The texture name comes from YDDM with .tga appended: r2a gives r2.tga, and b gives
            // b.tga.
            Assert.Equal("r2.tga", boxes[0].bitMap);
            Assert.Equal("b.tga", boxes[1].bitMap);
            Assert.Equal(new DateTime(2019, 1, 23), boxes[0].BEGINTIME);
            // An empty BEGINTIME leaves DateTime.MinValue instead of failing.
            Assert.Equal(DateTime.MinValue, boxes[1].BEGINTIME);
            Assert.Equal("迎泽公园", boxes[0].XMMC);
            Assert.Equal(1, boxes[1].polygonId);
        }

        [Fact]
        public void GetPOIPointFeatures_GivesPointsAndNames()
        {
            string shp = TestData.Shapefile(TestData.NewFolder(), "poi", "POINT",
                "KIND,NAME,WKT",
                "1,晋祠,\"POINT(112.43 37.71)\"",
                "2,双塔寺,\"POINT(112.59 37.85)\"");
            List<Point3> pts = new List<Point3>();
            List<string> names = new List<string>();

            // Points and names are filled in feature order; the KIND column is not returned.
            ShapeLib.GetPOIPointFeatures(shp, pts, names);

            Assert.Equal(new[] { "晋祠", "双塔寺" }, names);
            Assert.Equal(new[] { 112.43, 112.59 }, pts.Select(p => p.x));
            Assert.Equal(new[] { 37.71, 37.85 }, pts.Select(p => p.y));
        }

        [Fact]
        public void TestGDAL_RunsThroughEveryDxfEntity()
        {
            string folder = TestData.NewFolder();
            File.WriteAllLines(Path.Combine(folder, "in.csv"), new[] { "id,WKT", "1,\"LINESTRING(0 0,5 5)\"", "2,\"POINT(1 2)\"" });
            string dxf = Path.Combine(folder, "probe.dxf");
            // The -select option with an empty list writes only geometry, a line and a point, into
            // the DXF.
            TestData.Run("ogr2ogr", "-f DXF -select \"\" \"" + dxf + "\" in.csv", folder);

            // With no display, reaching the error path's message box would throw out of TEST.
            new TestGDAL().TEST(dxf);

            // The DXF must still read back unchanged after the probe has walked it.
            Assert.Contains("LINESTRING (0 0,5 5)", TestData.Features(dxf));
        }
    }
}
