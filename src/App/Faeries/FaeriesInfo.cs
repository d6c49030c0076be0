/*
 * Holds one owned faeries record and resolves its static definitions on demand. CreateFromProto
 * fills the raw fields. def, decomposeDef and adDef fetch from FaeriesDefined lazily and cache the
 * result; decomposeDef needs def for its quality, and adDef is keyed on phase.
 */
using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App.Faeries
{
    public class FaeriesInfo
    {
        public uint uid;      //唯一id
        public uint faeriesId;  //精灵id
        public uint level = 1; //等级
        public byte phase = 1; //阶数
        public uint exp;        //经验
        public uint heroUid;    //穿戴英雄的UID;

        public bool isLock; //是否锁定
        /// <summary>
        /// Example: decompose provideExp 100 and exp 30 give 130; without a decompose definition
        /// only exp is returned.
        /// </summary>
        public uint provideExp //总经验
        {
            get
            {
                FaeriesDecomposeDefinition decomposeDef = this.decomposeDef;
                if (decomposeDef != null)
                {
                    return decomposeDef.provideExp + exp;
                }
                return exp;
            }
        }

        private FaeriesDecomposeDefinition _decomposeDef;
        /// <summary>
        /// Stays null and is retried while def is null; once cached it is never looked up again.
        /// </summary>
        public FaeriesDecomposeDefinition decomposeDef
        {
            get
            {
                if (_decomposeDef == null && def != null)
                {
                    _decomposeDef = FaeriesDefined.GetInstance().GetDecomposeDef(def.quality);
                }
                return _decomposeDef;
            }
        }

        private FaeriesDefinition _def;
        /// <summary>
        /// A null lookup is retried on each read; a cached value is kept even if faeriesId later
        /// changes.
        /// </summary>
        public FaeriesDefinition def
        {
            get
            {
                if (_def == null)
                {
                    _def = FaeriesDefined.GetInstance().GetFaeriesDef(faeriesId);
                }
                return _def;
            }
        }

        private FaeriesAdvancedDefinition _adDef;
        /// <summary>
        /// Refetched when the cached entry's phase differs from phase, so a breakthrough gets the
        /// new definition.
        /// </summary>
        public FaeriesAdvancedDefinition adDef
        {
            get
            {
                if (_adDef == null || _adDef.phase != phase)
                {
                    _adDef = FaeriesDefined.GetInstance().GetAdvancedDef(faeriesId, phase);
                }
                return _adDef;
            }
        }
        
        public bool fairFlag;

        /// <summary>
        /// Absent fields keep their defaults, so level and phase stay 1; IsLock counts as locked
        /// only when it equals 1.
        /// </summary>
        public static FaeriesInfo CreateFromProto(SpObject spObject)
        {
            FaeriesInfo info = new FaeriesInfo();
            if (spObject["Uid"] != null) info.uid = spObject["Uid"].AsUint();
            if (spObject["FaeriesId"] != null) info.faeriesId = spObject["FaeriesId"].AsUint();
            if (spObject["Level"] != null) info.level = spObject["Level"].AsUint();
            if (spObject["Exp"] != null) info.exp = spObject["Exp"].AsUint();
            if (spObject["Advanced"] != null) info.phase = spObject["Advanced"].AsByte();
            if (spObject["IsLock"] != null) info.isLock = spObject["IsLock"].AsInt() == 1;
            return info;
        }

        /// <summary>
        /// Exp, lock state and the hero link are left untouched.
        /// </summary>
        public void ToBlack()
        {
            level = 1;
            phase = 1;
        }
    }
}
