/*
 * Shows one minor-boss marker on the battlefield map in one of three states: current, locked or
 * finished. A finished boss that has an MVP also shows that player's head icon and a red point
 * until its reward is claimed. Init stores the boss info, places the marker for its camp and draws
 * the state. RefreshState redraws it after the current index moves. While enabled, the marker
 * listens for clicks and for the manager's award-return event, which only clears the red point.
 */
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Effect;
using Dalnoro.App.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AncientWarsBattlefieldSmallBoss : IGameHotFixItemInterface
    {
        private GameObject _lock;
        private GameObject _now;
        private GameObject _over;
        /// <summary>
        /// Only shown for a finished boss that has an MVP record.
        /// </summary>
        private GameObject _mvp;
        /// <summary>
        /// Created lazily on the first finished-with-MVP refresh and then reused, so refreshing
        /// again does not stack head icons under the Head node.
        /// </summary>
        private PlayerHeadIcon _icon;
        private AncientWarsBossInfo _info;
        private uint _nowIndex;
        private UIData _data;
        private GameObject _redPoint;

        public override void Awake()
        {
            _lock = transform.Find("Lock").gameObject;
            _now = transform.Find("Now").gameObject;
            _over = transform.Find("Over").gameObject;
            _mvp = transform.Find("Mvp").gameObject;
            _data = transform.GetComponent<UIData>();
            _redPoint = transform.Find("RedPoint").gameObject;
        }

        public void Init(AncientWarsBossInfo info, uint nowIndex)
        {
            _info = info;
            _nowIndex = nowIndex;
            // Layout keys are built from the camp, as in the main-boss marker: camp 2 reads "x2"
            // and "y2" from the attached UIData.
            transform.localPosition = new Vector3(_data.GetValueByKey("x" + _info.camp, transform.localPosition.x), _data.GetValueByKey("y" + _info.camp, transform.localPosition.y), 0f);
            RefreshUI();
        }

        public void RefreshState(uint nowIndex)
        {
            _nowIndex = nowIndex;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Every branch sets each of the five overlays, so the marker never keeps a stale
            // overlay when its state changes.
            if (_info.index == _nowIndex)
            {
                _now.SetActive(true);
                _mvp.SetActive(false);
                _lock.SetActive(false);
                _over.SetActive(false);
                _redPoint.SetActive(false);
            }
            else if (_info.index > _nowIndex)
            {
                //这里是未解锁
                _lock.SetActive(true);
                _redPoint.SetActive(false);
                _mvp.SetActive(false);
                _now.SetActive(false);
                _over.SetActive(false);
            }
            else
            {
                //这里是已结束
                _over.SetActive(true);
                _now.SetActive(false);
                _lock.SetActive(false);
                // A finished boss with no MVP shows only the finished overlay, with no head and no
                // red point.
                if (_info.mvp != null)
                {
                    _mvp.SetActive(true);
                    if (_icon == null)
                    {
                        _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(_mvp.transform.Find("Head").gameObject);
                    }
                    _icon.Init(_info.mvp.headId, _info.mvp.headBorderId, _info.mvp.headPath, 1);
                    // The red point marks an unclaimed reward and is tied to having an MVP, so a
                    // finished boss without an MVP never shows it.
                    _redPoint.SetActive(!_info.isGeted);
                }
                else
                {
                    _redPoint.SetActive(false);
                    _mvp.SetActive(false);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
            AncientWarsManager.OnGetAwardBack -= OnGetAwardBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
            AncientWarsManager.OnGetAwardBack += OnGetAwardBack;
        }

        private void OnGetAwardBack()
        {
            // The award event carries no data, so the marker re-reads isGeted on its own info.
            // Only hiding is done here, and a red point is never turned on by this handler.
            if (_info != null && _info.isGeted)
            {
                _redPoint.SetActive(false);
            }
        }

        private void OnItemClick(GameObject go)
        {
            // Current and finished bosses, including those without an MVP, open the boss panel. A
            // boss after the current index only shows the tip.
            if (_info.index <= _nowIndex)
            {
                UIManager.ShowModule(HotfixUIModuleName.AncientWarsBossPanel, _info);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未开启"));
            }
        }

        public override void Start()
        {
        }
    }
}
