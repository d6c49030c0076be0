/*
 * Draws one claimer row in a red packet's detail list: name, head icon, amount, a marker on the
 * current player's own row and a "best" badge. Init reads the "info" and "best" keys that
 * GuildRedPacketInfoPanel.RefreshList writes. RefreshUI draws only when an entry was found.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class GuildRedPacketGetItem : Hotfix.IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _numLabel;
        private PlayerHeadIcon _icon;
        private UnityEngine.GameObject _flag;
        private UnityEngine.GameObject _best;

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private GuildRedPackeUserInfo _info;

        public override void Awake()
        {
            UnityEngine.Transform trans = gameObject.transform;

            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _numLabel = trans.Find("NumLabel").GetComponent<UILabel>();
            _flag = trans.Find("Flag").gameObject;
            _best = trans.Find("Best").gameObject;
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared before reading, so a row reused for new data never keeps an earlier entry or
            // badge.
            _info = null;
            _best.SetActive(false);
            if (_baseInfo.hotfixExtendedDict!=null)
            {
                object infoObj;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
                {
                    _info = infoObj as GuildRedPackeUserInfo;
                }
                object best;
                // Only the presence of "best" matters, not its value; RefreshList adds it only to
                // the top row of a fully claimed packet.
                if (_baseInfo.hotfixExtendedDict.TryGetValue("best", out best))
                {
                    _best.SetActive(true);
                }
            }

            // The head icon component is created once and reused across Init calls.
            if(_icon == null)
            {
                _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Icon").gameObject);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if(_info != null)
            {
                _nameLabel.text = _info.name;
                _icon.Init(_info.headId, _info.headBorderId, _info.headPath);
                _numLabel.text = _info.num.ToString();
                // The flag appears only on the row whose userId equals the logged-in role id.
                _flag.SetActive(_info.userId== App.User.UserManager.roleId);
            }
        }

        public override void Start()
        {

        }
    }
}
