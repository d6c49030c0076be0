/*
 * Plain data holders with no behaviour: HomeworldFarmInfo gathers per-role farm state and holds
 * lists of the other four classes, each of which carries only public fields that callers fill and
 * read directly.
 */
using Dalnoro.App.User;
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.Enums;
using DevDefinitionName = Dalnoro.Defined.DevDefinitionName;
using Dalnoro.App;
using Qingame.Sproto;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Chat;
using Dalnoro.App.Shop;
namespace Dalnoro.Hotfix
{
    public class HomeworldFarmInfo
    {
        /// <summary>
        /// The six lists below start empty, so callers can add to them without a null check.
        /// </summary>
        public List<HomeworldFarmItemInfo> framsItems = new List<HomeworldFarmItemInfo>();
        public List<HomeworldFearyShowInfo> showFaeies = new List<HomeworldFearyShowInfo>();
        public List<uint> FeedLog = new List<uint>();
        public List<uint> clickGood = new List<uint>();
        public List<HomeworldShopInfo> shopInfo = new List<HomeworldShopInfo>();
        public List<uint> fetters = new List<uint>();

        public uint roleId;
        /// <summary>
        /// This field has no initialiser, so it is null until assigned, unlike the lists above it.
        /// </summary>
        public List<HomeworldFarmShopItem> store;
        public uint level;
        public uint exp;

        public long lastRefreshTime;
        public bool IsHideHouseFetter;

        public uint good;
        public HomeworldInfo showUserHouseInfo;
        public bool isOpenPanel;
    }

    public class HomeworldShopInfo
    {
        public int pos;     
        public uint awardId;  
        public bool hasGet;   
        public uint roleId;

    }
    public class HomeworldFearyShowInfo
    {
        public uint index;
        public uint uid;
        public uint id;
    }

    public class HomeworldFarmItemInfo
    {
        public int index;
        public uint itemId;
        public long startTime;

        public uint FeedUid;
    }

    public class HomeworldFarmShopItem
    {
        public uint item;

        public uint count;

        public uint type;

        public uint costItem;

        public uint costCount;

        public uint costType;
    }
}
