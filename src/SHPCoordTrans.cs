/*
 * Reprojects vector data by passing vertex coordinates through a caller-supplied three-value
 * transform delegate. Shapefiles are handled through GDAL/OGR, and Esri File Geodatabases through
 * the FileGDB API. A caller sets the method delegate, optionally subscribes MainProgressEvent,
 * then calls CoordTransForShp or CoordTransForFileGDB; when a destination is given, the data is
 * copied there first and the copy is edited. The shapefile path walks each feature's geometry
 * tree, keeps a running bounding box in instance fields and finally rewrites the .shp header
 * extent. The geodatabase path rebuilds each feature class as a transformed copy, patches curve
 * coordinates in the raw shape buffer and swaps the copy in under the original name; the transform
 * entry points show exceptions in message boxes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OSGeo;
using OSGeo.GDAL;
using OSGeo.OGR;

namespace ShpLib
{
    public class SHPCoordTrans
    {
        /// <summary>
        /// MINX, MAXX, MINY and MAXY hold the bounding box of the transformed points from the
        /// current shapefile run. ComputeNewCoord fills them, and CoordTransForShp writes them into
        /// the .shp header when it finishes.
        /// </summary>
        private double MINX;
        private double MAXX;
        private double MINY;
        private double MAXY;
        /// <summary>
        /// This counter is never reset in this class, so it keeps growing across every call made on
        /// the same instance, for shapefiles and geodatabases alike. Progress events report this
        /// running total.
        /// </summary>
        private long ProcessedPointNum = 0;
        /// <summary>
        /// While this flag is false, the next transformed point seeds the bounding box instead of
        /// being compared with it. CoordTransForShp clears it before each file. If a file yields no
        /// points, the box keeps whatever values the fields held before.
        /// </summary>
        private bool boxFlag = false;

        /// <summary>
        /// 主进度消息事件参数
        /// </summary>
        public class MainProgressEventArgs : System.EventArgs
        {
            private long _nValue;
            private long _nTotal;
            private string _strCaption;
            private long _ProcessedPointNum;
            /// <summary>
            /// The callers set this to the number of features or rows handled so far, not to a
            /// percentage.
            /// </summary>
            public long Value {
                get {
                    return _nValue;
                }
                set {
                    _nValue = value;
                }
            }
            /// <summary>
            /// The callers overwrite this with the feature count or RowCount of the layer or table
            /// being processed.
            /// </summary>
            public long Total {
                get {
                    return _nTotal;
                }
                set {
                    _nTotal = value;
                }
            }
            /// <summary>
            /// 状态栏文字
            /// </summary>
            public string Caption {
                get {
                    return _strCaption;
                }
                set {
                    _strCaption = value;
                }
            }
            /// <summary>
            /// 已经处理的点个数
            /// </summary>
            public long ProcessedPointNum {
                get {
                    return _ProcessedPointNum;
                }
                set {
                    _ProcessedPointNum = value;
                }
            }
            /// <summary>
            /// 定义主进度消息事件参数构造函数
            /// </summary>
            /// <param name="nValue">进度消息框消息量目前值(XX.XX%)</param>
            /// <param name="nTotal">进度消息框消息量最大值(XX.XX%）</param>
            /// <param name="strCaption">进度条状态栏文字信息</param>
            public MainProgressEventArgs(long nValue, long nTotal, string strCaption)
                : base() {
                // ProcessedPointNum is not set here; the callers assign it just before each time
                // they raise the event.
                Value = nValue;
                Total = nTotal;
                Caption = strCaption;
            }
        }

        /// <summary>
        /// Copies a shapefile's companion files (.shp, .dbf, .sbn, .sbx, .shx, .prj, .shp.xml) that
        /// share its base name into dstFolder, overwriting existing copies. Files that don't exist
        /// are skipped.
        /// </summary>
        private void ShpFileCopy(string filePath, string dstFolder)
        {
            string shpName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string sourceFolder = System.IO.Path.GetDirectoryName(filePath);
            // The comparison ignores case. When source and destination folders match, nothing is
            // copied, and the caller then ends up editing the source file itself, because the
            // destination path it builds equals the source path.
            if (sourceFolder.ToLower() == dstFolder.ToLower()) return;
            #region 拷贝坐标转换所需ShapeFile要素数据及相关文件
            string shpFileName = sourceFolder + "\\" + shpName + ".shp";
            string shpFileName_dst = dstFolder + "\\" + shpName + ".shp";
            if (System.IO.File.Exists(shpFileName))
            {
                System.IO.File.Copy(shpFileName, shpFileName_dst, true);
            }
            string dbfFileName = sourceFolder + "\\" + shpName + ".dbf";
            string dbfFileName_dst = dstFolder + "\\" + shpName + ".dbf";
            if (System.IO.File.Exists(dbfFileName))
            {
                System.IO.File.Copy(dbfFileName, dbfFileName_dst, true);
            }
            string sbnFileName = sourceFolder + "\\" + shpName + ".sbn";
            string sbnFileName_dst = dstFolder + "\\" + shpName + ".sbn";
            if (System.IO.File.Exists(sbnFileName))
            {
                System.IO.File.Copy(sbnFileName, sbnFileName_dst, true);
            }
            string sbxFileName = sourceFolder + "\\" + shpName + ".sbx";
            string sbxFileName_dst = dstFolder + "\\" + shpName + ".sbx";
            if (System.IO.File.Exists(sbxFileName))
            {
                System.IO.File.Copy(sbxFileName, sbxFileName_dst, true);
            }
            string shxFileName = sourceFolder + "\\" + shpName + ".shx";
            string shxFileName_dst = dstFolder + "\\" + shpName + ".shx";
            if (System.IO.File.Exists(shxFileName))
            {
                System.IO.File.Copy(shxFileName, shxFileName_dst, true);
            }
            string prjFileName = sourceFolder + "\\" + shpName + ".prj";
            string prjFileName_dst = dstFolder + "\\" + shpName + ".prj";
            if (System.IO.File.Exists(prjFileName))
            {
                System.IO.File.Copy(prjFileName, prjFileName_dst, true);
            }
            string shpfileXmlFileName = sourceFolder + "\\" + shpName + ".shp.xml";
            string shpfileXmlFileName_dst = dstFolder + "\\" + shpName + ".shp.xml";
            if (System.IO.File.Exists(shpfileXmlFileName))
            {
                System.IO.File.Copy(shpfileXmlFileName, shpfileXmlFileName_dst, true);
            }
            #endregion
        }

        /// <summary>
        /// The transform receives x, y and z and returns the new x, y and z. The shapefile path
        /// passes and stores all three. The geodatabase paths pass 0 for z and use only the
        /// returned x and y.
        /// </summary>
        public delegate void CoreTransMethod(double p1, double p2, double p3, out double res1, out double res2, out double res3);//通用方法
        /// <summary>
        /// This must be assigned before any transform call; otherwise CoordTransForShp and both
        /// CoordTransForFileGDB methods return at once without doing anything.
        /// </summary>
        public CoreTransMethod method = null;//通用方法

        #region 定义主进度条事件
        public delegate void MainProgressEventHandler(object sender, MainProgressEventArgs e); //定义主进度消息事件句柄
        /// <summary>
        /// Raised with counts of processed features or rows and the running point total; it is
        /// optional and checked for null before each raise.
        /// </summary>
        public MainProgressEventHandler MainProgressEvent = null; //定义主进度消息事件
        #endregion

        #region 专题对象转换
        /// <summary>
        /// Recurses down the geometry tree. Only geometries with no children have their points
        /// transformed, for example each ring of a polygon or each line of a multilinestring.
        /// Children come from GetGeometryRef, which returns a reference into the parent, so the
        /// edits land in the feature's own geometry that SetFeature later saves.
        /// </summary>
        private void ComputeNewCoord(ref OSGeo.OGR.Geometry geometry)
        {
            int childrenCount = geometry.GetGeometryCount();
            if (childrenCount > 0)
            {
                for (int i = 0; i < childrenCount; i++)
                {
                    OSGeo.OGR.Geometry child = geometry.GetGeometryRef(i);

                    ComputeNewCoord(ref child);
                }
            }
            else
            {//单体
                // One three-element buffer is reused for every point. GetPoint fills x, y and z,
                // so 2D points come back with z = 0.
                int pointCount = geometry.GetPointCount();
                double[] xyz = new double[3];
                double x, y, z;
                for (int i = 0; i < pointCount; i++)
                {
                    geometry.GetPoint(i, xyz);

                    method(xyz[0], xyz[1], xyz[2], out x, out y, out z);//投影

                    geometry.SetPoint(i, x, y, z);

                    ProcessedPointNum++;
                    // Worked example: for transformed points (5,2), then (3,7), the first point
                    // sets the box to 5..5 by 2..2, and the second widens it to x 3..5 and y 2..7.
                    if (boxFlag)
                    {
                        if (MINX > x) MINX = x;
                        if (MINY > y) MINY = y;
                        if (MAXX < x) MAXX = x;
                        if (MAXY < y) MAXY = y;
                    }
                    else
                    {
                        MINX = x;
                        MINY = y;
                        MAXX = x;
                        MAXY = y;
                        boxFlag = true;
                    }
                }
            }
        }
        #endregion

        //坐标转换(针对shp数据)
        public void CoordTransForShp(string sourceFileFullName, string dstFolder = "")
        {
            try
            {
                // Nothing happens when no transform is set or the source file does not exist.
                if (null == method) return;
                string strPath = "";
                if (!System.IO.File.Exists(sourceFileFullName)) return;
                // With no destination folder, the source shapefile is edited directly. Otherwise
                // the companion files are copied first and the copy in dstFolder is opened.
                if (dstFolder == "")
                {
                    strPath = sourceFileFullName;
                }
                else
                {
                    ShpFileCopy(sourceFileFullName, dstFolder);
                    string fileName = System.IO.Path.GetFileName(sourceFileFullName);
                    strPath = System.IO.Path.Combine(dstFolder, fileName);
                    // This return covers the case where the copy did not produce a .shp at the
                    // destination.
                    if (!System.IO.File.Exists(strPath)) return;
                }

                // GDAL and OGR are configured and all drivers registered before looking up the
                // Shapefile driver by name.
                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();
                string strDriverName = "ESRI Shapefile";//ESRI Shapefile  Esri File Geodatabase
                Ogr.RegisterAll();
                Gdal.SetConfigOption("SHAPE_ENCODING", "");
                OSGeo.OGR.Driver oDriver = OSGeo.OGR.Ogr.GetDriverByName(strDriverName);
                if (null == oDriver)
                {
                    MessageBox.Show("Driver Error");
                }

                // The second argument of 1 opens the data source for update, which SetFeature
                // needs in order to write back.
                OSGeo.OGR.DataSource ds = oDriver.Open(strPath, 1);
                if (null == ds)
                {
                    MessageBox.Show("DataSource Creation Error");
                    return;
                }
                int layerCount = ds.GetLayerCount();
                // Only the first layer is transformed; a shapefile data source normally holds a
                // single layer.
                OSGeo.OGR.Layer layer = ds.GetLayerByIndex(0);
                // The argument 1 forces an exact count. That count becomes the progress total.
                int featureCount = layer.GetFeatureCount(1);
                OSGeo.OGR.Feature feature = null;
                double[] xy = new double[3];

                // The constructor values 1 and 2 are placeholders; Total is replaced right away
                // with the feature count, and Value is set before each raise.
                SHPCoordTrans.MainProgressEventArgs nvep = new SHPCoordTrans.MainProgressEventArgs(1, 2, "");
                nvep.Total = featureCount;

                // Resetting the flag here makes the header extent reflect only this file's points,
                // not points left over from an earlier call.
                boxFlag = false;
                int num = 0;
                while ((feature = layer.GetNextFeature()) != null)
                {
                    num++;
                    OSGeo.OGR.Geometry geometry = feature.GetGeometryRef();
                    // A feature without geometry is counted in num, but it is neither transformed
                    // nor rewritten.
                    if (null == geometry) continue;
                    ComputeNewCoord(ref geometry);
                    // Progress is raised every 100 features, for example at 100, 200 and 300 for
                    // 350 features. The final event after the loop then reports all 350.
                    if (num % 100 == 0)
                    {
                        if (MainProgressEvent != null)
                        {
                            nvep.Value = num;
                            nvep.ProcessedPointNum = ProcessedPointNum;
                            MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                        }
                    }
                    // This writes the feature back, including the geometry that was changed in
                    // place through the references.
                    int nRes = layer.SetFeature(feature);
                }
                if (MainProgressEvent != null)
                {
                    nvep.Value = num;
                    nvep.ProcessedPointNum = ProcessedPointNum;
                    MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                }

                // The layer and data source are disposed before the header is rewritten, so OGR is
                // done with the file when ModifyShpDataExtent reopens it.
                layer.Dispose();
                ds.Dispose();

                // The extent values come from the instance fields filled by ComputeNewCoord during
                // this run.
                ModifyShpDataExtent(strPath, MINX, MINY, MAXX, MAXY);//修订Shape文件范围
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 遍历目录及其子目录
        /// <summary>
        /// Mirrors a directory tree by creating every subdirectory first, so that each file copy
        /// below has an existing target folder. Files are then copied with overwrite. Returns early
        /// when both paths are the same, ignoring case.
        /// </summary>
        public static void CopyEntireDir(string sourcePath, string desPath)
        {
            if (sourcePath.ToLower() == desPath.ToLower()) return;
            string[] strDirList = System.IO.Directory.GetDirectories(sourcePath, "*", System.IO.SearchOption.AllDirectories);
            for (int i = 0; i < strDirList.Length; i++)
            {
                string dstPath = strDirList[i];
                // Target paths are made by string replacement of the source prefix. For example,
                // source "in\a.gdb" and destination "out\a.gdb" turn "in\a.gdb\sub" into
                // "out\a.gdb\sub".
                System.IO.Directory.CreateDirectory(dstPath.Replace(sourcePath, desPath));
            }

            string[] strFileList = System.IO.Directory.GetFiles(sourcePath, "*", System.IO.SearchOption.AllDirectories);
            for (int i = 0; i < strFileList.Length; i++)
            {
                string dstPath = strFileList[i];
                System.IO.File.Copy(dstPath, dstPath.Replace(sourcePath, desPath), true);
            }
        }
        #endregion

        #region 递归获取所有要素类
        /// <summary>
        /// 递归获取所有要素类
        /// </summary>
        /// <param name="geodatabase"></param>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private List<string> GetAllFeatureClass(Esri.FileGDB.Geodatabase geodatabase, string path)
        {
            // Collects feature-class paths at this level, then recurses into each feature dataset
            // and appends the feature classes found there. The result is a flat list of full
            // paths. It is null only when no geodatabase is given, and empty when nothing is
            // found.
            if (null == geodatabase) return null;
            List<string> lstFC = new List<string>();
            string[] slstFC = geodatabase.GetChildDatasets(path, "Feature Class");
            lstFC.AddRange(slstFC);

            string[] slstFD = geodatabase.GetChildDatasets(path, "Feature Dataset");
            foreach (string str in slstFD)
            {
                // Paths returned for feature datasets are passed back in as the next path to
                // search, so nesting of any depth is followed.
                List<string> lstRes = GetAllFeatureClass(geodatabase, str);//对Dataset类型的域递归
                if (lstRes != null && lstRes.Count > 0) lstFC.AddRange(lstRes);
            }
            return lstFC;
        }
        #endregion

        //坐标转换(针对File Geodatabase数据)
        public void CoordTransForFileGDB_bak(string sourceFileFullName, string dstFolder = "")
        { //不会保留FileGDB的26维几何属性
            // Copies the whole geodatabase to a result folder and updates each row's geometry in
            // the copy through table.Update. Under a destination folder, the copy takes the
            // source's folder name; with no destination, it goes to a sibling named with a
            // "_Res.gdb" suffix.
            try
            {
                if (null == method) return;

                // The result folder is created under a given dstFolder before the source is
                // checked.
                string dirPath = dstFolder + "\\" + System.IO.Path.GetFileName(sourceFileFullName);
                if (dstFolder != "" && !System.IO.Directory.Exists(dirPath)) System.IO.Directory.CreateDirectory(dirPath);

                // The source must be a directory, since a File Geodatabase is stored as a folder.
                if (!System.IO.Directory.Exists(sourceFileFullName)) return;
                if (dstFolder == "")
                {
                    dirPath = sourceFileFullName + "_Res.gdb";
                    if (!System.IO.Directory.Exists(dirPath)) System.IO.Directory.CreateDirectory(dirPath);
                }
                // CopyEntireDir returns without copying when dirPath equals the source, ignoring
                // case. In that case the source is opened and edited directly.
                CopyEntireDir(sourceFileFullName, dirPath);//Copy gdb数据
                Esri.FileGDB.Geodatabase geodatabase = Esri.FileGDB.Geodatabase.Open(dirPath);

                // "\\" is the geodatabase root, so the search covers feature classes at the top
                // level and inside every feature dataset.
                List<string> lstFC = GetAllFeatureClass(geodatabase, "\\");
                int index = 0;
                foreach (string fc in lstFC)
                {
                    index++;
                    Esri.FileGDB.Table table = geodatabase.OpenTable(fc);
                    string rowDefinition = table.Definition;
                    Esri.FileGDB.RowCollection rowCollection = table.Search("*", "", Esri.FileGDB.RowInstance.Recycle);

                    int count = table.RowCount;
                    string geoType = "POINT";//默认为点

                    SHPCoordTrans.MainProgressEventArgs nvep = new SHPCoordTrans.MainProgressEventArgs(1, 2, "");
                    nvep.Total = count;
                    nvep.Caption = fc + "(" + index + "/" + lstFC.Count + ")";
                    int num = 0;
                    // The geometry kind is decided once per table from the first row only, and
                    // then applied to every row. The checks run in sequence, so a later match
                    // overrides an earlier one. A type name that matches none of them keeps its
                    // uppercased text, which no branch below handles. An empty table keeps
                    // "POINT".
                    foreach (Esri.FileGDB.Row row in rowCollection)
                    {
                        geoType = row.GetGeometry().geometryType.ToString().ToUpper();
                        if (geoType.Contains("MULTIPOINT")) geoType = "MULTIPOINT";
                        if (geoType.Contains("POLYGON")) geoType = "POLYGON";
                        if (geoType.Contains("LINE")) geoType = "LINE";
                        if (geoType.Contains("PATCH")) geoType = "PATCH";
                        break;
                    }

                    int oldPercent = 0;
                    foreach (Esri.FileGDB.Row row in rowCollection)
                    {
                        num++;
                        // Integer percentages limit progress events to about one per percent.
                        // Example: with 250 rows, num 3 gives 300/250 = 1 > 0 and fires; num 4
                        // gives 1 again and does not; num 5 gives 2 and fires.
                        if ((100 * num / count) > oldPercent)
                        {
                            oldPercent = 100 * num / count;
                            if (MainProgressEvent != null)
                            {
                                nvep.Value = num;
                                nvep.ProcessedPointNum = ProcessedPointNum;
                                MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                            }
                        }

                        // Each geometry kind below is read as its matching shape-buffer type,
                        // transformed in x and y, written back to the row, and saved into the
                        // copied table.
                        if (geoType == "POINT")
                        {
                            Esri.FileGDB.PointShapeBuffer pointShapeBuffer = row.GetGeometry();
                            double x, y, z;
                            method(pointShapeBuffer.point.x, pointShapeBuffer.point.y, 0, out x, out y, out z);
                            Esri.FileGDB.Point onePoint = pointShapeBuffer.point;
                            onePoint.x = x;
                            onePoint.y = y;
                            pointShapeBuffer.point = onePoint;
                            ProcessedPointNum++;//处理的点全部累加到坐标转换中
                            row.SetGeometry(pointShapeBuffer);
                            table.Update(row);
                        }
                        if (geoType == "POLYGON" || geoType == "LINE")
                        {
                            Esri.FileGDB.MultiPartShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;//这句排序有问题
                            // After the point array is written back, the raw buffer is taken out
                            // so that ProcessArc can transform the curve coordinates stored after
                            // the points. The patched buffer is then set back before the extent is
                            // recomputed.
                            byte[] shapeBuffer = pointShapeBuffer.shapeBuffer;
                            ulong bufferLen = pointShapeBuffer.inUseLength;
                            ProcessArc(ref shapeBuffer, bufferLen, pointShapeBuffer.NumParts, pointShapeBuffer.NumPoints);//曲线修复
                            pointShapeBuffer.shapeBuffer = shapeBuffer;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                            table.Update(row);
                        }
                        if (geoType == "MULTIPOINT")
                        {
                            Esri.FileGDB.MultiPointShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                            table.Update(row);
                        }
                        if (geoType == "PATCH")//3D
                        {
                            Esri.FileGDB.MultiPatchShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;
                            byte[] shapeBuffer = pointShapeBuffer.shapeBuffer;
                            ulong bufferLen = pointShapeBuffer.inUseLength;

                            ProcessArc(ref shapeBuffer, bufferLen, pointShapeBuffer.NumParts, pointShapeBuffer.NumPoints);//曲线修复
                            //上辈子用strlen()这种弱智方式求shapeBuffer的长度，
                            //但往往默认以”\0”结尾的特性导致无法将数组最后一个元素赋值成0。所以这绝对是梦的开始
                            pointShapeBuffer.shapeBuffer = shapeBuffer;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                            table.Update(row);
                        }
                    }
                    if (MainProgressEvent != null)
                    {
                        nvep.Value = num;
                        nvep.ProcessedPointNum = ProcessedPointNum;
                        MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                    }
                    table.Close();
                    System.Threading.Thread.Sleep(100);
                }
                // Compaction runs once, after all feature classes have been processed and their
                // tables closed.
                geodatabase.CompactDatabase();
                geodatabase.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        //坐标转换(针对File Geodatabase数据)
        public void CoordTransForFileGDB(string sourceFileFullName, string dstFolder = "")
        {
            // Rebuilds each feature class: a table named with a "_trans" suffix is created from
            // the original's definition, every row is inserted with transformed geometry, then the
            // original is deleted and the copy renamed to the original name. Declared outside the
            // try so the catch can close it.
            Esri.FileGDB.Geodatabase geodatabase = null;
            try
            {
                if (null == method) return;

                // The destination folder is created before the source is checked. The destination
                // is resolved the same way as in CoordTransForFileGDB_bak.
                string dirPath = dstFolder + "\\" + System.IO.Path.GetFileName(sourceFileFullName);
                if (dstFolder != "" && !System.IO.Directory.Exists(dirPath)) System.IO.Directory.CreateDirectory(dirPath);

                if (!System.IO.Directory.Exists(sourceFileFullName)) return;
                if (dstFolder == "")
                {
                    dirPath = sourceFileFullName + "_Res.gdb";
                    if (!System.IO.Directory.Exists(dirPath)) System.IO.Directory.CreateDirectory(dirPath);
                }
                CopyEntireDir(sourceFileFullName, dirPath);//Copy gdb数据
                geodatabase = Esri.FileGDB.Geodatabase.Open(dirPath);
                List<string> lstFC = GetAllFeatureClass(geodatabase, "\\");
                int index = 0;
                foreach (string fc in lstFC)
                {
                    string spatialReferenceXML = "";
                    // Example: "\\DS\\Roads" gives parent "\\DS", while a top-level "\\Roads"
                    // gives "" because its only backslash is at index 0.
                    string parentPath = fc.Remove(fc.LastIndexOf('\\'));//父目录结点
                    if (parentPath != "")
                    {
                        // For a feature class inside a feature dataset, the dataset's spatial
                        // reference is taken so the new table matches its container. The root
                        // element is read as the second top-level node of the XML.
                        string xml = geodatabase.GetDatasetDefinition(parentPath, "Feature Dataset");//获取父目录xml定义
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.LoadXml(xml);
                        System.Xml.XmlNode root = doc.ChildNodes[1];
                        var spatialReference = root.SelectSingleNode("SpatialReference");
                        spatialReferenceXML = spatialReference.InnerXml;
                    }

                    // Example: "\\DS\\Roads" gives "Roads", and the temporary table is then
                    // "Roads_trans".
                    string fcName = fc.Substring(fc.LastIndexOf("\\") + 1);
                    string fcNameTmp = fcName + "_trans";

                    index++;
                    Esri.FileGDB.Table table = geodatabase.OpenTable(fc);
                    string rowDefinition = table.Definition;
                    Esri.FileGDB.RowCollection rowCollection = table.Search("*", "", Esri.FileGDB.RowInstance.Recycle);

                    int count = table.RowCount;
                    string geoType = "POINT";//默认为点

                    SHPCoordTrans.MainProgressEventArgs nvep = new SHPCoordTrans.MainProgressEventArgs(1, 2, "");
                    nvep.Total = count;
                    nvep.Caption = fc + "(" + index + "/" + lstFC.Count + ")";
                    int num = 0;
                    // The source definition is reused as the template for the new table. Only the
                    // spatial reference, catalog path, name and extension properties are edited
                    // below; all other parts carry over as they are.
                    string definition = table.Definition;

                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(definition);
                    var root1 = xmlDoc.ChildNodes[1];
                    var catalogPath = root1.SelectSingleNode("CatalogPath");
                    var name = root1.SelectSingleNode("Name");
                    var propertyArray = root1.SelectSingleNode("ExtensionProperties/PropertyArray");
                    var sr = root1.SelectSingleNode("SpatialReference");
                    // A top-level feature class keeps its own spatial reference. Inside a dataset,
                    // the dataset's spatial reference replaces it.
                    if (spatialReferenceXML == "") spatialReferenceXML = sr.InnerXml;
                    sr.InnerXml = spatialReferenceXML;

                    catalogPath.InnerText = parentPath;
                    name.InnerText = fcNameTmp;
                    // The extension property array is emptied before the definition is used to
                    // create the new table.
                    if (propertyArray != null) propertyArray.InnerXml = "";

                    Esri.FileGDB.Table newTable = null;
                    try
                    {
                        // If creation fails, for example because a leftover "_trans" table exists,
                        // only this feature class is skipped. The original table stays untouched.
                        newTable = geodatabase.CreateTable(xmlDoc.InnerXml, parentPath);
                        string definition2 = newTable.Definition;
                    }
                    catch (Exception e1)
                    {
                        table.Close();
                        MessageBox.Show(fc + "转换失败！");
                        continue;
                    }

                    // Load-only mode is on while rows are bulk inserted and switched off before
                    // closing.
                    newTable.LoadOnlyMode(true);
                    foreach (Esri.FileGDB.Row row in rowCollection)
                    {
                        geoType = row.GetGeometry().geometryType.ToString().ToUpper();
                        if (geoType.Contains("MULTIPOINT")) geoType = "MULTIPOINT";
                        if (geoType.Contains("POLYGON")) geoType = "POLYGON";
                        if (geoType.Contains("LINE")) geoType = "LINE";
                        if (geoType.Contains("PATCH")) geoType = "PATCH";
                        break;
                    }

                    int oldPercent = 0;
                    foreach (Esri.FileGDB.Row row in rowCollection)
                    {
                        num++;
                        if ((100 * num / count) > oldPercent)
                        {
                            oldPercent = 100 * num / count;
                            if (MainProgressEvent != null)
                            {
                                nvep.Value = num;
                                nvep.ProcessedPointNum = ProcessedPointNum;
                                MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                            }
                        }

                        if (geoType == "POINT")
                        {
                            Esri.FileGDB.PointShapeBuffer pointShapeBuffer = row.GetGeometry();
                            double x, y, z;
                            method(pointShapeBuffer.point.x, pointShapeBuffer.point.y, 0, out x, out y, out z);
                            Esri.FileGDB.Point onePoint = pointShapeBuffer.point;
                            onePoint.x = x;
                            onePoint.y = y;
                            pointShapeBuffer.point = onePoint;
                            ProcessedPointNum++;//处理的点全部累加到坐标转换中
                            // In this method the row is changed only in memory. It is written out
                            // by the Insert into the new table, not by updating the source table.
                            row.SetGeometry(pointShapeBuffer);
                        }
                        if (geoType == "POLYGON" || geoType == "LINE")
                        {
                            Esri.FileGDB.MultiPartShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;//这句排序有问题
                            byte[] shapeBuffer = pointShapeBuffer.shapeBuffer;
                            ulong bufferLen = pointShapeBuffer.inUseLength;
                            ProcessArc(ref shapeBuffer, bufferLen, pointShapeBuffer.NumParts, pointShapeBuffer.NumPoints);//曲线修复
                            pointShapeBuffer.shapeBuffer = shapeBuffer;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                        }
                        if (geoType == "MULTIPOINT")
                        {
                            Esri.FileGDB.MultiPointShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                        }
                        if (geoType == "PATCH")//3D
                        {
                            Esri.FileGDB.MultiPatchShapeBuffer pointShapeBuffer = row.GetGeometry();
                            Esri.FileGDB.Point[] points = pointShapeBuffer.Points;
                            for (int i = 0; i < points.Length; i++)
                            {
                                Esri.FileGDB.Point onePoint = points[i];
                                double x, y, z;
                                method(onePoint.x, onePoint.y, 0, out x, out y, out z);
                                onePoint.x = x;
                                onePoint.y = y;
                                ProcessedPointNum++;
                            }
                            pointShapeBuffer.Points = points;
                            byte[] shapeBuffer = pointShapeBuffer.shapeBuffer;
                            ulong bufferLen = pointShapeBuffer.inUseLength;

                            ProcessArc(ref shapeBuffer, bufferLen, pointShapeBuffer.NumParts, pointShapeBuffer.NumPoints);//曲线修复
                            //上辈子用strlen()这种弱智方式求shapeBuffer的长度，
                            //但往往默认以”\0”结尾的特性导致无法将数组最后一个元素赋值成0。所以这绝对是梦的开始
                            pointShapeBuffer.shapeBuffer = shapeBuffer;
                            pointShapeBuffer.CalculateExtent();//必须重新计算边界 
                            row.SetGeometry(pointShapeBuffer);
                        }
                        // Every row is inserted, including rows of a geometry kind that no branch
                        // above matched; those keep their original coordinates.
                        newTable.Insert(row);
                    }
                    if (MainProgressEvent != null)
                    {
                        nvep.Value = num;
                        nvep.ProcessedPointNum = ProcessedPointNum;
                        MainProgressEvent(this, nvep); //第一参数代表指向本实例的对象；nvep是进度条参数；
                    }
                    newTable.LoadOnlyMode(false);
                    newTable.Close();


                    table.Close();
                    // The original table is closed before deleting it. Then "fc_trans" is renamed
                    // to the bare feature-class name within the same parent.
                    geodatabase.Delete(fc, "Feature Class");
                    string strNew = fc + "_trans";
                    geodatabase.Rename(strNew, "Feature Class", fcName);

                    System.Threading.Thread.Sleep(100);
                }
                // Compaction and closing happen only on success. The catch below closes the
                // geodatabase after showing the error.
                geodatabase.CompactDatabase();
                geodatabase.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (geodatabase != null)
                {
                    geodatabase.Close();
                }
            }
        }

        #region 曲线偏移
        /// <summary>
        /// 曲线偏移
        /// </summary>
        /// <param name="shapeBuffer">shape缓存</param>
        /// <param name="bufferLen">缓存长度</param>
        /// <param name="numPart">当前文档部分数</param>
        /// <param name="numPoints">当前文档点数</param>
        private void ProcessArc(ref byte[] shapeBuffer, ulong bufferLen, int numPart, int numPoints)
        {
            // Transforms coordinate pairs stored past the standard part and point arrays of a
            // curved multipart or multipatch shape buffer. Each is passed through the same
            // delegate as the ordinary points, and the results are written back into the buffer at
            // the same byte offsets. Errors are shown in a message box.
            try
            {
                double x, y, z;
                int offJudge = 0;
                // Only the first inUseLength bytes are considered, not the full array length.
                uint blen = (uint)bufferLen;//最大不幸者为此数据
                // Header size for a multipart shape buffer: 16 for type and count fields, 4 per
                // part index, 32 for the extent, 16 per x/y point. Example: 2 parts, 10 points
                // gives 16+8+32+160 = 216 bytes; in a shape with curves, what lies past that
                // offset is treated as curve data.
                uint index = (uint)(16 + numPart * 4 + 32 + 16 * numPoints);
                // Only a shape type with the curves flag (0x20000000) has curve segments; z and m
                // values follow the points of any other, and a buffer no longer than the plain
                // part/point layout has none either, so nothing is changed.
                if ((BitConverter.ToInt32(shapeBuffer, 0) & 0x20000000) == 0 || blen <= index) return;//非曲线
                // The tail is split into whole 28-byte steps, and any remainder is ignored.
                // Example: blen 300 and index 216 leave 84 bytes, giving 3 steps at offsets 216,
                // 244 and 272.
                uint idxBuf = (uint)((blen - index) / 28);
                for (long idx = 0; idx < idxBuf; idx++)
                {
                    // Inside each 28-byte step, the 16 bytes starting 8 bytes in are read as an
                    // x/y pair of doubles. For the first step in the example above, that is bytes
                    // 224 to 239.
                    long offset = index + idx * 28 + 8;
                    byte[] bufX = new byte[8];//byte[8]   
                    byte[] bufY = new byte[8];
                    Buffer.BlockCopy(shapeBuffer, (int)offset, bufX, 0, 8);
                    Buffer.BlockCopy(shapeBuffer, (int)offset + 8, bufY, 0, 8);
                    double x0 = BitConverter.ToDouble(bufX, 0);
                    double y0 = BitConverter.ToDouble(bufY, 0);
                    // The transform's z output is discarded; only x and y are written back into
                    // the buffer.
                    method(x0, y0, 0, out x, out y, out z);
                    // BitConverter uses the machine's byte order. This matches the little-endian
                    // buffer on little-endian hosts.
                    Buffer.BlockCopy(BitConverter.GetBytes(x), 0, shapeBuffer, (int)offset, 8);
                    Buffer.BlockCopy(BitConverter.GetBytes(y), 0, shapeBuffer, (int)offset + 8, 8);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        #endregion

        /// <summary>
        /// 修改Shapefile文件头中的矩形范围(Xmin, Ymin, Xmax, Ymax, 自第36字节起, little endian double).
        /// </summary>
        /// <param name="fileName">Shp文档名称</param>
        /// <param name="minX"></param>
        /// <param name="minY"></param>
        /// <param name="maxX"></param>
        /// <param name="maxY"></param>
        private void ModifyShpDataExtent(string fileName, double minX, double minY, double maxX, double maxY)
        {
            // Overwrites the four bounding-box doubles of a .shp header with the given extent and
            // leaves every other byte as it is.
            try
            {
                // Nine 4-byte integers precede the extent, so it starts at byte 9 × 4 = 36.
                int boundMinX = 36;
                //shp
                System.IO.FileStream fileStreamRead = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(fileStreamRead);
                // These reads walk through the header fields up to and including the current
                // extent. The file is then closed before it is reopened for writing.
                int iFileCode = binaryReader.ReadInt32();//int
                int iUnused1 = binaryReader.ReadInt32();//int
                int iUnused2 = binaryReader.ReadInt32();//int
                int iUnused3 = binaryReader.ReadInt32();//int
                int iUnused4 = binaryReader.ReadInt32();//int
                int iUnused5 = binaryReader.ReadInt32();//int

                int iFileLen = binaryReader.ReadInt32();//int
                int iVersion = binaryReader.ReadInt32();//int
                int iShapeType = binaryReader.ReadInt32();//int
                double X_Min = binaryReader.ReadDouble();//double
                double Y_Min = binaryReader.ReadDouble();//double
                double X_Max = binaryReader.ReadDouble();//double
                double Y_Max = binaryReader.ReadDouble();//double
                binaryReader.Close();
                fileStreamRead.Close();

                // The file is opened without truncation, so seeking to 36 and writing 32 bytes
                // replaces only the old extent.
                System.IO.FileStream fileStreamWrite = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(fileStreamWrite);
                binaryWriter.Seek(boundMinX, System.IO.SeekOrigin.Begin);
                // BinaryWriter writes doubles in little-endian order, in the same Xmin, Ymin,
                // Xmax, Ymax order as they were read.
                binaryWriter.Write(minX);
                binaryWriter.Write(minY);
                binaryWriter.Write(maxX);
                binaryWriter.Write(maxY);
                binaryWriter.Flush();
                binaryWriter.Close();
                fileStreamWrite.Close();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }

        }
    }
}
