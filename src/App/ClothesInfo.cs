/*
 * Holds one clothes item's server state (uid, heroUid, exp, level, lock) and links it to its
 * static configuration. Assigning id loads the ClothesDefinition, which definition, skinDefinition
 * and GetStar read, while attrDef fetches the attribute definition for the current id and level on
 * demand. CreateFromProto builds an instance from a server SpObject, and GetTotalExp turns the exp
 * within the current level into a running total.
 */
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using Dalnoro.App.Net;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Effect;
using Dalnoro.App.Property;

namespace Dalnoro.App
{
	public class ClothesInfo
	{
		private uint _id;
		/// <summary>
		/// Setting id refreshes _def at once, while the attribute definition is refreshed only when
		/// attrDef is next read.
		/// </summary>
		public uint id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				_def = ClothesDefined.GetInstance().GetDefinition(value);
			}
		}
		public uint uid;
		public uint heroUid;
		public int exp;
		public uint level;
		public bool isLock;

		protected ClothesDefinition _def;

		private ClothesAttrDefinion _attrDef;

		/// <summary>
		/// Exp counts only progress within the current level, so the total adds the table's
		/// totalExp for level-1 at this item's star; for example, level 3 with exp 40 returns the
		/// level-2 totalExp plus 40.
		/// </summary>
		public int GetTotalExp() {
            if (level == 1)
            {
                return exp;
            }
            ClothesExpDefinition levelExpDef =
                ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(definition.star, level-1);
            return exp + levelExpDef.totalExp;
			
		}

        /// <summary>
        /// The cached definition is reused only while both its id and level still match this item,
        /// so changing either one triggers a fresh lookup.
        /// </summary>
        public ClothesAttrDefinion attrDef
        {
            get
            {
                if(_attrDef == null)
                {
                    _attrDef = ClothesAttrDefined.GetInstance().GetDefinition(this.id, this.level);
                    return _attrDef;
                }
				if (_attrDef.id != _id || _attrDef.level != this.level)
				{
					_attrDef = ClothesAttrDefined.GetInstance().GetDefinition(this.id, this.level);
					return _attrDef;
				}
				return _attrDef;
			}
		}

		public ClothesDefinition definition
		{
			get
			{
				return _def;
			}
		}

        public SkinDefinition skinDefinition
        {
            get
            {
                return _def.skinDefinition;
            }
        }

        public bool isActive = true;

		public ClothesInfo(uint id)
		{
			this.id = id;
		}

        /// <summary>
        /// A missing Level defaults to 1, a missing Exp leaves exp at 0, and isLock is true only
        /// when IsLock equals 1.
        /// </summary>
        public static ClothesInfo CreateFromProto(SpObject obj)
        {
            ClothesInfo info = new ClothesInfo(obj["Id"].AsUint());
            info.uid = obj["Uid"].AsUint();
            if(obj["Level"] !=null)
            {
                info.level = obj["Level"].AsUint();
            }
            else
            {
                info.level = 1;
            }
            if(obj["Exp"]!=null)
            {
                info.exp = obj["Exp"].AsInt();
            }
            if(obj["IsLock"]!=null)
            {
                info.isLock = obj["IsLock"].AsInt() == 1;
            }


            return info;
        }

		  public byte GetStar() {
            return definition.star;
		}
		  
	}
}
