// Stand-in for Esri's File Geodatabase API (Esri.FileGDB), which no registry serves: the members
// that ShpLib's coordinate shift calls, backed by GDAL's OpenFileGDB driver in Debian's
// libgdal.so.32. Catalog paths name datasets as in the API: "\" is the root, "\ds" a feature
// dataset, "\ds\fc" a feature class inside it. Geometry crosses as ESRI shape buffers made and
// read by GDAL's own codec. Failures throw, as the API's calls do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using OSGeo;

namespace Esri.FileGDB
{
    public class Geodatabase
    {
        private const uint OpenVectorForUpdate = 0x04 | 0x01;
        private IntPtr handle;

        private Geodatabase(IntPtr handle)
        {
            this.handle = handle;
        }

        public static Geodatabase Open(string path)
        {
            Native.GDALAllRegister();
            IntPtr handle = Native.GDALOpenEx(path.Replace('\\', '/'), OpenVectorForUpdate, Native.Options("OpenFileGDB"), null, null);
            if (handle == IntPtr.Zero) throw new Exception("Cannot open the geodatabase " + path + ": " + Native.LastError());
            return new Geodatabase(handle);
        }

        /// <summary>The catalog paths of the feature classes or feature datasets directly under parent.</summary>
        public string[] GetChildDatasets(string parent, string datasetType)
        {
            IntPtr root = Native.GDALDatasetGetRootGroup(handle);
            IntPtr group = IsRoot(parent) ? root : Native.GDALGroupOpenGroup(root, Name(parent), null);
            // Any datasetType other than "Feature Dataset" lists the group's vector layers, where
            // the API lists only datasets of the named type.
            List<string> names = Native.TakeList(datasetType == "Feature Dataset"
                ? Native.GDALGroupGetGroupNames(group, null)
                : Native.GDALGroupGetVectorLayerNames(group, null));
            if (group != root) Native.GDALGroupRelease(group);
            Native.GDALGroupRelease(root);
            string prefix = IsRoot(parent) ? "" : parent.TrimEnd('\\');
            return names.Select(name => prefix + "\\" + name).ToArray();
        }

        /// <summary>A feature dataset's definition: its path, name and the spatial reference of its feature classes.</summary>
        public string GetDatasetDefinition(string path, string datasetType)
        {
            IntPtr root = Native.GDALDatasetGetRootGroup(handle);
            IntPtr group = Native.GDALGroupOpenGroup(root, Name(path), null);
            if (group == IntPtr.Zero) throw new Exception("No " + datasetType + " " + path);
            // The spatial reference comes from the dataset's first feature class, so an empty
            // dataset gives no WKT; the API's definition holds the dataset's own spatial reference
            // and more elements than these.
            IntPtr layer = Native.GDALGroupOpenVectorLayer(group, Native.TakeList(Native.GDALGroupGetVectorLayerNames(group, null)).FirstOrDefault(), null);
            string definition = Table.Document(new XElement("DataElement",
                new XElement("CatalogPath", path),
                new XElement("Name", Name(path)),
                Table.SpatialReference(layer == IntPtr.Zero ? IntPtr.Zero : Native.OGR_L_GetSpatialRef(layer))));
            Native.GDALGroupRelease(group);
            Native.GDALGroupRelease(root);
            return definition;
        }

        public Table OpenTable(string path)
        {
            return new Table(Layer(path), path);
        }

        /// <summary>Makes a feature class from a definition such as Table.Definition gives, under parent.</summary>
        public Table CreateTable(string definition, string parent)
        {
            XElement root = XDocument.Parse(definition).Root;
            string name = (string)root.Element("Name");
            string wkt = (string)root.Element("SpatialReference").Element("WKT");
            IntPtr srs = string.IsNullOrEmpty(wkt) ? IntPtr.Zero : Native.OSRNewSpatialReference(wkt);
            string[] options = IsRoot(parent) ? null : Native.Options("FEATURE_DATASET=" + Name(parent));
            IntPtr layer = Native.GDALDatasetCreateLayer(handle, name, srs, (int)root.Element("GeometryType"), options);
            if (srs != IntPtr.Zero) Native.OSRRelease(srs);
            if (layer == IntPtr.Zero) throw new Exception("Cannot create " + name + ": " + Native.LastError());
            foreach (XElement field in root.Element("Fields").Elements("Field"))
            {
                IntPtr fieldDefn = Native.OGR_Fld_Create(Native.Name((string)field.Element("Name"), System.Text.Encoding.UTF8), (int)field.Element("Type"));
                Native.OGR_Fld_SetWidth(fieldDefn, (int)field.Element("Width"));
                int result = Native.OGR_L_CreateField(layer, fieldDefn, 1);
                Native.OGR_Fld_Destroy(fieldDefn);
                Table.Check(result);
            }
            return new Table(layer, (IsRoot(parent) ? "" : parent) + "\\" + name);
        }

