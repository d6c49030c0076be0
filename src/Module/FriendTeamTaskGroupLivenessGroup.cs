/*
 * Shows team liveness as a filled bar with one prize marker per liveness prize definition, and
 * lets the player claim or preview each prize. Awake wraps every child of the bar's Group node as
 * a FriendTeamTaskGroupLivenessItem. RefreshUI places and styles those items from
 * FriendTeamLivenessPrizeDefined, with item index i matching prize definition i. The parent task
 * group calls RefreshUI directly. While enabled, this panel also refreshes itself on the c2236
 * socket command, quest award returns, prize claims and quest initialization.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Quest;
using Dalnoro.App.User;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.Module
{
    class FriendTeamTaskGroupLivenessGroup : IGameHotFixItemInterface
    {
        UILabel _levelLabel;
        UISprite _bar;

        /// <summary>
        /// Filled in Awake in child order; that order is the index used to match prize definitions.
        /// </summary>
        List<FriendTeamTaskGroupLivenessItem> _items = new List<FriendTeamTaskGroupLivenessItem> ();
        UISprite _barSprite;

        public override void Awake ()
        {
            _barSprite = this.transform.Find ("LivenessBar").GetComponent<UISprite> ();
            _bar = _barSprite.transform.Find ("Bar").GetComponent<UISprite> ();
            var valueT = _barSprite.transform.Find ("Group");
            for (int i = 0, iMax = valueT.childCount; i < iMax; i++) {
                this._items.Add (valueT.GetChild (i).AddComponent<HotfixItem> ().InitWithHotfixName ("FriendTeamTaskGroupLivenessItem").panel as FriendTeamTaskGroupLivenessItem);
            }
            _levelLabel = this.transform.Find ("ActivityDegree/Value").GetComponent<UILabel> ();
        }

        public override void OnEnable ()
        {
            SocketConnection.AddCommandListener ("c2236", OnTaskLivenessChange);
            App.Quest.QuestManager.OnQuestAwardBack += OnQuestAwardBack;
            FriendTeamManager.OnLivenessPrizeGet += OnLivenessPrizeGet;
            App.Quest.QuestManager.OnInitialize += OnInitialize;
            for (int i = 0, iMax = _items.Count; i < iMax; i++) {
                var item = _items [i];
                UIEventListener.Get (item.gameObject).onClick += OnItemClick;
            }
        }

        public override void OnDisable ()
        {

            SocketConnection.RemoveCommandListener ("c2236", OnTaskLivenessChange);
            App.Quest.QuestManager.OnQuestAwardBack -= OnQuestAwardBack;
            FriendTeamManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;
            App.Quest.QuestManager.OnInitialize -= OnInitialize;
            for (int i = 0, iMax = _items.Count; i < iMax; i++) {
                var item = _items [i];
                UIEventListener.Get (item.gameObject).onClick -= OnItemClick;
            }
        }

        void OnInitialize ()
        {
            RefreshUI ();
        }
        /// <summary>
        /// Maps the clicked item back to its index and uses that as the prize definition index. A
        /// claimed prize opens the preview with true, and a prize still below its requirement opens
        /// it with false. Only a reachable unclaimed prize sends the claim request.
        /// </summary>
        void OnItemClick (GameObject go)
        {
            var item = go.GetComponent<HotfixItem> ().panel as FriendTeamTaskGroupLivenessItem;
            if (item != null) {
                var index = _items.IndexOf (item);
                var def = FriendTeamLivenessPrizeDefined.GetInstance ().list [index];
                if (FriendTeamManager.IsGetedLiveness (def)) {
                    App.UI.UIManager.ShowModule ("AwardPreviewPanel", FriendTeamQuestManager.GetPreviewInfo (def.awardId, def.needLiveness, true));
                } else if (FriendTeamManager.GetTeamLiveness () < def.needLiveness) {
                    App.UI.UIManager.ShowModule ("AwardPreviewPanel", FriendTeamQuestManager.GetPreviewInfo (def.awardId, def.needLiveness, false));
                } else {
                    FriendTeamManager.ReqGetLivenessAward (def);
                }
            }
        }
        void OnLivenessPrizeGet (FriendTeamLivenessPrizeDefinition def)
        {
            RefreshUI ();
        }

        private void OnQuestAwardBack (List<App.Quest.QuestInfo> obj)
        {
            RefreshUI ();
        }

        /// <summary>
        /// Bar fill is team liveness over max liveness, so 30 of 120 gives 0.25. Each marker's x is
        /// its requirement over maxNeedLiveness times the bar width: a need of 50, a max of 100 and
        /// a 400-wide bar put it at 200. The state check runs claimed first, then claimable
        /// (liveness at or above the requirement), then locked.
        /// </summary>
        public void RefreshUI ()
        {
            var member = FriendTeamManager.GetTeamLiveness ();
            var all = FriendTeamManager.GetMaxLiveness ();
            _levelLabel.text = member.ToString ();
            _bar.fillAmount = (float)member / (float)all;

            var allDef = FriendTeamLivenessPrizeDefined.GetInstance ().list;
            int i = 0;
            for (; i < allDef.Count; ++i) {
                // Definitions beyond the number of items get no marker.
                if (i < _items.Count) {
                    _items [i].gameObject.SetActive (true);
                    var ratio = (float)allDef [i].needLiveness / (float)FriendTeamLivenessPrizeDefined.GetInstance ().maxNeedLiveness;
                    var pos = _items [i].transform.localPosition;
                    pos.x = ratio * _barSprite.width;
                    _items [i].transform.localPosition = pos;
                    _items [i].SetTarget (allDef [i].needLiveness);
                    var hasGet = FriendTeamManager.IsGetedLiveness (allDef [i]);
                    var canGet = (member >= allDef [i].needLiveness) ? true : false;
                    if (hasGet) {
                        _items [i].SetHasGet ();
                    } else if (canGet) {
                        _items [i].SetCanGet ();
                    } else {
                        _items [i].SetDontGet ();
                    }

                }
            }
            // Items left over after the last definition are hidden.
            for (int k = i; k < _items.Count; k++) {
                _items [k].gameObject.SetActive (false);
            }
        }

        public override void Start ()
        {

        }

        public override void OnDestory ()
        {
        }


        /// <summary>
        /// The panel is redrawn from FriendTeamManager, not from the pushed value.
        /// </summary>
        private void OnTaskLivenessChange (SpRpcResult result)
        {
            var liveness = result.Data ["Liveness"].AsInt ();
            RefreshUI ();
        }
    }
}
