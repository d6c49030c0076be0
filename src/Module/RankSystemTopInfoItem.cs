/*
 * Shows one record-holder slot. Init with a record fills the time, nickname and head icon, while
 * null hides them and shows the NoPlayerInfo placeholder instead.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class RankSystemTopInfoItem : IGameHotFixItemInterface
    {
        GameObject none;

        UILabel time;

        UILabel nickname;

        PlayerHeadIcon icon;

        public override void Awake()
        {
            none = transform.Find("NoPlayerInfo").gameObject;
            time = transform.Find("DateTime").GetComponent<UILabel>();
            nickname = transform.Find("PlayerName").GetComponent<UILabel>();
            icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
        }

        public void Init(RSTopInfo info)
        {
            if (info == null)
            {
                none.SetActive(true);
                time.gameObject.SetActive(false);
                nickname.gameObject.SetActive(false);
                icon.gameObject.SetActive(false);
                return;
            }
            none.SetActive(false);
            time.gameObject.SetActive(true);
            nickname.gameObject.SetActive(true);
            icon.gameObject.SetActive(true);
            // The time is formatted with a four-digit year first and a 24-hour clock, down to
            // minutes.
            time.text = info.time.ToString("yyyy/MM/dd HH:mm");
            nickname.text = info.nickname;
            // Only the image and border ids are passed; the head path is empty.
            icon.Init(info.headImgId,info.headBorder, string.Empty);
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

        public override void Start()
        {
        }
    }
}
