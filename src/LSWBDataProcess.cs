/*
 * Removes from a shapefile every feature whose OBJECT_ID is not among the values of a CSV file's
 * id column. Do first reads the CSV into a set of ids. It then either works on the shapefile where
 * it lies, or copies it and its sidecar files into a destination folder through ShpFileCopy and
 * edits the copy. The first layer is opened for update with OGR, unmatched features are deleted
 * one by one, and REPACK is run so the deleted records leave the files. Errors are reported in a
 * message box rather than thrown.
 */
using ShpLib.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using OSGeo.OGR;
using OSGeo.OSR;
using System.IO;
using System.Windows.Forms;
using System.Data;


namespace ShpLib
{
    public class LSWBDataProcess
    {
        /// <summary>
        /// Copies whichever of the .shp, .dbf, .sbn, .sbx, .shx, .prj and .shp.xml files exist
        /// beside filePath into dstFolder, overwriting files of the same name and skipping missing
        /// ones. The extension of filePath is dropped, so the files are found by base name alone.
        /// dstFolder must already exist, as File.Copy does not create it.
        /// </summary>
        private void ShpFileCopy(string filePath, string dstFolder)
        {
            
            string shpName = Path.GetFileNameWithoutExtension(filePath);
            string sourceFolder = Path.GetDirectoryName(filePath);
            string sourceShp = sourceFolder + "\\" + shpName + ".shp";
            string dstShp = dstFolder + "\\" + shpName + ".shp";
            if (File.Exists(sourceShp))
            {
                File.Copy(sourceShp, dstShp, true);
            }


            string sourceDbf = sourceFolder + "\\" + shpName + ".dbf";
            string dstDbf = dstFolder + "\\" + shpName + ".dbf";
            if (File.Exists(sourceDbf))
            {
                File.Copy(sourceDbf, dstDbf, true);
            }

            string sourceSbn = sourceFolder + "\\" + shpName + ".sbn";
            string dstSbn = dstFolder + "\\" + shpName + ".sbn";
            if (File.Exists(sourceSbn))
            {
                File.Copy(sourceSbn, dstSbn, true);
            }

            string sourceSbx = sourceFolder + "\\" + shpName + ".sbx";
            string dstSbx = dstFolder + "\\" + shpName + ".sbx";
            if (File.Exists(sourceSbx))
            {
                File.Copy(sourceSbx, dstSbx, true);
            }

            string sourceShx = sourceFolder + "\\" + shpName + ".shx";
            string dstShx = dstFolder + "\\" + shpName + ".shx";
            if (File.Exists(sourceShx))
            {
                File.Copy(sourceShx, dstShx, true);
            }

            string sourcePrj = sourceFolder + "\\" + shpName + ".prj";
            string dstPrj = dstFolder + "\\" + shpName + ".prj";
            if (File.Exists(sourcePrj))
            {
                File.Copy(sourcePrj, dstPrj, true);
            }

            

            string sourceXml = sourceFolder + "\\" + shpName + ".shp.xml";
            string dstXml = dstFolder + "\\" + shpName + ".shp.xml";
            if (File.Exists(sourceXml))
            {
                File.Copy(sourceXml, dstXml, true);
            }
        }
        /// <summary>
        /// Keeps only the features whose OBJECT_ID appears in the CSV's id column. With dstFolder
        /// left empty the source shapefile itself is changed; otherwise the copy in dstFolder is
        /// changed and the source is left as it was. For example, with CSV ids 3 and 7 and features
        /// with OBJECT_ID 3, 5 and 7, only the feature with 5 is deleted.
        /// </summary>
        public void Do(string sourceFileFullName, string csv, string dstFolder="")
        {
            DataSource pDataSource = null;
            try
            {
                DataTableHelper dataTableHelper = new DataTableHelper();
                DataTable csvdt = dataTableHelper.OpenCSV(csv);
                HashSet<String> csvIds = new HashSet<string>();

                for (int i = 0; i < csvdt.Rows.Count; i++)
                {
                    // Ids are compared as strings, so the CSV value and the OBJECT_ID field must
                    // have the same text form. A table without an id column throws here, and that
                    // ends in the message box.
                    csvIds.Add(csvdt.Rows[i]["id"].ToString());
                }
                //找csv中有的 比如100%是true的那么这种不用删除
                //找csv中没有的 100%是false的需要删除


                string shpFile = "";
                // A missing source file ends the method silently, with no message.
                if (!File.Exists(sourceFileFullName)) return;
                if (dstFolder == "")
                {
                    shpFile = sourceFileFullName;//原地板操作
                }
                else
                {
                    
                    ShpFileCopy(sourceFileFullName, dstFolder);
                    
                    string sFileName=Path.GetFileName(sourceFileFullName);
                    shpFile = Path.Combine(dstFolder,sFileName);                

                    // If the copy did not produce the .shp in dstFolder, nothing is edited.
                    if (!File.Exists(shpFile)) return;
                }


                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                string strDriverName = "ESRI Shapefile";
                OSGeo.OGR.Ogr.RegisterAll();

                OSGeo.GDAL.Gdal.SetConfigOption("SHAPE_ENCODING", "");
                OSGeo.OGR.Driver oDriver = OSGeo.OGR.Ogr.GetDriverByName(strDriverName);

                if (oDriver == null)
                {
                    System.Windows.Forms.MessageBox.Show("Driver Error");
                }

                // The second argument 1 opens the data source for update, which DeleteFeature
                // needs.
                pDataSource = oDriver.Open(shpFile, 1);

                if (pDataSource == null)
                {
                    System.Windows.Forms.MessageBox.Show("DataSource Creation Error");
                    return;
                }
                //我们就打开一个层啦
                int iLayerCount = pDataSource.GetLayerCount();
                // Only the first layer is processed, whatever iLayerCount is.
                Layer pLayer = pDataSource.GetLayerByIndex(0);
                int t = pLayer.GetFeatureCount(1);
                //用来循环的Feature对象
                OSGeo.OGR.Feature curFeature = null;



                // 删除文保工程里面的ID
                while ((curFeature = pLayer.GetNextFeature()) != null)
                {
                    string objectId = curFeature.GetFieldAsString("OBJECT_ID");
                    // Features whose OBJECT_ID is in the set are kept.
                    if (csvIds.Contains(objectId))
                    {
                        continue;
                    }

                    int fid = curFeature.GetFID();
                    pLayer.DeleteFeature(fid);
                }
                // In a shapefile, DeleteFeature only marks records as deleted. REPACK rewrites the
                // layer's files so those records are actually removed.
                string sql = "REPACK " + pLayer.GetName();
                pDataSource.ExecuteSQL(sql, null, "");

                // Disposing the data source closes it, and its changes are written out then.
                pLayer.Dispose();
                pDataSource.Dispose();

            }
            catch(Exception ex)
            {
                // Releases the data source when an exception occurs after it was opened, so its
                // files are not left open.
                if (pDataSource != null)
                {
                    pDataSource.Dispose();
                }
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
    }
}
