/*
 * Holds the client-side state of one pet instance (uid, table id, level, advance phase, team
 * slots, dependents and skin) and derives display and rule data from the definition tables reached
 * through PetUpgradeDefined, SkillDefined, PetSkinDefined and NewPetSpouseDefined. Instances come
 * from network SpObject messages through CreateFromProto or UpdateFromProto, from the tables
 * through Clone, or from PetMirrorInfo. Setting petId loads the pet definition, and setting
 * advance loads the phase definitions and clears the cached skill list, so petId must be assigned
 * before advance. PetNewDependentsInfo ties a dependent slot to its main pet by uid and resolves
 * both pets through PetNewManager. The static comparers order pets for list display.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    /// <summary>
    /// 宠物信息类
    /// </summary>
    public class PetNewInfo
    {
        /// <summary>
        /// Instance uid. PetNewDependentsInfo.info and mainInfo find pets by comparing against it,
        /// and OnSort2 and OnSort3 use it as their last tiebreak.
        /// </summary>
        private uint _uid;
        public uint uid
        {
            set
            {
                _uid = value;
            }
            get
            {
                return _uid;
            }
        }

        //宠物主ID
        private uint _petId;
        //宠物主ID
        public uint petId
        {
            set
            {
                _petId = value;
                // The definition is reloaded only when none is cached or the cached one belongs to
                // another id, so assigning the same id again keeps the current definition. Reset
                // relies on this to switch to the next form.
                if (_definition == null || _definition.id != _petId)
                {
                    _definition = PetUpgradeDefined.GetInstance().GetPetDefinitionById(_petId);
                }
            }
            get { return _petId; }
        }
        public bool isLock = false;

        //宠物品质  1是白色，2是绿色，3是蓝色，4是紫色，5是金色
        private uint _quality;
        public uint quality
        {
            set
            {
                _quality = value;
            }
            get
            {
                // Loads the definition here if the petId setter did not.
                if (_definition == null)
                {
                    _definition = PetUpgradeDefined.GetInstance().GetPetDefinitionById(_petId);
                }
                //从定义表中读取
                if (_definition != null)
                {
                    // The table quality overwrites the stored value, so a value given to the
                    // setter is only returned when no definition can be found. For example,
                    // setting quality to 2 on a pet whose definition has quality 4 makes this
                    // getter return 4.
                    _quality = _definition.quality;
                    return _quality;
                }
                return _quality;
            }
        }

        //宠物等级
        public uint level;

        private uint _advance;


        /// <summary>
        /// 宠物进阶等级
        /// </summary>
        public uint advance
        {
            set
            {
                _advance = value;
                // Both lookups read petId, so they only find the right rows when petId was set
                // first. CreateFromProto, UpdateFromProto, Clone and PetMirrorInfo all assign
                // petId before advance.
                _petAdvanceDef = PetUpgradeDefined.GetInstance().GetPetDefinedByIdAndPhase(petId, advance);
                _petMaxAdvanceDef = PetUpgradeDefined.GetInstance().GetPetMaxAdvanceById(petId);
                // Clearing the cache makes skillListInfo rebuild its lock flags for the new phase
                // on its next read.
                _skillListInfo = null;
            }
            get { return _advance; }
        }


        /// <summary>
        /// 下一个形态进化需要的消耗
        /// </summary>
        private NewPetDefinition _nextDefinition;
        public NewPetDefinition nextDefinition
        {
            get
            {
                // Looks up the next form on every read without caching. It returns null when there
                // is no definition or nextId is 0.
                if (_definition != null && _definition.nextId != 0)
                {
                    return PetUpgradeDefined.GetInstance().GetPetDefinitionById(_definition.nextId);
                }
                return null;
            }

        }

        /// <summary>
        /// OnSort and OnSort3 place pets whose value is 0 ahead of the others. Reset sets it back
        /// to 0.
        /// </summary>
        public uint mainPetId;
        public bool isActivityFixed;

        //已解锁的技能
        public PetNewSkillInfo currentUnLockSkillInfo
        {
            get
            {
                // Finds the first skill that the current phase adds. Every skill in phases below
                // advance is recorded as already known, and skills in the current phase are
                // collected. Collected skills whose id was already known are then removed. For
                // example, with phases 1:[A] and 2:[A,B] at advance 2, the known list is [A] and
                // the collected list is [A,B], so B is returned.
                List<NewPetAdwanceDefintion> newPetAdwanceDefintions = PetUpgradeDefined.GetInstance().GetPetDefinedById(petId);
                if (newPetAdwanceDefintions == null)
                {
                    return null;
                }
                List<PetNewSkillInfo> skillInfos = new List<PetNewSkillInfo>();
                List<uint> repeatIds = new List<uint>();
                for (int i = 0; i < newPetAdwanceDefintions.Count; ++i)
                {
                    NewPetAdwanceDefintion newPetAdwanceDefintion = newPetAdwanceDefintions[i];
                    if (newPetAdwanceDefintion.skillList == null || newPetAdwanceDefintion.skillList.Length == 0)
                    {
                        continue;
                    }
                    for(int j = 0; j < newPetAdwanceDefintion.skillList.Length; ++j)
                    {
                        SkillDefinition skillDefinition = SkillDefined.GetInstance().GetSkillDefinition((uint)newPetAdwanceDefintion.skillList[j]);
                        if(skillDefinition == null)
                        {
                            continue;
                        }
                        if(newPetAdwanceDefintion.phase < advance)
                        {
                            repeatIds.Add(skillDefinition.id);
                        }
                        if(newPetAdwanceDefintion.phase == advance)
                        {
                            PetNewSkillInfo petNewSkillInfo = new PetNewSkillInfo();
                            petNewSkillInfo.def = skillDefinition;
                            petNewSkillInfo.isLock = false;
                            skillInfos.Add(petNewSkillInfo);
                        }
                    }
                }
                // Each known id removes at most the first matching collected entry, because of the
                // break.
                for (int i = 0; i < repeatIds.Count; ++i)
                {
                    for (int j = 0; j < skillInfos.Count; ++j)
                    {
                        if(repeatIds[i] == skillInfos[j].def.id)
                        {
                            skillInfos.RemoveAt(j);
                            break;
                        }
                    }
                }
                if (skillInfos.Count > 0)
                {
                    // The result is cached in _currentUnLockSkillInfo. When nothing remains after
                    // filtering, the cached value from an earlier read is returned, or null after
                    // Reset.
                    _currentUnLockSkillInfo = skillInfos[0];
                }
                return _currentUnLockSkillInfo;
            }
        }

        public PetNewSkillInfo nextSkillInfo
        {
            get
            {
                // Uses the same scan as currentUnLockSkillInfo, but one phase ahead. Phases up to
                // and including advance count as known, and skills are collected from phase
                // advance+1. For example, at advance 1 with phases 1:[A] and 2:[A,B], B is
                // returned. This getter does not cache and returns null when no new skill remains.
                List<NewPetAdwanceDefintion> newPetAdwanceDefintions = PetUpgradeDefined.GetInstance().GetPetDefinedById(petId);
                if (newPetAdwanceDefintions == null)
                {
                    return null;
                }
                List<PetNewSkillInfo> skillInfos = new List<PetNewSkillInfo>();
                List<uint> repeatIds = new List<uint>();
                for (int i = 0; i < newPetAdwanceDefintions.Count; ++i)
                {
                    NewPetAdwanceDefintion newPetAdwanceDefintion = newPetAdwanceDefintions[i];
                    if (newPetAdwanceDefintion.skillList == null || newPetAdwanceDefintion.skillList.Length == 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < newPetAdwanceDefintion.skillList.Length; ++j)
                    {
                        SkillDefinition skillDefinition = SkillDefined.GetInstance().GetSkillDefinition((uint)newPetAdwanceDefintion.skillList[j]);
                        if (skillDefinition == null)
                        {
                            continue;
                        }
                        if (newPetAdwanceDefintion.phase <= advance)
                        {
                            repeatIds.Add(skillDefinition.id);
                        }
                        if (newPetAdwanceDefintion.phase == advance + 1)
                        {
                            PetNewSkillInfo petNewSkillInfo = new PetNewSkillInfo();
                            petNewSkillInfo.def = skillDefinition;
                            petNewSkillInfo.isLock = false;
                            skillInfos.Add(petNewSkillInfo);
                        }
                    }
                }
                for (int i = 0; i < repeatIds.Count; ++i)
                {
                    for (int j = 0; j < skillInfos.Count; ++j)
                    {
                        if (repeatIds[i] == skillInfos[j].def.id)
                        {
                            skillInfos.RemoveAt(j);
                            break;
                        }
                    }
                }
                if (skillInfos.Count > 0)
                {
                    return skillInfos[0];
                }
                return null;
            }
        }

        private List<PetNewSkillInfo> _skillListInfo;
        /// <summary>
        /// Lists every distinct skill across all phases in table order. Each skill is locked when
        /// the phase in which it first appears is above the current advance. For example, with
        /// phases 1:[A], 2:[A,B], 3:[C] at advance 2, A and B come back unlocked and C comes back
        /// locked. The list is cached until the advance setter or Reset clears it, and it is null
        /// when the pet has no definition.
        /// </summary>
        public List<PetNewSkillInfo> skillListInfo
        {
            get
            {
                if(_definition == null)
                {
                    return null;
                }
                if (_skillListInfo != null)
                {
                    return _skillListInfo;
                }
                List<NewPetAdwanceDefintion> newPetAdwanceDefintions = PetUpgradeDefined.GetInstance().GetPetDefinedById(petId);
                if (newPetAdwanceDefintions == null)
                {
                    return null;
                }
                _skillListInfo = new List<PetNewSkillInfo>();
                for(int i = 0; i < newPetAdwanceDefintions.Count; ++i)
                {
                    NewPetAdwanceDefintion newPetAdwanceDefintion = newPetAdwanceDefintions[i];
                    if(newPetAdwanceDefintion.skillList == null || newPetAdwanceDefintion.skillList.Length == 0)
                    {
                        continue;
                    }
                    for(int j = 0; j < newPetAdwanceDefintion.skillList.Length; ++j)
                    {
                        SkillDefinition skillDefinition = SkillDefined.GetInstance().GetSkillDefinition((uint)newPetAdwanceDefintion.skillList[j]);
                        if(skillDefinition == null)
                        {
                            continue;
                        }
                        //如果已经有了 就跳过
                        bool isRepeat = false;
                        // This is a linear search by skill id, so the earliest phase that lists a
                        // skill decides its lock state.
                        for(int k=0;k< _skillListInfo.Count; ++k)
                        {
                            if (_skillListInfo[k].def.id == skillDefinition.id)
                            {
                                isRepeat = true;
                                break;
                            }
                        }
                        if (isRepeat)
                        {
                            continue;
                        }
                        if (!isRepeat)
                        {
                            PetNewSkillInfo petNewSkillInfo = new PetNewSkillInfo();
                            petNewSkillInfo.def = skillDefinition;
                            petNewSkillInfo.isLock = newPetAdwanceDefintion.phase > advance;
                            _skillListInfo.Add(petNewSkillInfo);
                        }
                    }
                }
                return _skillListInfo;
            }
        }

        /// <summary>
        /// 当前进阶的技能
        /// </summary>
        public List<PetNewSkillInfo> CurrentAllInfo
        {
            get
            {
                // Builds a fresh list on every read from only the current phase's own skill list,
                // with all entries unlocked. Unlike currentUnLockSkillInfo, it keeps skills that
                // earlier phases already granted. It returns null when the phase has no definition
                // and an empty list when the phase lists no skills.
                NewPetAdwanceDefintion newPetAdwanceDefintion = PetUpgradeDefined.GetInstance().GetPetDefinedByIdAndPhase(petId, advance);
                if (newPetAdwanceDefintion == null)
                {
                    return null;
                }
                List<PetNewSkillInfo> lists = new List<PetNewSkillInfo>();
                if(newPetAdwanceDefintion.skillList!=null && newPetAdwanceDefintion.skillList.Length > 0)
                {
                    for (int j = 0; j < newPetAdwanceDefintion.skillList.Length; ++j)
                    {
                        SkillDefinition skillDefinition = SkillDefined.GetInstance().GetSkillDefinition((uint)newPetAdwanceDefintion.skillList[j]);
                        if (skillDefinition == null)
                        {
                            continue;
                        }
                        PetNewSkillInfo petNewSkillInfo = new PetNewSkillInfo();
                        petNewSkillInfo.def = skillDefinition;
                        petNewSkillInfo.isLock = false;
                        lists.Add(petNewSkillInfo);
                    }
                }
                return lists;
            }
        }

        private NewPetDefinition _definition;
        public NewPetDefinition definition
        {
            get { return _definition; }
        }

        /// <summary>
        /// This is the cache written by currentUnLockSkillInfo and cleared by Reset.
        /// </summary>
        private PetNewSkillInfo _currentUnLockSkillInfo;

        // 锁定的下属 按pos顺序放
        public List<PetNewDependentsInfo> dependents = new List<PetNewDependentsInfo>();

        //上阵英雄
        public List<int> team = new List<int>();
        /// <summary>
        /// 是否上阵
        /// </summary>
        public bool isTeam
        {
            get
            {
                // A pet counts as in a team when its team list has any entry. The isdisvole
                // property is the negation of this.
                if (team != null && team.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsHideHero;
        //评级
        public uint rarity;

        #region 分解

        /// <summary>
        /// 是否含带稀有的
        /// </summary>
        /// <returns></returns>
        public string isContainRare(ref List<AwardInfoDefinition> list, bool isdisvole = true, List<uint> ids = null)
        {
            // Appends award entries to list, creating the list when it is null, and returns a
            // localized confirmation text. With isdisvole true this is the decompose case: it adds
            // this pet's phase, level and quality awards plus the dependents' level costs, and
            // picks the text by whether the table quality is at least 3. Otherwise it adds phase
            // and level awards for each manager pet whose uid appears in ids, and picks the text
            // by this pet's costPetDic entries.
            if (list == null)
            {
                list = new List<AwardInfoDefinition>();
            }

            string str = null;
            if (isdisvole)
            {
                //成长和进阶的
                PetUpgradeDefined.GetInstance().GetAwardInfosByIdAndPhasa(petId, advance, ref list);
                // This call passes the quality property, which prefers the table value, while the
                // next line passes the table quality as a string key.
                PetUpgradeDefined.GetInstance().GetAwardInfosByLevel(quality, level, ref list);
                PetUpgradeDefined.GetInstance().GetDecomposeAwardInfosByQuality(_definition.quality.ToString(), ref list);
                //陪官
                AddDependentsBack(list);
                string type = _definition.quality >= 3 ? "该灵宠为稀有灵宠，分解之后会永久消失，是否分解灵宠？" : "灵宠分解之后会永久消失，是否分解该灵宠？";
                str = LangDefined.GetText(type);

            }
            else
            {
                if (ids != null && ids.Count > 0)
                {
                    // The outer loop runs over PetNewManager.petList and the inner loop breaks on
                    // the first match, so a pet is counted once even if its uid appears more than
                    // once in ids.
                    for (int i = 0; i < PetNewManager.petList.Count; ++i)
                    {
                        PetNewInfo info = PetNewManager.petList[i];
                        for (int j = 0; j < ids.Count; ++j)
                        {
                            if (info.uid == ids[j])
                            {
                                //成长和进阶的
                                PetUpgradeDefined.GetInstance().GetAwardInfosByIdAndPhasa(info.petId, info.advance, ref list);
                                PetUpgradeDefined.GetInstance().GetAwardInfosByLevel(info.quality, info.level, ref list);
                                break;
                            }
                        }
                    }
                }
                bool isRare = false;
                // The rarity text depends on the quality requirements in this pet's own
                // costPetDic, not on the pets chosen in ids.
                if (_definition != null && _definition.costPetDic != null && _definition.costPetDic.Count > 0)
                {
                    for (int j = 0; j < _definition.costPetDic.Count; ++j)
                    {
                        if (_definition.costPetDic[j].petQuality >= 3)
                        {
                            isRare = true;
                            break;
                        }
                    }
                }
                str = isRare ? LangDefined.GetText("灵宠升格后无法回退，用于升格的材料灵宠将返还升级消耗的全部铜币、兽魂以及灵宠进阶石，升格材料中包含了稀有灵宠，是否继续升格该灵宠？") : LangDefined.GetText("灵宠升格后无法回退，用于升格的材料灵宠将返还升级消耗的全部铜币、兽魂以及灵宠进阶石，是否继续升格该灵宠？");
            }
            return str;

        }

        //分解的时候需要把下属算下去

        private void AddDependentsBack(List<AwardInfoDefinition> list)
        {
            // For each dependent, adds up the cost items of every slot level at or below the
            // dependent's level into a per-dependent list keyed by item id, then appends that
            // list. Merging happens only inside one dependent, so the same item from two
            // dependents yields two entries. For example, if levels 1 and 2 cost item 7 ×10 and
            // ×20 and the dependent is level 2, one entry with id 7 and count 30 is added.
            for (int i = 0; i < dependents.Count; ++i)
            {
                PetNewDependentsInfo info = dependents[i];
                NewPetSpouseDefintion def = info.def;
                List<AwardInfoDefinition> awardlist = new List<AwardInfoDefinition>();

                for (int j = 0; j < def.list.Count; ++j)
                {
                    NewPetSpouseLevelDefintion lvDef = def.list[j];
                    if (lvDef.level <= info.level)
                    {
                        // A level entry is skipped when its item and count arrays are missing or
                        // have different lengths.
                        if(lvDef.costItems != null && lvDef.costNum != null && lvDef.costItems.Length == lvDef.costNum.Length)
                        {
                            for(int k = 0; k < lvDef.costItems.Length; ++k)
                            {
                                uint itemId = lvDef.costItems[k];
                                uint itemNum = lvDef.costNum[k];
                                AwardInfoDefinition awardInfo = awardlist.Find((AwardInfoDefinition p) => {
                                    return p.id == itemId;
                                });
                                if(awardInfo == null)
                                {
                                    awardInfo = new AwardInfoDefinition();
                                    awardInfo.id = itemId;
                                    awardInfo.type = 5;
                                    awardlist.Add(awardInfo);
                                }
                                // The uint cost is cast to the int count field and added to any
                                // amount already gathered.
                                awardInfo.count += (int)itemNum;
                            }
                        }
                    }
                }
                list.AddRange(awardlist);
            }
        }

        public bool isdisvole
        {
            get
            {
                return !isTeam;
            }
        }

        #endregion

        #region 升级

        //最高进阶等级
        public bool isUpgrade
        {
            // True only when the current phase definition is loaded, the pet has reached both the
            // max phase and that phase's advanceLevel, and its definition names a next form.
            get
            {
                if (_petAdvanceDef != null)
                {
                    if (advance >= petMaxAdvanceDef.phase && level >= petMaxAdvanceDef.advanceLevel && definition.nextId != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool isLevelUp
        {
            get
            {
                // Both this property and isAdvance delegate to PetUpgradeDefined.isAd. This call
                // uses its default final argument, and isAdvance passes false.
                return PetUpgradeDefined.GetInstance().isAd(level, petId, advance, quality);
            }
        }

        public bool isAdvance(bool isShow = true)
        {
            if (PetUpgradeDefined.GetInstance().isAd(level, petId, advance, quality, false))
            {
                return true;
            }
            if (isShow)
            {
                // The required level shown in the tip comes from the current phase definition's
                // advanceLevel.
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("英雄达到{0}级才能进阶"), _petAdvanceDef.advanceLevel));
            }
            return false;
        }

        /// <summary>
        /// Set by the advance setter for the pair (petId, advance) and cleared by Reset.
        /// </summary>
        private NewPetAdwanceDefintion _petAdvanceDef;
        public NewPetAdwanceDefintion petAdvanceDef
        {
            get { return _petAdvanceDef; }
        }
        
        /// <summary>
        /// Holds the highest-phase definition for petId. It is set by the advance setter and read
        /// by isUpgrade.
        /// </summary>
        private NewPetAdwanceDefintion _petMaxAdvanceDef;

        public NewPetAdwanceDefintion petMaxAdvanceDef
        {
            get { return _petMaxAdvanceDef; }
        }
        #endregion

        public int cellIndex;

        /// <summary>
        /// Reads each field only when the message contains it. A missing Level or Advanced becomes
        /// 1 and a missing PetSkin becomes 0. Uid is read first because each dependent built below
        /// copies it into mainId.
        /// </summary>
        public static PetNewInfo CreateFromProto(SpObject spObj)
        {
            PetNewInfo info = new PetNewInfo();

            if (spObj["Uid"] != null)
            {
                info.uid = spObj["Uid"].AsUint();
            }
            if (spObj["Id"] != null)
            {
                // Assigned before Advanced so that the advance setter looks up phases for this
                // pet.
                info.petId = spObj["Id"].AsUint();
            }
            if (spObj["Level"] != null)
            {
                info.level = spObj["Level"].AsUint();
            }
            else
            {
                info.level = 1;
            }
            if (spObj["Advanced"] != null)
            {
                info.advance = spObj["Advanced"].AsUint();
            }
            else
            {
                info.advance = 1;
            }

            if (spObj["Team"] != null)
            {
                info.team = SpUtil.ToIntList(spObj["Team"]);
            }

            if (spObj["IsLock"] != null)
            {
                // A nonzero integer becomes true.
                info.isLock = Convert.ToBoolean(spObj["IsLock"].AsInt());
            }
            if (spObj["PetId"] != null)
            {
                info.mainPetId = spObj["PetId"].AsUint();
            }
            if (spObj["PetSkin"] != null)
            {
                info.skinUid = spObj["PetSkin"].AsUint();
            }
            else
            {
                info.skinUid = 0;
            }

            if (spObj["FamilyList"] != null)
            {
                SpObject[] spObjects = spObj["FamilyList"].ToSpObjectArray();
                if (spObjects != null)
                {
                    for (int i = 0; i < spObjects.Length; ++i)
                    {
                        SpObject o = spObjects[i];
                        // FamilyList entries without a Pos are skipped, so dependents holds only
                        // entries that have a slot position.
                        if (o["Pos"] != null)
                        {
                            PetNewDependentsInfo petNewDependentsInfo = new PetNewDependentsInfo();
                            petNewDependentsInfo.mainId = info.uid;
                            petNewDependentsInfo.pos = o["Pos"].AsUint();
                            if (o["Uid"] != null)
                            {
                                petNewDependentsInfo.uid = o["Uid"].AsUint();
                            }
                            if (o["Level"] != null)
                            {
                                petNewDependentsInfo.level = o["Level"].AsUint();
                            }

                            // When SkillPos is absent the value stays 0, and the skillPos getter
                            // then falls back to pos.
                            if (o["SkillPos"] != null)
                            {
                                petNewDependentsInfo.skillPos = o["SkillPos"].AsInt();
                            }
                            info.dependents.Add(petNewDependentsInfo);
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// 重置info
        /// </summary>
        public void Reset()
        {
            // Clears identity and caches and moves the instance to its next form. When a
            // definition is cached, petId is reassigned to that definition's nextId, and because
            // that id differs from the cached definition's id, the setter loads the next form's
            // definition. When no definition is cached, petId stays 0.
            _uid = 0;
            _petId = 0;
            if (_definition != null)
            {
                petId = _definition.nextId;
            }
            // Writing the field directly skips the advance setter, so petAdvanceDef and
            // petMaxAdvanceDef stay null, and isUpgrade stays false, until advance is assigned
            // again.
            _advance = 1;
            _petAdvanceDef = null;
            _petMaxAdvanceDef = null;
            _nextDefinition = null;
            _skillListInfo = null;
            level = 1;
            _currentUnLockSkillInfo = null;
            dependents.Clear();
            mainPetId = 0;
        }

        /// <summary>
        /// Overwrites only uid, petId, level and advance on an existing instance. Team, lock, skin,
        /// mainPetId and dependents keep their current values, while level and advance fall back to
        /// 1 when the message lacks them.
        /// </summary>
        public static void UpdateFromProto(SpObject spObj, PetNewInfo info)
        {
            if (info == null)
            {
                info = new PetNewInfo();
            }
            if (spObj["Uid"] != null)
            {
                info.uid = spObj["Uid"].AsUint();
            }
            if (spObj["Id"] != null)
            {
                info.petId = spObj["Id"].AsUint();
            }
            if (spObj["Level"] != null)
            {
                info.level = spObj["Level"].AsUint();
            }
            else
            {
                info.level = 1;
            }
            // This reads the key "Advanced", the same as CreateFromProto.
            if (spObj["Advanced"] != null)
            {
                info.advance = spObj["Advanced"].AsUint();
            }
            else
            {
                info.advance = 1;
            }
        }

        /// <summary>
        /// 克隆一个Info
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static PetNewInfo Clone(uint id)
        {
            // Builds a new instance at the highest phase of the given pet, using that definition's
            // id, phase and advanceLevel. It returns null when the pet has no max-phase
            // definition. The initializer assigns petId before advance, which the advance setter
            // needs.
            NewPetAdwanceDefintion petDefinition = PetUpgradeDefined.GetInstance().GetPetMaxAdvanceById(id);
            if (petDefinition == null)
            {
                return null;
            }
            PetNewInfo info = new PetNewInfo
            {
                petId = petDefinition.id,
                advance = petDefinition.phase,
                level = petDefinition.advanceLevel,
            };

            return info;
        }

        //排序屏蔽灵剑上阵
        public static int OnSort(PetNewInfo x, PetNewInfo y)
        {
            // This is a comparer for List.Sort, where -1 puts x first. Pets with mainPetId 0 come
            // before those with a nonzero value, and the rest of the order is decided by OnSort2.
            if(x.mainPetId == 0 && y.mainPetId != 0)
            {
                return -1;
            }
            if(x.mainPetId != 0 && y.mainPetId == 0)
            {
                return 1;
            }
            return OnSort2(x, y);
        }

        /// <summary>
        /// Orders pets by these keys in turn: team members first, then higher table quality, higher
        /// level, higher sum of dependent levels, higher petId and higher uid. It returns 0 only
        /// when all of these are equal. For example, two pets outside a team with quality 4 and
        /// levels 30 and 25 put the level 30 pet first.
        /// </summary>
        public static int OnSort2(PetNewInfo x, PetNewInfo y)
        {
            if (x.isTeam && y.isTeam == false)
            {
                return -1;
            }
            if (x.isTeam == false && y.isTeam)
            {
                return 1;
            }

            // This reads the definition directly, so it takes the table quality rather than the
            // quality property.
            uint xPetQuality = x.definition.quality;
            uint yPetQuality = y.definition.quality;
            if (xPetQuality > yPetQuality)
            {
                return -1;
            }
            if (xPetQuality < yPetQuality)
            {
                return 1;
            }
            if (x.level > y.level)
            {
                return -1;
            }
            if (x.level < y.level)
            {
                return 1;
            }
            uint xSkillLevel = 0;
            uint ySkillLevel = 0;

            for (int i = 0; i < x.dependents.Count; ++i)
            {
                // A dependent adds its level only when its pet resolves through PetNewManager, so
                // a slot whose uid is not found contributes nothing.
                if (x.dependents[i].info != null)
                {
                    xSkillLevel += x.dependents[i].level;
                }
            }
            for (int i = 0; i < y.dependents.Count; ++i)
            {
                if (y.dependents[i].info != null)
                {
                    ySkillLevel += y.dependents[i].level;
                }
            }

            if (xSkillLevel > ySkillLevel)
            {
                return -1;
            }

            if (xSkillLevel < ySkillLevel)
            {
                return 1;
            }
            if (x.petId > y.petId)
            {
                return -1;
            }
            if (x.petId < y.petId)
            {
                return 1;
            }
            if (x.uid > y.uid)
            {
                return -1;
            }
            if (x.uid < y.uid)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Uses the same order as OnSort, but after the mainPetId split it skips the team-member
        /// key and starts at table quality.
        /// </summary>
        public static int OnSort3(PetNewInfo x, PetNewInfo y)
        {
            if (x.mainPetId == 0 && y.mainPetId != 0)
            {
                return -1;
            }
            if (x.mainPetId != 0 && y.mainPetId == 0)
            {
                return 1;
            }
            uint xPetQuality = x.definition.quality;
            uint yPetQuality = y.definition.quality;
            if (xPetQuality > yPetQuality)
            {
                return -1;
            }
            if (xPetQuality < yPetQuality)
            {
                return 1;
            }
            if (x.level > y.level)
            {
                return -1;
            }
            if (x.level < y.level)
            {
                return 1;
            }
            uint xSkillLevel = 0;
            uint ySkillLevel = 0;

            for (int i = 0; i < x.dependents.Count; ++i)
            {
                if (x.dependents[i].info != null)
                {
                    xSkillLevel += x.dependents[i].level;
                }
            }
            for (int i = 0; i < y.dependents.Count; ++i)
            {
                if (y.dependents[i].info != null)
                {
                    ySkillLevel += y.dependents[i].level;
                }
            }

            if (xSkillLevel > ySkillLevel)
            {
                return -1;
            }

            if (xSkillLevel < ySkillLevel)
            {
                return 1;
            }
            if (x.petId > y.petId)
            {
                return -1;
            }
            if (x.petId < y.petId)
            {
                return 1;
            }
            if (x.uid > y.uid)
            {
                return -1;
            }
            if (x.uid < y.uid)
            {
                return 1;
            }
            return 0;
        }

        //得到陪宠信息
        public PetNewDependentsInfo GetDependentsInfo(uint pos)
        {
            // Returns the first dependent whose pos matches, or null when none does.
            return dependents.Find((PetNewDependentsInfo p) => { return p.pos == pos; });
        }

        /// <summary>
        /// 当前是否与子宠的等级和主宠类别相同
        /// </summary>
        /// <param name="selectPet"></param>
        /// <returns></returns>
        public bool IsDependentsEqual(PetNewInfo selectPet)
        {
            // Compares only the number of dependents and their levels, matched by list index
            // rather than by pos.
            if (selectPet.dependents.Count != dependents.Count)
                return false;

            for (int i = 0; i < selectPet.dependents.Count; ++i)
            {
                if (selectPet.dependents[i].level != dependents[i].level)
                {
                    return false;
                }
            }

            return true;
        }

        #region otherPlayerPetInfo
        /// <summary>
        /// Describes the skin of a pet belonging to another player. headIconId, modelId and
        /// petSkinInfo fall back to these fields when skinUid is 0.
        /// </summary>
        public uint otherPlayerPetSkinId;
        public byte otherPlayerPetSkinLevel;
        #endregion
        public uint headIconId
        {
            get
            {
                // The icon is taken from the first source found: the pet's own skin, then the
                // other player's skin definition, then the pet definition.
                if (petSkinInfo != null)
                {
                    return petSkinInfo.def.iconId;
                }
                if (otherPlayerPetSkinId != 0)
                {
                    PetSkinDefinition otherPlayerSkinDef = PetSkinDefined.GetInstance().GetSkinDefinition(otherPlayerPetSkinId);
                    if (otherPlayerSkinDef != null)
                    {
                        return otherPlayerSkinDef.iconId;
                    }
                }
                return definition.headIconId;
            }
        }

        public uint modelId
        {
            get
            {
                // Uses the same fallback order as headIconId, applied to the model id.
                if (petSkinInfo != null)
                {
                    return petSkinInfo.def.modelId;
                }
                if (otherPlayerPetSkinId != 0)
                {
                    PetSkinDefinition otherPlayerSkinDef = PetSkinDefined.GetInstance().GetSkinDefinition(otherPlayerPetSkinId);
                    if (otherPlayerSkinDef != null)
                    {
                        return otherPlayerSkinDef.modelId;
                    }
                }
                return definition.modelId;
            }
        }

        public uint skinUid;
        private App.Pet.PetSkinInfo _petSkinInfo;
        public App.Pet.PetSkinInfo petSkinInfo
        {
            get
            {
                // With no own skin and no other-player skin level, the cache is cleared and null
                // is returned.
                if (skinUid == 0 && otherPlayerPetSkinLevel == 0)
                {
                    _petSkinInfo = null;
                    return null;
                }
                if (skinUid != 0)
                {
                    //获取自身皮肤的信息
                    if (_petSkinInfo == null || _petSkinInfo.uid != skinUid)
                    {
                        _petSkinInfo = App.Pet.PetSkinManager.GetListByUid(skinUid);
                    }
                }
                else if (otherPlayerPetSkinId != 0 && otherPlayerPetSkinLevel != 0)
                {
                    //获取他人皮肤信息
                    _petSkinInfo = new App.Pet.PetSkinInfo();
                    _petSkinInfo.id = otherPlayerPetSkinId;
                    _petSkinInfo.level = otherPlayerPetSkinLevel;
                }
                return _petSkinInfo;
            }
        }
    }

    /// <summary>
    /// A dependent slot attached to a main pet. It holds the slot position, the dependent pet's
    /// uid, the slot level and the main pet's uid in mainId. Both pets are resolved lazily through
    /// PetNewManager, and slot definitions come from NewPetSpouseDefined keyed by pos.
    /// </summary>
    public class PetNewDependentsInfo
    {
        public uint pos;
        public uint uid;
        public uint level = 1;
        public uint mainId;

        private int _skillPos;
        public int skillPos
        {
            set
            {
                _skillPos = value;
            }
            get
            {
                // An unset value of 0 falls back to pos and is cached. For example, a dependent in
                // slot 3 with no SkillPos reports 3.
                if(_skillPos == 0)
                {
                    _skillPos = (int)pos;
                }
                return _skillPos;
            }
        }
        /// <summary>
        /// 灵剑技能
        /// </summary>
        public uint skillId
        {
            get {
                //需要灵剑终极态下技能表 主宠表
                PetNewInfo mainInfo = this.mainInfo;
                PetNewInfo info = this.info;
                if (mainInfo != null && info != null)
                {
                    NewPetAdwanceDefintion petAdvanceDef = mainInfo.petAdvanceDef;
                    if (petAdvanceDef != null)
                    {
                        // The main pet's current phase supplies a skill list filtered by the
                        // dependent's quality, which is cast to byte.
                        uint[] skillIds = HotNewPetAdwanceDefintion.AdvanceSkill(petAdvanceDef,(byte)info.quality);
                        // skillPos is 1-based, so position 2 selects index 1. A skillPos of 0
                        // gives -1, which fails the range check and returns 0.
                        int index = (int)(this.skillPos - 1);
                        if(skillIds != null && index >= 0 && index < skillIds.Length)
                        {
                            return skillIds[index];
                        }
                    }
                }
                return 0;
            }
        }
        private PetNewInfo _info;
        public PetNewInfo info
        {
            get
            {
                // The lookup repeats while the cache is empty or holds a different uid, so an
                // unresolved uid is retried on each read.
                if (_info == null || _info.uid != uid)
                {
                    _info = PetNewManager.GetPetInfoByUid(uid);
                }
                return _info;
            }
        }

        /// <summary>
        /// Returns the cache without any lookup, so the result is null until info has resolved or
        /// SetInfo has run.
        /// </summary>
        public PetNewInfo GetFullInfo()
        {
            return _info;
        }

        public void SetInfo(PetNewInfo fullInfo)
        {
            // Setting the cache and uid together makes the info getter accept the given pet
            // without querying PetNewManager.
            _info = fullInfo;
            uid = fullInfo.uid;
        }

        private NewPetSpouseDefintion _def;
        public NewPetSpouseDefintion def
        {
            get{
                // The slot definition is cached while its type matches pos.
                if(_def == null || _def.type != pos)
                {
                    _def = NewPetSpouseDefined.GetInstance().GetDef(pos);
                }
                return _def;
            }
        }

        private NewPetSpouseLevelDefintion _lvDef;
        public NewPetSpouseLevelDefintion lvDef
        {
            get {
                // The level definition is refetched whenever pos or level no longer match the
                // cached row.
                if(_lvDef == null || _lvDef.type != pos || _lvDef.level != level)
                {
                    _lvDef = NewPetSpouseDefined.GetInstance().GetLevelDef(pos, level);
                }
                return _lvDef;
            }
        }

        private PetNewInfo _mainInfo;
        public PetNewInfo mainInfo
        {
            get
            {
                if (_mainInfo == null || _mainInfo.uid != mainId)
                {
                    _mainInfo = PetNewManager.GetPetInfoByUid(mainId);
                }
                return _mainInfo;
            }
        }
        public void SetMainInfo(PetNewInfo info)
        {
            // Like SetInfo, this keeps mainId in step with the cache so mainInfo does not refetch.
            _mainInfo = info;
            mainId = info.uid;
        }

        
        /// <summary>
        /// 是否有可升级的技能
        /// </summary>
        public bool isSkillUp {
            get
            {
                // True only when the slot holds a pet, both pets resolve, the two definitions'
                // cultivateUids compare equal by !=, and the dependent's quality is at least 5.
                if (uid == 0)
                {
                    return false;
                }
                PetNewInfo mainInfo = this.mainInfo;
                PetNewInfo info = this.info;
                if (mainInfo == null || info == null)
                {
                    return false;
                }
                if (mainInfo.definition.cultivateUids != info.definition.cultivateUids)
                {
                    return false;
                }
                if (info.quality < 5)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 是否由额外加成
        /// </summary>
        public bool isExtra {
            get {
                // Applies the same checks as isSkillUp but without the quality requirement.
                if (uid == 0)
                {
                    return false;
                }
                PetNewInfo mainInfo = this.mainInfo;
                PetNewInfo info = this.info;
                if (mainInfo == null || info == null)
                {
                    return false;
                }
                if (mainInfo.definition.cultivateUids != info.definition.cultivateUids)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Dropping both cached pets makes the next read of info or mainInfo resolve them again
        /// through PetNewManager.
        /// </summary>
        public void CleanInfoCache()
        {
            _mainInfo = null;
            _info = null;
        }

    }

    public class UpGradePetNewInfo
    {
        public PetNewInfo petInfo;
        public bool isSelect;
    }
    /// <summary>
    /// 宠物技能类
    /// </summary>
    public class PetNewSkillInfo
    {
        public SkillDefinition def;
        public bool isLock;
    }

    /// <summary>
    /// Holds raw pet fields from a message and converts them into a PetNewInfo on demand.
    /// </summary>
    public class PetMirrorInfo
    {
        public uint Id;
        public uint Level;
        public uint Advanced;
        public int hp;
        /// <summary>
        /// 战力
        /// </summary>
        public int fightPower
        {
            get { return 0; }
        }
        public int Uid;
        public int CellIndex;
        public uint PetSkinId;
        public List<Pet.PetSkillInfo> SkillList;

        private PetNewInfo info;
        public PetNewInfo GetPetNewInfo()
        {
            // The PetNewInfo is built on the first call and reused afterwards, so later changes to
            // these fields do not reach it. petId is assigned before advance so that the phase
            // lookups find this pet.
            if (info == null) {
                info = new PetNewInfo();
                info.petId = Id;
                info.level = Level;
                info.advance = Advanced;
                info.otherPlayerPetSkinId = PetSkinId;
            }
            return info;
        }
    }
}
