/*
 * Evaluates one unlock condition for a past legend period. CheckLevel reads the parameters for the
 * given condition type from openParm at parmOffset and advances the offset past them. On failure
 * it appends a localized reason to des, using the joined wording when des already holds text. A
 * null openParm passes every check. Types other than 1 and 2 read no parameters and pass.
 */
using Qingame.Utils;
using System.Text;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
namespace Dalnoro.Module
{
    public class HeroLegendHistoryOpenVerifyHandler
    {
        public static StringBuilder stringBuilder = new StringBuilder();
        public static bool CheckLevel(uint[] openParm, ref int parmOffset, uint type, StringBuilder des)
        {
            if (openParm==null)
            {
                return true;
            }
            if (type == 1)//角色等级
            {
                // Type 1 consumes one parameter, the required player level.
                uint needLevel = openParm[parmOffset];
                parmOffset++;
                if (UserManager.level< needLevel)
                {
                    // The first reason is written plain. Later reasons use the text that begins
                    // with a joining comma.
                    if(des.Length==0)
                    {
                        des.Append(string.Format(LangDefined.GetText("需要角色等级{0}"), needLevel));
                    }
                    else
                    {
                        des.Append(string.Format(LangDefined.GetText(",且需要角色等级{0}"), needLevel));
                    }
                    return false;
                }
            }
            else if(type== 2)//给出难度大于一定难度，默认每个id，都可以进一次最低难度
            {
                // Type 2 consumes two parameters: the period id and the difficulty that period
                // must have reached. The check fails when there is no data for that period or its
                // current difficulty is lower.
                uint parm = openParm[parmOffset];
                parmOffset++;
                uint needDiffcut = openParm[parmOffset];
                parmOffset++;
                HeroLegendData data = HeroLegendManager.GetDataById(parm);
                if (data==null||data.curDiffcut < needDiffcut)
                {
                    HeroLegendTimeDefintion def = HeroLegendTimeDefined.GetInstance().defs.Find(p => p.id == parm);
                    if (des.Length == 0)
                    {
                        des.Append(string.Format(LangDefined.GetText("需要{0}到达难度{1}"), def.name, needDiffcut));
                    }
                    else
                    {
                        des.Append(string.Format(LangDefined.GetText(",且需要需要{0}到达难度{1}"), def.name, needDiffcut));
                    }
                    return false;
                }
            }
            return true;
        }
    }
}
