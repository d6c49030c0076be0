// Stand-in for the client's GuideQueueInfo: one step of a guide, read from the guide table.
using System;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro
{
    public class GuideQueueInfo : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public uint groupId;
        public int indexId;
        public byte type;
        public int special;
        public string panelName;
        public string pathInfo;
        public string tip;
        public uint[] dialogId;
        public float pos;
        public Vector2 pointOffset;
        public float waitTime;
        public bool clickAction;
        public Action guideAction;

        public override void ParseExtend(Qingame.Utils.BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
