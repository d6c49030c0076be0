/*
 * Lays out a scrolling row of level doors from a fractional drag value. It uses a fixed pool of
 * five door items placed along five anchor slots. Awake builds the pool and records each slot's
 * position and scale, and Init must supply the level list before ShowDoors runs. ShowDoors turns
 * the drag value into a window of visible indices: RecycleItem returns doors outside the window to
 * the pool, CheckAndShow binds pooled doors to new indices, and UpdateItemPos places each shown
 * door between slots and sets its draw order and fade. _showdoors and _showdoorDic track the same
 * bound doors, one as a list and one keyed by level index.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
public class VirtualDreamLandDoorGroup : IGameHotFixItemInterface
{
    /// <summary>
    /// Anchor positions and scales captured in Awake; entry k comes from PanelMen(k+1), so index 0
    /// is the first slot.
    /// </summary>
    public List<Vector3> doorPosList = new List<Vector3>();
    public List<Vector3> doorScaleList = new List<Vector3>();

    private List<VirtualDreamlandDoor> _doorList = new List<VirtualDreamlandDoor>();
    private List<VirtualDreamlandDoor> _showdoors = new List<VirtualDreamlandDoor>();
    private Stack<VirtualDreamlandDoor> _doorsPool = new Stack<VirtualDreamlandDoor>();
    /// <summary>
    /// Maps a level index to its bound door; RecycleItem and CheckAndShow keep it in step with
    /// _showdoors.
    /// </summary>
    private Dictionary<int, VirtualDreamlandDoor> _showdoorDic = new Dictionary<int, VirtualDreamlandDoor>();


    private List<LevelDefinition> info;
    /// <summary>
    /// The current level passed to each door's ShowLevel; UpdateAll reapplies it to every shown
    /// door.
    /// </summary>
    public LevelDefinition curDef;

    public TextureMount textureMount;
    GameObject prefab;
    int curShowIndex;

    public void Init(List<LevelDefinition> levelDefinitions)
    {
        info = levelDefinitions;
    }

    public override void Awake()
    {
        // Covers the five slots PanelMen1 to PanelMen5. The panel order is 6 - i, so slot 1 gets 5
        // and slot 5 gets 1.
        for(int i = 1; i < 6; i++)
        {
            UIUtil.UpdatePanelOrder(this.transform.Find("PanelMen" + i.ToString()).GetComponent<UIPanel>(), 6 - i);
            var item = this.transform.Find("PanelMen" + i.ToString() + "/Men0" + i.ToString()).AddComponent<HotfixItem>();
            item.InitWithHotfixName("VirtualDreamlandDoor");
            doorPosList.Add(item.transform.localPosition);
            doorScaleList.Add(item.transform.localScale);
            // Every door starts in the pool and hidden; _doorList keeps all five whatever their
            // pool state.
            _doorsPool.Push(item.panel as VirtualDreamlandDoor);
            _doorList.Add(item.panel as VirtualDreamlandDoor);
            item.gameObject.SetActive(false);
        }
    }

    public void SetTex(string key)
    {
        if(textureMount != null)
        {
            // The texture goes to all five doors, pooled ones included, so a door keeps its skin
            // when reused. A missing mount or an unknown key does nothing.
            var tex = textureMount.GetTexture(key);
            if(tex != null)
            {
                for(int i = 0;i < _doorList.Count; i++)
                {
                    _doorList[i].SetTex(tex,key);
                }
            }

        }
    }

    public VirtualDreamlandDoor GetItem()
    {
        // Returns null when every door is in use; callers then skip binding that index.
        if (_doorsPool.Count == 0)
        {
            Debug.LogError("---");
            return null;
        }
        return _doorsPool.Pop();

    }

    //---获取刷新显示    
    public void ShowDoors(float dragValue)
    {
        // Adding 0.1 before flooring absorbs float error: 2.95 gives 3 and 1.999 gives 2.
        curShowIndex = Mathf.FloorToInt(dragValue + 0.1f);

        if (curShowIndex < 0)
        {
            curShowIndex = 0;
        }
        // Clamped to the last level. With an empty list this leaves -1, and the window below is
        // then empty.
        if (curShowIndex >= info.Count)     
        {
            curShowIndex = info.Count - 1;
        }

        // The window runs from one level behind to three ahead, at most five doors to match the
        // pool. With current index 3 of 10 levels it shows 2..6; with current index 0 it shows
        // 0..3.
        int minShowIndex = Mathf.Max(curShowIndex - 1, 0);
        int maxShowIndex = Mathf.Min(curShowIndex + 3, info.Count - 1);

        // Recycling runs first so freed doors are back in the pool before new indices claim them.
        RecycleItem(minShowIndex, maxShowIndex);

        //---显示新出现的item     
        CheckAndShow(minShowIndex, maxShowIndex);

        UpdateItemPos(dragValue, minShowIndex, minShowIndex);
    }

    //---更新item坐标，以及可能需要的刷新等操作     
    public void UpdateItemPos(float dragValue, int minShowIndex, int maxShowIndex)
    {
        //---显示各个门的坐标     
        int posCount = 5;

        // Each slot covers a fifth of the 0..1 track.
        float pos = 1.0f / posCount;

        foreach (VirtualDreamlandDoor door in _showdoors)
        {
            if (door.DataIndex >= 0 && door.DataIndex < info.Count)
            {
                door.gameObject.SetActive(true);

                // Maps a door onto the track: DataIndex 3 at drag 2 gives (3+2-2)*0.2 = 0.6, which
                // is then clamped into [0.001, 0.999].
                float addValue = (door.DataIndex + 2 - dragValue) * pos;
                addValue = Mathf.Max(0.001f, addValue);
                addValue = Mathf.Min(0.999f, addValue);
                //---浮点数有精度误差，加上0.1后再向下取整     
                int i = Mathf.FloorToInt((addValue + 0.1f) / pos) - 1;

                float percent = 0;
                // i is -1 only when addValue is below 0.1, and percent is then negative. For
                // example, 0.001 gives about -0.495, which places the door beyond slot 0 on the
                // side away from slot 1.
                if (i < 0)
                {
                    percent = (addValue + 0.1f) % pos * posCount - 1;
                    door.transform.localPosition = (1 - percent) * doorPosList[i + 1] + percent * doorPosList[i + 2];
                    door.transform.localScale = (1 - percent) * doorScaleList[i + 1] + percent * doorScaleList[i + 2];
                }
                else if (i < posCount - 1)
                {
                    percent = (addValue + 0.1f) % pos * posCount;
                    door.transform.localPosition = (1 - percent) * doorPosList[i] + percent * doorPosList[i + 1];
                    door.transform.localScale = (1 - percent) * doorScaleList[i] + percent * doorScaleList[i + 1];
                }
                else
                {
                    percent = (addValue + 0.1f) % pos * posCount + 1;
                    // From i = 4, that is addValue 0.9 and up, the door is pinned to the last
                    // slot.
                    door.transform.localPosition = doorPosList[posCount - 1];
                    door.transform.localScale = doorScaleList[posCount - 1];
                }
                // Scale is held at 0.01 or more, so a door placed beyond slot 0 never collapses to
                // zero or goes negative.
                if (door.transform.localScale.x < 0.001f)
                {
                    door.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                }

                var monster = VirtualDreamLandDoorGroup.GetBoss(info[door.DataIndex]);
                if (monster != null)
                {
                    door.ShowModel(monster.unitId, monster.rank);
                }
                else
                {
                    door.Clear();
                }

                // Lower indices draw above higher ones: at drag 2.3, DataIndex 3 gives (2+5-3)*2 =
                // 8 and DataIndex 4 gives 6.
                UIUtil.UpdatePanelOrder(door.transform.parent.GetComponent<UIPanel>(), (Mathf.FloorToInt(dragValue)+ 5 - door.DataIndex) * 2);


                // Doors more than one level behind fade out: at drag 3.5, DataIndex 2 gets alpha 2
                // - 1.5 = 0.5. Doors past drag + 2 fade the same way: at drag 1.5, DataIndex 4
                // gets 0.5. SetAlpha clamps the result.
                if (door.DataIndex < dragValue - 1)
                {
                    door.SetAlpha(door.DataIndex - (dragValue - 2));//开始隐藏     
                }
                else if (door.DataIndex > dragValue - 3 + posCount)
                {
                    door.SetAlpha(dragValue - 2 + posCount - door.DataIndex);
                }
                else
                {
                    door.SetAlpha(1);//一直显示     
                }
            }
            else
            {
                // A door without a valid index is cleared and hidden.
                door.Clear();
                door.gameObject.SetActive(false);
            }
        }


    }

    public static MonsterDefinition GetBoss(LevelDefinition levelDef)
    {
        // Scans waves in order, then the spawners in each wave, and returns the first non-null
        // monster definition; returns null when the level has none.
        if (levelDef != null)
        {
            if (levelDef.waveList != null)
            {
                for (int i = 0; i < levelDef.waveList.Length; i++)
                {
                    var wave = levelDef.waveList[i];
                    if (wave != null)
                    {
                        if (wave.spawnerList != null)
                        {
                            for (int j = 0; j < wave.spawnerList.Length; j++)
                            {
                                var spawner = wave.spawnerList[j];
                                if (spawner != null)
                                {
                                    if (spawner.monsterDef != null)
                                    {
                                        return spawner.monsterDef;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    public void RecycleItem(int minShowIndex, int maxShowIndex)
    {
        // Walks backwards so RemoveAt does not skip the next entry. Doors go back to the pool
        // hidden, and their DataIndex is left as it was.
        for (int i = _showdoors.Count - 1; i >= 0; i--)
        {
            if (_showdoors[i].DataIndex < minShowIndex || _showdoors[i].DataIndex > maxShowIndex)
            {

                _doorsPool.Push(_showdoors[i]);
                _showdoors[i].gameObject.SetActive(false);
                _showdoorDic.Remove(_showdoors[i].DataIndex);
                _showdoors.RemoveAt(i);
            }
        }
    }

    public void UpdateAll()
    {
        // Rebuilds the boss model and level styling on every bound door so they all reflect the
        // current curDef.
        foreach (var door in _showdoors)
        {
            var monster = VirtualDreamLandDoorGroup.GetBoss(info[door.DataIndex]);
            if (monster != null)
            {
                door.ShowModel(monster.unitId, monster.rank);
            }
            else
            {
                door.Clear();
            }
            var levelDef = info[door.DataIndex];
            door.ShowLevel(levelDef, curDef);
        }
    }

    public void CheckAndShow(int minShowIndex, int maxShowIndex)
    {

        // Indices already in the dictionary keep their door; the others take one from the pool.
        for (int i = minShowIndex; i <= maxShowIndex; i++)
        {
            VirtualDreamlandDoor door = null;
            if (_showdoorDic.TryGetValue(i, out door))
            {
                if (door == null)
                {
                    Debug.LogError("字典返回为空");
                    door = GetItem();
                    if (door != null)
                    {
                        door.gameObject.SetActive(true);
                        _showdoorDic.Add(i, door);
                        _showdoors.Add(door);
                        var levelDef = info[i];



                        var monster = VirtualDreamLandDoorGroup.GetBoss(info[i]);
                        if (monster != null)
                        {

                            door.ShowModel(monster.unitId, monster.rank);
                        }
                        else
                        {
                            door.Clear();
                        }

                        door.DataIndex = i;
                        door.ShowLevel(levelDef, curDef);

                    }
                }
            }
            else
            {
                // If the pool is empty, this index stays unbound until a later call.
                door = GetItem();
                if (door != null)
                {
                    door.gameObject.SetActive(true);
                    _showdoorDic.Add(i, door);
                    _showdoors.Add(door);
                    var levelDef = info[i];

                    var monster = VirtualDreamLandDoorGroup.GetBoss(info[i]);
                    if (monster != null)
                    {
                        door.ShowModel(monster.unitId, monster.rank);
                    }
                    else
                    {
                        door.Clear();
                    }


                    // DataIndex is set here, before ShowLevel, because UpdateItemPos later uses it
                    // for layout.
                    door.DataIndex = i;
                    door.ShowLevel(levelDef, curDef);
                }

            }
        }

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
