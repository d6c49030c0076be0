/*
 * Shows one player in a recycled list, with the nickname and a skin model. Clicking the row
 * requests that player's details and opens a lineup panel once they arrive. Init reads an
 * OtherWorldUserInfo from the extended dictionary under the "info" key, and RefreshUI draws it.
 * The handler for UserManager.OnUserInfoResult is attached only while a click's request is
 * pending, and OnDisable drops both the click handler and any pending subscription.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using System.Reflection;
using Dalnoro.App.Mail;
using Dalnoro.App.Effect;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using Dalnoro.Module;
using Dalnoro.App.Chat;

namespace Dalnoro.Module
{
    public class OtherWorldUserItem : Dalnoro.Hotfix.IGameHotFixLoopItemInterface
    {
        UILabel _nameLabel;
        UIUnitResView _unitRes;
        App.UI.HotfixCurrencyLoopBaseInfo _baseInfo;
        OtherWorldUserInfo _info;
        public override void Awake()
        {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _unitRes = gameObject.transform.Find("Model").AddComponent<UIUnitResView>();
        }
        public override void Init(object obj)
        {
            _baseInfo = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // Cleared first so a recycled row whose info lacks "info" does not keep the previous
            // player.
            _info = null;
            object infoObject;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObject))
                {
                    _info = infoObject as OtherWorldUserInfo;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            // Also removes a result handler that is still waiting, so a hidden row never opens a
            // panel later.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        void OnItemClick(GameObject go)
        {
            // Clicking the row that shows the local role does nothing.
            if (_info.userId == UserManager.roleId)
            {
                return;
            }
            // Removing before adding keeps a single subscription even after repeated clicks that
            // are still waiting for a reply.
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            UserManager.OnUserInfoResult += OnUserInfoResult;
            UserManager.RequestUserInfo(_info.userId);
        }
        void OnUserInfoResult(UserInfo obj)
        {
            // The result event is shared, so results for other users are ignored and the handler
            // stays attached until a matching reply arrives or the row is disabled.
            if (_info!=null&&_info.userId == obj.userId)
            {
                UserManager.OnUserInfoResult -= OnUserInfoResult;

                // The panel receives the user info and the OtherWorld display id together as an
                // object array.
                UIManager.ShowModule(nameof(UserOtherLineupPanel), new object[]{obj, (int)DisplayDefine.AboutUserDisplayId.OtherWorld});
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                _nameLabel.text = _info.nickname;
                // modelId is looked up as a skin id. A value of 0 or an unknown skin clears the
                // model view, so a recycled row does not keep the previous player's model.
                if (_info.modelId > 0)
                {
                    SkinDefinition sDef = SkinDefined.GetInstance().GetDefinition(_info.modelId);
                    if (sDef != null)
                    {
                        _unitRes.Init(sDef.modelId, 65);
                    }
                    else
                    {
                        _unitRes.Clear();
                    }
                }
                else
                {
                    _unitRes.Clear();
                }

            }
        }

        public override void Start()
        {
        }



    }
}
