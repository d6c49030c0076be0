/*
 * Renders one board cell from its LatticeInfo. Types 1, 2 and 6 show the first reward of a level
 * entry as a 50x50 icon. Types 1 and 2 also pick a level texture from textureMount. Every type
 * except 1 with a non-empty description gets a click tooltip. OnDisable removes the tooltips on
 * the cell and on its icon.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityBigMonopolyItem : IGameHotFixItemInterface
    {
        LatticeInfo _info;

        CommonIcon _icon;

        UITexture _lvTex;

        /// <summary>
        /// Must be assigned before Init runs for a type 1 or 2 cell, because the level texture is
        /// read from it.
        /// </summary>
        public TextureMount textureMount;

        public override void Awake()
        {
           _lvTex = transform.Find("LvTex").GetComponent<UITexture>();
        }

        public void Init(LatticeInfo info)
        {
            _info = info;
            // _info is stored before this check, so a null info still clears the cached cell data.
            if( info ==null)
            {
                return;
            }
            // A zero subId skips both the icon and the texture updates.
            if (info.def != null && info.def.subId != 0)
            {
               
                if (info.def.type == 1 || info.def.type == 2)
                {
                    if (info.def.dic != null && info.def.dic.ContainsKey((uint)info.LatticeLevel))
                    {
                        ActivityItemList list = info.def.dic[(uint)info.LatticeLevel];
                        // The icon appears only when the level table holds at least three entries.
                        // For example, a two-entry table shows no icon but still sets the level
                        // texture below.
                        if (list != null && list.list !=null && list.list.Count > 0 && info.def.dic.Count >= 3)
                        {
                            if (_icon == null)
                            {
                                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
                            }

                            UIUtil.UpdateIconShow(_icon, list.list[0].id, list.list[0].type, list.list[0].count, false, _icon.gameObject, TipsTriggerType.CLICK, 2);
                            _icon.SetSize(50, 50);
                        }

                        if (info.def.type == 1)
                        {
                            // Type 1 looks up textures named by the level itself, so level 3 uses
                            // "3". Type 2 adds 10, so level 3 uses "13".
                            _lvTex.mainTexture = textureMount.GetTexture(info.LatticeLevel.ToString());
                        }
                        else
                        {
                            _lvTex.mainTexture = textureMount.GetTexture((10 + info.LatticeLevel).ToString());
                        }
                    }
                }
            }


            if (info.def != null && info.def.subId != 0)
            {
                if (info.def.type == 6 )
                {
                    // Type 6 always shows the level 1 entry when the table holds one.
                    ActivityItemList list = info.def.dic != null && info.def.dic.ContainsKey(1) ? info.def.dic[1] : null;
                    if (list != null && list.list != null && list.list.Count > 0 && info.def.dic.Count >= 3)
                    {
                        if (_icon == null)
                        {
                            _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
                        }

                        UIUtil.UpdateIconShow(_icon, list.list[0].id, list.list[0].type, list.list[0].count, false, _icon.gameObject, TipsTriggerType.CLICK, 2);
                        _icon.SetSize(50, 50);
                    }
                }
            }

            // Unregistering first keeps a re-initialised cell from holding a stale tooltip. The
            // description tooltip is added back only for non-type-1 cells with a non-empty des.
            TipsManager.UnRegister(gameObject);
            if (_info != null && _info.def != null && _info.def.type != 1 && !string.IsNullOrEmpty(_info.def.des))
            {
                TipsManager.RegisterClick("ToolTipsSkin", gameObject, 2, _info.def.des);
            }
        }

        public override void OnDestory()
        {
           
        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
            // The icon may never have been created, so its tooltip is removed only when it exists.
            if (_icon != null)
            {
                TipsManager.UnRegister(_icon.gameObject);
            }
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
           
        }
    }
}
