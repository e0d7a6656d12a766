/*
 * Opens a file with the OGR DXF driver for update and walks every feature of its first layer. For
 * each feature it reads the geometry as WKT and its type name, then writes the feature back with
 * SetFeature. The features are not changed and nothing is returned; the WKT, type and write result
 * are held only in locals. Errors are shown in a message box.
 */
using System;
using OSGeo.OGR;
using OSGeo.OSR;
using System.IO;
using System.Windows.Forms;
using OSGeo;


namespace ShpLib
{
    public class TestGDAL
    {
        /// <summary>
        /// shpFile is set from sourceFileFullName only when dstFolder is empty.
        /// </summary>
        public void TEST(string sourceFileFullName, string dstFolder = "")
        {
            DataSource pDataSource = null;
            try
            {
                string shpFile = "";
                if (!File.Exists(sourceFileFullName)) return;
                if (dstFolder == "")
                {
                    shpFile = sourceFileFullName;//原地板操作
                }

                SharpMap.GdalConfiguration.ConfigureGdal();
                SharpMap.GdalConfiguration.ConfigureOgr();

                string strDriverName = "DXF";
                OSGeo.OGR.Ogr.RegisterAll();

                OSGeo.GDAL.Gdal.SetConfigOption("SHAPE_ENCODING", "");
                OSGeo.OGR.Driver oDriver = OSGeo.OGR.Ogr.GetDriverByName(strDriverName);

                if (oDriver == null)
                {
                    System.Windows.Forms.MessageBox.Show("Driver Error");
                }

                // The 1 asks for update access, because SetFeature writes to the layer.
                pDataSource = oDriver.Open(shpFile, 1);

                if (pDataSource == null)
                {
                    System.Windows.Forms.MessageBox.Show("DataSource Creation Error");
                    return;
                }
                //我们就打开一个层啦
                int iLayerCount = pDataSource.GetLayerCount();
                Layer pLayer = pDataSource.GetLayerByIndex(0);
                int t = pLayer.GetFeatureCount(1);
                //用来循环的Feature对象
                OSGeo.OGR.Feature curFeature = null;

                // i counts the features that the loop reads.
                int i = 0;
                while ((curFeature = pLayer.GetNextFeature()) != null)
                {
                    i++;
                    var geoRef = curFeature.GetGeometryRef();
                    // Features without a geometry are skipped and are not written back.
                    if (geoRef == null) continue;
                    string wtk1 = "";
                    geoRef.ExportToWkt(out wtk1);
                    string type = geoRef.GetGeometryName();
                    // setres holds OGR's error code for the write, where 0 means success.
                    int setres = pLayer.SetFeature(curFeature);

                  
                }

                pLayer.Dispose();
                pDataSource.Dispose();

            }
            catch (Exception ex)
            {
                if (pDataSource != null)
                {
                    // Closes the data source if the exception came after it was opened.
                    pDataSource.Dispose();
                }
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
    }
}
