/*
 * Decides whether a skin can be used, and reads display ids from a server object or a Hashtable
 * with defaults from project config. Title and honor lookups on the server object are passed on to
 * UserInfoUtil. The other getters read a uint under a key, and a missing value becomes 0. When
 * isDefault is set, a 0 is then replaced by the configured default; honor has no default.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Util
{
    public static class UserUtil
    {
        public static bool IsCanUseSkin(uint id)
        {
            return IsCanUseSkin(SkinDefined.GetInstance().GetDefinition(id));
        }

        /// <summary>
        /// Returns true for the configured default model. For type 3 skins, the unit's rank from
        /// unitRankDict, looked up by chara, must be at least parm. For type 4 skins,
        /// NewSkinManager must report the id active. Any other type, a missing rank, or a null
        /// definition gives false.
        /// </summary>
        public static bool IsCanUseSkin(SkinDefinition def)
        {
            if (def != null)
            {
                if (def.id == HotProjectDefined.modelId)
                {
                    return true;
                }
                else if (def.type == 3)
                {
                    //英雄皮肤
                    if (HotHeroManager.unitRankDict.TryGetValue(def.chara, out int rank))
                    {
                        if (rank >= def.parm)
                        {
                            return true;
                        }
                    }
                }
                else if (def.type == 4)
                {
                    if (NewSkinManager.IsActive(def.id))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static uint GetTitleId(this SpObject spObject, string key = "TitleId", bool isDefault = true)
        {
            return UserInfoUtil.GetTitleId(spObject, key, isDefault);
        }

        public static uint GetHonorId(this SpObject spObject, string key = "HonorId")
        {
            return UserInfoUtil.GetHonorId(spObject, key);
        }

        /// <summary>
        /// Unlike GetId, this checks spObject for null first. A missing or zero id falls back to
        /// the default model when isDefault is set.
        /// </summary>
        public static uint GetModelId(SpObject spObject, string key = "ShowSkinId", bool isDefault = true)
        {
            uint id = 0;
            if (spObject != null && spObject[key] != null)
            {
                id = spObject[key].AsUint();
            }
            if (isDefault == true)
            {
                if (id == 0)
                {
                    id = HotProjectDefined.modelId;
                }
            }
            return id;
        }

        public static uint GetHeadBorder(this SpObject spObject, string key = "HeadBorder", bool isDefault = true)
        {
            return GetId(spObject, key, ProjectDefined.GetInstance().headBorderId, isDefault);
        }

        public static uint GetHeadImgId(this SpObject spObject, string key = "HeadImgId", bool isDefault = true)
        {
            return GetId(spObject, key, ProjectDefined.GetInstance().headImgId, isDefault);
        }

        /// <summary>
        /// Reads key as uint, with a missing key giving 0, then swaps a 0 for defaultValue when
        /// isDefault is set. The object itself is not null-checked.
        /// </summary>
        static uint GetId(SpObject spObject, string key, uint defaultValue, bool isDefault)
        {
            uint id = 0;
            if (spObject[key] != null)
            {
                id = spObject[key].AsUint();
            }
            if (isDefault == true)
            {
                if (id == 0)
                {
                    id = defaultValue;
                }
            }
            return id;
        }

        /// <summary>
        /// Hashtable values go through Convert.ToUInt32, so a stored value that cannot convert to
        /// uint throws. A 0 becomes the configured titleId when isDefault is set.
        /// </summary>
        public static uint GetTitleId(System.Collections.Hashtable spObject, string key = "TitleId", bool isDefault = true)
        {
            uint id = 0;
            if (spObject[key] != null)
            {
                id = Convert.ToUInt32(spObject[key]);
            }
            if (isDefault == true)
            {
                if (id == 0)
                {
                    id = ProjectDefined.GetInstance().titleId;
                }
            }
            return id;
        }

        public static uint GetHonorId(System.Collections.Hashtable spObject, string key = "HonorId")
        {
            if (spObject[key] != null)
            {
                return Convert.ToUInt32(spObject[key]);
            }
            return 0;
        }

        public static uint GetHeadBorder(System.Collections.Hashtable spObject, string key = "HeadBorder", bool isDefault = true)
        {
            return GetId(spObject, key, ProjectDefined.GetInstance().headBorderId, isDefault);
        }

        public static uint GetHeadImgId(System.Collections.Hashtable spObject, string key = "HeadImgId", bool isDefault = true)
        {
            return GetId(spObject, key, ProjectDefined.GetInstance().headImgId, isDefault);
        }

        /// <summary>
        /// Same defaulting as the server-object GetId, but for Hashtable values converted with
        /// Convert.ToUInt32.
        /// </summary>
        static uint GetId(System.Collections.Hashtable spObject, string key, uint defaultValue, bool isDefault)
        {
            uint id = 0;
            if (spObject[key] != null)
            {
                id = Convert.ToUInt32(spObject[key]);
            }
            if (isDefault == true)
            {
                if (id == 0)
                {
                    id = defaultValue;
                }
            }
            return id;
        }
    }
}
