/*
 * Holds player display info that reads through to a linked UserInfo when one is attached. Each
 * getter returns the UserInfo value if userInfo is set and the backing field otherwise. Setters
 * always write the backing field, so a value set while userInfo is non-null stays hidden until
 * userInfo is cleared.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App
{
    public class ImmortalPlayerInfo
    {
        /// <summary>
        /// Backing values that are used only while userInfo is null.
        /// </summary>
        uint _roleId;
        string _nickName;
        uint _headImgId;
        uint _boradId;
        uint _tittleId;
        uint _honorId;

        public uint roleId
        {
            get
            {
                if (userInfo != null)
                {
                    return userInfo.userId;
                }
                return _roleId;
            }
            set
            {
                _roleId = value;
            }
        }
        public string nickName
        {
            get
            {
                if (userInfo != null)
                {
                    return userInfo.nickName;
                }
                return _nickName;
            }
            set
            {
                _nickName = value;
            }
        }
        public uint headImgId
        {
            get
            {
                if (userInfo != null)
                {
                    return userInfo.headId;
                }
                return _headImgId;
            }
            set
            {
                _headImgId = value;
            }
        }
        public uint boradId
        {
            get
            {
                if (userInfo != null)
                {
                    return userInfo.headBorderId;
                }
                return _boradId;
            }
            set
            {
                _boradId = value;
            }
        }
        public uint tittleId
        {
            get
            {
                if (userInfo != null)
                {
                    // The title id is read from the passHotData string entry under "TitleId" and
                    // converted to uint, not from a typed field.
                    userInfo.passHotData.TryGetValue("TitleId", out string result);
                    return result.ToUInt32();
                }
                return _tittleId;
            }
            set
            {
                _tittleId = value;
            }
        }
        public uint honorId
        {
            get
            {
                if (userInfo != null)
                {
                    // The honor id is read in the same way from the passHotData string entry under
                    // "HonorId".
                    userInfo.passHotData.TryGetValue("HonorId", out string result);
                    return result.ToUInt32();
                }
                return _honorId;
            }
            set
            {
                _honorId = value;
            }
        }

        public UserInfo userInfo;
    }
}
