/*
 * Shows a player's head, name, level, title and honor from a UserInfo, and for players other than
 * the local role it requests their defense formation for one fight type. Init expects an object
 * array of the UserInfo and a boxed int fight type, and creates the formation item on its first
 * call. The reply comes through FightManager.formationHandler.OnDefenceInfoBack, which Init
 * subscribes to and OnDisable unsubscribes from.
 */
using System;
using Qingame.Sproto;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class OneFormationPanel : IGameHotFixPanelInterface
    {
        private PlayerHeadIcon _head;
        private UnityEngine.Transform _titleShowExtend;
        private UnityEngine.Transform _honorShowExtend;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UserInfo _info;

        private UILabel _fightLabel;
        private GearSetFormationItem _fight;

        private int _fightType;
        public override void Awake()
        {
            _titleShowExtend = transform.Find("TitleShowExtend");
            _honorShowExtend = transform.Find("HonorShowExtend");
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();

            _fightLabel = transform.Find("Fight/FightLabel").GetComponent<UILabel>();
            
            _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
        }

        public override void Init(object obj=null, bool isResume=false)
        {
            // The guard builds the formation item once on the first Init and keeps it for later
            // calls.
            if (_fight == null) 
            {
                var item = transform.Find("Fight").AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GearSetFormationItem).Name);
                _fight = item.panel as GearSetFormationItem;
            }
            _info = null;
            // args[1] is unboxed straight to int, so a missing element or a value that is not a
            // boxed int throws. When obj is not an array, _fightType keeps its previous value.
            if (obj is Object[])
            {
                Object[] args = obj as Object[];
                _info = args[0] as UserInfo;
                _fightType = (int)args[1];
            }
            // Without a UserInfo the method returns before touching any label, so earlier content
            // stays on screen.
            if (_info == null) 
            {
                return;
            }
            _head.Init(_info.headId, _info.headBorderId, _info.headPath, (byte)1);
            _head.SetSize(90, 90);
            _nameLabel.text = _info.nickName;
            _levelLabel.text = _info.level.ToString();
            string titleId;
            _info.passHotData.TryGetValue("TitleId", out titleId);
            UIUtil.AddTitle(_titleShowExtend, titleId.ToUInt32(), true);
            string honorId;
            _info.passHotData.TryGetValue("HonorId", out honorId);
            HotfixUIUtil.AddHonor(_honorShowExtend, honorId.ToUInt32(), false);
            // Own profile or fight type 0 sends no request, so the formation area is not refreshed
            // by this call.
            if (_info.userId != App.User.UserManager.roleId&&_fightType!=0)
            {
                // Removing before adding keeps a single subscription when Init runs repeatedly, so
                // one reply refreshes the formation only once.
                FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
                FightManager.formationHandler.OnDefenceInfoBack+= OnDefenceInfoBack;
                FightManager.formationHandler.RequestOpponentDefenseInfo(_info.userId, string.Empty, _fightType);
                
            }
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo obj)
        {
            // Replies are filtered by fight type and user. The power label is taken from the
            // UserInfo, not from the reply.
            if (obj.fightWayType == _fightType && _info.userId == obj.userId)
            {
                _fight.Init(obj.heros, PetUtil.GetPetFromArenaDefenceInfo(obj));
                _fightLabel.text = _info.fightPower.ToString();
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
