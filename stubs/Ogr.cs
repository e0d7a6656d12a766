// Stand-in for GDAL 1.11's C# bindings (namespaces OSGeo.GDAL, OSGeo.OGR, OSGeo.OSR), which no
// registry serves: the members that ShpLib calls, each handing its work on to GDAL's C API in
// Debian's libgdal.so.32. A C call that gives no object gives null; OGRErr results come back as int.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    public class Gdal
    {
        public static void SetConfigOption(string key, string value)
        {
            Native.CPLSetConfigOption(key, value);
        }
    }
}

namespace OSGeo.OSR
{
    /// <summary>Only the type that DataSource.CreateLayer takes; ShpLib passes null.</summary>
    public class SpatialReference
    {
    }
}

namespace OSGeo.OGR
{
    public enum FieldType
    {
        /// <summary>
        /// Only three of the binding's field types are named; a field of another type, such as
        /// OFTDate (9), still converts from GetFieldType but matches none of these.
        /// </summary>
        OFTInteger = 0,
        OFTReal = 2,
        OFTString = 4
    }

    public enum wkbGeometryType
    {
        /// <summary>
        /// Only two geometry types are named; GetGeometryType can return others, such as 2 for a
        /// line string, that match no member here.
        /// </summary>
        wkbPoint = 1,
        wkbPolygon = 3
    }

    public class Ogr
    {
        public static void RegisterAll()
        {
            Native.OGRRegisterAll();
        }

        public static Driver GetDriverByName(string name)
        {
            IntPtr handle = Native.OGRGetDriverByName(name);
            return handle == IntPtr.Zero ? null : new Driver(handle);
        }
    }

    public class Driver
    {
        private readonly IntPtr handle;

        internal Driver(IntPtr handle)
        {
            this.handle = handle;
        }

        public DataSource Open(string path, int update)
        {
            return DataSource.Wrap(Native.OGR_Dr_Open(handle, path, update));
        }

        public DataSource CreateDataSource(string path, string[] options)
        {
            return DataSource.Wrap(Native.OGR_Dr_CreateDataSource(handle, path, Native.Options(options)));
        }
    }

    public class DataSource : IDisposable
    {
        private IntPtr handle;

        private DataSource(IntPtr handle)
        {
            this.handle = handle;
        }

        internal static DataSource Wrap(IntPtr handle)
        {
            return handle == IntPtr.Zero ? null : new DataSource(handle);
        }

        public int GetLayerCount()
        {
            return Native.GDALDatasetGetLayerCount(handle);
        }

        public Layer GetLayerByIndex(int index)
        {
            return Layer.Wrap(Native.GDALDatasetGetLayer(handle, index), this);
        }

        public Layer GetLayerByName(string name)
        {
            return Layer.Wrap(Native.GDALDatasetGetLayerByName(handle, name), this);
        }

        public Layer CreateLayer(string name, OSR.SpatialReference srs, wkbGeometryType type, string[] options)
        {
            // The srs argument is dropped, so every layer made here has no spatial reference,
            // whereas the binding hands it to the driver.
            return Layer.Wrap(Native.GDALDatasetCreateLayer(handle, name, IntPtr.Zero, (int)type, Native.Options(options)), this);
        }

        public Layer ExecuteSQL(string sql, Geometry spatialFilter, string dialect)
        {
            IntPtr filter = spatialFilter == null ? IntPtr.Zero : spatialFilter.handle;
            return Layer.Wrap(Native.GDALDatasetExecuteSQL(handle, sql, filter, dialect), this);
        }

        public int SyncToDisk()
        {
            return Native.OGR_DS_SyncToDisk(handle);
        }

        /// <summary>Closes the data source, which writes what is pending to its files.</summary>
        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                Native.GDALClose(handle);
                handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~DataSource()
        {
            Dispose();
        }
    }

    public class Layer : IDisposable
    {
        private readonly IntPtr handle;
        private readonly DataSource owner;

        private Layer(IntPtr handle, DataSource owner)
        {
            this.handle = handle;
            this.owner = owner;
        }

