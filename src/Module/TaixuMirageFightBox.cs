/*
 * Fills a scrollable grid of item icons with the rewards tied to a TaixuMirage fight event. Init
 * reads the first id in the event's id list as a drop id and shows that drop's non-empty entries.
 * When the id list is empty and the guide flag is set, it shows the rewards of the fixed guide
 * award instead. Icon components are kept by slot in _iconList and reused across calls, and slots
 * beyond the current count are hidden rather than removed. Awake must run before Init, since Init
 * uses the grid and scroll view that Awake finds.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
namespace Dalnoro.Module
{
    public class TaixuMirageFightBox:IGameHotFixItemInterface
    {
        /// <summary>
        /// Icons by slot index. Init reuses slot i when it exists and appends otherwise, so this
        /// class only ever adds to the list.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        UIGrid _grid;
        UIScrollView _sv;
        IconLoad _icon;

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
        }

        public void Init(TaixuMirageFightInfo fightInfo)
        {
            if (fightInfo.idList.Count > 0)
            {
                // Only the first id is read here; any further ids in the list are ignored.
                uint dropId = (uint)fightInfo.idList[0];
                var drops = DropDefined.GetInstance().GetDropDefinitionList(dropId);
                if (drops != null)
                {
                    // Empty entries are removed first so that icon slots line up with drops. For
                    // example, 5 entries with 2 empty give 3 icons, and the loop below hides slots
                    // 3 onward.
                    drops = drops.FindAll(p => !p.isEmpty);
                    for (int i = 0; i < drops.Count; i++)
                    {
                        var def = drops[i].GetDropDefinitionSpecificData();
                        CommonIcon com = null;
                        // An existing slot may have been hidden by an earlier call, so it is
                        // switched back on before it is filled.
                        if (i < _iconList.Count)
                        {
                            com = _iconList[i];
                            com.gameObject.SetActive(true);
                        }
                        else
                        {
                            // New icons come from the shared icon cache and are attached under the
                            // grid. They are appended so that slot i stays at index i.
                            com = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                            _iconList.Add(com);
                        }
                        com.SetSize(85, 85);
                        // Forwards drags that start on the icon to the scroll view, so the list
                        // can be dragged from any icon.
                        com.AddComponent<UIDragScrollView>();
                        UIUtil.UpdateIconShow(com, def.itemId, def.type, def.number, false, com.gameObject, TipsTriggerType.NONE);
                    }
                    // Hides the slots left over from a longer earlier list.
                    for (int i = drops.Count; i < _iconList.Count; i++)
                    {
                        _iconList[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    // With no drop list, every child under the grid is hidden, not only the
                    // tracked icons.
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
                // Runs after the show/hide pass so the layout and the scroll start reflect the
                // final set of visible icons.
                _grid.Reposition();
                _sv.ResetPosition();
            }
            else if(TaixuMirageManager.isGuide)//引导战斗需要特殊处理
            {
                // Guide fights carry no ids, so a fixed award id is used as the reward source.
                uint guideAwardId = HotProjectDefined.taixuGuideAwardId;
                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(guideAwardId);
                if (awardDef != null && awardDef.reward != null)
                {
                    for (int i = 0; i < awardDef.reward.Count; i++)
                    {
                        var def = awardDef.reward[i];

                        CommonIcon com = null;
                        if (i < _iconList.Count)
                        {
                            com = _iconList[i];
                            com.gameObject.SetActive(true);
                        }
                        else
                        {
                            com = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                            _iconList.Add(com);
                        }
                        // Award entries supply id, type and count where drop data supplies itemId,
                        // type and number.
                        UIUtil.UpdateIconShow(com, def.id, def.type, def.count, false, com.gameObject);
                    }
                    for (int i = awardDef.reward.Count; i < _iconList.Count; i++)
                    {
                        _iconList[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    NGUITools.SetActiveChildren(_grid.gameObject, false);
                }
                _grid.Reposition();
                _sv.ResetPosition();
            }

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Passes the disable step on to the icon list; what that does is defined by ListCache.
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
