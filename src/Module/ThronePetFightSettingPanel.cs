/*
 * Pet formation setting panel. Awake hosts two hotfix sub panels on child objects, the slot view
 * and the pet list, registers the list row prefab and adds a background loader. Init takes a
 * FormationsSettingOpenParm, sorts placed pets to the top, fills both sub panels and loads the
 * fight scene background. Formation state lives in _setting.dataSource: the code here reads only
 * the first entry of each slot's petList and writes at most one, list clicks are decided by
 * PetListPanel_OnItemSelecting, and drags either take a pet out or swap two slots. Saving is left
 * to the setting's onClickPetSave callback.
 */
using System.Collections;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ThronePetFightSettingPanel : IGameHotFixPanelInterface
    {
        private UnityEngine.GameObject _saveButton;
        private UILabel _fightPowerLabel;
        private ThronePetPositionSubPanel _petSubPanel;
        private ThronePetFightSettingListSubPanel _petListPanel;
        private UnityEngine.GameObject _noGrownPetRemind;
        private PrefabMount _prefabMount;
        private FightParam _fightParam;
        private UIDynamicLoader _bgLoader;
        private FormationsSettingOpenParm _setting;

        /// <summary>
        /// init
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = gameObject.GetComponent<PrefabMount>();
            _saveButton = gameObject.transform.Find("SaveButton").gameObject;
            _noGrownPetRemind = gameObject.transform.Find("NoGrownPetRemind").gameObject;
            _fightPowerLabel = gameObject.transform.Find("FightPowerLabel").GetComponent<UILabel>();
            _fightPowerLabel.gameObject.SetActive(false);

            // InitWithHotfixName is given the sub panel's type name and the resulting panel is
            // cast to that type, so a mismatch leaves the field null.
            var fightPositionPanel = base.transform.Find("ChampionPetPositionSubPanel").AddComponent<HotfixItem>();
            fightPositionPanel.InitWithHotfixName(typeof(ThronePetPositionSubPanel).Name);
            _petSubPanel = fightPositionPanel.panel as ThronePetPositionSubPanel;

            var fightSettingListPanel = base.transform.Find("ChampionPetFightSettingListSubPanel").AddComponent<HotfixItem>();
            fightSettingListPanel.InitWithHotfixName(typeof(ThronePetFightSettingListSubPanel).Name);
            _petListPanel = fightSettingListPanel.panel as ThronePetFightSettingListSubPanel;

            var prefab = _prefabMount.GetGameObject("ThronePetFightSettingListItem");
            // The component is added only when missing, so a second Awake does not stack another
            // on the same prefab; it names ThronePetFightSettingListItem as the row's hotfix
            // panel.
            if (prefab.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                var item = prefab.AddComponent<HotfixCurrencyLoopBaseItem>();
                item.hotfixName = typeof(ThronePetFightSettingListItem).Name;
            }


            // The list sub panel configures its scroll view with this prefab on its first Init.
            _petListPanel.itemObject = prefab;

            _bgLoader = base.transform.AddComponent<UIDynamicLoader>();
        }

        /// <summary>
        /// 容器激活时调用
        /// </summary>
        public override void Init(object obj, bool isResume)
        {
            // obj must be a FormationsSettingOpenParm; otherwise the next line throws.
            _setting = obj as FormationsSettingOpenParm;
            _fightParam = _setting.fightParam;
            _petSubPanel.Init(_setting);
            var petList = _setting.petList;
            if (petList != null && petList.Count > 0)
            {
                _noGrownPetRemind.SetActive(false);
                _petListPanel.gameObject.SetActive(true);
                // Sorting happens in place on the setting's own list and before the list is
                // filled, so placed pets lead both the data and the rows.
                petList.Sort(OnPetListSort);
                _petListPanel.Init(_setting, petList);
            }
            else
            {
                _noGrownPetRemind.SetActive(true);
                _petListPanel.gameObject.SetActive(false);
            }

            // A random scene is written back into the fight parameters, so later uses of the same
            // parameters keep it; either way the background comes from "Dynamic/Bg" with the
            // scene's bgPanelId.
            if (_fightParam.sceneDef == null)
            {
                _fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                _bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
            }
            else
            {
                _bgLoader.Init("Dynamic/Bg", _fightParam.sceneDef.bgPanelId);
            }

            UpdateFightPower();
        }

        /// <summary>
        /// GameObject激活时调用
        /// </summary>
        public override void OnEnable()
        {
            // Every handler added here is removed in OnDisable, so enabling again does not add
            // duplicates.
            UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
            _petListPanel.OnItemSelected += PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting += PetListPanel_OnItemSelecting;
            _petSubPanel.OnDragModelOut += PetSubPanel_OnDragModelOut;
            _petSubPanel.OnDragReplacing += OnDragReplacing;
        }

        /// <summary>
        /// GameObject不激活时调用
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_saveButton).onClick -= OnSaveButtonClick;
            _petListPanel.OnItemSelected -= PetListPanel_OnItemSelect;
            _petListPanel.OnItemSelecting -= PetListPanel_OnItemSelecting;
            _petSubPanel.OnDragModelOut -= PetSubPanel_OnDragModelOut;
            _petSubPanel.OnDragReplacing -= OnDragReplacing;
        }

        /// <summary>
        /// Swaps the pets of two slots in dataSource when the target holds a pet; if it does not,
        /// or either index is not below dataSource's count, nothing changes. Example: dragging slot
        /// 0 (pet A) onto slot 2 (pet B) leaves slot 2 with A and slot 0 with B; dragging an empty
        /// slot 1 onto slot 2 empties slot 2 and moves B to slot 1. Each written entry takes the
        /// pet's uid and petId with cellIndex 21.
        /// </summary>
        private int OnDragReplacing(object source, object target)
        {
            var sourceItem = source as PetNewPositionItem;
            var targetItem = target as PetNewPositionItem;
            var targetInfo = targetItem.petInfo;
            if (targetInfo != null)
            {
                var fromIndex = _petSubPanel.GetIndexByItem(sourceItem);
                var toIndex = _petSubPanel.GetIndexByItem(targetItem);
                if (fromIndex < _setting.dataSource.Count && toIndex < _setting.dataSource.Count)
                {
                    //目标的换成源的（源可能是空的）
                    List<FightPositionInfo> targetPosList = _setting.dataSource[toIndex].petList;
                    targetPosList.Clear();
                    if(sourceItem.petInfo != null)
                    {
                        var dataInfo = new FightPositionInfo();
                        dataInfo.uid = (uint)sourceItem.petInfo.uid;
                        dataInfo.unitId = (uint)sourceItem.petInfo.petId;
                        dataInfo.cellIndex = 21;
                        targetPosList.Add(dataInfo);
                    }
                    
                    //源的换成目标的（目标一定是有的）
                    List<FightPositionInfo> fromPosList = _setting.dataSource[fromIndex].petList;
                    fromPosList.Clear();
                    var fromPosInfo = new FightPositionInfo();
                    fromPosInfo.uid = (uint) targetInfo.uid;
                    fromPosInfo.unitId = (uint) targetInfo.petId;
                    fromPosInfo.cellIndex = 21;
                    fromPosList.Add(fromPosInfo);
                }
            }
            return 0;
        }

        /// <summary>
        /// 更新战力
        /// </summary>
        protected void UpdateFightPower()
        {
        }

        private void OnSaveButtonClick(UnityEngine.GameObject go)
        {
            _setting.onClickPetSave.Invoke();
        }

        private void OnSaveFormationCallBack()
        {
            UIManager.ShowFloatTips(LangDefined.GetText("保存宠物阵容成功！"));
            Tick.StartCoroutineInvoke(DelayClose());
        }

        IEnumerator DelayClose()
        {
            // Hides the module one frame after the coroutine is started through Tick.
            yield return null;
            UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel);
        }


        /// <summary>
        /// 重置一个模型
        /// </summary>
        /// <param name="model"></param>
        private void PetSubPanel_OnDragModelOut(PetNewPositionItem model)
        {
            // The pet goes to SelectItem without an alert; when it is still found in a slot,
            // PetListPanel_OnItemSelecting calls SetPet for that slot with false as the third
            // argument, and the list then raises OnItemSelected and redraws the row.
            var modelInfo = model.petInfo;
            if (modelInfo != null)
            {
                _petListPanel.SelectItem(modelInfo, false, false);
            }
        }


        /// <summary>
        /// 选中一个元素
        /// </summary>
        /// <param name="item"></param>
        private void PetListPanel_OnItemSelect(PetNewInfo item)
        {
            UpdateFightPower();
        }

        /// <summary>
        /// 选中一个宠物的时候
        /// </summary>
        private bool PetListPanel_OnItemSelecting(PetNewInfo info, bool needAlert)
        {
            var petIndex = GetPetIndex(info, _setting);
            if (petIndex != -1)
            {
                _petSubPanel.SetPet(info, petIndex % 3, false, true, true);
                return true;
            }

            var freeIndex = GetFreePetIndex();
            if (freeIndex != -1)
            {
                _petSubPanel.SetPet(info, freeIndex % 3, true, true, true);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Static so list rows can share it; returns the first slot whose first entry has the pet's
        /// uid, or -1.
        /// </summary>
        public static int GetPetIndex(PetNewInfo info, FormationsSettingOpenParm setting)
        {
            var slots = setting.dataSource;
            for (int i = 0; i < slots.Count; i++)
            {
                var posList = slots[i].petList;
                if (posList.Count > 0 && posList[0].uid == info.uid)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A slot counts as free when its list is empty or its first uid is 0; returns the first
        /// such slot or -1.
        /// </summary>
        private int GetFreePetIndex()
        {
            var slots = _setting.dataSource;
            for (int i = 0; i < slots.Count; i++)
            {
                var posList = slots[i].petList;
                if (posList.Count <= 0 || posList[0].uid == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 对位置进行排序
        /// </summary>
        /// <param name="itemX"></param>
        /// <param name="itemY"></param>
        /// <returns></returns>
        private int OnPetListSort(PetNewInfo itemX, PetNewInfo itemY)
        {
            // Null pets sort last, pets in any slot come before the rest, and ties fall to
            // PetNewInfo.OnSort3; each comparison calls GetPetIndex twice.
            if (itemX == null)
            {
                return 1;
            }

            if (itemY == null)
            {
                return -1;
            }

            var xInTeam = GetPetIndex(itemX, _setting) != -1;
            var yInTeam = GetPetIndex(itemY, _setting) != -1;
            if (xInTeam && !yInTeam) //只要在上阵的宠物都移动到最前面
            {
                return -1;
            }
            else if (!xInTeam && yInTeam)
            {
                return 1;
            }
            else
            {
                return PetNewInfo.OnSort3(itemX, itemY);
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