        public void Delete(string path, string datasetType)
        {
            // datasetType is ignored: only a feature class can be deleted here, while the API also
            // deletes a feature dataset.
            IntPtr layer = Layer(path);
            for (int i = 0; i < Native.GDALDatasetGetLayerCount(handle); i++)
            {
                if (Native.GDALDatasetGetLayer(handle, i) == layer)
                {
                    Table.Check(Native.GDALDatasetDeleteLayer(handle, i));
                }
            }
        }

        public void Rename(string path, string datasetType, string newName)
        {
            Table.Check(Native.OGR_L_Rename(Layer(path), newName));
        }

        /// <summary>Rewrites the tables without the space that deleted and moved rows left.</summary>
        public void CompactDatabase()
        {
            // The result is not checked, so a failed repack throws nothing here, unlike the API's
            // CompactDatabase.
            IntPtr result = Native.GDALDatasetExecuteSQL(handle, "REPACK", IntPtr.Zero, null);
            if (result != IntPtr.Zero) Native.GDALDatasetReleaseResultSet(handle, result);
        }

        public void Close()
        {
            if (handle != IntPtr.Zero) Native.GDALClose(handle);
            handle = IntPtr.Zero;
        }

        private IntPtr Layer(string path)
        {
            // Only the last segment of the path is looked up, so the folder part is not checked,
            // whereas the API resolves the whole catalog path.
            IntPtr layer = Native.GDALDatasetGetLayerByName(handle, Name(path));
            if (layer == IntPtr.Zero) throw new Exception("No feature class " + path);
            return layer;
        }

        private static bool IsRoot(string path)
        {
            return path.Trim('\\') == "";
        }

        private static string Name(string path)
        {
            return path.TrimEnd('\\').Substring(path.TrimEnd('\\').LastIndexOf('\\') + 1);
        }
    }

    public class Table
    {
        private readonly IntPtr layer;
        private readonly string path;

        internal Table(IntPtr layer, string path)
        {
            this.layer = layer;
            this.path = path;
        }

        /// <summary>
        /// The feature class's definition, which CreateTable reads back to make the same feature
        /// class: catalog path, name, OGR geometry type, spatial reference (WKT) and fields (name,
        /// OGR field type, width).
        /// </summary>
        public string Definition
        {
            get
            {
                // This XML is not the API's definition schema: types are OGR numbers, not esri
                // names, and OGR lists neither the ObjectID nor the geometry among the fields.
                IntPtr defn = Native.OGR_L_GetLayerDefn(layer);
                XElement fields = new XElement("Fields");
                for (int i = 0; i < Native.OGR_FD_GetFieldCount(defn); i++)
                {
                    IntPtr field = Native.OGR_FD_GetFieldDefn(defn, i);
                    fields.Add(new XElement("Field",
                        new XElement("Name", Native.Text(Native.OGR_Fld_GetNameRef(field))),
                        new XElement("Type", Native.OGR_Fld_GetType(field)),
                        new XElement("Width", Native.OGR_Fld_GetWidth(field))));
                }
                return Document(new XElement("DataElement",
                    new XElement("CatalogPath", path),
                    new XElement("Name", Native.Text(Native.OGR_L_GetName(layer))),
                    new XElement("GeometryType", Native.OGR_L_GetGeomType(layer)),
                    SpatialReference(Native.OGR_L_GetSpatialRef(layer)),
                    fields));
            }
        }

        public int RowCount
        {
            // This counts only the rows passing the attribute filter that Search last set on the
            // layer, while the API's RowCount counts the whole table.
            get { return (int)Native.OGR_L_GetFeatureCount(layer, 1); }
        }

