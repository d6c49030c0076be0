/*
 * Holds one role's house data as public fields, with its collections created empty so callers can
 * add to them without null checks.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    public class HomeworldInfo
    {
        /// <summary>
        /// 基本信息
        /// </summary>
        public uint roleId;
        /// <summary>
        /// Both time fields start at their type's minimum, so any real time compares as later.
        /// </summary>
        public long lastTime = long.MinValue;
        public DateTime lastDateTime = DateTime.MinValue;
        public float HomeCoin = 0f;
        public uint histroyLevel = 0;

        public List<HomeworldRoomInfo> _AllRooms = new List<HomeworldRoomInfo>();
        public List<HomeworldFurnitureInfo> _AllFurnitureInfos = new List<HomeworldFurnitureInfo>();
        public Dictionary<uint, HomeworldRoomInfo> _HeroRoomDic = new Dictionary<uint, HomeworldRoomInfo>();

        public List<uint> _furnAtlasUnlock = new List<uint>();
    }
}
