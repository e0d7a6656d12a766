namespace ShpLib
{
    /// <summary>
    /// Every field starts as an empty string or zero, so a missing attribute cannot be told apart
    /// from a real blank or zero value.
    /// </summary>
    public class MaxModelClass
    {
        public string object_id = "";//地物编号
        public string usxname = "";//用户线标识
        public string featurecode = "";//地物分类代码
        public string featurename = "";//地物分类类别名称

        public string buildingstructure = "";//建筑结构
        public int totalnumfloors = 0;//总层数
        public int groundnumfloors = 0;//地上层数
        public int undergroundnumfloors = 0;//地下层数
        public string housenumber = "";//门牌号
        public string buildingnumber = "";//栋号
        public string presentuse = "";//现状用途
        public double buildingheight = 0;//建筑物高度
        public double floorarea = 0;//占地面积
        public double grossfloorarea = 0;//总建筑面积
        public double groundfloorarea = 0;//地上建筑面积
        public double undergroundfloorarea = 0;//地下建筑面积
        public double residentialarea = 0;//住宅建筑面积
        public double commercialarea = 0;//商业建筑面积
        public double officearea = 0;//办公建筑面积
        public string buildingname = "";//建筑物名称
        /// <summary>
        /// completiontime and updatetime are stored as strings, so no date parsing or checking
        /// happens in this class.
        /// </summary>
        public string completiontime = "";//竣工日期
        public string buildingstate = "";//建筑物状态
        public string projectname = "";//建设项目名称
        public string propertyunit = "";//产权单位
        public int population = 0;//人口
        public string updatetime = "";//更新时间
        public double centerPointX = 0;
        public double centerPointY = 0;
        public double centerPointZ = 0;
    }
}