        internal static Layer Wrap(IntPtr handle, DataSource owner)
        {
            return handle == IntPtr.Zero ? null : new Layer(handle, owner);
        }

        public int GetFeatureCount(int force)
        {
            return (int)Native.OGR_L_GetFeatureCount(handle, force);
        }

        public Feature GetNextFeature()
        {
            IntPtr feature = Native.OGR_L_GetNextFeature(handle);
            return feature == IntPtr.Zero ? null : new Feature(feature);
        }

        public void ResetReading()
        {
            Native.OGR_L_ResetReading(handle);
        }

        public int SetFeature(Feature feature)
        {
            return Native.OGR_L_SetFeature(handle, feature.handle);
        }

        public int CreateFeature(Feature feature)
        {
            return Native.OGR_L_CreateFeature(handle, feature.handle);
        }

        public int DeleteFeature(int fid)
        {
            return Native.OGR_L_DeleteFeature(handle, fid);
        }

        public int CreateField(FieldDefn field, int approxOK)
        {
            return Native.OGR_L_CreateField(handle, field.handle, approxOK);
        }

        public string GetName()
        {
            return Native.Text(Native.OGR_L_GetName(handle));
        }

        public FeatureDefn GetLayerDefn()
        {
            // The FeatureDefn given back has none of the binding's methods, such as GetFieldCount;
            // it serves only to build a Feature.
            return new FeatureDefn(Native.OGR_L_GetLayerDefn(handle), this);
        }

        /// <summary>The data source owns its layers, so nothing is freed here.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A layer's definition; owner keeps the layer, and so its data source, from being freed first.</summary>
    public class FeatureDefn
    {
        internal readonly IntPtr handle;
        private readonly object owner;

        internal FeatureDefn(IntPtr handle, object owner)
        {
            this.handle = handle;
            this.owner = owner;
        }
    }

    public class FieldDefn
    {
        internal readonly IntPtr handle;
        private readonly object owner;

        public FieldDefn(string name, FieldType type)
        {
            handle = Native.OGR_Fld_Create(Native.Name(name, Native.FieldNames), (int)type);
        }

        internal FieldDefn(IntPtr handle, object owner)
        {
            this.handle = handle;
            this.owner = owner;
        }

        public void SetWidth(int width)
        {
            Native.OGR_Fld_SetWidth(handle, width);
        }

        public string GetName()
        {
            IntPtr name = Native.OGR_Fld_GetNameRef(handle);
            int length = 0;
            while (Marshal.ReadByte(name, length) != 0) length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(name, bytes, 0, length);
            return Native.FieldNames.GetString(bytes);
        }

        public FieldType GetFieldType()
        {
            return (FieldType)Native.OGR_Fld_GetType(handle);
        }

        /// <summary>Frees a field definition that this object made; one that a feature owns stays.</summary>
        ~FieldDefn()
        {
            if (owner == null)
            {
                Native.OGR_Fld_Destroy(handle);
            }
        }
    }

    public class Feature : IDisposable
    {
        internal IntPtr handle;

        public Feature(FeatureDefn defn)
        {
            handle = Native.OGR_F_Create(defn.handle);
        }

        internal Feature(IntPtr handle)
        {
            this.handle = handle;
        }

        public static HandleRef getCPtr(Feature feature)
        {
            return new HandleRef(feature, feature.handle);
        }

        public int GetFieldIndex(string name)
        {
            return Native.OGR_F_GetFieldIndex(handle, Native.Name(name, Native.FieldNames));
        }

        public int GetFieldCount()
        {
            return Native.OGR_F_GetFieldCount(handle);
        }

        public FieldDefn GetFieldDefnRef(int index)
        {
            IntPtr field = Native.OGR_F_GetFieldDefnRef(handle, index);
            return field == IntPtr.Zero ? null : new FieldDefn(field, this);
        }

        public string GetFieldAsString(int index)
        {
            return Native.Text(Native.OGR_F_GetFieldAsString(handle, index));
        }

