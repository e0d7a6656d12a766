namespace ShpLib.Tool
{
    /// <summary>
    /// The coordinate-shift self test that the program runs first: writes the 20 test points to
    /// point_out.shp in the working folder and shifts them there by a fixed offset.
    /// </summary>
    public class CoordTransTest
    {
        private const double OffsetX = 1000;
        private const double OffsetY = 2000;

        public void Test()
        {
            new ShapeLib().CreateShpTest();
            SHPCoordTrans trans = new SHPCoordTrans();
            trans.method = Offset;
            trans.CoordTransForShp("point_out.shp");
        }

        private void Offset(double x, double y, double z, out double resX, out double resY, out double resZ)
        {
            resX = x + OffsetX;
            resY = y + OffsetY;
            resZ = z;
        }
    }
}
