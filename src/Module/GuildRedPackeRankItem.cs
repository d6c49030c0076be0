/*
 * Draws one red-packet ranking row from a GuildRedPackeRankInfo: head icon, name and count. Clear
 * puts the row into a placeholder state instead. The head icon component is created on the Icon
 * child the first time Init runs.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPackeRankItem : IGameHotFixItemInterface
    {
        private UILabel _playerNameLabel;
        private UILabel _countLabel;

        private PlayerHeadIcon _playerHeadIcon;

        public override void Awake()
        {
            _playerNameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _countLabel = transform.Find("CountLabel").GetComponent<UILabel>();
        }

        public void InitIcon()
        {
            // Created only once, so repeated Init calls reuse the same head icon component.
            if (_playerHeadIcon == null)
            {
                _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            }
        }

        public void Init(GuildRedPackeRankInfo obj)
        {
            InitIcon();
            _playerHeadIcon.gameObject.SetActive(true);
            _playerHeadIcon.Init(obj.headImgId, obj.headBorder, obj.headPath);
            _playerNameLabel.text = obj.name;
            _countLabel.text = obj.redNum.ToString();
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public void Clear()
        {
            // Clear can run before any Init, for example when GuildRedPackeRankGroup.Init clears
            // its slots, so the head icon may not exist yet.
            _playerNameLabel.text = "---";
            _countLabel.text = "0";
            if (_playerHeadIcon != null)
            {
                _playerHeadIcon.gameObject.SetActive(false);
                _playerHeadIcon.Clear();
            }
        }
    }
}
