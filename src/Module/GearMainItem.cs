/*
 * Drives one clickable node on the gear map: it shows an icon or a direction arrow, a tips label,
 * a description label and pooled effects, all under a child transform named Sub. Init stores a map
 * point definition and an optional fight unit, resets the transforms and usually calls SetTexture.
 * A present fight unit takes precedence over the point definition in SetTexture and in click
 * handling. Effects are taken from the parent group's pool, tracked in _effectList by GameObject
 * name, and handed back to the group on removal or when the item is disabled. OnEnable and
 * OnDisable add and remove the click handler as a pair.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Gear;

namespace Dalnoro.Module
{
    public class GearMainItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Owning group; it supplies and takes back pooled effects, so it must be assigned before
        /// AddEffect or AddPlayerEffect runs, because those two use it without a null check.
        /// </summary>
        public GearMainGameGroup group;//将类列表带回父类引用
        public uint uid;

        public UnityEngine.Transform pos;

        /// <summary>
        /// Holds the icon, arrow, labels and collider; SetPos keeps it upright while Pos is
        /// rotated.
        /// </summary>
        public UnityEngine.Transform sub;
        private UnityEngine.BoxCollider _collider;

        /// <summary>
        /// Effects currently attached to this item, matched by GameObject name, so an effect is
        /// reused only when its object carries the key it was requested with.
        /// </summary>
        private List<UnityEngine.GameObject> _effectList = new List<UnityEngine.GameObject>();

        private IconLoad _icon;

        private UnityEngine.GameObject _arrow;

        private UILabel _tipsLabel;

        private UILabel _desLabel;

        public uint boxId;

        /// <summary>
        /// Reset to zero by Init and otherwise only stored here for other code to set and read.
        /// </summary>
        public int sort;

        /// <summary>
        /// Passed to GearSetPanel when a type 2 point is clicked; Init resets it to zero.
        /// </summary>
        public int startPos;

        private TweenPosition _tween;

        private GearMapPointDefinition _pointDef;

        private GearFightUnit _fight;

        /// <summary>
        /// A non-empty value shows the label, while an empty or null value only clears the text and
        /// leaves the label's visibility as it was.
        /// </summary>
        public string desLabel
        {
            set { 
                if (!string.IsNullOrEmpty(value))
                {
                    _desLabel.gameObject.SetActive(true);
                }
                _desLabel.text = value; 
            }
        }

        public TweenPosition tween
        {
            get
            {
                return _tween;
            }
        }

        /// <summary>
        /// Returns 0 when no point definition has been set yet.
        /// </summary>
        public uint patrolId
        {
            get {
                if (_pointDef != null)
                {
                    return _pointDef.patrolId;
                } 
                return 0;
            }
        }

        public GearFightUnit fight
        {
            get
            {
                return _fight;
            }
        }

        /// <summary>
        /// Maps straight onto the Sub collider; NGUI delivers clicks through colliders, so while
        /// this is false OnItemClick does not fire.
        /// </summary>
        public bool isTrigger {
            get { return _collider.enabled; }
            set { _collider.enabled = value;
            }
        }

        /// <summary>
        /// Expects the hierarchy Pos/Sub with Arrow, TipsLabel and DesLabel under Sub, a
        /// TweenPosition on the root and a BoxCollider on Sub; a missing child makes Find return
        /// null and throws here.
        /// </summary>
        public override void Awake()
        {
            pos = transform.Find("Pos");

            sub = pos.Find("Sub");

            _arrow = sub.Find("Arrow").gameObject;

            _tween = transform.GetComponent<TweenPosition>();

            _tween.enabled = false;

            _collider = sub.GetComponent<UnityEngine.BoxCollider>();

            isTrigger = false;

            _tipsLabel = sub.Find("TipsLabel").GetComponent<UILabel>();

            _tipsLabel.gameObject.SetActive(false);

            _desLabel = sub.Find("DesLabel").GetComponent<UILabel>();

            _desLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Call once per reuse of the item; it clears position state, disables the collider and
        /// hides both labels. Passing isSet false skips SetTexture, so a caller can set the icon
        /// itself through SetKitsTex or SetOneTexture.
        /// </summary>
        public void Init(GearMapPointDefinition pointDef, GearFightUnit fightBase = null, bool isSet = true)
        {
            startPos = 0;
            sort = 0;
            boxId = pointDef.boxId;
            isTrigger = false;
            _pointDef = pointDef;
            _fight = fightBase;

            _tipsLabel.gameObject.SetActive(false);
            _desLabel.gameObject.SetActive(false);
            // Resets to no rotation, Sub at y 0, and scale 1.
            SetPos(0, 0, 1);
            if (isSet)
            {
                SetTexture();
            }
        }

        /// <summary>
        /// A null definition leaves the label untouched; a definition with an empty name shows the
        /// localized fallback text instead.
        /// </summary>
        public void SetTips(GearBuffDefinition def)
        {
            if (def != null)
            {
                // Deactivating before activating makes the label object go through disable and
                // enable again even when it is already visible, so anything that starts on enable
                // runs again.
                _tipsLabel.gameObject.SetActive(false);
                _tipsLabel.gameObject.SetActive(true);
                if (string.IsNullOrEmpty(def.name))
                {
                    _tipsLabel.text = LangDefined.GetText("Buff附加");
                }
                else
                {
                    _tipsLabel.text = def.name;
                }
            }
        }

        public void SetTips(string str)
        {
            _tipsLabel.gameObject.SetActive(false);
            _tipsLabel.gameObject.SetActive(true);
            _tipsLabel.text = str;
        }

        /// <summary>
        /// Lazily adds IconLoad to the Icon child the first time it is needed, so the component is
        /// added once per item.
        /// </summary>
        private void InitIcon()
        {
            if (null == _icon)
            {
                _icon = sub.Find("Icon").AddComponent<IconLoad>();
            }
        }

        public void SetOneTexture(UnityEngine.Texture texture)
        {
            InitIcon();
            _icon.tex.mainTexture = texture;
        }

        /// <summary>
        /// Chooses the visual from the fight unit when there is one, else from the point
        /// definition. Type 3 loads the unit icon and hides the arrow; type 2 rotates the arrow to
        /// the mapped direction and adds the player effect; other types only hide the arrow. With
        /// neither source, the arrow keeps whatever state it had.
        /// </summary>
        public void SetTexture()
        {
            InitIcon();
            if (_fight != null)
            {
                if (_fight.type == 3)
                {
                    var def = Dalnoro.Defined.GearDefined.GetInstance().GetUnitDef(_fight.unitId);
                    if(def != null)
                    {
                        _icon.Init(HotfixAssetChildPath.IconGear, def.icon);
                    }
                    _arrow.gameObject.SetActive(false);
                    return;
                }
                else if (_fight.type == 2)
                {
                    var d = _fight.direction;
                    // StraightDirection maps a direction code to a z angle in degrees; for an
                    // unknown code the arrow is hidden rather than left at a stale rotation.
                    if (GearManager.StraightDirection.ContainsKey(d))
                    {
                        _arrow.gameObject.SetActive(true);
                        _arrow.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, GearManager.StraightDirection[d]);
                    }
                    else
                    {
                        _arrow.gameObject.SetActive(false);
                    }
                    AddPlayerEffect();
                    return;
                }
                _arrow.gameObject.SetActive(false);
            }
            else
            {
                if (_pointDef != null)
                {
                    if (_pointDef.type == 3)
                    {
                        // For point definitions the same param string holds a unit id for type 3
                        // and a direction code for type 2.
                        var def = Dalnoro.Defined.GearDefined.GetInstance().GetUnitDef(_pointDef.param.ToUInt32());
                        if (def != null)
                        {
                            _icon.Init(HotfixAssetChildPath.IconGear, def.icon);
                        }
                        _arrow.gameObject.SetActive(false);
                        return;
                    }
                    else if (_pointDef.type == 2)
                    {
                        var d = _pointDef.param.ToInt32();
                        if (GearManager.StraightDirection.ContainsKey(d))
                        {
                            _arrow.gameObject.SetActive(true);
                            _arrow.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, GearManager.StraightDirection[d]);
                        }
                        else
                        {
                            _arrow.gameObject.SetActive(false);
                        }
                        AddPlayerEffect();
                        return;
                    }
                    _arrow.gameObject.SetActive(false);
                }
            }


        }

        /// <summary>
        /// Same pooling as AddEffect with the player effect key, always parented under Sub. A
        /// reused effect is only re-activated, not toggled off first, so an effect that is already
        /// active does not restart.
        /// </summary>
        private void AddPlayerEffect()
        {
            // Skipped while the item is inactive, so an inactive item gets no player effect until
            // SetTexture runs again.
            if (!this.gameObject.activeInHierarchy)
                return;
            var find_effect = _effectList.Find(f => f.name == GearMainGameGroup.PlayerEffect);
            if (find_effect == null)
            {
                var effect = group.GetEffect(GearMainGameGroup.PlayerEffect);
                try
                {
                    // If parenting throws, the pooled object is destroyed instead of returned, and
                    // nothing is added to the list.
                    this.sub.gameObject.SetParentAndLayer(effect);
                }
                catch
                {
                    UnityEngine.Object.Destroy(effect);
                    return;
                }
                effect.transform.localPosition = UnityEngine.Vector3.one;
                effect.SetActive(true);
                _effectList.Add(effect);
            }
            else
            {
                find_effect.transform.localPosition = UnityEngine.Vector3.one;
                find_effect.SetActive(true);
            }
        }

        /// <summary>
        /// Attaches a pooled effect by key under the item root when isPos is true, otherwise under
        /// Sub. When the key is already present, the existing object is moved back to (1,1,1) and
        /// toggled off and on so it plays again rather than stacking a duplicate.
        /// </summary>
        public void AddEffect(string str, bool isPos = false)
        {
            if (!this.gameObject.activeInHierarchy)
                return;
            var find_effect = _effectList.Find(f => f.name == str);
            if (find_effect == null)
            {
                var effect = group.GetEffect(str);
                try
                {
                    if (isPos)
                    {
                        this.gameObject.SetParentAndLayer(effect);
                    }
                    else
                    {
                        this.sub.gameObject.SetParentAndLayer(effect);
                    }
                }
                catch
                {
                    UnityEngine.Object.Destroy(effect);
                    return;
                }
                effect.transform.localPosition = UnityEngine.Vector3.one;
                effect.SetActive(true);
                _effectList.Add(effect);
            }
            else
            {
                find_effect.transform.localPosition = UnityEngine.Vector3.one;
                find_effect.SetActive(false);
                find_effect.SetActive(true);
            }

        }

        /// <summary>
        /// Walks backwards so that removing an entry does not shift the ones still to be visited;
        /// every entry with the name goes back to the group, not just the first.
        /// </summary>
        public void RemoveEffect(string str)
        {
            for (int i = _effectList.Count - 1; i >= 0; i--)
            {
                var f = _effectList[i];
                if (f.name == str)
                {
                    _effectList.Remove(f);
                    group.ToEffect(f);
                }
            }
        }

        /// <summary>
        /// Does nothing, list included, when group is null, so entries stay listed until a group is
        /// assigned.
        /// </summary>
        public void RemoveAllEffect()
        {
            if(group != null)
            {
                for (int i = 0; i < _effectList.Count; i++)
                {
                    group.ToEffect(_effectList[i]);
                }
                _effectList.Clear();
            }

        }

        /// <summary>
        /// A p of 0 uses the kit's base icon; any other p picks sub icon p minus 1, so p 1 gives
        /// index 0. An unknown kit id leaves icon and arrow as they were.
        /// </summary>
        public void SetKitsTex(uint kitsId, uint p)
        {
            var kitsDef = Dalnoro.Defined.GearDefined.GetInstance().GetKitsDef(kitsId);
            if(kitsDef != null)
            {
                InitIcon();
                _arrow.gameObject.SetActive(false);
                if (p != 0)
                {
                    _icon.Init(HotfixAssetChildPath.IconGear, kitsDef.IconSub((int)p - 1));
                }
                else
                {
                    _icon.Init(HotfixAssetChildPath.IconGear, kitsDef.icon);
                }
            }
        }

        public override void OnDestory()
        {

        }


        public override void OnDisable()
        {
            // Undoes OnEnable's subscription, clears the icon and returns every effect to the
            // pool, so a re-enabled item starts without effects.
            UIEventListener.Get(sub.gameObject).onClick -= OnItemClick;
            if (_icon != null)
            {
                _icon.Clear();
            }
            if (group != null)
            {
                for (int i = 0; i < _effectList.Count; i++)
                {
                    group.ToEffect(_effectList[i]);
                }
                _effectList.Clear();
            }

        }


        public override void OnEnable()
        {
            UIEventListener.Get(sub.gameObject).onClick += OnItemClick;
        }

        /// <summary>
        /// For fight units the shared suspend flag blocks further clicks and is set before the info
        /// panel opens. Point definitions react only while GearFightManager.index is 0: type 3
        /// opens the info panel, and type 2 opens the set panel with startPos after
        /// GearManager.IsOpen(true) agrees.
        /// </summary>
        private void OnItemClick(UnityEngine.GameObject go)
        {
            if (_fight != null)
            {
                if (GearFightManager.suspend)
                {
                    return;
                }
                if (3 == _fight.type)
                {
                    GearFightManager.suspend = true;
                    UIManager.ShowModule(HotfixUIModuleName.GearInfoPanel, _fight);
                }
                else
                if (2 == _fight.type)
                {
                    GearFightManager.suspend = true;
                    UIManager.ShowModule(HotfixUIModuleName.GearInfoPanel, _fight);
                }
            }
            else
            {
                if (GearFightManager.index == 0)
                {
                    //设置
                    if (_pointDef != null)
                    {
                        if (_pointDef.type == 3)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.GearInfoPanel, _pointDef);
                            return;
                        }
                        else if (_pointDef.type == 2)
                        {
                            if (!GearManager.IsOpen(true))
                            {
                                return;
                            }
                            UIManager.ShowModule(HotfixUIModuleName.GearSetPanel, startPos);
                        }
                    }

                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Rotates and scales Pos around the node and moves Sub along its local y; with angle 90
        /// and y 50, Sub sits 50 units along Pos's rotated axis.
        /// </summary>
        public void SetPos(int angle, float y, float size)
        {
            var l = sub.localPosition;
            l.y = y;
            sub.localPosition = l;
            pos.localScale = new UnityEngine.Vector3(size, size, 1);
            pos.localRotation = UnityEngine.Quaternion.Euler(0, 0, angle);
            //子级不受夫层影响
            sub.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
        }


    }
}