        public RowCollection Search(string subFields, string whereClause, RowInstance rowInstance)
        {
            // subFields and rowInstance are ignored: every field is read and one Row is reused, as
            // with Recycle. The where clause stays on the layer until the next Search, also
            // narrowing RowCount.
            Check(Native.OGR_L_SetAttributeFilter(layer, whereClause == "" ? null : whereClause));
            return new RowCollection(layer);
        }

        public void Update(Row row)
        {
            Check(Native.OGR_L_SetFeature(layer, row.feature));
        }

        /// <summary>Adds a row holding the given row's fields, matched by name, and its geometry.</summary>
        public void Insert(Row row)
        {
            IntPtr feature = Native.OGR_F_Create(Native.OGR_L_GetLayerDefn(layer));
            int result = Native.OGR_F_SetFrom(feature, row.feature, 1);
            if (result == 0) result = Native.OGR_L_CreateFeature(layer, feature);
            Native.OGR_F_Destroy(feature);
            Check(result);
        }

        /// <summary>GDAL's driver has no load-only mode: it keeps its indexes up to date itself.</summary>
        public void LoadOnlyMode(bool loadOnly)
        {
        }

        public void Close()
        {
            // Only pending changes are written; the table stays usable, unlike after the API's
            // Close.
            Check(Native.OGR_L_SyncToDisk(layer));
        }

        internal static void Check(int ogrErr)
        {
            if (ogrErr != 0) throw new Exception(Native.LastError());
        }

        internal static XElement SpatialReference(IntPtr srs)
        {
            IntPtr wkt;
            XElement element = new XElement("SpatialReference");
            if (srs != IntPtr.Zero && Native.OSRExportToWkt(srs, out wkt) == 0)
            {
                element.Add(new XElement("WKT", Native.TakeText(wkt)));
            }
            return element;
        }

