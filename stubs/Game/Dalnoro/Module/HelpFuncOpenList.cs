// Stand-in for the client's HelpFuncOpenList: a UI part that keeps what it is given; drawing does nothing.
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HelpFuncOpenList : MonoBehaviour
    {
        public List<FuncOpenTipsDefinition> datasList = new List<FuncOpenTipsDefinition>();
        public int selectIndex = -1;

        public void Init(List<FuncOpenTipsDefinition> list, int selectIndex = -1, bool keepPosition = false)
        {
            datasList = list ?? new List<FuncOpenTipsDefinition>();
            this.selectIndex = selectIndex;
        }
    }
}
