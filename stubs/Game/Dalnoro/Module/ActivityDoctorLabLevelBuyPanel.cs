// Stand-in for the client's ActivityDoctorLabLevelBuyPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnActionJoinReslute, OnClickBuyLimitTime, RrefreshLevelBuyShow (src's patch replaces them whole).
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabLevelBuyPanel : BasePanel
    {
        private GameObject _awardItemPrefab;
        private AwardPreviewList _awardSv;
        private uint _addLevel;
        private UILabel _desLabel;
        private UILabel _normalLevelLabel;
        private UILabel _supNorLevelLabel;
        private UILabel _normalTitle;
        private UILabel _supNorTitle;
        private UILabel _normalCostLabel;
        private UILabel _supNorCostLabel;
        private UILabel _supLimTitle;
        private ActivityDoctorLabData _data;
        private uint _curLevel;
        private DateTime _lastClickTime;
        private PrefabMount _prefabMount;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }

        public void OnActionJoinReslute(uint id, uint step, string type, int? param)
        {
        }

        public void OnClickBuyLimitTime(GameObject go)
        {
        }

        public void RrefreshLevelBuyShow()
        {
        }
    }
}
