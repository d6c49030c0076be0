// Stand-in for the client's BuffFightEffect: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Effect
{
    public class BuffFightEffect : BaseFightEffect
    {
    

        public int uid;
        public BuffEffectInfo buffInfo;
        public long? buffCoef;

        public class BuffEffectInfo
        {
            public BuffDefinition buffDef;
            public List<BuffFightEffect> buffList = new List<BuffFightEffect>();
        }
}
}
