/*
 * Builds an add-score fight node (type 16) from a sproto object, copying field "b" into scoreType
 * and "c" into score; a missing field leaves that value at 0.
 */
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.App.Gear
{
    /// <summary>
    /// 新增积分
    /// </summary>
    public class GearFightAddScore : GearFightBase
    {
        /// <summary>
        /// 算分类型
        /// </summary>
        public int scoreType;
        /// <summary>
        /// 算分值
        /// </summary>
        public uint score;
        
        public override byte type { get { return 16; } }

        

        public static GearFightAddScore CreateFromProto(SpObject data)
        {
            GearFightAddScore node = new GearFightAddScore();
            if (data["b"] != null)
            {
                node.scoreType = data["b"].AsInt();
            }    

            // Only reading "c" is guarded: if that conversion throws, an error is logged, score
            // stays 0 and the node is still returned.
            try
            {
                if (data["c"] != null)
                {
                    node.score = data["c"].AsUint();
                }
            }
            catch
            {
                Debug.LogError("积分<0");
            }

            return node;
        }
    }
}
