/*
 * Drives one door in a scrolling level picker: a framed texture set, a Spine boss model, a
 * level-name label, a dim mask, a highlight effect and a single reward icon. Awake caches every
 * child reference once, so the other methods assume it has already run. The owning group calls
 * SetTex to skin the door, ShowModel or Clear for the boss, ShowLevel to style it against the
 * current level, and SetAlpha on each drag update. SetState stores the last animation name in
 * _state, and ShowModel reuses it whenever it rebuilds the model.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class VirtualDreamlandDoor : IGameHotFixItemInterface
    {
        List<UITexture> _texList = new List<UITexture>();
        GameObject _effect;
        string _state = string.Empty;
        UIModelView _model;

        UITexture _alphaTexture;
        UIWidget _blackMask;
        public UILabel _txtLevelName;
        GameObject _reward;
        UIGrid _gridReward;

        /// <summary>
        /// Index into the group's level list; int.MinValue marks a door with no level yet, and the
        /// group's range check rejects it.
        /// </summary>
        public int DataIndex = int.MinValue;

        /// <summary>
        /// Reward icons are created on demand and reused by later ShowLevel calls.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        public override void Awake()
        {
            _txtLevelName = this.transform.Find("Checkpoint/LevelLabel").GetComponent<UILabel>();
            _blackMask = this.transform.Find("MenMask").GetComponent<UIWidget>();
            _effect = this.transform.Find("1029").gameObject;
            _model = this.transform.Find("Model").AddComponent<UIModelView>();
            _alphaTexture = this.transform.GetComponent<UITexture>();
            _reward = this.transform.Find("Reward").gameObject;
            _gridReward = _reward.transform.Find("Grid").GetComponent<UIGrid>();

            // Children must be named Men0, Men1 and so on, and the loop stops at childCount. If
            // the numbering has gaps, the highest names are never looked up. Missing names and
            // children without a UITexture are skipped.
            for (int i = 0; i < _blackMask.transform.childCount; i++)
            {
                var tran = _blackMask.transform.Find("Men" + i.ToString());
                if (tran != null)
                {
                    var tex = tran.GetComponent<UITexture>();
                    if (tex != null)
                    {
                        _texList.Add(tex);
                    }
                }
            }

            // The same numbering rule applies under MenBg; both sets go into one list so SetTex
            // can skin them together.
            var tranBg = this.transform.Find("MenBg");
            for (int i = 0; i < tranBg.childCount; i++)
            {
                var tran = tranBg.Find("Men" + i.ToString());   
                if (tran != null)
                {
                    var tex = tran.GetComponent<UITexture>();
                    if (tex != null)
                    {
                        _texList.Add(tex);
                    }
                }
            }
          
        }

        public void SetTex(Texture2D texture,string key)
        {
            // A null texture leaves the door unchanged, including its effect.
            if(texture !=null)
            {
                for(int i = 0; i < _texList.Count; i++)
                {
                    UIWidget widget = _texList[i];
                    widget.mainTexture = texture;
                    // Each widget takes the texture's pixel size; for example, a 512x256 texture
                    // makes every frame piece 512x256.
                    widget.width = texture.width;
                    widget.height = texture.height;
                }
                // All effect variants are hidden first, then only the child named like the texture
                // key is turned on; an unknown key leaves none active.
                NGUITools.SetActiveChildren(_effect, false);
                var effectChild = _effect.transform.Find(key);
                if(effectChild != null)
                {
                    effectChild.gameObject.SetActive(true);
                }
            }
        }
        //显示特效
        public void ShowEffect(bool show)
        {
            _effect.gameObject.SetActive(show);
        }

        public void ShowModel(uint unitId,byte rank)
        {
            // Passing _state lets a rebuilt model start in whatever animation SetState last chose.
            _model.InitNew(unitId, rank, 120,null,null,_state);
            _model.sortingOrderOffset = 2;
        }

        /// <summary>
        /// 设置特效等行为状态
        /// </summary>
        /// <param name="state"></param>
        private void SetState(string state)
        {
            _state = state;
            //播放动画
            var anim = _model.GetPrivateField("_animator", null) as Spine.Unity.SkeletonAnimation;
            if (anim)
            {
                // A non-empty state loops on track 0; an empty one clears the track so the model
                // stands still.
                if (!string.IsNullOrEmpty(_state))
                {
                    anim.state.SetAnimation(0, _state, true);
                }
                else
                {
                    anim.state.ClearTrack(0);
                }
            }
        }

        public void ShowLevel(LevelDefinition level, LevelDefinition curLevel)
        {
            _txtLevelName.text = level.name;
            SetAwardUI(level);
            // With no current level, every door gets the same dimmed, gray, still look.
            if (curLevel == null)
            {
                _model.SetGray(true);
                SetState(string.Empty);
                _blackMask.alpha = 0.8f;
                _effect.SetActive(false);
                return;
            }

            // The door for curLevel is the only one given a nearly clear mask (0.01) and an active
            // effect.
            if (level == curLevel)
            {
                _blackMask.alpha = 0.01f;
                _effect.SetActive(true);
                _model.SetGray(false);
                SetState("idle");
                return;
            }

            // Other doors stay masked at 0.8. Those with a lower id than the current level are
            // grayed and still; those with a higher id keep color and play idle.
            if (level.id < curLevel.id)
            {
                _model.SetGray(true);
                SetState(string.Empty);
            }
            else
            {
                _model.SetGray(false);
                SetState("idle");
            }

            _blackMask.alpha = 0.8f;
            _effect.SetActive(false);
        }

        public void Clear()
        {
            _model.Clear();
        }

        public void SetAlpha(float alpha)
        {
            // Clamped to [0.01, 1]: 1.7 becomes 1 and -0.3 becomes 0.01, so the door never turns
            // fully transparent.
            alpha = Mathf.Min(1, alpha);
            alpha = Mathf.Max(0.01f, alpha);
            _alphaTexture.alpha = alpha;
            _model.SetAlpha(alpha);
          }

        void SetAwardUI(LevelDefinition def)
        {
            // The reward root is shown only when the level has at least one reward entry.
            if (def != null && def.exList != null && def.exList.list != null && def.exList.list.Count > 0)
            {
                _reward.SetActive(true);
                int i = 0;
                for (i = 0; i < def.exList.list.Count; i++)
                {
                    var id = def.exList.list[i];
                    // Only the first entry is displayed; the loop breaks with i = 1.
                    if (i >= 1)
                    {
                        break;
                    }
                    CommonIcon commonIcon;
                    // An icon is pulled from the shared icon cache, under the grid, only when the
                    // reused list is too short.
                    if (i >= _iconList.Count)
                    {
                        commonIcon = GameObjectPoolManager.iconCache.AddComponent(_gridReward.gameObject);
                        _iconList.Add(commonIcon);
                    }
                    commonIcon = _iconList[i];
                    commonIcon.isTrigger = true;
                    commonIcon.SetSize(60, 60);
                    commonIcon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(commonIcon, id.id, id.type, id.count, false, commonIcon.gameObject, TipsTriggerType.OnPress, (byte)TipsLayoutType.Animation4);
                }
                // Icons past the ones just filled are hidden, not destroyed.
                for (int j = i; j < _iconList.Count; j++)
                {
                    _iconList[j].gameObject.SetActive(false);
                    _gridReward.Reposition();
                }
                return;
            }
            // With no rewards, the root and every grid child are hidden.
            _reward.SetActive(false);
            NGUITools.SetActiveChildren(_gridReward.gameObject, false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Passes the disable to the reward icon list so ListCache can run its own handling.
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
