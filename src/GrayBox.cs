/*
 * Holds one record as public fields: an integer id, a list of Point3 vertices, a float height, and
 * many attribute values stored as strings, doubles and DateTime values. The constructor only
 * creates an empty point list, so callers set every other field directly.
 */
using System;
using System.Collections.Generic;

namespace ShpLib
{
    /// <summary>
    /// polygonId and pts match the same-named fields of Polygon, but the two classes share no base
    /// type.
    /// </summary>
    public class GrayBox
    {
        public int polygonId;
        /// <summary>
        /// String fields get no initial value, so any field left unassigned stays null, unlike the
        /// empty-string defaults in MaxModelClass.
        /// </summary>
        public string dxbh;		//地下编号
        public string bitMap;	//则图片路径为 GetTexturePath()+bitMap;
        public List<Point3> pts;
        /// <summary>
        /// height is a float while the area and height bounds below are double, so assigning a
        /// double here needs an explicit cast.
        /// </summary>
        public float height;
        public string OBJECT_ID;// OBJECTID                                 
        public string USXNAME;// ID                                          
        /// <summary>
        /// DateTime is a value type, so this field and SPSJ1 to SPSJ5 hold DateTime.MinValue until
        /// assigned.
        /// </summary>
        public DateTime BEGINTIME;// BEGINTIME                                  
        public string SLBH;// SLBH                                      
        public string XMMC;// XMMC
        public string DKBH;// DKBH                                     
        public string YDDM;// YDDM                                     
        public string YDXZ;// YDXZ                                     
        public double JZGDSX;// JZGD                                      
        public string JZGD;// JZGD―――string                        
        public double JZGDXX;// JZGD―――double（地下不在用）           
        public string SWDPBG;// SWDPBG 临时规划                                 
        public string DXKWSD;// DXKWSD                                    
        public string DXKJLYMJ;// DXKJLYMJ                                  
        public string GGFWSS;// GGFWSS                                    
        public string CRKSZFW;// CRKSZFW                                   
        public string DKWZJSZ;// DKWZJSZ                                   
        public string TCPJYQ;// TCPJYQ                                    
        public string QTYQ;// QTYQ                                      
        public string BZ1;// BZ      
        public string ZTBZ;// ZTBZ                                      
        public string JZJJ;// JZJJ说明                                                 
        public double JZMJXX;// JZMJXX                                    
        public double JZMJSX;// JZMJSX                                    
        public string GDBZ;// GDBZ                                     
        public string KZFS;// KZFS                                     
        public string PTSS;// PTSS                                     
        // reamrk1-3 add dx info
        public string REMARK1;
        public string REMARK2;
        public string REMARK3;
        /// <summary>
        /// The SPSJ, SPGHMC and PFH values come in five numbered triples held as separate fields,
        /// so a sixth entry would need new fields.
        /// </summary>
        public System.DateTime SPSJ1;
        public string SPGHMC1;
        public string PFH1;
        public System.DateTime SPSJ2;// SPSJ                                       
        public string SPGHMC2;// 批准规划名称                             
        public string PFH2;// 批准文号                                 
        public System.DateTime SPSJ3;// SPSJ                                       
        public string SPGHMC3;// 批准规划名称                             
        public string PFH3;// 批准文号                                 
        public System.DateTime SPSJ4;// SPSJ                                       
        public string SPGHMC4;// 批准规划名称                             
        public string PFH4;// 批准文号                                 
        public System.DateTime SPSJ5;// SPSJ                                       
        public string SPGHMC5;// 批准规划名称                             
        public string PFH5;// 批准文号             
        public string BZ;//bz
        public string BZ2;//bz2
        public GrayBox()
        {
            // The list starts empty, so code that loops over pts sees zero points until some are
            // added.
            this.pts = new List<Point3>();
        }
    }
}
