/*
 * Holds one area of the immortal array event, with a type and one data object for each camp;
 * GetSubData returns camp1 for camp A and camp2 for any other camp value.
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
    public class ImmortalArrayAreaData
    {
        public uint areaId;
        public int type;
        public ImmortalArrayAreaSubData camp1;
        public ImmortalArrayAreaSubData camp2;

        public ImmortalArrayAreaSubData GetSubData(int camp)
        {
            if (camp == (int) ImmortalArrayCampEnum.A)
            {
                return camp1;
            }
            return camp2;
        }
    }
}
