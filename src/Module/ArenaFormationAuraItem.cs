/*
 * Formation aura badge. Init copies the lineup, and GetNum works out which AuraDefined entries the
 * lineup's camp mix satisfies. RefreshUI then shows one, two or three aura icons plus the first
 * aura's effect, or a placeholder when none apply. Icons and the effect load asynchronously, and
 * each display slot has its own callback so pending loads can be cancelled on redraw or disable.
 * Clicking the badge opens AuraListPanel with the lineup.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using System.Linq;
using System.Collections.Generic;
using System;
using Qingame.Utils;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
    public class ArenaFormationAuraItem : IGameHotFixItemInterface
    {
        UITexture _tex;

        GameObject two;
        UITexture twoTex1;
        UITexture twoTex2;

        GameObject three;
        UITexture threeTex1;
        UITexture threeTex2;
        UITexture threeTex3;

        GameObject _effect;
        /// <summary>
        /// _effectReadyId is the id of the load in flight; _effectId is the id of the attached
        /// effect, copied over in OnEffectComplate. Comparing against _effectId avoids reloading
        /// the same effect.
        /// </summary>
        uint _effectReadyId = 0;
        uint _effectId = 0;

        GameObject _noBg;

        /// <summary>
        /// Set at the end of Awake, so Init can run Awake itself when it is called first.
        /// </summary>
        bool isAwaked = false;

        /// <summary>
        /// Lineup snapshot. Null entries are kept and skipped when counting, and the list is
        /// cleared in OnDisable.
        /// </summary>
        public List<HeroInfo> tempHeroList = new List<HeroInfo>(); //所有上阵的英雄

        public override void Awake()
        {
            _tex = transform.Find("Texture").GetComponent<UITexture>();
            _noBg = transform.Find("AuraBg").gameObject;

            two = transform.Find("Two").gameObject;
            twoTex1 = two.transform.Find("Texture2_1").GetComponent<UITexture>();
            twoTex2 = two.transform.Find("Texture2_2").GetComponent<UITexture>();

            three = transform.Find("Three").gameObject;
            threeTex1 = three.transform.Find("Texture3_1").GetComponent<UITexture>();
            threeTex2 = three.transform.Find("Texture3_2").GetComponent<UITexture>();
            threeTex3 = three.transform.Find("Texture3_3").GetComponent<UITexture>();

            isAwaked = true;
        }

        public void Init(List<HeroInfo> unitList)
        {
            // Copied into this list rather than keeping the caller's list, so later changes there
            // don't reach the badge.
            tempHeroList.Clear();
            if (unitList != null)
            {
                tempHeroList.AddRange(unitList);
            }

            if (!isAwaked)
            {
                Awake();
            }

            RefreshArua();
        }

        void RefreshArua()
        {
            RefreshUI(GetNum());
        }

        /// <summary>
        /// 计算光环的有效性—bug288,允许多个相同的有效
        /// </summary>
        /// <returns></returns>
        public List<AuraDefinition> GetNum()
        {
            // temp follows the current definition's group; beforeGroup holds the group of the last
            // activated definition.
            int temp = -1;
            Dictionary<byte, int> campDic = new Dictionary<byte, int>();
            int campNum = 0;
            int heroNum = 0;
            int beforeGroup = -1;
            List<AuraDefinition> tempDef = new List<AuraDefinition>();

            // Counts non-null heroes and heroes per camp; campNum is the number of distinct camps.
            // For example, camps 1, 1, 2 and a null give heroNum 3, campDic {1:2, 2:1} and campNum
            // 2.
            for (int i = 0; i < tempHeroList.Count; i++)
            {
                HeroInfo hero = tempHeroList[i];
                if (hero == null) continue;
                heroNum++;
                if (campDic.ContainsKey(hero.definition.camp))
                {
                    campDic[hero.definition.camp] += 1;
                }
                else
                {
                    campDic[hero.definition.camp] = 1;
                    campNum += 1;
                }
            }
            List<AuraDefinition> defList = AuraDefined.GetInstance().list;
            for (int i = 0; i < defList.Count; i++)
            {
                AuraDefinition def = defList[i];
                bool isActive = false;
                // Cheap checks come first. A definition is skipped if its group equals the last
                // activated one, or if it needs more camps or heroes than the lineup has. needNum
                // is indexed in step with needCamp, so it must be at least as long.
                if (def.group != beforeGroup && def.needCamp.Length <= campNum && def.allNum <= heroNum)//符合数量
                {
                    isActive = true;
                    for (int j = 0; j < def.needCamp.Length; j++)
                    {
                        // Each required camp must reach its needed count. With the lineup above,
                        // needCamp {1,2} with needNum {2,1} passes, while needNum {3,1} fails.
                        if (!campDic.ContainsKey(def.needCamp[j]) || campDic[def.needCamp[j]] < def.needNum[j])
                        {
                            isActive = false;
                            break;
                        }
                    }
                }
                if (temp != def.group)
                {
                    temp = def.group;
                }
                // Results stay in AuraDefined list order. With a group's definitions listed
                // together, only the first passing one in that group is kept.
                if (isActive)
                {
                    tempDef.Add(def);
                    beforeGroup = temp;
                }
            }

            return tempDef;
        }

        /// <summary>
        /// Hides all layouts and unregisters tips first, so each call starts from a blank state.
        /// </summary>
        public void RefreshUI(List<AuraDefinition> defList)
        {
            _tex.gameObject.SetActive(false);
            two.gameObject.SetActive(false);
            three.gameObject.SetActive(false);
            TipsManager.UnRegister(gameObject);

            if (defList != null && defList.Count > 0)
            {
                AuraDefinition displayDef = defList[0];
                // Cancels every pending icon load, so a slower earlier request can't overwrite the
                // textures chosen now.
                AssetManager.iconLoader.CancelLoad(OnComplate);

                AssetManager.iconLoader.CancelLoad(OnComplateTwoTex1);
                AssetManager.iconLoader.CancelLoad(OnComplateTwoTex2);

                AssetManager.iconLoader.CancelLoad(OnComplateThreeTex1);
                AssetManager.iconLoader.CancelLoad(OnComplateThreeTex2);
                AssetManager.iconLoader.CancelLoad(OnComplateThreeTex3);

                // The layout is chosen by count. More than three definitions activate no layout,
                // and _noBg is still hidden.
                if (defList.Count == 1)
                {
                    _tex.gameObject.SetActive(true);
                    AssetManager.iconLoader.Load("Icon/Aura", displayDef.iconId, OnComplate);
                }
                else if (defList.Count == 2)
                {
                    two.SetActive(true);
                    AssetManager.iconLoader.Load("Icon/Aura", defList[0].iconId, OnComplateTwoTex1);
                    AssetManager.iconLoader.Load("Icon/Aura", defList[1].iconId, OnComplateTwoTex2);
                }
                else if (defList.Count == 3)
                {
                    three.SetActive(true);
                    AssetManager.iconLoader.Load("Icon/Aura", defList[0].iconId, OnComplateThreeTex1);
                    AssetManager.iconLoader.Load("Icon/Aura", defList[1].iconId, OnComplateThreeTex2);
                    AssetManager.iconLoader.Load("Icon/Aura", defList[2].iconId, OnComplateThreeTex3);
                }

                // Only the first definition drives the effect. A load starts only when no effect
                // exists or its id differs, and any older load is cancelled so that just the
                // newest one completes.
                if (displayDef.effectId != 0)
                {
                    if (_effect == null || displayDef.effectId != _effectId)
                    {
                        _effectReadyId = displayDef.effectId;
                        AssetManager.effectLoader.CancelLoad(OnEffectComplate);
                        AssetManager.effectLoader.LoadInstance("Effect", displayDef.effectId, OnEffectComplate);
                    }
                }
                else
                {
                    AssetManager.effectLoader.CancelLoad(OnEffectComplate);
                    if (_effect != null)
                    {
                        UnityEngine.Object.Destroy(_effect);
                        _effect = null;
                    }
                }
                _noBg.SetActive(false);
            }
            else//为空-none
            {
                // No aura: drops any pending or attached effect, clears the single texture and
                // shows the placeholder background.
                AssetManager.effectLoader.CancelLoad(OnEffectComplate);
                if (_effect != null)
                {
                    UnityEngine.Object.Destroy(_effect);
                    _effect = null;
                }
                _tex.mainTexture = null;
                _noBg.SetActive(true);
            }
        }

        /// <summary>
        /// Takes over the loaded instance: destroys the old effect, records the requested id and
        /// parents the new one under the badge. The layer is copied so cameras that draw the badge
        /// also draw the effect. The scale is the texture's pixel size; for example, a 64x64
        /// texture gives (64, 64, 64).
        /// </summary>
        void OnEffectComplate(GameObject go)
        {
            if (_effect != null)
            {
                UnityEngine.Object.Destroy(_effect);
                _effect = null;
            }
            _effectId = _effectReadyId;
            _effect = go;
            TransformUtil.SetParent(gameObject, _effect, -1);
            _effect.layer = gameObject.layer;
            if (_effect.GetComponent<EffectSortingOrder>() == null)
            {
                _effect.AddComponent<EffectSortingOrder>();
            }
            _effect.transform.localPosition = Vector3.zero;
            _effect.transform.localScale = new Vector3(_tex.width, _tex.height, _tex.height);
        }

        #region Callback
        /// <summary>
        /// Each callback writes only to its own texture, which lets RefreshUI and OnDisable cancel
        /// them one by one.
        /// </summary>
        void OnComplate(Texture2D obj)
        {
            _tex.mainTexture = obj;
        }

        void OnComplateTwoTex1(Texture2D obj)
        {
            twoTex1.mainTexture = obj;
        }

        void OnComplateTwoTex2(Texture2D obj)
        {
            twoTex2.mainTexture = obj;
        }

        void OnComplateThreeTex1(Texture2D obj)
        {
            threeTex1.mainTexture = obj;
        }

        void OnComplateThreeTex2(Texture2D obj)
        {
            threeTex2.mainTexture = obj;
        }

        void OnComplateThreeTex3(Texture2D obj)
        {
            threeTex3.mainTexture = obj;
        }
        #endregion

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Cancels every load and the click handler, so no callback touches a disabled item. The
        /// lineup is cleared, so Init must run again before a click shows heroes.
        /// </summary>
        public override void OnDisable()
        {
            AssetManager.iconLoader.CancelLoad(OnComplate);
            AssetManager.iconLoader.CancelLoad(OnComplateTwoTex1);
            AssetManager.iconLoader.CancelLoad(OnComplateTwoTex2);
            AssetManager.iconLoader.CancelLoad(OnComplateThreeTex1);
            AssetManager.iconLoader.CancelLoad(OnComplateThreeTex2);
            AssetManager.iconLoader.CancelLoad(OnComplateThreeTex3);
            AssetManager.effectLoader.CancelLoad(OnEffectComplate);
            UIEventListener.Get(gameObject).onClick -= OnItemClick;

            tempHeroList.Clear();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        /// <summary>
        /// Passes the field's list itself, not a copy.
        /// </summary>
        void OnItemClick(GameObject go)
        {
            UIManager.ShowModule("AuraListPanel", tempHeroList);
        }

        public override void Start()
        {

        }
    }
}
