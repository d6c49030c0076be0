/*
 * Represents a row showing either the win or the lose marker, together with the award icons passed
 * with it. Init shows exactly one of the two sprites and hands the list to the icon grid, relying
 * on Awake having found the sprites and created the icon list.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewShowWinItem : IGameHotFixItemInterface
    {

        private GameObject _winSprite;
        private GameObject _loseSprite;
        private AwardIconList _icon;

        public override void Awake()
        {
            _winSprite = transform.Find("WinSprite").gameObject;
            _loseSprite = transform.Find("LoseSprite").gameObject;
            _icon = (transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList).InitWithGridName("Icon");
        }

        public void Init(bool isWin, List<AwardInfoDefinition> list)
        {
            // The two sprites are always set to opposite states, so only one marker is visible.
            _winSprite.SetActive(isWin);
            _loseSprite.SetActive(!isWin);
            _icon.Init(list);
        }

        public override void OnDestory()
        { }

        public override void OnDisable()
        { }

        public override void OnEnable()
        { }

        public override void Start()
        { }

    }
}
