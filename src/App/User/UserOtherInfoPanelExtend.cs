using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.User
{
    /// <summary>
    /// The other-user info panel's content (HotUserOtherInfoPanel creates it by name on the
    /// panel's "Extend" child and calls Init on each opening): the profile, shown by a
    /// UserOtherInfoGroup on "InfoGroup", and one line-up per fight way type of lineId on
    /// "Line{index}/Heros" (a 0 leaves its slot hidden), filled when the server sends it.
    /// </summary>
    public class UserOtherInfoPanelExtend : IGameHotFixItemInterface
    {
        private UserOtherInfoGroup _infoGroup;
        private List<FriendInfoFormationGroup> _lines = new List<FriendInfoFormationGroup>();
        private UserInfo _info;
        private int[] _lineId = new int[0];

        public override void Awake()
        {
            HotfixItem item = transform.Find("InfoGroup").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(UserOtherInfoGroup).Name);
            _infoGroup = item.panel as UserOtherInfoGroup;
        }

        public override void OnEnable()
        {
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
        }

        public override void OnDisable()
        {
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
        }

        /// <summary>
        /// Shows the user (isHideGeneral hides the profile's action buttons, openType is the
        /// profile's open type) and asks for the line-ups of lineId.
        /// </summary>
        public void Init(UserInfo userInfo, bool isHideGeneral, int[] lineId, byte lineType, byte openType)
        {
            _info = userInfo;
            _lineId = lineId ?? new int[0];
            _infoGroup.Init(userInfo, isHideGeneral, openType);
            for (int i = 0; i < _lineId.Length; i++)
            {
                FriendInfoFormationGroup line = GetLine(i);
                line.Clear();
                line.transform.parent.gameObject.SetActive(_lineId[i] != 0);
                if (_lineId[i] != 0)
                {
                    FightManager.formationHandler.RequestOpponentDefenseInfo(userInfo.userId, userInfo.nickName, _lineId[i]);
                }
            }
            for (int i = _lineId.Length; i < _lines.Count; i++)
            {
                _lines[i].transform.parent.gameObject.SetActive(false);
            }
        }

        private FriendInfoFormationGroup GetLine(int index)
        {
            while (_lines.Count <= index)
            {
                _lines.Add(transform.Find("Line" + _lines.Count + "/Heros").AddComponent<FriendInfoFormationGroup>());
            }
            return _lines[index];
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            // Replies for other players, or for fight way types not shown here, belong to other
            // screens.
            if (_info == null || info.userId != _info.userId)
            {
                return;
            }
            int index = Array.IndexOf(_lineId, info.fightWayType);
            if (index >= 0 && info.fightWayType != 0)
            {
                _lines[index].Init(info.heros);
            }
        }
    }
}
