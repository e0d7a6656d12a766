// Stand-in support: the calls into GDAL's C API in Debian's libgdal.so.32 that the stand-ins for
// GDAL's C# bindings (OSGeo.*) and for Esri's File Geodatabase API (Esri.FileGDB) hand their work on to.
// Strings cross as UTF-8 (Mono's marshalling on Linux); byte[] names are already encoded and end in 0.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace OSGeo
{
    internal static class Native
    {
        private const string Lib = "libgdal.so.32";

        [DllImport(Lib)] public static extern void GDALAllRegister();
        [DllImport(Lib)] public static extern void OGRRegisterAll();
        [DllImport(Lib)] public static extern void CPLSetConfigOption(string key, string value);
        [DllImport(Lib)] public static extern IntPtr CPLGetLastErrorMsg();
        [DllImport(Lib)] public static extern void VSIFree(IntPtr p);
        [DllImport(Lib)] public static extern void CSLDestroy(IntPtr list);

        [DllImport(Lib)] public static extern IntPtr OGRGetDriverByName(string name);
        [DllImport(Lib)] public static extern IntPtr OGR_Dr_Open(IntPtr driver, string path, int update);
        [DllImport(Lib)] public static extern IntPtr OGR_Dr_CreateDataSource(IntPtr driver, string path, string[] options);

        [DllImport(Lib)] public static extern IntPtr GDALOpenEx(string path, uint flags, string[] drivers, string[] options, string[] siblings);
        [DllImport(Lib)] public static extern void GDALClose(IntPtr ds);
        [DllImport(Lib)] public static extern int GDALDatasetGetLayerCount(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr GDALDatasetGetLayer(IntPtr ds, int index);
        [DllImport(Lib)] public static extern IntPtr GDALDatasetGetLayerByName(IntPtr ds, string name);
        [DllImport(Lib)] public static extern IntPtr GDALDatasetCreateLayer(IntPtr ds, string name, IntPtr srs, int type, string[] options);
        [DllImport(Lib)] public static extern int GDALDatasetDeleteLayer(IntPtr ds, int index);
        [DllImport(Lib)] public static extern IntPtr GDALDatasetExecuteSQL(IntPtr ds, string sql, IntPtr filter, string dialect);
        [DllImport(Lib)] public static extern void GDALDatasetReleaseResultSet(IntPtr ds, IntPtr layer);
        [DllImport(Lib)] public static extern int OGR_DS_SyncToDisk(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr GDALDatasetGetRootGroup(IntPtr ds);
        [DllImport(Lib)] public static extern IntPtr GDALGroupOpenGroup(IntPtr group, string name, string[] options);
        [DllImport(Lib)] public static extern IntPtr GDALGroupGetGroupNames(IntPtr group, string[] options);
        [DllImport(Lib)] public static extern IntPtr GDALGroupGetVectorLayerNames(IntPtr group, string[] options);
        [DllImport(Lib)] public static extern IntPtr GDALGroupOpenVectorLayer(IntPtr group, string name, string[] options);
        [DllImport(Lib)] public static extern void GDALGroupRelease(IntPtr group);

        [DllImport(Lib)] public static extern long OGR_L_GetFeatureCount(IntPtr layer, int force);
        [DllImport(Lib)] public static extern IntPtr OGR_L_GetNextFeature(IntPtr layer);
        [DllImport(Lib)] public static extern void OGR_L_ResetReading(IntPtr layer);
        [DllImport(Lib)] public static extern int OGR_L_SetAttributeFilter(IntPtr layer, string where);
        [DllImport(Lib)] public static extern int OGR_L_SetFeature(IntPtr layer, IntPtr feature);
        [DllImport(Lib)] public static extern int OGR_L_CreateFeature(IntPtr layer, IntPtr feature);
        [DllImport(Lib)] public static extern int OGR_L_DeleteFeature(IntPtr layer, long fid);
        [DllImport(Lib)] public static extern int OGR_L_CreateField(IntPtr layer, IntPtr field, int approxOK);
        [DllImport(Lib)] public static extern IntPtr OGR_L_GetName(IntPtr layer);
        [DllImport(Lib)] public static extern int OGR_L_Rename(IntPtr layer, string newName);
        [DllImport(Lib)] public static extern IntPtr OGR_L_GetLayerDefn(IntPtr layer);
        [DllImport(Lib)] public static extern int OGR_L_GetGeomType(IntPtr layer);
        [DllImport(Lib)] public static extern IntPtr OGR_L_GetSpatialRef(IntPtr layer);
        [DllImport(Lib)] public static extern int OGR_L_SyncToDisk(IntPtr layer);

        [DllImport(Lib)] public static extern int OGR_FD_GetFieldCount(IntPtr defn);
        [DllImport(Lib)] public static extern IntPtr OGR_FD_GetFieldDefn(IntPtr defn, int index);

        [DllImport(Lib)] public static extern IntPtr OGR_Fld_Create(byte[] name, int type);
        [DllImport(Lib)] public static extern void OGR_Fld_Destroy(IntPtr field);
        [DllImport(Lib)] public static extern void OGR_Fld_SetWidth(IntPtr field, int width);
        [DllImport(Lib)] public static extern int OGR_Fld_GetWidth(IntPtr field);
        [DllImport(Lib)] public static extern IntPtr OGR_Fld_GetNameRef(IntPtr field);
        [DllImport(Lib)] public static extern int OGR_Fld_GetType(IntPtr field);

        [DllImport(Lib)] public static extern IntPtr OGR_F_Create(IntPtr defn);
        [DllImport(Lib)] public static extern void OGR_F_Destroy(IntPtr feature);
        [DllImport(Lib)] public static extern int OGR_F_SetFrom(IntPtr feature, IntPtr source, int forgiving);
        [DllImport(Lib)] public static extern int OGR_F_GetFieldCount(IntPtr feature);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetFieldDefnRef(IntPtr feature, int index);
        [DllImport(Lib)] public static extern int OGR_F_GetFieldIndex(IntPtr feature, byte[] name);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetFieldAsString(IntPtr feature, int index);
        [DllImport(Lib)] public static extern int OGR_F_GetFieldAsInteger(IntPtr feature, int index);
        [DllImport(Lib)] public static extern double OGR_F_GetFieldAsDouble(IntPtr feature, int index);
        [DllImport(Lib)] public static extern void OGR_F_SetFieldString(IntPtr feature, int index, string value);
        [DllImport(Lib)] public static extern void OGR_F_SetFieldInteger(IntPtr feature, int index, int value);
        [DllImport(Lib)] public static extern void OGR_F_SetFieldDouble(IntPtr feature, int index, double value);
        [DllImport(Lib)] public static extern long OGR_F_GetFID(IntPtr feature);
        [DllImport(Lib)] public static extern IntPtr OGR_F_GetGeometryRef(IntPtr feature);
        [DllImport(Lib)] public static extern int OGR_F_SetGeometry(IntPtr feature, IntPtr geometry);
        [DllImport(Lib)] public static extern int OGR_F_SetGeometryDirectly(IntPtr feature, IntPtr geometry);

        [DllImport(Lib)] public static extern IntPtr OGR_G_CreateGeometry(int type);
        [DllImport(Lib)] public static extern void OGR_G_DestroyGeometry(IntPtr geometry);
        [DllImport(Lib)] public static extern int OGR_G_ExportToWkt(IntPtr geometry, out IntPtr wkt);
        [DllImport(Lib)] public static extern IntPtr OGR_G_GetGeometryName(IntPtr geometry);
        [DllImport(Lib)] public static extern int OGR_G_GetGeometryType(IntPtr geometry);
        [DllImport(Lib)] public static extern int OGR_G_GetGeometryCount(IntPtr geometry);
        [DllImport(Lib)] public static extern IntPtr OGR_G_GetGeometryRef(IntPtr geometry, int index);
        [DllImport(Lib)] public static extern int OGR_G_GetPointCount(IntPtr geometry);
        [DllImport(Lib)] public static extern void OGR_G_GetPoint(IntPtr geometry, int index, out double x, out double y, out double z);
        [DllImport(Lib)] public static extern void OGR_G_SetPoint(IntPtr geometry, int index, double x, double y, double z);
        [DllImport(Lib)] public static extern void OGR_G_AddPoint(IntPtr geometry, double x, double y, double z);

        [DllImport(Lib)] public static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Lib)] public static extern int OSRExportToWkt(IntPtr srs, out IntPtr wkt);
        [DllImport(Lib)] public static extern void OSRRelease(IntPtr srs);

        // GDAL's own ESRI shape buffer codec (C++ exports, OGRGeometry* being the OGRGeometryH handle).
        [DllImport(Lib, EntryPoint = "_Z18OGRWriteToShapeBinPK11OGRGeometryPPhPi")]
        public static extern int OGRWriteToShapeBin(IntPtr geometry, out IntPtr shape, out int bytes);
        [DllImport(Lib, EntryPoint = "_Z21OGRCreateFromShapeBinPhPP11OGRGeometryi")]
        public static extern int OGRCreateFromShapeBin(byte[] shape, out IntPtr geometry, int bytes);

        /// <summary>A C string that GDAL owns, read as UTF-8 (null stays null).</summary>
        public static string Text(IntPtr p)
        {
            return Marshal.PtrToStringAnsi(p);
        }

        /// <summary>A C string that the caller owns, read and then freed.</summary>
        public static string TakeText(IntPtr p)
        {
            string text = Marshal.PtrToStringAnsi(p);
            VSIFree(p);
            return text;
        }

        /// <summary>A NULL-terminated list of C strings that the caller owns, read and then freed.</summary>
        public static List<string> TakeList(IntPtr list)
        {
            List<string> items = new List<string>();
            for (IntPtr p; list != IntPtr.Zero && (p = Marshal.ReadIntPtr(list, items.Count * IntPtr.Size)) != IntPtr.Zero; )
            {
                items.Add(Marshal.PtrToStringAnsi(p));
            }
            CSLDestroy(list);
            return items;
        }

        /// <summary>An option list as GDAL wants it, with a NULL after the last entry.</summary>
        public static string[] Options(params string[] options)
        {
            if (options == null) return null;
            string[] list = new string[options.Length + 1];
            options.CopyTo(list, 0);
            return list;
        }

        /// <summary>Field names of shapefiles cross in code page 936, ten DBF bytes holding five Chinese characters.</summary>
        public static readonly Encoding FieldNames = Encoding.GetEncoding(936);

        public static byte[] Name(string name, Encoding encoding)
        {
            return encoding.GetBytes(name + "\0");
        }

        public static string LastError()
        {
            return Text(CPLGetLastErrorMsg());
        }
    }
}