        internal static string Document(XElement root)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root;
        }
    }

    public enum RowInstance
    {
        /// <summary>
        /// Only Recycle exists here; the API also has Unique, which gives a new Row per result.
        /// </summary>
        Recycle
    }

    /// <summary>The rows of a search; each enumeration starts again at the first row and reuses one Row.</summary>
    public class RowCollection : IEnumerable<Row>
    {
        private readonly IntPtr layer;

        internal RowCollection(IntPtr layer)
        {
            this.layer = layer;
        }

        public IEnumerator<Row> GetEnumerator()
        {
            Native.OGR_L_ResetReading(layer);
            Row row = new Row();
            try
            {
                while ((row.feature = Native.OGR_L_GetNextFeature(layer)) != IntPtr.Zero)
                {
                    yield return row;
                    Native.OGR_F_Destroy(row.feature);
                }
            }
            finally
            {
                if (row.feature != IntPtr.Zero) Native.OGR_F_Destroy(row.feature);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Row
    {
        internal IntPtr feature;

        public RowShapeBuffer GetGeometry()
        {
            IntPtr shape;
            int bytes;
            Table.Check(Native.OGRWriteToShapeBin(Native.OGR_F_GetGeometryRef(feature), out shape, out bytes));
            RowShapeBuffer buffer = new RowShapeBuffer();
            buffer.shapeBuffer = new byte[bytes];
            System.Runtime.InteropServices.Marshal.Copy(shape, buffer.shapeBuffer, 0, bytes);
            buffer.inUseLength = (ulong)bytes;
            Native.VSIFree(shape);
            return buffer;
        }

        public void SetGeometry(ShapeBuffer buffer)
        {
            IntPtr geometry;
            Table.Check(Native.OGRCreateFromShapeBin(buffer.shapeBuffer, out geometry, (int)buffer.inUseLength));
            Native.OGR_F_SetGeometryDirectly(feature, geometry);
        }
    }

    public enum ShapeType
    {
        Null = 0,
        Point = 1,
        Polyline = 3,
        Polygon = 5,
        Multipoint = 8,
        Multipatch = 31
    }

    public class Point
    {
        public double x;
        public double y;
    }

    /// <summary>An ESRI shape buffer: the shape type, then the shape's own layout, little-endian.</summary>
    public class ShapeBuffer
    {
        public byte[] shapeBuffer;
        public ulong inUseLength;

        /// <summary>The kind of shape, with or without z and m values.</summary>
        public ShapeType geometryType
        {
            get
            {
                // Variants with z or m values and the general codes fold to their base kind, e.g.
                // 15 (polygon with z) gives Polygon; the API's ShapeType names such variants
                // separately.
                switch (BitConverter.ToInt32(shapeBuffer, 0) & 0xFF)
                {
                    case 1: case 9: case 11: case 21: return ShapeType.Point;
                    case 3: case 10: case 13: case 23: return ShapeType.Polyline;
                    case 5: case 15: case 19: case 25: return ShapeType.Polygon;
                    case 8: case 18: case 20: case 28: return ShapeType.Multipoint;
                    case 31: case 32: return ShapeType.Multipatch;
                    default: return ShapeType.Null;
                }
            }
        }

        protected double Read(int offset)
        {
            return BitConverter.ToDouble(shapeBuffer, offset);
        }

        protected void Write(int offset, double value)
        {
            BitConverter.GetBytes(value).CopyTo(shapeBuffer, offset);
        }
    }

    /// <summary>The buffer that Row.GetGeometry gives; it converts to the typed view that the caller names.</summary>
    public class RowShapeBuffer : ShapeBuffer
    {
        public static implicit operator PointShapeBuffer(RowShapeBuffer buffer)
        {
            return View<PointShapeBuffer>(buffer);
        }

        public static implicit operator MultiPointShapeBuffer(RowShapeBuffer buffer)
        {
            return View<MultiPointShapeBuffer>(buffer);
        }

        public static implicit operator MultiPartShapeBuffer(RowShapeBuffer buffer)
        {
            return View<MultiPartShapeBuffer>(buffer);
        }

        public static implicit operator MultiPatchShapeBuffer(RowShapeBuffer buffer)
        {
            return View<MultiPatchShapeBuffer>(buffer);
        }

        private static T View<T>(ShapeBuffer buffer) where T : ShapeBuffer, new()
        {
            T view = new T();
            view.shapeBuffer = buffer.shapeBuffer;
            view.inUseLength = buffer.inUseLength;
            return view;
        }
    }

    /// <summary>Point: x and y follow the type.</summary>
    public class PointShapeBuffer : ShapeBuffer
    {
        public Point point
        {
            get { return new Point { x = Read(4), y = Read(12) }; }
            set
            {
                Write(4, value.x);
                Write(12, value.y);
            }
        }
    }

    /// <summary>Multipoint: type, box (xmin, ymin, xmax, ymax), point count, then the x, y pairs.</summary>
    public class MultiPointShapeBuffer : ShapeBuffer
    {
        protected virtual int PointsOffset
        {
            get { return 40; }
        }

        protected virtual int PointCount
        {
            get { return BitConverter.ToInt32(shapeBuffer, 36); }
        }

        public Point[] Points
        {
            get
            {
                Point[] points = new Point[PointCount];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new Point { x = Read(PointsOffset + 16 * i), y = Read(PointsOffset + 16 * i + 8) };
                }
                return points;
            }
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    Write(PointsOffset + 16 * i, value[i].x);
                    Write(PointsOffset + 16 * i + 8, value[i].y);
                }
            }
        }

        /// <summary>Sets the box from the points.</summary>
        public void CalculateExtent()
        {
            Point[] points = Points;
            if (points.Length == 0) return;
            Write(4, points.Min(p => p.x));
            Write(12, points.Min(p => p.y));
            Write(20, points.Max(p => p.x));
            Write(28, points.Max(p => p.y));
        }
    }

    /// <summary>Polyline and polygon: type, box, part count, point count, part starts, then the points.</summary>
    public class MultiPartShapeBuffer : MultiPointShapeBuffer
    {
        public int NumParts
        {
            get { return BitConverter.ToInt32(shapeBuffer, 36); }
        }

        public int NumPoints
        {
            get { return BitConverter.ToInt32(shapeBuffer, 40); }
        }

        protected override int PointCount
        {
            get { return NumPoints; }
        }

        protected override int PointsOffset
        {
            get { return 44 + 4 * NumParts; }
        }
    }

    /// <summary>Multipatch: as a multipart shape, with a part type after each part start.</summary>
    public class MultiPatchShapeBuffer : MultiPartShapeBuffer
    {
        protected override int PointsOffset
        {
            get { return 44 + 8 * NumParts; }
        }
    }
}
