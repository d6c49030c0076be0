/*
 * Pools fight unit GameObjects across fight setups, keyed by resource id, and keeps a
 * call-frequency counter. CreateGameObject hands out a pooled object when one exists for the
 * resId; otherwise the stored original builds the unit and its GameObject is recorded. Each
 * CreateUnit first makes the previous round's objects available, runs the original, then destroys
 * whatever was not reused. SetIndex raises index when CreateUnit calls come close together, and
 * DisableAll calls AssetManager's private OnLowMemory once index passes 15. HotfixDisable
 * deactivates all pooled objects and ClearAll destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.App.Unit;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.Sound;
using Dalnoro.App.Effect;
using Dalnoro.Mount;
using System.Collections;
using wxb;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Pool entry for one resource id. list holds objects free for reuse during the current
    /// CreateUnit. newList holds objects handed out or created since then, and these become free at
    /// the next CreateUnit.
    /// </summary>
    public class AdventureFightPoolInfo
    {
        public uint resId;
        public List<GameObject> list = new List<GameObject>();
        public List<GameObject> newList = new List<GameObject>();
    }
    [AutoInitAndRelease]
    [ReplaceType(typeof(MainFightSceneHandler))]
    class HotMainFightSceneHandler
    {
        private static wxb.Hotfix __Hotfix_CreateGameObject;
        private static wxb.Hotfix __Hotfix_CreateUnit;
        /// <summary>
        /// Pending deferred deactivation started by HotfixDisable; CreateUnit and ClearAll stop it
        /// so it does not deactivate objects that are about to be reused.
        /// </summary>
        private static Coroutine _disableCoroutine;

        /// <summary>
        /// Time.time of the last CreateUnit. -100 makes the first call after a reset change
        /// nothing: at Time.time 10 the gap is 110, which matches no branch in SetIndex.
        /// </summary>
        public static float _time = -100;
        public static int index = 0;
        public static List<AdventureFightPoolInfo> pooList = new List<AdventureFightPoolInfo>();
        [ReplaceFunction]
        public static void DisableAll(MainFightSceneHandler mainFight)
        {
            try
            {
                // The release runs once index reaches 16 and the count restarts at 0. The empty
                // catch keeps a failing reflective call from stopping the cleanup below.
                if (index > 15)
                {
                    index = 0;
                    ClassPrivateTool.CallStaticMethod(typeof(AssetManager), "OnLowMemory");
                }
            }
            catch
            {
            }

            // For each unit with a live GameObject, RefreshInit runs and the UnitShadow,
            // PrefabFilp and unit components are destroyed. The GameObject itself is kept, so
            // pooled objects survive for CreateGameObject.
            if (FightUnitManager.list.Count > 0)
            {
                for (var i = 0; i < FightUnitManager.list.Count; i++)
                {
                    var unit = FightUnitManager.list[i];
                    if (unit != null)
                    {
                        if (unit.gameObject != null)
                        {
                            unit.RefreshInit();

                            var shadow = unit.GetComponent<UnitShadow>();
                            if (shadow != null)
                            {
                                GameObject.Destroy(shadow);
                            }

                            var pf = unit.GetComponent<PrefabFilp>();
                            if (pf != null)
                            {
                                GameObject.Destroy(pf);
                            }
                            GameObject.Destroy(unit);
                        }
                        else
                        {
                            GameObject.Destroy(unit.gameObject);
                        }
                    }
                }
            }

            FightUnitManager.Clear();
            FightEffectManager.Clear();
            SoundManager.ClearSkillSound();
        }

        /// <summary>
        /// Reuse path: takes the first free object for resId, activates it, resets its rotation,
        /// adds a new FightHeroMobile, and moves the object from list to newList.
        /// </summary>
        [ReplaceFunction]
        public static void CreateGameObject(MainFightSceneHandler mainFight, FightUnitInfo info, uint resId, Vector2 position, bool isFight)
        {
            GameObject unitObject = null;
            var poolInfo = GetPoolInfo(resId);
            if (poolInfo != null && poolInfo.list.Count > 0)
            {
                unitObject = poolInfo.list[0];
                unitObject.SetActive(true);
                unitObject.transform.localRotation = Quaternion.identity;
                FightHeroMobile hero = unitObject.AddComponent<FightHeroMobile>();
                hero.Init(info, position, FightUnitManager.scalingRatio);

                FightUnitManager.AddToFight(hero);

                poolInfo.list.RemoveAt(0);
                poolInfo.newList.Add(unitObject);
            }
            else
            {
                // Fallback path: the original builds the unit, which is then looked up by
                // info.cellIndex and recorded in newList, creating the pool entry on first use. If
                // no unit is found at that place, nothing is pooled.
                __Hotfix_CreateGameObject.Invoke(mainFight, info, resId, position, isFight);

                var unit = FightUnitManager.GetUnitByPlace(info.cellIndex);
                if (unit != null)
                {
                    poolInfo = GetPoolInfo(resId);
                    if (poolInfo == null)
                    {
                        poolInfo = new AdventureFightPoolInfo();
                        poolInfo.resId = resId;
                        pooList.Add(poolInfo);
                    }
                    poolInfo.newList.Add(unit.gameObject);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with this id, or null.
        /// </summary>
        static AdventureFightPoolInfo GetPoolInfo(uint resId)
        {
            return pooList.Find(p => p.resId == resId);
        }

        /// <summary>
        /// The order matters. The deferred deactivation is cancelled first, so it cannot hide
        /// reused objects. Last round's newList then becomes this round's list, and pools with
        /// nothing in them are dropped. The original runs, and objects taken through
        /// CreateGameObject move to newList. Anything still in list is moved far off-screen and
        /// destroyed. For example, 3 pooled objects for one resId with 2 units of it created leaves
        /// 2 in newList and destroys 1.
        /// </summary>
        [ReplaceFunction]
        public static void CreateUnit(MainFightSceneHandler mainFight, List<FightUnitInfo> unitList, List<FightPetInfo> petList, FightLogInfo logInfo)
        {
            if (_disableCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_disableCoroutine);
                _disableCoroutine = null;
            }

            for (int i = 0; i < pooList.Count; i++)
            {
                var poolInfo = pooList[i];
                poolInfo.list.Clear();
                poolInfo.list.AddRange(poolInfo.newList);
                poolInfo.newList.Clear();
            }

            pooList.RemoveAll(p => p.list.Count == 0);

            __Hotfix_CreateUnit.Invoke(mainFight, unitList, petList, logInfo);

            for (int i = 0; i < pooList.Count; i++)
            {
                var poolInfo = pooList[i];
                for (int j = 0; j < poolInfo.list.Count; j++)
                {
                    var unit = poolInfo.list[j];

                    unit.transform.position = new Vector3(-10000, -10000, 0);
                    UnityEngine.Object.Destroy(unit);
                }

                poolInfo.list.Clear();
            }

            SetIndex();
        }

        /// <summary>
        /// Adjusts index by the gap since the previous call: 20 s or less adds 1, 120 to 240 s
        /// subtracts 1, and more than 240 s subtracts 2. A gap between 20 and 120 s leaves it
        /// unchanged, and it never goes below 0. After a reset, seventeen calls 10 s apart reach
        /// 16, because the first call changes nothing.
        /// </summary>
        static void SetIndex()
        {
            try
            {
                if (Time.time - _time <= 20)
                {
                    index++;
                }
                else if (Time.time - _time > 240)
                {
                    index -= 2;
                    if (index <= 0)
                    {
                        index = 0;
                    }
                }
                else if (Time.time - _time >= 120)
                {
                    index--;
                    if (index <= 0)
                    {
                        index = 0;
                    }
                }
                _time = Time.time;
                // Removing before adding keeps a single OnSceneStart subscription however often
                // this runs.
                SceneManager.OnSceneStart -= OnSceneStart;

                SceneManager.OnSceneStart += OnSceneStart;
            }
            catch
            {
                index = 0;
            }
        }

        /// <summary>
        /// On the next scene start the handler unsubscribes itself and resets the counter and
        /// timestamp, so the count only builds up within one scene.
        /// </summary>
        static void OnSceneStart(SceneInfo obj)
        {
            try
            {
                SceneManager.OnSceneStart -= OnSceneStart;

                _time = -100;
                index = 0;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Deactivation is deferred by one frame through Tick, and any pending run is stopped first
        /// so only the latest one happens. Objects stay in their pools and are only set inactive.
        /// </summary>
        public static void HotfixDisable()
        {
            if (_disableCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_disableCoroutine);
            }

            _disableCoroutine = Tick.StartCoroutineInvoke(CoroutineHotfixDisable());
        }

        static IEnumerator CoroutineHotfixDisable()
        {
            yield return null;
            for (int i = 0; i < pooList.Count; i++)
            {
                var poolInfo = pooList[i];
                for (int j = 0; j < poolInfo.list.Count; j++)
                {
                    var unit = poolInfo.list[j];
                    if (unit != null)
                    {
                        unit.SetActive(false);
                    }
                }

                for (int j = 0; j < poolInfo.newList.Count; j++)
                {
                    var unit = poolInfo.newList[j];
                    if (unit != null)
                    {
                        unit.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike HotfixDisable, this destroys every pooled object in both lists and empties them.
        /// The empty entries stay in pooList until the next CreateUnit drops them.
        /// </summary>
        public static void ClearAll()
        {
            if (_disableCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_disableCoroutine);
                _disableCoroutine = null;
            }

            for (int i = 0; i < pooList.Count; i++)
            {
                var poolInfo = pooList[i];
                for (int j = 0; j < poolInfo.list.Count; j++)
                {
                    var unit = poolInfo.list[j];
                    if (unit != null)
                    {
                        unit.transform.position = new Vector3(-10000, -10000, 0);
                        UnityEngine.Object.Destroy(unit);
                    }
                }
                poolInfo.list.Clear();

                for (int j = 0; j < poolInfo.newList.Count; j++)
                {
                    var unit = poolInfo.newList[j];
                    if (unit != null)
                    {
                        unit.transform.position = new Vector3(-10000, -10000, 0);
                        UnityEngine.Object.Destroy(unit);
                    }
                }
                poolInfo.newList.Clear();
            }
        }
    }
}
