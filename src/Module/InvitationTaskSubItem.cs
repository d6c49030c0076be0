/*
 * Draws one row of the invitation achievement list inside a loop scroll view. Init reads three
 * objects from the row's extended dictionary, filled by InvitationTaskSubPanel: the shared
 * achievement progress, this row's definition and the user's invitation info. RefreshUI sets the
 * description and turns on exactly one of five state markers: can claim, cannot claim yet,
 * complete, or one of two claimed-last markers. Nothing is redrawn unless all three objects are
 * present.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Invitation;
using Dalnoro.Defined;
using System;

namespace Dalnoro.Module
{
    public class InvitationTaskSubItem : IGameHotFixLoopItemInterface
    {
        private UILabel _desLabel;

        /// <summary>
        /// RefreshUI leaves exactly one of these five markers active.
        /// </summary>
        private GameObject _completeSprite;
        private GameObject _lastGet;
        private GameObject _lastGet2;
        private GameObject _canGet;
        private GameObject _cannotGet;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        private InvitationAchieveInfo _achieveInfo;
        private InvitationInfo _invitationInfo;
        private AchieveDefinition _def;

        public override void Awake()
        {
            var trans = gameObject.transform;
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _completeSprite = trans.Find("CompleteSprite").gameObject;
            _lastGet = trans.Find("LastGet").gameObject;
            _canGet = trans.Find("CanGet").gameObject;
            _cannotGet = trans.Find("CannotGet").gameObject;
            _lastGet2 = trans.Find("LastGet02").gameObject;
        }

        public override void Init(object obj)
        {
            // obj is expected to be a HotfixCurrencyLoopBaseInfo, because the next line
            // dereferences the cast result.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // The panel writes "info", "def" and "user" together for every row. The "def" lookup
            // relies on that, since the dictionary indexer throws when a key is missing.
            if (_baseInfo.hotfixExtendedDict!=null && _baseInfo.hotfixExtendedDict.ContainsKey("info")) {
                _achieveInfo = _baseInfo.hotfixExtendedDict["info"] as InvitationAchieveInfo;
                _def = _baseInfo.hotfixExtendedDict["def"] as AchieveDefinition;
            }
            if (_baseInfo.hotfixExtendedDict!=null && _baseInfo.hotfixExtendedDict.ContainsKey("user")) {
                _invitationInfo = _baseInfo.hotfixExtendedDict["user"] as InvitationInfo;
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
            // If any of the three objects is missing, the markers keep whatever state they already
            // had.
            if (_achieveInfo != null && _def != null && _invitationInfo != null) {
                _desLabel.text = _def.des;
                // 我只领去了下一个成就
                bool currentGetted = _achieveInfo.IsGetMy(_def);
                // 最终成就领取过
                var lastGetted = _achieveInfo.IsGetLast(_def);
                // True when this definition's id appears in posList; this picks which claimed-last
                // marker is shown.
                var directGet = _achieveInfo.posList.IndexOf(_def.id) != -1;

                // Neither claimed. The reward can be claimed once step reaches stepMax, or when
                // the invitation allows a direct claim. Example: step 3 with stepMax 5 and no
                // direct claim shows CannotGet; step 5 shows CanGet.
                if (!currentGetted && !lastGetted) {
                    _completeSprite.SetActive(false);
                    _lastGet.SetActive(false);
                    _lastGet2.SetActive(false);
                    if (_achieveInfo.step >= _def.stepMax || _invitationInfo.isDirectGet) {
                        _canGet.SetActive(true);
                        _cannotGet.SetActive(false);
                    }
                    else {
                        _canGet.SetActive(false);
                        _cannotGet.SetActive(true);
                    }
                }
                else if (lastGetted) {
                    // Last reward claimed: LastGet02 is shown for ids in posList, LastGet
                    // otherwise.
                    if (directGet) {
                        _canGet.SetActive(false);
                        _cannotGet.SetActive(false);
                        _lastGet.SetActive(false);
                        _completeSprite.SetActive(false);
                        _lastGet2.SetActive(true);
                    }
                    else {
                        _canGet.SetActive(false);
                        _cannotGet.SetActive(false);
                        // lastGetted is always true in this branch, so LastGet is switched on.
                        _lastGet.SetActive(lastGetted);
                        _completeSprite.SetActive(false);
                        _lastGet2.SetActive(false);
                    }
                }
                else {
                    // Only this row's own claim is recorded. Ids missing from getThisList show
                    // LastGet02; ids present show CompleteSprite.
                    if (_achieveInfo.getThisList.IndexOf(_def.id) ==-1) {
                        _canGet.SetActive (false);
                        _cannotGet.SetActive (false);
                        _lastGet.SetActive (false);
                        _completeSprite.SetActive(false);
                        _lastGet2.SetActive(true);
                    }
                    else {
                        _canGet.SetActive (false);
                        _cannotGet.SetActive (false);
                        _lastGet.SetActive (false);
                        _lastGet2.SetActive (false);
                        _completeSprite.SetActive (true);
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
