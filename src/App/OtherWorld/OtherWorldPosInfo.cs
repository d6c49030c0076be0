/*
 * Holds the player's position state, read from a protocol object, and resolves related definitions
 * lazily on first access. Create fills the box, section, level, win flag and claimed-box list. The
 * mapDef getter depends on def being set first, and the posDef getter depends on mapDef. Null
 * results are not cached, so those lookups run again on the next access.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.OtherWorld
{
    public class OtherWorldPosInfo
    {
        public uint boxId;
        public uint sectionId;
        public uint levelId;
        public bool isWin;
        public bool isFight;
        /// <summary>
        /// Null until Create receives BoxGet or AddGetBox is first called; IsGetBox treats null as
        /// nothing claimed.
        /// </summary>
        private List<uint> _boxGets;  //已领取奖励表
        public bool IsGetBox(uint id)
        {
            if (_boxGets == null)
            {
                return false;
            }
            return _boxGets.Contains(id);
        }

        public void AddGetBox(uint id)
        {
            if (_boxGets == null)
            {
                _boxGets = new List<uint>();
            }
            // Duplicate ids are ignored, so each box id appears at most once.
            if (!_boxGets.Contains(id))
            {
                _boxGets.Add(id);
            }
        }

        private OtherWorldDefinition _def;
        public OtherWorldDefinition def
        {
            get { return _def; }
            set { _def = value; }
        }

        private OtherWorldMapDefinition _mapDef;
        public OtherWorldMapDefinition mapDef
        {
            get
            {
                if (_mapDef == null)
                {
                    // Requires def to be assigned before first access, because the map is looked
                    // up by def.mapId.
                    _mapDef = OtherWorldDefined.GetInstance().GetMapById(def.mapId); 
                }
                return _mapDef; 
            }
            set { _mapDef = value; }
        }

        private OtherWorldMapPosDefinition _posDef;
        public OtherWorldMapPosDefinition posDef
        {
            get
            {
                if (_posDef == null)
                {
                    // Matches on the current boxId. Once a position is found it stays cached, even
                    // if boxId changes later, until the setter replaces it.
                    _posDef = mapDef.data.posList.Find(p => { return p.boxId == boxId; });
                }
                return _posDef; 
            }
            set { _posDef = value; }
        }

        private LevelDefinition _levelDef;
        public LevelDefinition levelDef
        {
            get
            {
                // Looked up only when both sectionId and levelId are non-zero; otherwise null is
                // returned and the lookup is tried again on the next access.
                if (_levelDef == null && sectionId != 0 && levelId != 0)
                {
                    _levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(sectionId, levelId);
                }
                return _levelDef;
            }
        }

        public uint userId;


        public static OtherWorldPosInfo Create(SpObject spObject)
        {
            OtherWorldPosInfo info = new OtherWorldPosInfo();
            if (spObject["BoxId"] != null) { info.boxId = spObject["BoxId"].AsUint(); }
            if (spObject["SectionId"] != null) { info.sectionId = spObject["SectionId"].AsUint(); }
            if (spObject["LevelId"] != null) { info.levelId = spObject["LevelId"].AsUint(); }
            // Only the value 1 counts as a win; any other value leaves isWin false.
            if (spObject["IsWin"] != null) { info.isWin = spObject["IsWin"].AsInt() == 1; }
            if (spObject["BoxGet"] != null) { info._boxGets = spObject["BoxGet"].ToUintList(); }
            return info;
        }
    }
}
