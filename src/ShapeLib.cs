/*
 * Reads and writes GIS attribute data through the GDAL/OGR C# bindings: point shapefiles of
 * per-model attribute records, a personal-geodatabase .mdb filled from attribute dictionaries, and
 * polygon and point shapefiles read into in-memory lists. Each entry point follows the same
 * sequence: configure GDAL, set SHAPE_ENCODING to empty so OGR applies no character recoding, get
 * a driver by name, open or create a data source, take its first or a named layer, walk or write
 * features, then dispose the data source so changes reach disk. The writers build the file schema
 * on first use when the target file is missing, so the field names they set must match the names
 * the schema methods create. The writers and the MAX-info reader catch exceptions and show them in
 * a message box; the polygon, gray-box and POI readers have no such handler, and results come back
 * through ref parameters or caller-supplied lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSGeo.OSR;
using OSGeo.OGR;
using OSGeo.GDAL;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.OleDb;

namespace ShpLib
{
    /// <summary>
    /// Holds no fields; every method builds its own driver, data source and layer, so calls share
    /// nothing but GDAL's process-wide configuration options such as SHAPE_ENCODING and
    /// GDAL_FILENAME_IS_UTF8.
    /// </summary>
    public class ShapeLib
    {
        /// <summary>
        /// Binds the native OGR_F_GetFieldAsString from the named DLL so that readers get the raw C
        /// string pointer and decode it themselves with Marshal.PtrToStringAnsi, using the system
        /// ANSI code page, rather than through the wrapper's own string conversion. The pointer
        /// refers to memory owned by the native feature; callers copy it into a managed string
        /// straight away and never free it.
        /// </summary>
        [DllImport("gdal111.dll", EntryPoint = "OGR_F_GetFieldAsString")]
        public static extern IntPtr OGR_F_GetFieldAsString(HandleRef handle, int i);

        /// <summary>
        /// 属性结构创建，传入指定shp文件fileFullName
        /// </summary>
        /// <param name="fileFullName"></param>
        private static void CreateMAXPropertyShpCZ(string fileFullName)
        {
            // Creates the point shapefile that WriteMAXInfoToShpCZ fills and ReadMAXInfoFromShpCZ
            // reads back: one layer, 26 fields. Twelve are text of width 50, two are text of
            // default width, four are integers and eight are reals. It is only called by the
            // writer when the target .shp does not exist yet.
            try
            {
                // These SharpMap helpers run before any driver lookup so that the native GDAL
                // libraries are ready for the Ogr calls that follow.
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                string strDriverName = "ESRI Shapefile";
                // Registers the OGR drivers; GetDriverByName looks drivers up in that registry and
                // would find nothing without it.
                Ogr.RegisterAll();
                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                // The message does not stop the method: a null driver surfaces again as an
                // exception on the next call, which the catch below reports as a second message.
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // create data source 
                DataSource oDS = oDriver.CreateDataSource(fileFullName, null);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                }

                // create layer
                Layer oLayer = oDS.CreateLayer("MAXMODELINFO", null, wkbGeometryType.wkbPoint, null);
                // The layer is created with no spatial reference, so no projection file is written
                // next to the shapefile and the coordinates are stored exactly as given.
                if (oLayer == null)
                {
                    MessageBox.Show("Layer Creation Failed");
                }
                // Each text field is limited to 50 characters in the DBF; the driver cuts longer
                // values when a feature is written.
                FieldDefn object_id = new FieldDefn("object_id", FieldType.OFTString);
                object_id.SetWidth(50);
                FieldDefn usxname = new FieldDefn("usxname", FieldType.OFTString);
                usxname.SetWidth(50);
                FieldDefn featurecode = new FieldDefn("YSDM", FieldType.OFTString);
                featurecode.SetWidth(50);
                FieldDefn featurename = new FieldDefn("YSMC", FieldType.OFTString);
                featurename.SetWidth(50);
                FieldDefn buildingstructure = new FieldDefn("JZJG", FieldType.OFTString);
                buildingstructure.SetWidth(50);
                FieldDefn housenumber = new FieldDefn("MPHM", FieldType.OFTString);
                housenumber.SetWidth(50);
                FieldDefn buildingnumber = new FieldDefn("DH", FieldType.OFTString);
                buildingnumber.SetWidth(50);
                FieldDefn presentuse = new FieldDefn("XZYT", FieldType.OFTString);
                presentuse.SetWidth(50);
                FieldDefn buildingname = new FieldDefn("FWMC", FieldType.OFTString);
                buildingname.SetWidth(50);
                FieldDefn buildingstate = new FieldDefn("JZZT", FieldType.OFTString);
                buildingstate.SetWidth(50);
                FieldDefn projectname = new FieldDefn("SSXMMC", FieldType.OFTString);
                projectname.SetWidth(50);
                FieldDefn propertyunit = new FieldDefn("CQDW", FieldType.OFTString);
                propertyunit.SetWidth(50);
                // Integer and real fields get no explicit width, so the driver chooses its default
                // width and precision for them.
                FieldDefn totalnumfloors = new FieldDefn("FWZCS", FieldType.OFTInteger);
                FieldDefn groundnumfloors = new FieldDefn("DSCS", FieldType.OFTInteger);
                FieldDefn undergroundnumfloors = new FieldDefn("DXCS", FieldType.OFTInteger);
                FieldDefn buildingheight = new FieldDefn("JZGD", FieldType.OFTReal);
                FieldDefn floorarea = new FieldDefn("ZDMJ", FieldType.OFTReal);
                FieldDefn grossfloorarea = new FieldDefn("JZZMJ", FieldType.OFTReal);
                FieldDefn groundfloorarea = new FieldDefn("DSJZMJ", FieldType.OFTReal);
                FieldDefn undergroundfloorarea = new FieldDefn("DXJZMJ", FieldType.OFTReal);
                FieldDefn residentialarea = new FieldDefn("ZZZMJ", FieldType.OFTReal);
                FieldDefn commercialarea = new FieldDefn("SYZMJ", FieldType.OFTReal);
                FieldDefn officearea = new FieldDefn("BGZMJ", FieldType.OFTReal);
                FieldDefn population = new FieldDefn("RKS", FieldType.OFTInteger);

                // The two time fields are plain text without SetWidth, so they take the driver's
                // default string width rather than 50.
                FieldDefn completiontime = new FieldDefn("JGSJ", FieldType.OFTString);
                FieldDefn updatetime = new FieldDefn("GXSJ", FieldType.OFTString);

                // The order of these calls fixes each field's column index. The reader matches
                // fields by name, so only code that indexes columns by position depends on it. The
                // second argument lets the driver adjust a definition it cannot store exactly, for
                // example by shortening a name.
                oLayer.CreateField(object_id, 1);
                oLayer.CreateField(usxname, 1);
                oLayer.CreateField(featurecode, 1);
                oLayer.CreateField(featurename, 1);
                oLayer.CreateField(buildingstructure, 1);
                oLayer.CreateField(housenumber, 1);
                oLayer.CreateField(buildingnumber, 1);
                oLayer.CreateField(presentuse, 1);
                oLayer.CreateField(buildingname, 1);
                oLayer.CreateField(buildingstate, 1);
                oLayer.CreateField(projectname, 1);
                oLayer.CreateField(propertyunit, 1);
                oLayer.CreateField(totalnumfloors, 1);
                oLayer.CreateField(groundnumfloors, 1);
                oLayer.CreateField(undergroundnumfloors, 1);
                oLayer.CreateField(buildingheight, 1);
                oLayer.CreateField(floorarea, 1);
                oLayer.CreateField(grossfloorarea, 1);
                oLayer.CreateField(groundfloorarea, 1);
                oLayer.CreateField(undergroundfloorarea, 1);
                oLayer.CreateField(residentialarea, 1);
                oLayer.CreateField(commercialarea, 1);
                oLayer.CreateField(officearea, 1);
                oLayer.CreateField(population, 1);
                oLayer.CreateField(completiontime, 1);
                oLayer.CreateField(updatetime, 1);
                // Disposing the data source writes the new .shp, .shx and .dbf to disk; the layer
                // holds no features at this point.
                oDS.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 写入生产的MAX属性信息
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="maxModels"></param>
        public static void WriteMAXInfoToShpCZ(string fileFullName, List<MaxModelClass> maxModels)
        {
            // Appends one point feature per MaxModelClass to the first layer of the shapefile,
            // creating the file and its schema first when the .shp path does not exist. The
            // geometry is the model's center point (x, y, z); text attributes are always written,
            // numeric ones only when non-zero. Because the records are appended, a second call
            // with the same list adds the same models again.
            try
            {
                int featureCount = maxModels.Count;
                // An empty list shows a message and returns before any file is touched; a null
                // list throws on the Count read above and is reported by the catch.
                if (maxModels.Count == 0)
                {
                    MessageBox.Show("要素个数不能为空！");
                    return;
                }
                // Only the .shp path is checked; when it is missing, the schema method creates the
                // whole file set, and the open below then finds an empty layer to append to.
                if (!File.Exists(fileFullName))
                {
                    CreateMAXPropertyShpCZ(fileFullName);
                }
                string strDriverName = "ESRI Shapefile";
                Ogr.RegisterAll();
                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // open data source 
                DataSource oDS = oDriver.Open(fileFullName, 1);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }
                // get layer
                Layer oLayer = oDS.GetLayerByIndex(0);

                // create feature
                Feature oFeature = null;
                Feature feature = new Feature(oLayer.GetLayerDefn());
                // 创建geometry
                Geometry geometry = new Geometry(wkbGeometryType.wkbPoint);

                // One point geometry object serves every record: AddPoint on a point replaces its
                // coordinates rather than adding a vertex, and SetGeometry copies the geometry
                // into the feature, so coordinates do not carry over between records.
                for (int i = 0; i < featureCount; i++)
                {
                    // A fresh feature per model means any field not set below stays unset (null)
                    // in the DBF rather than inheriting the previous model's value.
                    oFeature = new Feature(oLayer.GetLayerDefn());

                    MaxModelClass maxModelClass = maxModels[i];
                    geometry.AddPoint(maxModelClass.centerPointX, maxModelClass.centerPointY, maxModelClass.centerPointZ);
                    oFeature.SetGeometry(geometry);
                    oFeature.SetField("object_id", maxModelClass.object_id);
                    oFeature.SetField("usxname", maxModelClass.usxname);
                    oFeature.SetField("YSDM", maxModelClass.featurecode);
                    oFeature.SetField("YSMC", maxModelClass.featurename);
                    oFeature.SetField("JZJG", maxModelClass.buildingstructure);
                    // Zero numbers are left unset instead of written as 0. The reader also skips
                    // zero numbers, so 0 and unset read back the same way: totalnumfloors = 0
                    // leaves FWZCS null, which reads as 0, so totalnumfloors keeps its default.
                    if (maxModelClass.totalnumfloors!=0)
                    oFeature.SetField("FWZCS", maxModelClass.totalnumfloors);
                    if (maxModelClass.groundnumfloors != 0)
                    oFeature.SetField("DSCS", maxModelClass.groundnumfloors);
                    if (maxModelClass.undergroundnumfloors != 0)
                    oFeature.SetField("DXCS", maxModelClass.undergroundnumfloors);
                    // Text values are written on every pass; the reader skips empty strings, so an
                    // empty value comes back as the model's default rather than as "".
                    oFeature.SetField("MPHM", maxModelClass.housenumber);
                    oFeature.SetField("DH", maxModelClass.buildingnumber );
                    oFeature.SetField("XZYT", maxModelClass.presentuse);
                    if (maxModelClass.buildingheight != 0)
                    oFeature.SetField("JZGD", maxModelClass.buildingheight);
                    if (maxModelClass.floorarea != 0)
                    oFeature.SetField("ZDMJ", maxModelClass.floorarea);
                    if (maxModelClass.grossfloorarea != 0)
                    oFeature.SetField("JZZMJ", maxModelClass.grossfloorarea);
                    if (maxModelClass.groundfloorarea != 0)
                    oFeature.SetField("DSJZMJ", maxModelClass.groundfloorarea);
                    if (maxModelClass.undergroundfloorarea != 0)
                    oFeature.SetField("DXJZMJ", maxModelClass.undergroundfloorarea);
                    if (maxModelClass.residentialarea != 0)
                    oFeature.SetField("ZZZMJ", maxModelClass.residentialarea);
                    if (maxModelClass.commercialarea != 0)
                    oFeature.SetField("SYZMJ", maxModelClass.commercialarea);
                    if (maxModelClass.officearea != 0)
                    oFeature.SetField("BGZMJ", maxModelClass.officearea);
                    oFeature.SetField("FWMC", maxModelClass.buildingname);
                    oFeature.SetField("JGSJ", maxModelClass.completiontime);
                    oFeature.SetField("JZZT", maxModelClass.buildingstate);
                    oFeature.SetField("SSXMMC", maxModelClass.projectname);
                    oFeature.SetField("CQDW", maxModelClass.propertyunit);
                    oFeature.SetField("GXSJ", maxModelClass.updatetime);
                    if (maxModelClass.population != 0)
                    oFeature.SetField("RKS", maxModelClass.population);
                    // CreateFeature appends after any features already in the file; it does not
                    // replace existing records with the same object_id.
                    oLayer.CreateFeature(oFeature);
                }
                oFeature.Dispose();
                // Closing the data source commits the appended records and updates the shapefile
                // headers.
                oDS.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 读取生产的max模型属性
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="maxModels"></param>
        public static void ReadMAXInfoFromShpCZ(string fileFullName, ref List<MaxModelClass> maxModels)
        {
            // Reads every point feature of the shapefile's first layer into MaxModelClass objects,
            // reversing WriteMAXInfoToShpCZ. For each attribute that is non-empty text or a
            // non-zero number, the field name selects the model property it fills. Names are
            // compared exactly, so a field with any other name or case is ignored.
            try
            {
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                // The list is replaced before the existence check, so the caller receives an empty
                // list, never null or its old contents, when the file is missing or cannot be
                // opened. If an exception occurs midway, the list keeps the models read so far.
                maxModels = new List<MaxModelClass>();
                if (!File.Exists(fileFullName))
                    return;

                string strDriverName = "ESRI Shapefile";
                Ogr.RegisterAll();
                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // open data source 
                DataSource oDS = oDriver.Open(fileFullName, 0);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }

                int layerCount = oDS.GetLayerCount();
                // get layer
                Layer oLayer = oDS.GetLayerByIndex(0);
                int featureCount = oLayer.GetFeatureCount(1);
                Feature oFeature = null;

                //遍历要素–图层
                while ((oFeature = oLayer.GetNextFeature()) != null)
                {
                    // The loop is driven by GetNextFeature returning null at the end, not by the
                    // counts read above.
                    MaxModelClass maxModelClass = new MaxModelClass();
                    // 获取要素几何信息
                    Geometry geo = oFeature.GetGeometryRef();
                    // Only features whose geometry type equals wkbPoint are turned into models;
                    // any other type is passed over with continue, before a model is added.
                    wkbGeometryType t = geo.GetGeometryType();
                    //只处理点
                    if (t != wkbGeometryType.wkbPoint)
                        continue;
                    //获取点坐标（x,y,z）
                    double[] p = new double[3];
                    // GetPoint fills x, y and z into the array; a point with no z value yields 0
                    // in p[2].
                    geo.GetPoint(0, p);
                    maxModelClass.centerPointX = p[0];
                    maxModelClass.centerPointY = p[1];
                    maxModelClass.centerPointZ = p[2];

                    //获取所有字段数量
                    int iField = oFeature.GetFieldCount();
                    for (int iAttr = 0; iAttr < iField; iAttr++)
                    {
                        FieldDefn oField = oFeature.GetFieldDefnRef(iAttr);
                        // Empty text, integer 0 and real 0 are skipped, which leaves the property
                        // at whatever MaxModelClass starts with. Unset fields come back as "" or 0
                        // from these getters and so fall into the same case. Fields of any other
                        // type go straight to name matching.
                        if (oField.GetFieldType() == FieldType.OFTString)
                        {
                            if (oFeature.GetFieldAsString(iAttr) == "")
                                continue;
                        }
                        if (oField.GetFieldType() == FieldType.OFTInteger)
                        {
                            if (oFeature.GetFieldAsInteger(iAttr) == 0)
                                continue;
                        }
                        if (oField.GetFieldType() == FieldType.OFTReal)
                        {
                            if (oFeature.GetFieldAsDouble(iAttr) == 0)
                                continue;
                        }
                        // Every branch below is tested for each field; at most one matches because
                        // the names are distinct. The getter each branch uses matches the type the
                        // schema method gave that field.
                        string filedName = oField.GetName();
                        if (filedName == "object_id") maxModelClass.object_id = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "usxname") maxModelClass.usxname = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "YSDM") maxModelClass.featurecode = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "YSMC") maxModelClass.featurename = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "JZJG") maxModelClass.buildingstructure = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "FWZCS") maxModelClass.totalnumfloors = oFeature.GetFieldAsInteger(iAttr);
                        if (filedName == "DSCS") maxModelClass.groundnumfloors = oFeature.GetFieldAsInteger(iAttr);
                        if (filedName == "DXCS") maxModelClass.undergroundnumfloors = oFeature.GetFieldAsInteger(iAttr);
                        if (filedName == "MPHM") maxModelClass.housenumber = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "DH") maxModelClass.buildingnumber = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "XZYT") maxModelClass.presentuse = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "JZGD") maxModelClass.buildingheight = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "ZDMJ") maxModelClass.floorarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "JZZMJ") maxModelClass.grossfloorarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "DSJZMJ") maxModelClass.groundfloorarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "DXJZMJ") maxModelClass.undergroundfloorarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "ZZZMJ") maxModelClass.residentialarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "SYZMJ") maxModelClass.commercialarea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "BGZMJ") maxModelClass.officearea = oFeature.GetFieldAsDouble(iAttr);
                        if (filedName == "FWMC") maxModelClass.buildingname = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "JGSJ") maxModelClass.completiontime = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "JZZT") maxModelClass.buildingstate = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "SSXMMC") maxModelClass.projectname = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "CQDW") maxModelClass.propertyunit = oFeature.GetFieldAsString(iAttr);
                        if (filedName == "RKS") maxModelClass.population = oFeature.GetFieldAsInteger(iAttr);
                        if (filedName == "GXSJ") maxModelClass.updatetime = oFeature.GetFieldAsString(iAttr);
                    }
                    // A model is added only after all its fields are read, so a feature that fails
                    // partway is not in the list.
                    maxModels.Add(maxModelClass);
                }
                // Features read here are not disposed one by one; closing the data source ends the
                // read.
                oDS.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 创建指定结构的max信息属性shp文件
        /// </summary>
        /// <param name="fileFullName"></param>
        public static void CreateMAXInfoShp(string fileFullName)
        {
            // Creates a point shapefile with the schema the dictionary overload below writes into.
            // It has 27 fields with Chinese names: 19 text fields of width 50, two integer fields
            // and six real fields. The dictionary overload calls it only when the target file is
            // missing.
            try
            {
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                string strDriverName = "ESRI Shapefile";
                Ogr.RegisterAll();
                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // create data source 
                DataSource oDS = oDriver.CreateDataSource(fileFullName, null);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                }

                // create layer
                Layer oLayer = oDS.CreateLayer("MAXMODELINFO", null, wkbGeometryType.wkbPoint, null);
                if (oLayer == null)
                {
                    MessageBox.Show("Layer Creation Failed");
                }
                FieldDefn modelName = new FieldDefn("模型名称", FieldType.OFTString);
                modelName.SetWidth(50);
                FieldDefn unitname = new FieldDefn("单元名称", FieldType.OFTString);
                unitname.SetWidth(50);
                FieldDefn modelLevel = new FieldDefn("模型等级", FieldType.OFTString);
                modelLevel.SetWidth(50);
                FieldDefn productionTime = new FieldDefn("生产日期", FieldType.OFTString);
                productionTime.SetWidth(50);
                FieldDefn updateTime = new FieldDefn("更新日期", FieldType.OFTString);
                updateTime.SetWidth(50);
                FieldDefn deliveryTime = new FieldDefn("交付日期", FieldType.OFTString);
                deliveryTime.SetWidth(50);
                FieldDefn productionUnit = new FieldDefn("制作单位", FieldType.OFTString);
                productionUnit.SetWidth(50);
                FieldDefn plane = new FieldDefn("平面基准", FieldType.OFTString);
                plane.SetWidth(50);
                FieldDefn high = new FieldDefn("高程基准", FieldType.OFTString);
                high.SetWidth(50);
                FieldDefn GUID = new FieldDefn("GUID", FieldType.OFTString);
                GUID.SetWidth(50);
                FieldDefn illuminationName = new FieldDefn("光照图名称", FieldType.OFTString);
                illuminationName.SetWidth(50);
                FieldDefn dataResource = new FieldDefn("数据源", FieldType.OFTString);
                dataResource.SetWidth(50);
                FieldDefn beforeModelName = new FieldDefn("原名称", FieldType.OFTString);
                beforeModelName.SetWidth(50);
                FieldDefn oldCheckTime = new FieldDefn("原验收日期", FieldType.OFTString);
                oldCheckTime.SetWidth(50);
                FieldDefn oldProductionUnit = new FieldDefn("原制作单位", FieldType.OFTString);
                oldProductionUnit.SetWidth(50);
                FieldDefn oldTriangularface = new FieldDefn("原三角面数", FieldType.OFTString);
                oldTriangularface.SetWidth(50);
                FieldDefn receiveTime = new FieldDefn("接收日期", FieldType.OFTString);
                receiveTime.SetWidth(50);
                FieldDefn checkTime = new FieldDefn("验收日期", FieldType.OFTString);
                checkTime.SetWidth(50);
                FieldDefn remark = new FieldDefn("备注", FieldType.OFTString);
                remark.SetWidth(50);

                FieldDefn triangularface = new FieldDefn("三角面", FieldType.OFTInteger);
                FieldDefn xCoordinate = new FieldDefn("X", FieldType.OFTReal);
                FieldDefn yCoordinate = new FieldDefn("Y", FieldType.OFTReal);
                FieldDefn zCoordinate = new FieldDefn("Z", FieldType.OFTReal);
                // "原三角面" (integer) and "原三角面数" (text) are separate columns; a dictionary key must
                // use the exact name of the one it targets.
                FieldDefn oldtriangularface = new FieldDefn("原三角面", FieldType.OFTInteger);
                FieldDefn oldxCoordinate = new FieldDefn("原X坐标", FieldType.OFTReal);
                FieldDefn oldyCoordinate = new FieldDefn("原Y坐标", FieldType.OFTReal);
                FieldDefn oldzCoordinate = new FieldDefn("原Z坐标", FieldType.OFTReal);

                // Columns are created in this order; "备注" is defined among the text fields but
                // added last, so it becomes the final column.
                oLayer.CreateField(modelName, 1);
                oLayer.CreateField(unitname, 1);
                oLayer.CreateField(modelLevel, 1);
                oLayer.CreateField(productionTime, 1);
                oLayer.CreateField(updateTime, 1);
                oLayer.CreateField(deliveryTime, 1);
                oLayer.CreateField(productionUnit, 1);
                oLayer.CreateField(plane, 1);
                oLayer.CreateField(high, 1);
                oLayer.CreateField(GUID, 1);
                oLayer.CreateField(illuminationName, 1);
                oLayer.CreateField(dataResource, 1);
                oLayer.CreateField(beforeModelName, 1);
                oLayer.CreateField(oldCheckTime, 1);
                oLayer.CreateField(oldProductionUnit, 1);
                oLayer.CreateField(oldTriangularface, 1);
                oLayer.CreateField(receiveTime, 1);
                oLayer.CreateField(checkTime, 1);
                oLayer.CreateField(triangularface, 1);
                oLayer.CreateField(xCoordinate, 1);
                oLayer.CreateField(yCoordinate, 1);
                oLayer.CreateField(zCoordinate, 1);
                oLayer.CreateField(oldtriangularface, 1);
                oLayer.CreateField(oldxCoordinate, 1);
                oLayer.CreateField(oldyCoordinate, 1);
                oLayer.CreateField(oldzCoordinate, 1);
                oLayer.CreateField(remark, 1);
                // Disposing writes the empty file set to disk so that the caller's Open in update
                // mode finds it.
                oDS.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 创建max属性信息属性Shp
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="fieldValueDictionary"></param>
        /// <param name="geoPoints"></param>
        public static void CreateMAXInfoShp(string fileFullName, List<Dictionary<string, Object>> fieldValueDictionary, List<Point3> geoPoints)
        {
            // oDS is declared outside the try so the catch can dispose it and release the file
            // when writing fails midway; features written before the failure then stay in the
            // file.
            DataSource oDS = null;
            try
            {
                string strDriverName = "ESRI Shapefile";
                if (!File.Exists(fileFullName))
                {
                    CreateMAXInfoShp(fileFullName);
                }
                // A count mismatch only shows a message. The loop runs geoPoints.Count times, so
                // extra dictionaries are ignored, and fewer dictionaries than points make the
                // index throw, which ends the write through the catch.
                if (fieldValueDictionary.Count != geoPoints.Count)
                {
                    MessageBox.Show("要素个数与属性字典数量不匹配！");
                }
                //设置自适应中文编码
                Ogr.RegisterAll();
                // An empty SHAPE_ENCODING tells the shapefile driver not to recode attribute text,
                // so strings go into the DBF as the bindings pass them.
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // open data source 
                oDS = oDriver.Open(fileFullName, 1);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }
                // get layer
                Layer oLayer = oDS.GetLayerByIndex(0);

                // create feature
                Feature feature = new Feature(oLayer.GetLayerDefn());
                // 创建geometry
                Geometry geometry = new Geometry(wkbGeometryType.wkbPoint);

                int featureCount = geoPoints.Count;

                // A single Feature object is reused for every entry, so a field that the next
                // dictionary does not set keeps the value written for the previous entry.
                for (int i = 0; i < featureCount; i++)
                {
                    Dictionary<string, Object> dictionary = fieldValueDictionary[i];
                    #region 创建属性
                    //输入属性
                    foreach (var fieldValue in dictionary)
                    {
                        // Values are dispatched on their runtime type: double, float (widened to
                        // double), int and string. A value of any other type, such as long or
                        // decimal, or a null value, matches no branch and is not written.
                        if (fieldValue.Value is double)
                            feature.SetField(fieldValue.Key, System.Convert.ToDouble(fieldValue.Value));
                        else if (fieldValue.Value is float)
                            feature.SetField(fieldValue.Key, System.Convert.ToSingle(fieldValue.Value));
                        else if (fieldValue.Value is int)
                            feature.SetField(fieldValue.Key, System.Convert.ToInt32(fieldValue.Value));
                        else if (fieldValue.Value is string)
                            feature.SetField(fieldValue.Key, fieldValue.Value.ToString());
                    }
                    #endregion
                    // AddPoint on the reused point geometry overwrites its coordinates, and
                    // SetGeometry copies them into the feature for this entry.
                    geometry.AddPoint(geoPoints[i].x, geoPoints[i].y, geoPoints[i].z);
                    feature.SetGeometry(geometry);
                    // The .max path is derived by cutting the last 14 characters of the shapefile
                    // path and adding ".max": "D:\m\A0001_attribute.shp" becomes "D:\m\A0001.max".
                    // A path shorter than 14 characters throws and ends the write through the
                    // catch.
                    string path = fileFullName.Substring(0, fileFullName.Length - 14) + ".max";

                    FileInfo fi = new FileInfo(path);
                    string creatTime = fi.CreationTime.ToShortDateString();

                    // "单元名称" is the first five characters of "模型名称", so it has to be set after the
                    // dictionary loop: a 模型名称 of "ABCDE123" gives "ABCDE". A name shorter than
                    // five characters throws, and the catch disposes the data source with only the
                    // earlier features written.
                    string modelName = feature.GetFieldAsString("模型名称");
                    feature.SetField("单元名称", modelName.Substring(0, 5));
                    // These fixed values are set after the dictionary loop, so they override any
                    // value a dictionary gave for the same keys.
                    feature.SetField("制作单位", "示例制作公司");
                    feature.SetField("平面基准", "太原独立坐标系");
                    feature.SetField("高程基准", "大沽高程系");
                    feature.SetField("数据源", "制作");
                    // CreateFeature writes the feature's current field values and geometry as a
                    // new record appended to the layer.
                    oLayer.CreateFeature(feature);
                }
                feature.Dispose();
                oDS.Dispose();
            }
            catch (Exception e)
            {
                if (oDS != null)
                {
                    oDS.Dispose();
                }
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 创建max属性信息MDB
        /// </summary>
        /// <param name="fileFullName"></param>
        public static void CreateMAXInfoMDB(string fileFullName)
        {
            // Replaces fileFullName with a copy of a template .mdb stored next to the executing
            // assembly. The target then carries the template's predefined layers and fields, which
            // the dictionary overload writes into by name.
            try
            {
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                if (File.Exists(fileFullName))
                {
                    // The existing file is deleted first because File.Copy without the overwrite
                    // flag throws when the destination already exists.
                    File.Delete(fileFullName);
                }
                string sPath = Assembly.GetExecutingAssembly().Location;
                // The directory is cut at the last backslash of the assembly path:
                // "C:\app\ShpLib.dll" becomes "C:\app", and the template name is joined to that.
                sPath = sPath.Substring(0, sPath.LastIndexOf('\\'));
                sPath = Path.Combine(sPath, "TaiYuan.mdb");
                File.Copy(sPath, fileFullName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 创建max属性信息MDB
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <param name="fieldValueDictionary"></param>
        /// <param name="geoPoints"></param>
        public static void CreateMAXInfoMDB(string fileFullName, List<Dictionary<string, Object>> fieldValueDictionary, List<Point3> geoPoints)
        {
            // Fills the "模型级元数据" layer of a personal geodatabase through the PGeo driver, copying
            // the template first when the file is missing. Attributes come from the dictionaries
            // and fixed values as in the shapefile overload, except that the production-unit key
            // is "模型制作单位" rather than "制作单位".
            try
            {
                // The PGeo driver reads and writes Access .mdb files through ODBC on Windows.
                string strDriverName = "PGeo";
                if (!File.Exists(fileFullName))
                {
                    CreateMAXInfoMDB(fileFullName);
                }
                if (fieldValueDictionary.Count != geoPoints.Count)
                {
                    MessageBox.Show("要素个数与属性字典数量不匹配！");
                }
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");
                // With GDAL_FILENAME_IS_UTF8 set to YES, GDAL treats the path string as UTF-8 when
                // it opens the file, which matters for paths with non-ASCII characters.
                Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                }

                // open data source 
                DataSource oDS = oDriver.Open(fileFullName, 1);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }

                // get layer
                Layer oLayer = oDS.GetLayerByName("模型级元数据");

                //清空图层中的所有要素
                int featureConut = oLayer.GetFeatureCount(1);
                // Existing rows are cleared before writing, so each call replaces the layer's
                // contents. Each pass deletes the first remaining row by its own FID and re-counts.
                while (oLayer.GetFeatureCount(1) > 0)
                {
                    oLayer.ResetReading();
                    // The delete targets the FID of the row just read, not a position, so the loop
                    // works whatever FID values the .mdb rows carry.
                    oLayer.DeleteFeature(oLayer.GetNextFeature().GetFID());
                }
                // create feature
                Feature feature = new Feature(oLayer.GetLayerDefn());
                // 创建geometry
                Geometry geometry = new Geometry(wkbGeometryType.wkbPoint);

                // The feature and geometry objects are reused across entries exactly as in the
                // shapefile overload, so the same carry-over of unset keys applies here.
                int featureCount = geoPoints.Count;

                for (int i = 0; i < featureCount; i++)
                {
                    Dictionary<string, Object> dictionary = fieldValueDictionary[i];
                    #region 创建属性
                    //输入属性
                    foreach (var fieldValue in dictionary)
                    {
                        if (fieldValue.Value is double)
                            feature.SetField(fieldValue.Key, System.Convert.ToDouble(fieldValue.Value));
                        else if (fieldValue.Value is float)
                            feature.SetField(fieldValue.Key, System.Convert.ToSingle(fieldValue.Value));
                        else if (fieldValue.Value is int)
                            feature.SetField(fieldValue.Key, System.Convert.ToInt32(fieldValue.Value));
                        else if (fieldValue.Value is string)
                            feature.SetField(fieldValue.Key, fieldValue.Value.ToString());
                    }
                    #endregion
                    geometry.AddPoint(geoPoints[i].x, geoPoints[i].y, geoPoints[i].z);
                    feature.SetGeometry(geometry);

                    string modelName = feature.GetFieldAsString("模型名称");
                    // Same five-character rule as the shapefile overload: a 模型名称 shorter than five
                    // characters throws and ends the write through the catch.
                    feature.SetField("单元名称", modelName.Substring(0, 5));
                    feature.SetField("模型制作单位", "示例制作公司");
                    feature.SetField("平面基准", "太原独立坐标系");
                    feature.SetField("高程基准", "大沽高程系");
                    feature.SetField("数据源", "制作");
                    oLayer.CreateFeature(feature);
                }
                int syncResult = oDS.SyncToDisk();//保存修改，必须要写
                feature.Dispose();
                oDS.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Writes a sample point shapefile "point_out.shp", resolved against the current working
        /// directory. It holds 20 points from (100,100) to (119,119); each is named "point" plus
        /// its number and carries that number in the second field, while the two test fields stay
        /// unset.
        /// </summary>
        internal void CreateShpTest()
        {
            string strDriverName = "ESRI Shapefile";

            //设置自适应中文编码
            Ogr.RegisterAll();
            Gdal.SetConfigOption("SHAPE_ENCODING", "");

            // get driver
            Driver oDriver = Ogr.GetDriverByName(strDriverName);
            if (oDriver == null)
            {
                MessageBox.Show("Driver Error");
            }

            // create data source 
            DataSource oDS = oDriver.CreateDataSource("point_out.shp", null);

            if (oDS == null)
            {
                MessageBox.Show("DataSource Creation Error");

            }

            // create layer
            Layer oLayer = oDS.CreateLayer("point_out", null, wkbGeometryType.wkbPoint, null);
            if (oLayer == null)
            {
                MessageBox.Show("Layer Creation Failed");
            }

            // add fields
            FieldDefn oFieldName = new FieldDefn("名称", FieldType.OFTString);
            oFieldName.SetWidth(16);
            FieldDefn oFieldH = new FieldDefn("高度", FieldType.OFTInteger);
            FieldDefn oFieldTest = new FieldDefn("测试字段", FieldType.OFTInteger);
            FieldDefn oFieldTest2 = new FieldDefn("测试字段2", FieldType.OFTInteger);
            oLayer.CreateField(oFieldName, 1);
            // An approx flag of 0 asks the driver to create these fields exactly as defined or
            // report failure, unlike the flag 1 used for the other fields.
            oLayer.CreateField(oFieldH, 0);
            oLayer.CreateField(oFieldTest, 0);
            oLayer.CreateField(oFieldTest2, 1);

            Feature feature = new Feature(oLayer.GetLayerDefn());
            // 创建geometry
            Geometry geometry = new Geometry(wkbGeometryType.wkbPoint);

            // i runs from 100 to 119, giving 20 features. The one Feature object is reused, so
            // fields 0 and 1 are overwritten on each pass and the test fields are never set.
            for (int i = 100; i < 120; i++)
            {
                feature.SetField(0, "point" + i.ToString());
                feature.SetField(1, i);
                geometry.AddPoint(i, i, 0);
                feature.SetGeometry(geometry);
                oLayer.CreateFeature(feature);
            }
            feature.Dispose();
            oDS.Dispose();

        }
        /// <summary>
        /// Walks the polygons of a fixed local shapefile, reading the first vertex of each exterior
        /// ring, the first field's name and a running count. It returns nothing, and the values it
        /// reads stay in method locals.
        /// </summary>
        internal void ReadShpTest()
        {
            String path = @"D:\2015\建筑物属性测试数据2015\ll.shp";

            string strDriverName = "ESRI Shapefile";
            Ogr.RegisterAll();
            //设置自适应中文编码
            Gdal.SetConfigOption("SHAPE_ENCODING", "");

            // get driver
            Driver oDriver = Ogr.GetDriverByName(strDriverName);
            if (oDriver == null)
            {
                MessageBox.Show("Driver Error");
            }

            // open data source 
            DataSource oDS = oDriver.Open(path, 0);

            if (oDS == null)
            {
                MessageBox.Show("DataSource Creation Error");
                return;
            }

            int iLayerCount = oDS.GetLayerCount();
            Layer oLayer = oDS.GetLayerByIndex(0);
            int featureCount = oLayer.GetFeatureCount(1);
            Feature oFeature = null;
            // 获取第一个融

            Feature f = oLayer.GetNextFeature();
            int globeid = 0;

            // The earlier GetNextFeature consumed the first feature; ResetReading rewinds the
            // layer so the loop below sees that feature too.
            oLayer.ResetReading();
            string layerName = oLayer.GetName();
            while ((oFeature = oLayer.GetNextFeature()) != null)
            {
                Geometry geo = oFeature.GetGeometryRef();
                wkbGeometryType t = geo.GetGeometryType();
                if (t == wkbGeometryType.wkbPolygon)
                {
                    // A polygon holds no points itself, so its point count is 0; the vertices sit
                    // on its rings, which GetGeometryRef(0) reaches below.
                    int i = geo.GetPointCount();
                    int jj = geo.GetGeometryCount();
                    double[] p = new double[3];
                    Geometry geo2 = geo.GetGeometryRef(0);
                    wkbGeometryType type = geo2.GetGeometryType();
                    int i2 = geo2.GetPointCount();
                    int jj2 = geo2.GetGeometryCount();

                    geo2.GetPoint(0, p);

                    globeid++;
                    int iField = oFeature.GetFieldCount();//获取所有字段数量
                    FieldDefn oField = oFeature.GetFieldDefnRef(0);
                    string name = oField.GetName();

                }
            }
            oDS.Dispose();
        }

        /// <summary>
        /// Appends the polygons of a single-layer shapefile to polys and the layer's field names to
        /// fieldNames. Each Polygon gets its exterior ring's vertices, its FID and one text value
        /// per field, in the same order as fieldNames. Only features of type wkbPolygon are read;
        /// inner rings are not.
        /// </summary>
        public void GetPolygonFeatures(string shpFileName, List<Polygon> polys, List<string> fieldNames)
        {

            SharpMap.GdalConfiguration.ConfigureGdal();
            SharpMap.GdalConfiguration.ConfigureOgr();

            //设置自适应中文编码
            Gdal.SetConfigOption("SHAPE_ENCODING", "");

            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");

            string strDriverName = "ESRI Shapefile";

            // get driver
            Driver oDriver = Ogr.GetDriverByName(strDriverName);
            if (oDriver == null)
            {
                MessageBox.Show("Driver Error");
                return;
            }

            // open data source 
            DataSource oDS = oDriver.Open(shpFileName, 0);

            if (oDS == null)
            {
                MessageBox.Show("DataSource Creation Error");
                return;
            }

            int iLayerCount = oDS.GetLayerCount();
            // The method requires exactly one layer and returns without touching the lists for any
            // other count.
            if (iLayerCount != 1)
            {
                MessageBox.Show("数据有误，仅支持一个图层！");
                return;
            }
            Layer oLayer = oDS.GetLayerByIndex(0);

            int featureCount = oLayer.GetFeatureCount(1);
            Feature oFeature = null;
            // 获取第一个融

            oLayer.ResetReading();
            // The first feature serves twice: its field definitions give the field names, and the
            // loop below processes it as the first record. An empty layer therefore adds no field
            // names and no polygons.
            oFeature = oLayer.GetNextFeature();

            int fieldCount = 0;
            if (oFeature != null)
            {
                fieldCount = oFeature.GetFieldCount();//获取所有字段数量
                for (int i = 0; i < fieldCount; i++)
                {
                    FieldDefn oField = oFeature.GetFieldDefnRef(i);
                    fieldNames.Add(oField.GetName());
                }
            }

            while (oFeature != null)
            {
                Geometry geo = oFeature.GetGeometryRef();
                wkbGeometryType t = geo.GetGeometryType();
                if (t == wkbGeometryType.wkbPolygon)
                {
                    double[] p = new double[3];
                    Polygon poly = new Polygon();
                    Geometry geo2 = geo.GetGeometryRef(0);
                    // Shapefile rings are stored closed, so the last vertex read normally repeats
                    // the first one.
                    int pointCount = geo2.GetPointCount();
                    for (int ii = 0; ii < pointCount; ii++)
                    {
                        geo2.GetPoint(ii, p);
                        Point3 point3 = new Point3();
                        point3.x = p[0];
                        point3.y = p[1];
                        point3.z = p[2];
                        poly.pts.Add(point3);
                    }
                    poly.polygonId = oFeature.GetFID();
                    // Every field, numeric ones included, is read as text, so propertyList[k] is
                    // the string form of the field named fieldNames[k].
                    for (int ii = 0; ii < fieldCount; ii++)
                    {
                        Gdal.SetConfigOption("SHAPE_ENCODING", "");

                        // With SHAPE_ENCODING empty, the native call returns the DBF bytes without
                        // recoding. PtrToStringAnsi then decodes them with the system ANSI code
                        // page, for example code page 936 on a Simplified Chinese Windows.
                        IntPtr ptrV = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), ii);
                        string propertyV = Marshal.PtrToStringAnsi(ptrV);
                        poly.propertyList.Add(propertyV);
                    }
                    polys.Add(poly);
                }
                oFeature = oLayer.GetNextFeature();
            }
            oDS.Dispose();
        }

        /// <summary>
        /// 打开灰盒文件
        /// </summary>
        /// <returns></returns>
        public static void GetGrayBoxs(ref List<GrayBox> polys)
        {
            // Shows a file dialog for one .shp file and fills polys with its polygons, each with
            // its exterior ring, FID and three optional attributes: DKBH, JZGD and YDDM. If the
            // dialog is cancelled, polys is a new empty list. The list is also replaced before any
            // check, so a failed open leaves it empty rather than holding the caller's old
            // contents.
            polys = new List<GrayBox>();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "SHP文件(*.shp)|*.shp";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = "选择文件";
            openFileDialog.Multiselect = false;//是否允许选择多个文件
            // The whole read is inside the OK branch; nothing in the method runs GDAL when the
            // user cancels.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                //设置自适应中文编码
                Gdal.SetConfigOption("SHAPE_ENCODING", "");

                Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");

                string path = openFileDialog.FileName;

                string strDriverName = "ESRI Shapefile";

                // get driver
                Driver oDriver = Ogr.GetDriverByName(strDriverName);
                if (oDriver == null)
                {
                    MessageBox.Show("Driver Error");
                    return;
                }

                // open data source 
                DataSource oDS = oDriver.Open(path, 0);

                if (oDS == null)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }

                int iLayerCount = oDS.GetLayerCount();
                if (iLayerCount != 1)
                {
                    MessageBox.Show("数据有误，仅支持一个图层！");
                    return;
                }
                Layer oLayer = oDS.GetLayerByIndex(0);

                int featureCount = oLayer.GetFeatureCount(1);
                Feature oFeature = null;
                // 获取第一个融

                oLayer.ResetReading();
                // The first feature is fetched here after a rewind; the loop below then moves on
                // with GetNextFeature until it returns null.
                oFeature = oLayer.GetNextFeature();

                while (oFeature != null)
                {
                    Geometry geo = oFeature.GetGeometryRef();
                    wkbGeometryType t = geo.GetGeometryType();
                    if (t == wkbGeometryType.wkbPolygon)
                    {
                        double[] p = new double[3];
                        GrayBox poly = new GrayBox();
                        Geometry geo2 = geo.GetGeometryRef(0);
                        int pointCount = geo2.GetPointCount();
                        for (int ii = 0; ii < pointCount; ii++)
                        {
                            geo2.GetPoint(ii, p);
                            Point3 point3 = new Point3();
                            point3.x = p[0];
                            point3.y = p[1];
                            point3.z = p[2];
                            poly.pts.Add(point3);
                        }
                        poly.polygonId = oFeature.GetFID();
                        // GetFieldIndex returns -1 for a missing field, and each attribute below
                        // is read only when its index is valid, so a missing field leaves that
                        // GrayBox property at its default.
                        int dkbhIndex = oFeature.GetFieldIndex("DKBH");
                        int jzgdIndex = oFeature.GetFieldIndex("JZGD");
                        int yddmIndex = oFeature.GetFieldIndex("YDDM");
                        if (dkbhIndex != -1)
                        {
                            poly.dxbh = oFeature.GetFieldAsString(dkbhIndex);

                        }
                        if (jzgdIndex != -1)
                        {
                            // JZGD is read as a double and narrowed to float for height.
                            poly.height = (float)oFeature.GetFieldAsDouble(jzgdIndex);

                        }
                        if (yddmIndex != -1)
                        {
                            // The texture name is the upper-cased YDDM cut to at most two
                            // characters plus ".tga": "r21" gives "R2.tga" and "g" gives "G.tga".
                            // An empty code matches neither length test and leaves bitMap
                            // unchanged.
                            string bitmap = oFeature.GetFieldAsString(yddmIndex).ToUpper();
                            if (bitmap.Length == 1)
                            {
                                poly.bitMap = bitmap + ".tga";
                            }
                            if (bitmap.Length >= 2)
                            {
                                poly.bitMap = bitmap.Substring(0, 2) + ".tga";
                            }

                        }
                        polys.Add(poly);
                    }
                    oFeature = oLayer.GetNextFeature();
                }
                oDS.Dispose();
            }


        }

        /// <summary>
        /// Reads every feature of a single-layer shapefile into a GrayBox, whatever its geometry
        /// type, without reading any vertices. Each attribute is looked up by name and copied only
        /// when the field exists. Text comes through the native string getter, some numbers through
        /// GetFieldAsDouble, and the time fields are parsed into DateTime. The method has no
        /// exception handler, so a failed read or parse propagates to the caller.
        /// </summary>
        public static void GetGrayBoxsProperty(string shpFile, ref List<GrayBox> polys)
        {
            polys = new List<GrayBox>();
            SharpMap.GdalConfiguration.ConfigureGdal();
            SharpMap.GdalConfiguration.ConfigureOgr();

            //设置自适应中文编码
            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");
            Gdal.SetConfigOption("SHAPE_ENCODING", "");

            string strDriverName = "ESRI Shapefile";
            //driver的驱动名称，不同的数据源不同名称
            Driver oDriver = Ogr.GetDriverByName(strDriverName);
            if (oDriver == null)
            {
                MessageBox.Show("Driver Error");
                return;
            }

            // open data source 
            DataSource oDS = oDriver.Open(shpFile, 0);
            if (oDS == null)
            {
                MessageBox.Show("DataSource Creation Error");
                return;
            }

            int iLayerCount = oDS.GetLayerCount();
            if (iLayerCount != 1)
            {
                MessageBox.Show("数据有误，仅支持一个图层！");
                return;
            }
            Layer oLayer = oDS.GetLayerByIndex(0);

            int featureCount = oLayer.GetFeatureCount(1);
            Feature oFeature = null;
            // 获取第一个融

            oLayer.ResetReading();
            oFeature = oLayer.GetNextFeature();

            while (oFeature != null)
            {
                GrayBox poly = new GrayBox();

                poly.polygonId = oFeature.GetFID();
                // GetFieldIndex compares names without regard to case, so "OBJECT_ID" and
                // "USXNAME" also find fields written as object_id and usxname.
                int index = oFeature.GetFieldIndex("OBJECT_ID");
                int dkbhIndex = oFeature.GetFieldIndex("DKBH");
                int usxNameIndex = oFeature.GetFieldIndex("USXNAME");
                int jzgdIndex = oFeature.GetFieldIndex("JZGD");
                int yddmIndex = oFeature.GetFieldIndex("YDDM");
                if (index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), index);
                    poly.OBJECT_ID = Marshal.PtrToStringAnsi(ptr);
                }
                if (usxNameIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), usxNameIndex);
                    poly.USXNAME = Marshal.PtrToStringAnsi(ptr);
                }
                if (dkbhIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), dkbhIndex);
                    poly.dxbh = Marshal.PtrToStringAnsi(ptr);
                }
                if (jzgdIndex != -1)
                {
                    poly.height = (float)oFeature.GetFieldAsDouble(jzgdIndex);

                }
                // The code is taken as stored, without upper-casing as in GetGrayBoxs, so "r21"
                // gives "r2.tga" here. The length rules are the same.
                if (yddmIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), yddmIndex);
                    string bitmap = Marshal.PtrToStringAnsi(ptr);
                    if (bitmap.Length == 1)
                    {
                        poly.bitMap = bitmap + ".tga";
                    }
                    if (bitmap.Length >= 2)
                    {
                        poly.bitMap = bitmap.Substring(0, 2) + ".tga";
                    }
                }

                // Empty text leaves BEGINTIME at its default. Other text goes to DateTime.Parse,
                // which uses the current culture and throws FormatException for text it cannot
                // read.
                int BEGINTIMEIndex = oFeature.GetFieldIndex("BEGINTIME");
                if (BEGINTIMEIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), BEGINTIMEIndex);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.BEGINTIME = DateTime.Parse(str);
                    }
                }

                int SLBHIndex = oFeature.GetFieldIndex("SLBH");
                if (SLBHIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SLBHIndex);
                    poly.SLBH = Marshal.PtrToStringAnsi(ptr);
                }

                int XMMCIndex = oFeature.GetFieldIndex("XMMC");
                if (XMMCIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), XMMCIndex);
                    poly.XMMC = Marshal.PtrToStringAnsi(ptr);
                }

                // DKBH is read a second time into the DKBH property, so dxbh and DKBH end up
                // holding the same text.
                int DKBHIndex = oFeature.GetFieldIndex("DKBH");
                if (DKBHIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), DKBHIndex);
                    poly.DKBH = Marshal.PtrToStringAnsi(ptr);
                }

                int YDDMIndex = oFeature.GetFieldIndex("YDDM");
                if (YDDMIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), YDDMIndex);
                    poly.YDDM = Marshal.PtrToStringAnsi(ptr);
                }

                int YDXZIndex = oFeature.GetFieldIndex("YDXZ");
                if (YDXZIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), YDXZIndex);
                    poly.YDXZ = Marshal.PtrToStringAnsi(ptr);
                }

                // JZGDSX is read through the by-name getter as a double; an unset value reads as
                // 0.
                int JZGDSXIndex = oFeature.GetFieldIndex("JZGDSX");
                if (JZGDSXIndex != -1)
                {
                    poly.JZGDSX = oFeature.GetFieldAsDouble("JZGDSX");
                }

                // JZGD is also kept as text in the JZGD property, alongside the float height read
                // above.
                int JZGDIndex = oFeature.GetFieldIndex("JZGD");
                if (JZGDIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), JZGDIndex);
                    poly.JZGD = Marshal.PtrToStringAnsi(ptr);
                }

                int JZGDXXIndex = oFeature.GetFieldIndex("JZGDXX");
                if (JZGDXXIndex != -1)
                {
                    poly.JZGDXX = oFeature.GetFieldAsDouble("JZGDXX");
                }

                int SWDPBGIndex = oFeature.GetFieldIndex("SWDPBG");
                if (SWDPBGIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SWDPBGIndex);
                    poly.SWDPBG = Marshal.PtrToStringAnsi(ptr);
                }

                int DXKWSDIndex = oFeature.GetFieldIndex("DXKWSD");
                if (DXKWSDIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), DXKWSDIndex);
                    poly.DXKWSD = Marshal.PtrToStringAnsi(ptr);
                }

                int DXKJLYMJIndex = oFeature.GetFieldIndex("DXKJLYMJ");
                if (DXKJLYMJIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), DXKJLYMJIndex);
                    poly.DXKJLYMJ = Marshal.PtrToStringAnsi(ptr);
                }

                int GGFWSSIndex = oFeature.GetFieldIndex("GGFWSS");
                if (GGFWSSIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), GGFWSSIndex);
                    poly.GGFWSS = Marshal.PtrToStringAnsi(ptr);
                }

                int CRKSZFWIndex = oFeature.GetFieldIndex("CRKSZFW");
                if (CRKSZFWIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), CRKSZFWIndex);
                    poly.CRKSZFW = Marshal.PtrToStringAnsi(ptr);
                }

                int DKWZJSZIndex = oFeature.GetFieldIndex("DKWZJSZ");
                if (DKWZJSZIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), DKWZJSZIndex);
                    poly.DKWZJSZ = Marshal.PtrToStringAnsi(ptr);
                }

                int TCPJYQIndex = oFeature.GetFieldIndex("TCPJYQ");
                if (TCPJYQIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), TCPJYQIndex);
                    poly.TCPJYQ = Marshal.PtrToStringAnsi(ptr);
                }

                int QTYQIndex = oFeature.GetFieldIndex("QTYQ");
                if (QTYQIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), QTYQIndex);
                    poly.QTYQ = Marshal.PtrToStringAnsi(ptr);
                }

                int BZ1Index = oFeature.GetFieldIndex("BZ1");
                if (BZ1Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), BZ1Index);
                    poly.BZ1 = Marshal.PtrToStringAnsi(ptr);
                }

                int ZTBZIndex = oFeature.GetFieldIndex("ZTBZ");
                if (ZTBZIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), ZTBZIndex);
                    poly.ZTBZ = Marshal.PtrToStringAnsi(ptr);
                }

                int JZJJIndex = oFeature.GetFieldIndex("JZJJ");
                if (JZJJIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), JZJJIndex);
                    poly.JZJJ = Marshal.PtrToStringAnsi(ptr);
                }

                // The area bounds JZMJXX and JZMJSX are read as doubles by name, with unset values
                // reading as 0.
                int JZMJXXIndex = oFeature.GetFieldIndex("JZMJXX");
                if (JZMJXXIndex != -1)
                {
                    poly.JZMJXX = oFeature.GetFieldAsDouble("JZMJXX");
                }

                int JZMJSXIndex = oFeature.GetFieldIndex("JZMJSX");
                if (JZMJSXIndex != -1)
                {
                    poly.JZMJSX = oFeature.GetFieldAsDouble("JZMJSX");
                }

                int GDBZIndex = oFeature.GetFieldIndex("GDBZ");
                if (GDBZIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), GDBZIndex);
                    poly.GDBZ = Marshal.PtrToStringAnsi(ptr);
                }

                int KZFSIndex = oFeature.GetFieldIndex("KZFS");
                if (KZFSIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), KZFSIndex);
                    poly.KZFS = Marshal.PtrToStringAnsi(ptr);
                }

                int PTSSIndex = oFeature.GetFieldIndex("PTSS");
                if (PTSSIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PTSSIndex);
                    poly.PTSS = Marshal.PtrToStringAnsi(ptr);
                }

                int REMARK1Index = oFeature.GetFieldIndex("REMARK1");
                if (REMARK1Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), REMARK1Index);
                    poly.REMARK1 = Marshal.PtrToStringAnsi(ptr);
                }

                int REMARK2Index = oFeature.GetFieldIndex("REMARK2");
                if (REMARK2Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), REMARK2Index);
                    poly.REMARK2 = Marshal.PtrToStringAnsi(ptr);
                }

                int REMARK3Index = oFeature.GetFieldIndex("REMARK3");
                if (REMARK3Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), REMARK3Index);
                    poly.REMARK3 = Marshal.PtrToStringAnsi(ptr);
                }

                // SPSJ1 to SPSJ5 follow the BEGINTIME rule: empty text leaves the property unset,
                // and other text is parsed with the current culture.
                int SPSJ1Index = oFeature.GetFieldIndex("SPSJ1");
                if (SPSJ1Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPSJ1Index);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.SPSJ1 = DateTime.Parse(str);
                    }
                }

                int SPGHMC1Index = oFeature.GetFieldIndex("SPGHMC1");
                if (SPGHMC1Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPGHMC1Index);
                    poly.SPGHMC1 = Marshal.PtrToStringAnsi(ptr);
                }

                int PFH1Index = oFeature.GetFieldIndex("PFH1");
                if (PFH1Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PFH1Index);
                    poly.PFH1 = Marshal.PtrToStringAnsi(ptr);
                }

                int SPSJ2Index = oFeature.GetFieldIndex("SPSJ2");
                if (SPSJ2Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPSJ2Index);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.SPSJ2 = DateTime.Parse(str);
                    }
                }

                int SPGHMC2Index = oFeature.GetFieldIndex("SPGHMC2");
                if (SPGHMC2Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPGHMC2Index);
                    poly.SPGHMC2 = Marshal.PtrToStringAnsi(ptr);
                }

                int PFH2Index = oFeature.GetFieldIndex("PFH2");
                if (PFH2Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PFH2Index);
                    poly.PFH2 = Marshal.PtrToStringAnsi(ptr);
                }

                int SPSJ3Index = oFeature.GetFieldIndex("SPSJ3");
                if (SPSJ3Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPSJ3Index);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.SPSJ3 = DateTime.Parse(str);
                    }
                }

                int SPGHMC3Index = oFeature.GetFieldIndex("SPGHMC3");
                if (SPGHMC3Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPGHMC3Index);
                    poly.SPGHMC3 = Marshal.PtrToStringAnsi(ptr);
                }

                int PFH3Index = oFeature.GetFieldIndex("PFH3");
                if (PFH3Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PFH3Index);
                    poly.PFH3 = Marshal.PtrToStringAnsi(ptr);
                }

                int SPSJ4Index = oFeature.GetFieldIndex("SPSJ4");
                if (SPSJ4Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPSJ4Index);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.SPSJ4 = DateTime.Parse(str);
                    }
                }

                int SPGHMC4Index = oFeature.GetFieldIndex("SPGHMC4");
                if (SPGHMC4Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPGHMC4Index);
                    poly.SPGHMC4 = Marshal.PtrToStringAnsi(ptr);
                }

                int PFH4Index = oFeature.GetFieldIndex("PFH4");
                if (PFH4Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PFH4Index);
                    poly.PFH4 = Marshal.PtrToStringAnsi(ptr);
                }

                int SPSJ5Index = oFeature.GetFieldIndex("SPSJ5");
                if (SPSJ5Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPSJ5Index);
                    string str = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(str))
                    {
                        poly.SPSJ5 = DateTime.Parse(str);
                    }
                }

                int SPGHMC5Index = oFeature.GetFieldIndex("SPGHMC5");
                if (SPGHMC5Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), SPGHMC5Index);
                    poly.SPGHMC5 = Marshal.PtrToStringAnsi(ptr);
                }

                int PFH5Index = oFeature.GetFieldIndex("PFH5");
                if (PFH5Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), PFH5Index);
                    poly.PFH5 = Marshal.PtrToStringAnsi(ptr);
                }

                // BZ, BZ1 and BZ2 are separate fields and fill separate properties.
                int BZIndex = oFeature.GetFieldIndex("BZ");
                if (BZIndex != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), BZIndex);
                    poly.BZ = Marshal.PtrToStringAnsi(ptr);
                }

                int BZ2Index = oFeature.GetFieldIndex("BZ2");
                if (BZ2Index != -1)
                {
                    IntPtr ptr = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), BZ2Index);
                    poly.BZ2 = Marshal.PtrToStringAnsi(ptr);
                }

                // Every feature is added, even one with none of these fields, in which case only
                // polygonId is set.
                polys.Add(poly);
                oFeature = oLayer.GetNextFeature();
            }
            oDS.Dispose();
        }
        /// <summary>
        /// 获取基础地理信息的地点名称点
        /// </summary>
        /// <param name="shpFileName"></param>
        /// <param name="pts"></param>
        /// <param name="names"></param>
        public static void GetPOIPointFeatures(string shpFileName, List<Point3> pts, List<string> names)
        {

            // Appends the point features of a single-layer shapefile to pts, and their NAME
            // attribute to names, in step, so names[i] belongs to pts[i]. Both lists are appended
            // to and never cleared.
            SharpMap.GdalConfiguration.ConfigureGdal();
            SharpMap.GdalConfiguration.ConfigureOgr();

            //设置自适应中文编码
            Gdal.SetConfigOption("SHAPE_ENCODING", "");

            Gdal.SetConfigOption("GDAL_FILENAME_IS_UTF8", "YES");

            string strDriverName = "ESRI Shapefile";
            Driver oDriver = Ogr.GetDriverByName(strDriverName);
            if (oDriver == null)
            {
                MessageBox.Show("Driver Error");
                return;
            }

            // open data source 
            DataSource oDS = oDriver.Open(shpFileName, 0);

            if (oDS == null)
            {
                MessageBox.Show("DataSource Creation Error");
                return;
            }

            int iLayerCount = oDS.GetLayerCount();
            if (iLayerCount != 1)
            {
                MessageBox.Show("数据有误，仅支持一个图层！");
                return;
            }
            Layer oLayer = oDS.GetLayerByIndex(0);

            int featureCount = oLayer.GetFeatureCount(1);
            Feature oFeature = null;
            // 获取第一个融

            oLayer.ResetReading();
            oFeature = oLayer.GetNextFeature();

            int fieldCount = 0;
            if (oFeature != null)
            {
                fieldCount = oFeature.GetFieldCount();//获取所有字段数量
            }
            // The loop keeps the last field whose name is exactly "NAME" (case-sensitive). If
            // there is none, the index stays -1 and is still passed to the native getter for every
            // point.
            int fieldIndexOfName = -1;
            for (int i = 0; i < fieldCount; i++)
            {
                FieldDefn oField = oFeature.GetFieldDefnRef(i);
                string fieldName = oField.GetName();
                if (fieldName == "NAME")
                    fieldIndexOfName = i;
            }


            while (oFeature != null)
            {
                Geometry geo = oFeature.GetGeometryRef();
                wkbGeometryType t = geo.GetGeometryType();
                // Only features of type wkbPoint are added; a point and its name are added
                // together, so the two lists always grow by the same count.
                if (t == wkbGeometryType.wkbPoint)
                {
                    double[] p = new double[3];
                    geo.GetPoint(0, p);
                    Point3 point3 = new Point3();
                    point3.x = p[0];
                    point3.y = p[1];
                    point3.z = p[2];
                    pts.Add(point3);
                    Gdal.SetConfigOption("SHAPE_ENCODING", "");

                    // As in the polygon reader, the name is read as raw DBF bytes and decoded with
                    // the system ANSI code page.
                    IntPtr ptrV = OGR_F_GetFieldAsString(Feature.getCPtr(oFeature), fieldIndexOfName);
                    string propertyV = Marshal.PtrToStringAnsi(ptrV);
                    names.Add(propertyV);
                }
                oFeature = oLayer.GetNextFeature();
            }
            // Closing the data source ends the read; the points and names already added stay in
            // the caller's lists.
            oDS.Dispose();
        }
    }
}
