// Stand-in for the client's UI component ActivityNewNoviceItem: kept to what the hot-fix uses; it shows one novice reward, whose
// award button shows while the reward can be taken and claims it.
// Left empty: SetBoxScore, RefreshList (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityNewNoviceItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void SetBoxScore()
        {
        }

        public virtual void RefreshList()
        {
        }

        public virtual void RefreshBtnState()
        {
            _awardBtn.gameObject.SetActive(_info.CanGetAward && !_info.hasGetAward);
        }

        public virtual void OnAwardBtnClick(GameObject go)
        {
            if (_info.CanGetAward && !_info.hasGetAward)
            {
                ActivityManager.ReqGetActivityAward(_info.Definition.id, _info.Definition.subId);
            }
        }

        public void RefreshUI(NoviceInfo p1)
        {
            _info = p1;
            SetBoxScore();
            RefreshList();
            RefreshBtnState();
        }

        private UISprite _awardBtn;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private NoviceInfo _info;

        private UILabel _scoreLabel;

        private UIScrollView _uiSv;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _awardBtn = transform.Find("awardBtn").GetComponent<UISprite>();
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _scoreLabel = transform.Find("scoreLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
            _iconList = new ListCache<CommonIcon>(_grid.gameObject);
        }
    }
}
