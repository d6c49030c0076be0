/*
 * Shows one finished round of a top arena group match: the round number, the event text, win and
 * lose markers for both sides, the heroes and pets each side used, and a replay button. Awake
 * finds the child widgets and wraps each HeroList child in an icon. Init stores the group, the
 * fight log and the round index, then draws everything from the log. InitFakeByWinLose draws the
 * result from a flag and clears the heroes; SetFakeHeros or SetFakeRobot can then fill one side,
 * and SetNull shows a loading placeholder. OnEnable and OnDisable add and remove the replay click
 * handler as a pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.Hotfix;

using Dalnoro.App;
using System.Runtime;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.Arena;

using Dalnoro.App.Cache;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Utils;
namespace Dalnoro.Module
{
    public class TopArenaMatchDetailFinishRoundGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// The group being shown. The left side stands for Info.first, because GetWinByVcr gives
        /// the result from Info.first's point of view and a true result lights the left win marker.
        /// </summary>
        TopArenaChampionGroupInfo Info;

        /// <summary>
        /// Set only by Init. Refresh and the replay click both do nothing while it is null.
        /// </summary>
        FightLogInfoTemp logInfoTemp;
        /// <summary>
        /// Zero-based round index. It picks the entry in Info.Event and is shown as index + 1.
        /// </summary>
        int index;

        UILabel roundLabel;
        UILabel eventLabel;
        GameObject leftWin;
        GameObject leftLose;
        GameObject rightWin;
        GameObject rightLose;
        GameObject vcrBtn;
        /// <summary>
        /// Filled in Awake with one icon per child of Left/HeroList, in child order. SetList relies
        /// on slot i matching child i.
        /// </summary>
        private ListCache<CommonIcon> leftHeroList = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> rightHeroList = new ListCache<CommonIcon>(null);
        CommonIcon leftPet;
        CommonIcon rightPet;
        /// <summary>
        /// Finds each widget by fixed child path, so renaming a child in the prefab breaks these
        /// lookups. The pet icons are added as UI components, and the hero icons come from the
        /// shared icon cache.
        /// </summary>
        public override void Awake()
        {
            roundLabel = transform.Find("RoundLabel").GetComponent<UILabel>();
            eventLabel = transform.Find("EventLabel").GetComponent<UILabel>();
            vcrBtn = transform.Find("VCRBtn").gameObject;
            leftWin = transform.Find("Left/Win").gameObject;
            leftLose = transform.Find("Left/Lose").gameObject;
            leftPet = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Left/Pet"));
            rightWin = transform.Find("Right/Win").gameObject;
            rightLose = transform.Find("Right/Lose").gameObject;
            rightPet = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Right/Pet"));

            var p = transform.Find("Left/HeroList");

            for (int i = 0; i < p.childCount; i++)
            {
                // Slots are added in child order, so position i in the list maps to GetChild(i).
                CommonIcon c = GameObjectPoolManager.iconCache.AddComponent(p.GetChild(i).gameObject);
                this.leftHeroList.Add(c);
            }
            p = transform.Find("Right/HeroList");
            for (int i = 0; i < p.childCount; i++)
            {
                CommonIcon c = GameObjectPoolManager.iconCache.AddComponent(p.GetChild(i).gameObject);
                this.rightHeroList.Add(c);
            }

             
        }

        /// <summary>
        /// Enables the click listener so the replay button responds again after InitFakeByWinLose
        /// has disabled it.
        /// </summary>
        public void Init(TopArenaChampionGroupInfo info, FightLogInfoTemp log, int i)
        {
            UIEventListener.Get(vcrBtn).enabled = true;
            Info = info;
            logInfoTemp = log;
            index = i;
            // SetList runs first so that any emptied icon slot is rebuilt before Refresh draws the
            // heroes into the lists.
            SetList();
            Refresh();

        }
        /// <summary>
        /// The result comes from iswin, where true means the left side won, instead of from a log.
        /// The hero lists are cleared and both pets hidden, so SetFakeHeros or SetFakeRobot must be
        /// called after this, not before.
        /// </summary>
        public void InitFakeByWinLose(TopArenaChampionGroupInfo info, bool iswin, int i)
        {
            Info = info;
            // Disables the replay listener, because this path has no log to replay.
            UIEventListener.Get(vcrBtn).enabled = false;
            index = i;
            SetList();
            // With no group, only the listener and the icon slots are touched; the labels and
            // markers keep their previous state.
            if (Info == null)
                return;
            // If the index is past the end of Info.Event (for example, index 2 with two events),
            // eventLabel keeps whatever text it already had.
            if (index < Info.Event.Length)
            {
                TopArenaEventDefinition def = TopArenaDefined.GetInstance().GetEventDefById(Info.Event[index]);
                if (def != null)
                {
                    eventLabel.text = def.des;
                }
            }
            // Index 0 is passed as 1, so the first round is labelled as round one.
            roundLabel.text = string.Format(LangDefined.GetText("第{0}回合"), StringUtil.GetBigNum((index + 1)));
            if (iswin)
            {
                leftWin.SetActive(true);
                rightWin.SetActive(false);
                leftLose.SetActive(false);
                rightLose.SetActive(true);
            }
            else
            {
                leftWin.SetActive(false);
                rightWin.SetActive(true);
                leftLose.SetActive(true);
                rightLose.SetActive(false);
            }
            TopArenaUtil.SetHeroList3(null, leftHeroList, rightHeroList);
            leftPet.gameObject.SetActive(false);
            rightPet.gameObject.SetActive(false);
        }
        /// <summary>
        /// Rebuilds any null slot by adding a cached icon to the HeroList child at the same
        /// position. Any exception thrown during the lookup is caught and ignored, which leaves the
        /// remaining slots unchanged.
        /// </summary>
        public void SetList()
        {
            try {
                var p = transform.Find("Left/HeroList");
                var icons = this.leftHeroList.GetList();
                for (int i = 0; i < icons.Count; i++)
                {
                    if (icons[i] == null)
                    {
                        var t= p.GetChild(i);
                        if (t != null)
                            icons[i] = GameObjectPoolManager.iconCache.AddComponent(t.gameObject);
                    }
                }
                p = transform.Find("Right/HeroList");
                icons = this.rightHeroList.GetList();
                for (int i = 0; i < icons.Count; i++)
                {
                    if (icons[i] == null)
                    {
                        var t= p.GetChild(i);
                        if (t != null)
                            icons[i] = GameObjectPoolManager.iconCache.AddComponent(t.gameObject);
                    }
                }
            }catch(Exception exception) {
            
            }
        }
        /// <summary>
        /// Needs both the group and the log; if either is missing, the earlier display stays as it
        /// was.
        /// </summary>
        void Refresh()
        {
            if (Info == null || logInfoTemp == null)
                return;

            if (index < Info.Event.Length)
            {
                TopArenaEventDefinition def = TopArenaDefined.GetInstance().GetEventDefById(Info.Event[index]);
                if (def != null)
                {
                    eventLabel.text = def.des;
                }
            }
            roundLabel.text = string.Format(LangDefined.GetText("第{0}回合"), StringUtil.GetBigNum((index + 1)));
            // True means Info.first won this round, so the left side gets the win marker.
            if (GetWinByVcr(Info, logInfoTemp))
            {
                leftWin.SetActive(true);
                rightWin.SetActive(false);
                leftLose.SetActive(false);
                rightLose.SetActive(true);
            }
            else
            {
                leftWin.SetActive(false);
                rightWin.SetActive(true);
                leftLose.SetActive(true);
                rightLose.SetActive(false);
            }
            ShowHeros();
        }





        /// <summary>
        /// Fills only the requested side. It first clears that side's heroes and hides its pet,
        /// then shows mirror.heroList in order. A pet appears only if the first hero's passHotData
        /// holds a non-empty "PetList" that parses to at least one entry, and only the first parsed
        /// pet is drawn.
        /// </summary>
        public void SetFakeHeros(FightMirrorInfo mirror, bool left)
        {
            if (left)
            {
                TopArenaUtil.SetHeroList(null, leftHeroList);
                leftPet.gameObject.SetActive(false);
                var herolist = new List<HeroInfo>();
                for (int i = 0; i < mirror.heroList.Count; i++)
                {
                    herolist.Add(mirror.heroList[i].info);
                }
                TopArenaUtil.SetHeroList(herolist, leftHeroList);
                // Only heroList[0] is checked for pet data; an empty heroList skips the pet
                // entirely.
                if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("PetList"))
                {
                    string petobj = mirror.heroList[0].passHotData["PetList"];
                    if (!string.IsNullOrEmpty(petobj))
                    {
                        List<PetMirrorInfo> petMirrors = HotFormationHandler.GetPetMirrorInfo(petobj);
                        if (petMirrors != null && petMirrors != null && petMirrors.Count > 0)
                        {
                            leftPet.gameObject.SetActive(true);
                            var petinfo = petMirrors[0].GetPetNewInfo();
                            var pet = new App.Pet.PetInfo();
                            pet.uid = petinfo.uid;
                            pet.petId = petinfo.petId;
                            pet.cellIndex = petinfo.cellIndex;
                            pet.level = petinfo.level;
                            if (pet.emptyHotObject == null)
                                pet.emptyHotObject = new Dictionary<string, object>();
                            ((Dictionary<string, object>)pet.emptyHotObject)["PetNewInfo"] = petinfo;
                            HotCommonIcon.Init(leftPet, petinfo, false);
                        }
                    }
                }
            }
            else
            {
                TopArenaUtil.SetHeroList(null, rightHeroList);
                rightPet.gameObject.SetActive(false);
                var herolist = new List<HeroInfo>();
                for (int i = 0; i < mirror.heroList.Count; i++)
                {
                    herolist.Add(mirror.heroList[i].info);
                }
                TopArenaUtil.SetHeroList(herolist, rightHeroList);
                if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("PetList"))
                {
                    string petobj = mirror.heroList[0].passHotData["PetList"];
                    if (!string.IsNullOrEmpty(petobj))
                    {
                        List<PetMirrorInfo> petMirrors = HotFormationHandler.GetPetMirrorInfo(petobj);
                        if (petMirrors != null && petMirrors != null && petMirrors.Count > 0)
                        {
                            rightPet.gameObject.SetActive(true);
                            var petinfo = petMirrors[0].GetPetNewInfo();
                            var pet = new App.Pet.PetInfo();
                            pet.uid = petinfo.uid;
                            pet.petId = petinfo.petId;
                            pet.cellIndex = petinfo.cellIndex;
                            pet.level = petinfo.level;
                            if (pet.emptyHotObject == null)
                                pet.emptyHotObject = new Dictionary<string, object>();
                            ((Dictionary<string, object>)pet.emptyHotObject)["PetNewInfo"] = petinfo;
                            HotCommonIcon.Init(rightPet, petinfo, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the chosen side's pet and shows the robot's heroes through the robot-specific list
        /// helper.
        /// </summary>
        public void SetFakeRobot(ArenaDefenceInfo robotInfo, bool left)
        {
            if (left)
            {
                leftPet.gameObject.SetActive(false);
                TopArenaUtil.SetRobotHeroList(robotInfo.heros, leftHeroList);
            }
            else
            {
                rightPet.gameObject.SetActive(false);
                TopArenaUtil.SetRobotHeroList(robotInfo.heros, rightHeroList);
            }
        }


        /// <summary>
        /// Clears both sides and hides both pets, then decides which side of the log is Info.first.
        /// The scan stops at the first member unit and takes its userId; if no member unit exists,
        /// enemyUser ends up as the userId of the last non-member unit.
        /// </summary>
        void ShowHeros()
        {
            TopArenaUtil.SetHeroList3(null, leftHeroList, rightHeroList);
            leftPet.gameObject.SetActive(false);
            rightPet.gameObject.SetActive(false);

            // Example: units [non-member A, member B] give memberUser B and enemyUser 0. If
            // Info.first is B, the units are drawn with leftHeroList first and left is true. If no
            // unit is a member and all belong to A, and Info.first is A, the lists are swapped and
            // left is false.
            List<FightUnitInfo> herosTemp = logInfoTemp.fightLogInfos.fightUnitList;
            uint memberUser = Info.first.UserId;
            // Stays 0 whenever a member unit is found, which sends control to the member
            // comparison below.
            uint enemyUser = 0;
            for (int i = 0; i < herosTemp.Count; i++)
            {
                if (herosTemp[i].isMember)
                {
                    memberUser = herosTemp[i].heroInfo.userId;
                    enemyUser = 0;
                    break;
                }
                else
                {
                    enemyUser = herosTemp[i].heroInfo.userId;
                }
            }
            // True when the log's member side is drawn on the left. It decides which pet icon gets
            // the member pets.
            bool left = false;
            if (enemyUser != 0)
            {
                if (Info.first.UserId == enemyUser)
                {
                    TopArenaUtil.SetHeroList3(herosTemp, rightHeroList, leftHeroList);
                    left = false;
                }
                else
                {
                    TopArenaUtil.SetHeroList3(herosTemp, leftHeroList, rightHeroList);
                    left = true;
                }
            }
            else
            {
                if (Info.first.UserId == memberUser)
                {
                    TopArenaUtil.SetHeroList3(herosTemp, leftHeroList, rightHeroList);
                    left = true;
                }
                else
                {
                    TopArenaUtil.SetHeroList3(herosTemp, rightHeroList, leftHeroList);
                    left = false;
                }
            }
            // The left icon takes pets whose isMember equals left, and the right icon takes the
            // opposite group.
            SetPet(leftPet, logInfoTemp.fightLogInfos.fightPetList, left);
            SetPet(rightPet, logInfoTemp.fightLogInfos.fightPetList, !left);
        }

        /// <summary>
        /// Repeats ShowHeros' scan and turns the log's isWin into a result for Info.first. For
        /// example, if Info.first is the enemy side and isWin is true, it returns false. An empty
        /// unit list leaves memberUser equal to Info.first.UserId, so isWin is returned unchanged.
        /// </summary>
        public static bool GetWinByVcr(TopArenaChampionGroupInfo Info, FightLogInfoTemp logInfoTemp)
        {
            bool win;

            List<FightUnitInfo> herosTemp = logInfoTemp.fightLogInfos.fightUnitList;
            uint memberUser = Info.first.UserId;
            uint enemyUser = 0;
            for (int i = 0; i < herosTemp.Count; i++)
            {
                if (herosTemp[i].isMember)
                {
                    memberUser = herosTemp[i].heroInfo.userId;
                    enemyUser = 0;
                    break;
                }
                else
                {
                    enemyUser = herosTemp[i].heroInfo.userId;
                }
            }
            if (enemyUser != 0)
            {
                if (Info.first.UserId == enemyUser)
                {
                    win = !logInfoTemp.fightLogInfos.isWin;
                }
                else
                {
                    win = logInfoTemp.fightLogInfos.isWin;
                }
            }
            else
            {
                if (Info.first.UserId == memberUser)
                {
                    win = logInfoTemp.fightLogInfos.isWin;
                }
                else
                {
                    win = !logInfoTemp.fightLogInfos.isWin;
                }
            }

            return win;
        }

        /// <param name="i">第几回合</param>
        public void SetNull(int i)
        {
            // Placeholder shown while round data is loading: the replay button is enabled and
            // visible, and all four markers are hidden. The heroes, the pets and the stored log
            // are left untouched.
            UIEventListener.Get(vcrBtn).enabled = true;
            vcrBtn.gameObject.SetActive(true);
            eventLabel.text = LangDefined.GetText("数据获取中...");
            roundLabel.text = string.Format(LangDefined.GetText("第{0}回合"), StringUtil.GetBigNum((i + 1)));
            leftWin.SetActive(false);
            rightWin.SetActive(false);
            leftLose.SetActive(false);
            rightLose.SetActive(false);
        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Removes the click handler added in OnEnable and clears the pet icons and both hero
        /// lists. The null checks guard fields that Awake or the initializers normally set.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(vcrBtn).onClick -= OnClickVcrBtn;
            if(leftPet != null)
            {
                leftPet.Clear();
            }
            if (rightPet != null)
            {
                rightPet.Clear();
            }
            if (leftHeroList != null)
            {
                leftHeroList.OnDisable();
            }
            if (rightHeroList != null)
            {
                rightHeroList.OnDisable();
            }
        }

        public override void OnEnable()
        {
            // Paired with the removal in OnDisable, so each enable adds exactly one handler.
            UIEventListener.Get(vcrBtn).onClick += OnClickVcrBtn;
        }
        void OnClickVcrBtn(GameObject go)
        {
            // Clicks do nothing until Init has supplied a log.
            if (logInfoTemp != null)
            {
                HotfixVcrManager.PlayVcr(logInfoTemp.vcrId, 37, logInfoTemp);
            }
        }

        public override void Start()
        {

        }

        /// <summary>
        /// Shows the first pet whose isMember matches ismember. If the list is null or nothing
        /// matches, the icon stays hidden, as ShowHeros left it.
        /// </summary>
        void SetPet(CommonIcon icon, List<App.Fight.FightPetInfo> list, bool ismember)
        {
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                if (ismember == list[i].isMember)
                {
                    icon.gameObject.SetActive(true);
                    icon.InitPet(list[i].petInfo);
                    break;
                }
            }
        }
    }
}
