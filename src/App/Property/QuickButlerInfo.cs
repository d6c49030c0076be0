/*
 * Plain holders: QuickButlerInfo pairs an int type with an untyped payload, a protocol object and
 * child entries, while QuickButlerDes carries two strings.
 */
using Qingame.Sproto;
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public class QuickButlerInfo
    {
        public int type;
        public object data;
        public SpObject sp;
        /// <summary>
        /// Starts empty rather than null, so children can be added without a null check.
        /// </summary>
        public List<QuickButlerInfo> subList = new List<QuickButlerInfo>();
        public QuickButlerInfo(int type)
        {
            this.type = type;
        }
       
    }

    public class QuickButlerDes
    {
        public string str1 ;
        public string str3 ;
        public QuickButlerDes(string str1,string str3)
        {
            this.str1 = str1;
            this.str3 = str3;
        }
    }
}
