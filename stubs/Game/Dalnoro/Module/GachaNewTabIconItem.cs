// Stand-in for the client's GachaNewTabIconItem: a draw tab, holding the draw it stands for.
// Left empty: Awake, GetFreeCountDown (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class GachaNewTabIconItem : MonoBehaviour
    {
        private ToggleButton _button;

        public GachaInfo info;
        public ActivityGachaData data;
        public byte gachaType;
        // The draw group the tab shows.
        public uint gachaGroup { get; private set; }
        public long freeTime;
        public UISprite _icon;
        public UISprite _iconSelect;

        public void Awake()
        {
        }

        public void Init(GachaInfo info)
        {
            this.info = info;
        }

        public long GetFreeCountDown()
        {
            return default(long);
        }
    }
}
