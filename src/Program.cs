using System;
using ShpLib.Tool;
using System.Windows.Forms;

namespace ShpLib
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                CoordTransTest ts = new CoordTransTest();
                ts.Test();
                LSWBDataProcess dataProcess = new LSWBDataProcess();
                // Called with no destination folder, so the shapefile is cleaned in place; the
                // shapefile and the CSV come from the first two arguments when they are given.
                if (args.Length >= 2)
                {
                    dataProcess.Do(args[0], args[1]);
                }
                else
                {
                    dataProcess.Do(@"C:\Users\Administrator\Desktop\lswb20190123\lswbpoly.shp", @"C:\Users\Administrator\Desktop\数据库中找不到的文保单位.csv");
                }
            }
            catch (Exception ex)
            {

                // Any exception from the test or the cleanup ends here and is shown.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
