// Stand-in for the client's DuplicateHasGotDropList: a UI part that keeps what it is given; drawing does nothing.
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateHasGotDropList : MonoBehaviour
    {
        public List<DuplicateDropBoxInfo> infos = new List<DuplicateDropBoxInfo>();

        public void InitListWithCache(List<DuplicateDropBoxInfo> infos)
        {
            this.infos = new List<DuplicateDropBoxInfo>(infos);
        }
    }
}
