/*
 * The data for one row of the formation list: the id the loop list knows the row by, and the
 * handler that supplies the heroes, pet and power for that row.
 */
using System;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.App.Arena;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class FormationShowInfo : ILoopItemInfoInHotfix
    {
        public uint _id;        //DataId
        public FormationManagePanelHandler formationInfoHandler;
        public Action<uint> OnClickTab;
        public FormationShowInfo(uint id)
        {
            this._id = id;
        }
        /// <summary>
        /// Returns the id given to the constructor.
        /// </summary>
        public override uint DataId()
        {
            return this._id;
        }
    }
}
