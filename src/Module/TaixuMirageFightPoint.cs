/*
 * Plain data node for one fight point: level, flag index, position, sign, fight info, and a link
 * to the next point.
 */
using UnityEngine;
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.Module
{
    public class TaixuMirageFightPoint
    {
        public int lv;
        public int flagIndex;
        public Vector2 pos;
        public Vector2 sign;
        public TaixuMirageFightInfo info;
        public TaixuMirageFightPoint nextPoint;
        public bool isNext;
    }
}
