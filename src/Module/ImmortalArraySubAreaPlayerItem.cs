/*
 * Draws one player row in a sub-area: name, head icon, area score, a dead marker, and buttons for
 * viewing the formation or attacking. Refresh decides which controls are visible from the player's
 * state and the local player's join state and camp. It then fills the name and icon from cached
 * data, from the user cache, or from a server request answered through OnReqUserInfo. Both buttons
 * open a preview panel chosen by area type, passing the player data and whether the panel was
 * opened to attack.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ImmortalArraySubAreaPlayerItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by Refresh and read by the click handlers and by OnReqUserInfo.
        /// </summary>
        ImmortalArrayPlayerData _data;

        GameObject dieFlag;
        PlayerHeadIcon head;
        UILabel _nickNameLabel;
        UILabel _scoreLabel;
        GameObject _formationBtn;
        GameObject _attackBtn;

        private void GenAwake()
        {
            this._nickNameLabel = base.transform.Find("_nickNameLabel").GetComponent<UILabel>();
            this._scoreLabel = base.transform.Find("_scoreLabel").GetComponent<UILabel>();
            this._formationBtn = base.transform.Find("_formationBtn").gameObject;
            this._attackBtn = base.transform.Find("_attackBtn").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
            
            dieFlag = transform.Find("_dieFlag").gameObject;
        }

        public void Refresh(ImmortalArrayPlayerData data)
        {
            // The head icon component is created on the first Refresh and reused when the pooled
            // row shows another player.
            if (head == null)
            {
                head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("headIcon"));
            }
            this._data = data;

            if(_data.IsDie)
            {
                _attackBtn.gameObject.SetActive(false);
                dieFlag.gameObject.SetActive(true);
            }
            else
            {
                _attackBtn.gameObject.SetActive(false);
                // The attack button shows only for a living player, and only when the local player
                // has joined (joinState not 0), joined this same area type and belongs to a
                // different camp. For example, joinState 2, data.type 2 and different camps shows
                // it.
                if (ImmortalArrayManager.data.joinState != 0 && ImmortalArrayManager.data.joinState == data.type &&
                    ImmortalArrayManager.data.camp != data.camp)
                {
                    _attackBtn.gameObject.SetActive(true);
                }
                dieFlag.gameObject.SetActive(false);
            }

            // Format "0" prints the score with no decimal places.
            _scoreLabel.text = _data.AreaScore.ToString("0");
            // showPlayer keeps the display info on the data object, so later refreshes skip the
            // user lookup.
            if (_data.showPlayer != null)
            {
                RefreshPlayerInfo();
            }
            else
            {
                UserInfo info = UserManager.GetUserCacheInfo(_data.roleId);
                if (info != null)
                {
                    ImmortalPlayerInfo player = new ImmortalPlayerInfo();
                    player.userInfo = info;
                    _data.showPlayer = player;
                    RefreshPlayerInfo();
                }
                else
                {
                    HotUserManager.ReqUserInfo(_data.roleId);
                }
            }
        }

        public void RefreshPlayerInfo()
        {
            _nickNameLabel.text = _data.showPlayer.nickName;
            head.Init(_data.showPlayer.headImgId, _data.showPlayer.boradId);
        }

        public override void Start()
        { }

        public override void OnDestory()
        { }

        public override void OnEnable()
        {
            UIEventListener.Get(_attackBtn).onClick += OnClickAttackBtn;
            UIEventListener.Get(_formationBtn).onClick += OnClickForamtionPerviewBtn;
            UserManager.OnUserInfoResult += OnReqUserInfo;
        }

        /// <summary>
        /// Fires for every user reply, so only the reply matching this row's roleId updates it,
        /// rebuilding showPlayer from the user cache.
        /// </summary>
        private void OnReqUserInfo(UserInfo obj)
        {
            if (obj.userId == _data.roleId)
            {
                ImmortalPlayerInfo player = new ImmortalPlayerInfo();
                player.userInfo = UserManager.GetUserCacheInfo(_data.roleId);
                _data.showPlayer = player;
                RefreshPlayerInfo();
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_attackBtn).onClick -= OnClickAttackBtn;
            UIEventListener.Get(_formationBtn).onClick -= OnClickForamtionPerviewBtn;
            UserManager.OnUserInfoResult -= OnReqUserInfo;
        }

        private void OnClickAttackBtn(GameObject go)
        {
            // If either time check fails, the handler returns before opening the attack preview;
            // the formation button skips these checks.
            if(ImmortalArrayManager.isUnFightTime(true))
            {
                return;
            }

            if (ImmortalArrayManager.CheckFightTime(true) == false)
            {
                return;
            }

            OpenImmortalPerviewParm parm = new OpenImmortalPerviewParm();
            parm.playerData = _data;
            parm.isAttack = true;
            // The taiyi area type uses the Preview1 panel and every other type uses Preview3;
            // isAttack tells the panel whether it was opened to attack.
            if (_data.type == (uint)ImmortalArrayAreaType.taiyi)
            {
                UIManager.ShowModule(typeof(ImmortalArrayPreview1Panel).Name, parm);
            }
            else
            { 
            UIManager.ShowModule(typeof(ImmortalArrayPreview3Panel).Name, parm);

            }
        }

        private void OnClickForamtionPerviewBtn(GameObject go)
        {
            OpenImmortalPerviewParm parm = new OpenImmortalPerviewParm();
            parm.playerData = _data;
            parm.isAttack = false;
            if (_data.type == (uint)ImmortalArrayAreaType.taiyi)
            {
                UIManager.ShowModule(typeof(ImmortalArrayPreview1Panel).Name, parm);
            }
            else
            {
                UIManager.ShowModule(typeof(ImmortalArrayPreview3Panel).Name, parm);

            }
        }
    }
}
