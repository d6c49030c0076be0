/*
 * A pooled list cell showing one hero for selection. Init takes the hero data and the click
 * callback from the loop base info's extended dictionary, under the keys "info" and
 * "onClickItemCallback". RefreshUI then paints the icon, selection, gray and lock state from that
 * data. OnEnable takes a CommonIcon from the pool cache and subscribes to clicks and to
 * LockFormationUtil.OnBack. OnDisable returns the icon, resets the object name and unsubscribes,
 * so heroIcon exists only while the cell is enabled.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    class HeroNexusSelectHeroItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon heroIcon;
        private UILabel label;
        private GameObject Lock;
        private Transform flag;
        public HeroNexusSelectHeroInfo info;
        public Action<HeroNexusSelectHeroInfo> clickCallback;

        public Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        public override void Awake()
        {
            label = transform.Find("Label").GetComponent<UILabel>();
            // The label is hidden at wake, and nothing in this class shows it again.
            label.gameObject.SetActive(false);
            Lock = transform.Find("Lock").gameObject;
            // The prefab may not have this child, so RefreshUI checks flag for null before using
            // it.
            flag = transform.Find("fetterFlag");
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo tempInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (tempInfo != null)
            {
                // Both values are read with the dictionary indexer, so a base info whose
                // dictionary lacks either key throws here instead of leaving the field null.
                info = tempInfo.hotfixExtendedDict["info"] as HeroNexusSelectHeroInfo;
                clickCallback = tempInfo.hotfixExtendedDict["onClickItemCallback"] as Action<HeroNexusSelectHeroInfo>;
            }
        }

        public override void RefreshUI()
        {
            if (info != null && info.heroInfo.team == null || info.heroInfo.team.Count == 0 && info.heroInfo.unitId == 1101)
            {
                gameObject.name = info.heroInfo.unitId.ToString();
            }

            if (heroIcon != null)
            {
                heroIcon.Init(info.heroInfo);
                // A selectIndex of 0 or more counts as selected, so a negative value such as -1
                // means unselected.
                heroIcon.isSelect = info.selectIndex >= 0;
                // The icon is grayed by either the lock or the fetter flag.
                heroIcon.SetGray(info.isLockShow || info.isFetterFlag);
            }
            Lock.SetActive(info.isLockShow);
            if (flag != null)
                flag.gameObject.SetActive(info.isFetterFlag);
        }

        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClick;
            heroIcon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            LockFormationUtil.OnBack += OnLockFormationBack;
        }

        public override void OnDisable()
        {
            if (heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(heroIcon);
                heroIcon = null;
            }
            // Restores the generic name so a pooled cell does not keep the unit id that RefreshUI
            // may have given it.
            gameObject.name = typeof(HeroNexusSelectHeroItem).Name.ToString();
            UIEventListener.Get(gameObject).onClick -= OnClick;
            LockFormationUtil.OnBack -= OnLockFormationBack;
        }

        private void OnLockFormationBack()
        {
            if (info != null)
            {
                bool isShow = info.isLockShow; //原始显示状态
                int selectTeamId = HotHeroInfo.LockTeam(info.heroInfo.uid, info.heroInfo.team);
                // LockTeam returning 0 means the hero is in no locked team, so the lock mark is
                // cleared.
                info.isLockShow = selectTeamId != 0;
                if (isShow != info.isLockShow)
                {
                    RefreshUI();
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }
        public override void PlayStartTween(float delay, float time)
        {

        }

        public void OnClick(GameObject gameObject)
        {
            if (clickCallback != null)
            {
                // The callback runs before RefreshUI, so any change it makes to info shows up on
                // the same click.
                clickCallback(info);
            }
            RefreshUI();
        }
    }
}