        public string GetFieldAsString(string name)
        {
            return GetFieldAsString(GetFieldIndex(name));
        }

        public int GetFieldAsInteger(int index)
        {
            return Native.OGR_F_GetFieldAsInteger(handle, index);
        }

        public double GetFieldAsDouble(int index)
        {
            return Native.OGR_F_GetFieldAsDouble(handle, index);
        }

        public double GetFieldAsDouble(string name)
        {
            return GetFieldAsDouble(GetFieldIndex(name));
        }

        public void SetField(int index, string value)
        {
            Native.OGR_F_SetFieldString(handle, index, value);
        }

        public void SetField(int index, int value)
        {
            Native.OGR_F_SetFieldInteger(handle, index, value);
        }

        public void SetField(string name, string value)
        {
            SetField(GetFieldIndex(name), value);
        }

        public void SetField(string name, int value)
        {
            SetField(GetFieldIndex(name), value);
        }

        public void SetField(string name, double value)
        {
            Native.OGR_F_SetFieldDouble(handle, GetFieldIndex(name), value);
        }

        public int GetFID()
        {
            return (int)Native.OGR_F_GetFID(handle);
        }

        public Geometry GetGeometryRef()
        {
            return Geometry.Wrap(Native.OGR_F_GetGeometryRef(handle), this);
        }

        public int SetGeometry(Geometry geometry)
        {
            return Native.OGR_F_SetGeometry(handle, geometry == null ? IntPtr.Zero : geometry.handle);
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                Native.OGR_F_Destroy(handle);
                handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~Feature()
        {
            Dispose();
        }
    }

    public class Geometry
    {
        internal readonly IntPtr handle;
        private readonly object owner;

        public Geometry(wkbGeometryType type)
        {
            handle = Native.OGR_G_CreateGeometry((int)type);
        }

        private Geometry(IntPtr handle, object owner)
        {
            this.handle = handle;
            this.owner = owner;
        }

        internal static Geometry Wrap(IntPtr handle, object owner)
        {
            return handle == IntPtr.Zero ? null : new Geometry(handle, owner);
        }

        public int ExportToWkt(out string wkt)
        {
            IntPtr text;
            int result = Native.OGR_G_ExportToWkt(handle, out text);
            wkt = Native.TakeText(text);
            return result;
        }

        public string GetGeometryName()
        {
            return Native.Text(Native.OGR_G_GetGeometryName(handle));
        }

        public wkbGeometryType GetGeometryType()
        {
            return (wkbGeometryType)Native.OGR_G_GetGeometryType(handle);
        }

        public int GetGeometryCount()
        {
            return Native.OGR_G_GetGeometryCount(handle);
        }

        public Geometry GetGeometryRef(int index)
        {
            return Wrap(Native.OGR_G_GetGeometryRef(handle, index), this);
        }

        public int GetPointCount()
        {
            return Native.OGR_G_GetPointCount(handle);
        }

        public void GetPoint(int index, double[] point)
        {
            Native.OGR_G_GetPoint(handle, index, out point[0], out point[1], out point[2]);
        }

        public void SetPoint(int index, double x, double y, double z)
        {
            Native.OGR_G_SetPoint(handle, index, x, y, z);
        }

        public void AddPoint(double x, double y, double z)
        {
            Native.OGR_G_AddPoint(handle, x, y, z);
        }

        /// <summary>Frees a geometry that this object made; one that a feature or geometry owns stays.</summary>
        ~Geometry()
        {
            if (owner == null)
            {
                Native.OGR_G_DestroyGeometry(handle);
            }
        }
    }
}

namespace SharpMap
{
    /// <summary>Stand-in for the GdalConfiguration file that GDAL's Windows package adds to a project:
    /// here GDAL is Debian's, already installed, so configuring it is registering its drivers.</summary>
    public static class GdalConfiguration
    {
        public static void ConfigureGdal()
        {
            OSGeo.Native.GDALAllRegister();
        }

        public static void ConfigureOgr()
        {
            OSGeo.Native.OGRRegisterAll();
        }
    }
}
