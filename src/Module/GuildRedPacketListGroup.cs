/*
 * Shows the guild's list of red packets that have not expired, keeps the daily claimed-count label
 * current, and reacts when a claim comes back. InitSv must run before Init, because Init fills the
 * scroll view that InitSv creates, and Awake must run first to create the audio event. Claim
 * handling runs in a chain: OnGetRedBack stores the packet uid and starts its sound. It also waits
 * for the item-get panel to close and then opens that packet's detail panel. The sound callbacks
 * and the close listener are registered only as needed and are removed in OnDisable.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Sound;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class GuildRedPacketListGroup : IGameHotFixItemInterface
    {
        public GameObject GuildRedPacketListItem;
        private UILabel _noLabel;
        private UILabel _numLabel;
        private HotfixCurrencyLoopScrollView _listSv;

        /// <summary>
        /// Uid from the most recent claim response; 0 means none, and OnItemGetClose then opens
        /// nothing.
        /// </summary>
        private uint _getUid = 0;
        private AudioEvent _audioEvent;

        public override void Awake()
        {
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _audioEvent = SoundManager.AddUIAudioEvent(gameObject);
        }

        public void Init()
        {
            // Drops any end-of-sound handler left from an earlier playback before the list is
            // rebuilt.
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;

            List<GuildRedPackeInfo> listInfo = HotfixGuildManager.redPackeHandler.infoList;
            // Sorts the handler's own list in place, so the handler's order changes for everyone
            // else too.
            listInfo.Sort(InfoSort);
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < listInfo.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                // Expired packets are skipped entirely, so the empty label below counts only the
                // packets that can be shown.
                if (!listInfo[i].isExpire)
                {
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = listInfo[i];
                    infoList.Add(info);
                }
            }
            _listSv.Init(infoList);
            _noLabel.gameObject.SetActive(infoList.Count <= 0);
            _numLabel.text = string.Format(LangDefined.GetText("今日已领取普通红包:{0}/{1}"), HotfixGuildManager.redPackeHandler.getTimes, HotProjectDefined.guildRedTimes);
        }

        /// <summary>
        /// Orders packets that still have shares left first, then ones this player has not claimed,
        /// then later endTime before earlier. For example, with both packets unclaimed and open, an
        /// endTime of 20:00 sorts ahead of 18:00 (-1 is returned for x).
        /// </summary>
        private int InfoSort(GuildRedPackeInfo x, GuildRedPackeInfo y)
        {
            if (x.isGotOver && !y.isGotOver)
            {
                return 1;
            }
            else if (!x.isGotOver && y.isGotOver)
            {
                return -1;
            }

            if (x.isGot && !y.isGot)
            {
                return 1;
            }
            else if (!x.isGot && y.isGot)
            {
                return -1;
            }

            if (x.endTime < y.endTime)
            {
                return 1;
            }
            else if (x.endTime > y.endTime)
            {
                return -1;
            }

            return 0;
        }

        public void InitSv()
        {
            // Creates the scroll view component at runtime and marks the item template so each
            // cloned row is driven by GuildRedPacketListItem.
            _listSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GuildRedPacketListItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildRedPacketListItem).Name;

            UIGrid targetGrid = _listSv.transform.Find("Grid").GetComponent<UIGrid>();
            if (targetGrid != null)
            {
                _listSv.ConfigScrollView(GuildRedPacketListItem, ArrangeDirection.Vertical, targetGrid.cellWidth, targetGrid.cellHeight, 0, targetGrid.maxPerLine, false);
            }
            else
            {
                // Fallback layout when the Grid has no UIGrid: 200x288 cells, four per line.
                _listSv.ConfigScrollView(GuildRedPacketListItem, ArrangeDirection.Vertical, 200f, 288f, 0, 4, false);
            }

            // The first ten rows are built immediately rather than spread over frames.
            _listSv.immediatelyNum = 10;
            _listSv.isImmediately = true;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixGuildManager.redPackeHandler.OnAcrossTime -= OnAcrossTime;
            HotfixGuildManager.redPackeHandler.OnGetRedBack -= OnGetRedBack;
            UIManager.RemoveEventListener("ItemGetPanel", "OnClose", OnItemGetClose);

            SoundManager.StopPanelAudio();
            // Cancels a sound load still pending, so OnSoundComplete cannot start audio after the
            // panel is hidden.
            AssetManager.audioMusicLoader.CancelLoad(OnSoundComplete);
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
        }

        public override void OnEnable()
        {
            HotfixGuildManager.redPackeHandler.OnGetRedBack += OnGetRedBack;
            HotfixGuildManager.redPackeHandler.OnAcrossTime += OnAcrossTime;
        }

        private void OnAcrossTime()
        {
            _numLabel.text = string.Format(LangDefined.GetText("今日已领取普通红包:{0}/{1}"), HotfixGuildManager.redPackeHandler.getTimes, HotProjectDefined.guildRedTimes);
        }

        /// <summary>
        /// Called with the uid of the claimed packet. If the item-get panel is already showing, the
        /// packet's detail panel is opened only after the player closes it.
        /// </summary>
        private void OnGetRedBack(uint obj)
        {
            _numLabel.text = string.Format(LangDefined.GetText("今日已领取普通红包:{0}/{1}"), HotfixGuildManager.redPackeHandler.getTimes, HotProjectDefined.guildRedTimes);
            _getUid = obj;

            ShowSound(_getUid);

            if (UIManager.IsModuleView("ItemGetPanel"))
            {
                UIManager.AddEventListener("ItemGetPanel", "OnClose", OnItemGetClose);
            }
        }

        private void ShowSound(uint uid)
        {
            // Stops the previous claim's sound before a new one is loaded.
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
            SoundManager.StopPanelAudio();
            GuildRedPackeInfo info = HotfixGuildManager.redPackeHandler.infoList.Find(p => p.uid == uid);
            // A sound id of 0 means the packet has no sound.
            if (info != null && info.def != null && info.def.sound != 0)
            {
                // Cancels any earlier pending load first, so only the latest claim's clip reaches
                // OnSoundComplete.
                AssetManager.audioMusicLoader.CancelLoad(OnSoundComplete);
                AssetManager.audioMusicLoader.Load(HotfixAssetChildPath.SoundRedenvelopes, info.def.sound, OnSoundComplete, null, null, isWaitLoad: true);
            }
        }

        private void OnSoundComplete(AudioClip clip)
        {
            // Removing before adding keeps exactly one end handler registered, even across
            // repeated claims.
            _audioEvent.OnPlayEndEvent -= OnPlayEndEvent;
            _audioEvent.OnPlayEndEvent += OnPlayEndEvent;
            SoundManager.PlayPanelAudio(clip, false, 0.3f);
        }

        private void OnPlayEndEvent(AudioEvent obj)
        {
            SoundManager.StopPanelAudio();
        }

        private void OnItemGetClose(object obj)
        {
            // Unregisters at once, so the detail panel opens only for the first close after a
            // claim.
            UIManager.RemoveEventListener("ItemGetPanel", "OnClose", OnItemGetClose);

            if (_getUid != 0)
            {
                GuildRedPackeInfo info = HotfixGuildManager.redPackeHandler.infoList.Find(p => p.uid == _getUid);
                if (info != null)
                {
                    UIManager.ShowModule(HotfixUIModuleName.GuildRedPacketInfoPanel, info);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
