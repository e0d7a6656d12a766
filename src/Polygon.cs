/*
 * Defines a bare three-coordinate point and a polygon that pairs an id with its point list and a
 * list of attribute values kept as strings.
 */
using System.Collections.Generic;

namespace ShpLib{

    public class Point3
    {
        public double x;
        public double y;
        public double z;
    }

    public class Polygon
    {
        public int polygonId;
        public List<Point3> pts;
        public List<string> propertyList;//包含多个属性的字段的值
        public Polygon()
        {
            this.pts = new List<Point3>();
            this.propertyList = new List<string>();
        }
    }
}
