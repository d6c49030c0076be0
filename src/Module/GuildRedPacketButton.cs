/*
 * Shows a guild red packet entry button only while the red packet handler's IsCanGet reports true.
 * Clicking it opens the red packet panel, but only when the player has current guild info. While
 * enabled, the button listens to guild and red packet events, and each of these events
 * re-evaluates its visibility. A newly added packet also flashes an effect for three seconds.
 */
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPacketButton : IGameHotFixItemInterface
    {
        private GameObject _button;
        private GameObject _effect;
        public override void Awake()
        {
            // Both children start hidden. The button appears only once RefreshButton runs in
            // OnEnable.
            _button = transform.Find("Button").gameObject;
            _effect = transform.Find("Effect").gameObject;
            _button.SetActive(false);
            _effect.SetActive(false);
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_button).onClick -= OnButtonClick;
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.OnGuildInfoBack -= OnGuildInfoBack;
            HotfixGuildManager.redPackeHandler.OnRedAddPush -= OnRedAddPush;
            HotfixGuildManager.redPackeHandler.OnRedExpire -= OnRedExpire;
            HotfixGuildManager.redPackeHandler.OnRedGetPush -= OnRedGetPush;
            HotfixGuildManager.redPackeHandler.OnAcrossTime -= OnAcrossTime;
            HotfixGuildManager.redPackeHandler.OnGetRedBack -= OnGetRedBack;
            // Cancels a pending effect timeout so it cannot fire after disable, and hides the
            // effect directly instead.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            _effect.SetActive(false);
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_button).onClick += OnButtonClick;
            GuildManager.OnNotInGuild += OnNotInGuild;
            GuildManager.OnGuildInfoBack += OnGuildInfoBack;
            HotfixGuildManager.redPackeHandler.OnRedAddPush += OnRedAddPush;
            HotfixGuildManager.redPackeHandler.OnRedExpire += OnRedExpire;
            HotfixGuildManager.redPackeHandler.OnRedGetPush += OnRedGetPush;
            HotfixGuildManager.redPackeHandler.OnAcrossTime += OnAcrossTime;
            HotfixGuildManager.redPackeHandler.OnGetRedBack += OnGetRedBack;
            // Syncs visibility with the current state, because events that fired while the object
            // was disabled were never received.
            RefreshButton();
        }

        private void OnGetRedBack(uint obj)
        {
            RefreshButton();
        }

        private void OnAcrossTime()
        {
            RefreshButton();
        }

        private void OnGuildInfoBack(ActorGuildInfo obj)
        {
            RefreshButton();
        }

        private void OnRedGetPush(uint uid)
        {
            RefreshButton();
        }
        private void OnRedExpire()
        {
            RefreshButton();
        }
        private void OnRedAddPush()
        {
            RefreshButton();
            // The effect flashes only when the handler is not in its over-day state and no mask
            // module is on top. Otherwise only the button visibility is updated.
            if (!HotfixGuildManager.redPackeHandler.isOverDay)
            {
                if (UIManager.GetTopMaskModule() == null)
                {
                    _effect.SetActive(true);
                    // TimeoutInvoke hides the effect again after 3 seconds. If the object is
                    // disabled first, OnDisable removes the timeout.
                    Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 3f);
                }
            }
        }
        private void TimeoutInvoke()
        {
            _effect.SetActive(false);
        }
        private void OnNotInGuild()
        {
            RefreshButton();
        }
        private void RefreshButton()
        {
            _button.SetActive(HotfixGuildManager.redPackeHandler.IsCanGet());
        }
        private void OnButtonClick(GameObject go)
        {
            // Clicking does nothing when no current guild info is held, even if the button is
            // visible.
            if (GuildManager.currentGuildInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.GuildRedPacketPanel);
            }
        }
        public override void Start()
        {
        }
    }
}
