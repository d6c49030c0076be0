using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Chat;
using Dalnoro.App.Guide;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Enums;
#if IN_DEVELOP_BRANCH
using Dalnoro.Game;
#endif
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using System.Linq;


namespace Dalnoro.App.Activity
{
    public class MonoGameDate
    {      
        public uint normalActionId;
        public uint highActionId;
        public uint badgesId;
        public ActivityInfo info { get; set; }
        public int joinType;
        public List<LatticeInfo> latticeList
        {
            get
            {
                if (_latticeInfoList.Count == 0)
                {
                    _latticeInfoList = new List<LatticeInfo>();
                    if (info != null && info.definition != null && info.definition.childList != null && info.definition.childList.Count > 0)
                    {
                        for (int i = 0; i < info.definition.childList.Count; i++)
                        {
                            ActivityMonopolyDefinition def = info.definition.childList[i] as ActivityMonopolyDefinition;
                            uint state = 1;
                            if (dic.TryGetValue(def.subId, out state))
                            {
                                _latticeInfoList.Add(new LatticeInfo(def, state));
                            }
                            else
                            {
                                dic[def.subId] = 1;
                                _latticeInfoList.Add(new LatticeInfo(def,1));
                            }
                        }                        
                    }
                }
                return _latticeInfoList;
            }
        }
        public Dictionary<uint, uint> dic = new Dictionary<uint, uint>();
        private int _getTouzi;
        List<LatticeInfo>
            _latticeInfoList = new List<LatticeInfo>();
        private List<Transform> _list = new List<Transform>();
        private uint _lastForkingId = 0;
        private uint _lastNewFrokingId = 0;
        private int _lastStepId = 0;
        public MonoGameDate(ActivityInfo activityInfo)
        {
            info = activityInfo;
            BaseGameHotfixBsDefineExtend monoSs = (BaseGameHotfixBsDefineExtend)activityInfo.definition;
            string param;
            if (monoSs.passHotData.TryGetValue("param", out param))
            {
                var actionIds = param.ToUintArray(',');
                if (null != actionIds && actionIds.Length >= 2)
                {
                    normalActionId = actionIds[0];
                    highActionId = actionIds[1];
                    if (actionIds.Length >= 4)
                    {
                        badgesId = actionIds[3];
                    }
                }
            }
        }

        public int ActivityInfoStep
        {
            get
            {
                if (info == null)
                {
                    return 0;
                }
                return (int)info.step;
            }
        }

        public int GetTouzi
        {
            get { return _getTouzi; }
            set { _getTouzi = value; }
        }

        public uint lastForkingId
        {
            get { return _lastForkingId; }
            set { _lastForkingId = value; }
        }

        public uint lastNewFrokingId
        {
            get { return _lastNewFrokingId; }
            set { _lastNewFrokingId = value; }
        }

        public int lastStepId
        {
            get { return _lastStepId; }
            set { _lastStepId = value; }
        }

        public uint monoType
        {
            get
            {
                if (this.lastStepId == 0 || info == null)
                {
                    return 0;
                }
                ActivityMonopolyDefinition def = HotfixActivityDefined.GetMonoDefinitionDef(info.id, (uint) this.lastStepId);
                if (def != null)
                {
                    return def.type;
                }
                return 0;
            }
        }

        public uint currentTonoType
        {
            get
            {
                if (info == null)
                {
                    return 0;
                }
                ActivityMonopolyDefinition def = HotfixActivityDefined.GetMonoDefinitionDef(info.id, (uint)this.ActivityInfoStep);
                if (def != null)
                {
                    return def.type;
                }
                return 0;
            }
        }
        public void InitLinkList(List<Transform> list)
        {
            if (list == null)
            {
                _list.Clear();
                return;
            }
            if (_list.Count == 0)
                _list.AddRange(list);
        }

        public List<Transform> GetPath()
        {
            List<Transform> path = new List<Transform>();
            if (_list.Count <= 0)
                return null;
            if (this.lastStepId < 0 || ActivityInfoStep > _list.Count)
            {
                return null;
            }

            if (lastNewFrokingId == (int)ActDefineEnum1.FrokingEnum.Right ||
                (isResver && ActivityInfoStep < this.lastStepId))
            {
                if (this.lastStepId < ActivityInfoStep)
                {
                    for (int i = this.lastStepId; i > 0 ; i--)
                    {
                        path.Add(_list[i]);                    
                    }
                    for (int i = _list.Count - 1; i >= ActivityInfoStep; i--)
                    {
                        path.Add(_list[i]);  
                    }
                }
                else
                {
                    for (int i = this.lastStepId; i >= ActivityInfoStep ; i--)
                    {
                        path.Add(_list[i]);                    
                    }
                }
            }
            else if (this.lastStepId > ActivityInfoStep)
            {
                for (int i = this.lastStepId; i < _list.Count; i++)
                {
                    path.Add(_list[i]);                    
                }
                for (int i = 1; i <= ActivityInfoStep; i++)
                {
                    path.Add(_list[i]);                   
                }
            }
            else
            {
                for (int i = this.lastStepId; i <= ActivityInfoStep; i++)
                {
                    path.Add(_list[i]);              
                }
            }

            return path;
        }

        public bool isResver
        {
            get { return this.monoType == (uint)ActDefineEnum1.MonoTypeEnum.Receive; }
        }

        public bool isSelect
        {
            get
            {
                return this.currentTonoType == (uint)ActDefineEnum1.MonoTypeEnum.ForkingStaging &&
                       lastForkingId == (uint)ActDefineEnum1.FrokingEnum.div;
            }
        }

        public void SetLastStep()
        {
            this.lastStepId = ActivityInfoStep;
        }

        public void SetLastCrossId()
        {
            this.lastNewFrokingId = this.lastForkingId;
        }

        public void Reset()
        {
            info = null;
            dic = new Dictionary<uint, uint>();
            _latticeInfoList = new List<LatticeInfo>();
            _lastForkingId = 0;
            _lastStepId = 0;
            _lastNewFrokingId = 0;
        }
    }
}
