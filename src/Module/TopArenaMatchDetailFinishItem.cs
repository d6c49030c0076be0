/*
 * Shows one player's side of a finished top-arena match: head icon, name, level, title, honor,
 * support count, win or lose badge and total fight power, plus a button that opens the formation
 * panel. Init fills what is already cached and sends requests for the rest. The answers come back
 * through the handlers subscribed in OnEnable: user info, defense info, formation mirrors and
 * support changes. Robots take name and level from robot definitions and power from defense info.
 * Real players take power from formation mirrors, with the virtual formation as a fallback. Power
 * is kept in three parts, and the label shows their sum after any part changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatchDetailFinishItem : IGameHotFixItemInterface
    {
        TopArenaChampionInfo Info;

        PlayerHeadIcon headIcon;
        UILabel nicknameLabel;
        UILabel levelLabel;
        UILabel fightPowerLabel;
        UILabel supportLabel;
        GameObject formationBtn;
        GameObject win;
        GameObject lose;
        Transform like;
        Transform title;
        Transform _honorShow;

        /// <summary>
        /// Formation types requested as mirrors for a real player. The virtual type is included so
        /// the fallback in OnRequestFormationMirror has data to use.
        /// </summary>
        List<int> fightWayList = new List<int>(){ (int)FormationType.TOP_ARENA_CHAMP_FIRST ,
                                                  (int)FormationType.TOP_ARENA_CHAMP_SECOND,
                                                  (int)FormationType.TOP_ARENA_CHAMP_THIRD,
                                                  (int)FormationType.TOP_ARENA_VIRTUAL};

        /// <summary>
        /// One part per champion formation, shown as their sum through power. power1 also holds
        /// robot power and the virtual-formation fallback.
        /// </summary>
        int power1;
        int power2;
        int power3;
        int power => power1 + power2 + power3;
        public override void Awake()
        {
            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("HeadIcon"));
            nicknameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            levelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            fightPowerLabel = transform.Find("FightPower/Label").GetComponent<UILabel>();
            supportLabel = transform.Find("Support/Label").GetComponent<UILabel>();
            formationBtn = transform.Find("FormationBtn").gameObject;
            win = transform.Find("Win").gameObject;
            UIPanel uiPanel = win.GetComponent<UIPanel>();
            if (uiPanel != null)
            {
                uiPanel.addOrder = 2;
            }
            lose = transform.Find("Lose").gameObject;
            uiPanel = lose.GetComponent<UIPanel>();
            if (uiPanel != null)
            {
                uiPanel.addOrder = 2;
            }
            like = transform.Find("Like");
            title = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");
        }

        public void Init(TopArenaChampionInfo info)
        {
            this.Info = info;
            headIcon.Init(info.HeadImgId, info.HeadBorderId, info.HeadPath, (byte)UserTypeStatusId.NORMAL);
            headIcon.levelLabel = info.Level.ToString();
            // Without a robot definition the name and level labels keep their previous text.
            if (ProjectSetting.IsRobot(info.UserId))
            {
                TopArenaRobotDefinition def = TopArenaDefined.GetInstance().GetRobotDefById(info.UserId);
                if (def != null)
                {
                    RefreshRobotInfo(def);
                }
            }
            else
            {
                // A cached user is shown at once; otherwise a request is sent, and
                // UserManager_OnUserInfoResult handles the reply.
                UserInfo cachedUser = UserManager.GetUserCacheInfo(info.UserId);
                if (cachedUser != null)
                {
                    RefreshUserInfo(cachedUser);
                }
                else
                {
                    HotUserManager.ReqUserInfo(info.UserId, false);
                }
            }
            RefreshSupportNum();
            // Parts are reset before new requests so an earlier player's power does not carry
            // over. A real player shows 0 until mirrors arrive.
            power1 = 0;
            power2 = 0;
            power3 = 0;
            win.SetActive(info.IsWin);
            lose.SetActive(!info.IsWin);
            if (ProjectSetting.IsRobot(info.UserId))
            {
                if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(info.UserId, out ArenaDefenceInfo defenceInfo, false, (int)FormationType.TOP_ARENA_VIRTUAL))
                {
                    power1 = (int)defenceInfo.fightPower;
                }
            }
            else
            {
                // Replies come through OnRequestFormationMirror; the parent
                // TopArenaMatchDetailFinish receives the same event too.
                HotFormationHandler.RequestFormationMirror(info.UserId, fightWayList);
            }
            fightPowerLabel.text = this.power.ToString();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
            FightManager.formationHandler.OnDefenceInfoBack -= FormationHandler_OnDefenceInfoBack;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess -= OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack -= OnFightGroupSupportBack;
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
        }

        public override void OnEnable()
        {
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
            FightManager.formationHandler.OnDefenceInfoBack += FormationHandler_OnDefenceInfoBack;
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess += OnSupportSuccess;
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack += OnFightGroupSupportBack;
        }

        /// <summary>
        /// Defense info for this user sets the part matching its formation type. Other types change
        /// nothing, but the label is still refreshed.
        /// </summary>
        private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo info)
        {
            if (info.userId == Info.UserId)
            {
                if (info.fightWayType ==(int)FormationType.TOP_ARENA_CHAMP_FIRST)
                {
                    power1 = (int)info.fightPower;
                }
                else if (info.fightWayType ==(int)FormationType.TOP_ARENA_CHAMP_SECOND)
                {
                    power2 = (int)info.fightPower;
                }
                else if (info.fightWayType ==(int)FormationType.TOP_ARENA_CHAMP_THIRD)
                {
                    power3 = (int)info.fightPower;
                }
                fightPowerLabel.text = power.ToString();
            }
        }

        public override void Start()
        {
        }



        void OnClickFormationBtn(GameObject go)
        {
            // The formation panel gets only the user id when there are no mirror ids; otherwise it
            // gets the user id and mirror ids as an object array.
            if (Info.MirrorIds == null || Info.MirrorIds.Length == 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.TopArenaChampFormationPanel, Info.UserId);
            }
            else
            {
                UIManager.ShowModule(HotfixUIModuleName.TopArenaChampFormationPanel, new object[] { Info.UserId, Info.MirrorIds });
            }
        }

        private void UserManager_OnUserInfoResult(UserInfo info)
        {
            if (info.userId == Info.UserId)
            {
                RefreshUserInfo(info);
            }
        }

        void RefreshUserInfo(UserInfo info)
        {
            nicknameLabel.text = info.nickName;
            levelLabel.text = info.level.ToString();
            // Title and honor ids are read from passHotData as strings and converted to numbers
            // before the title and honor are added.
            info.passHotData.TryGetValue("TitleId", out string titleId);
            UIUtil.AddTitle(title, titleId.ToUInt32(), false, (byte)UserTypeStatusId.ARENA, 1);
            info.passHotData.TryGetValue("HonorId", out string honorId);
            HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false, (byte)UserTypeStatusId.ARENA, 1);
        }

        void RefreshRobotInfo(TopArenaRobotDefinition def)
        {
            nicknameLabel.text = def.name;
            levelLabel.text = def.level.ToString();
        }

        void RefreshSupportNum()
        {
            supportLabel.text = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.UserId).ToString();
        }

        void OnSupportSuccess(int fightGroup, uint userid, int support)
        {
            if (fightGroup == Info.FightGroup)
            {
                RefreshSupportNum();
            }
        }

        void OnFightGroupSupportBack(TopArenaFightGroupSupportInfo info)
        {
            if (info.FightGroup == Info.FightGroup)
            {
                RefreshSupportNum();
            }
        }

        /// <summary>
        /// Ignores mirrors for other users. For example, champion powers of 1200, 0 and 800 show
        /// 2000. The virtual formation's power goes into power1 only when the three parts still sum
        /// to 0, which includes values kept from earlier calls.
        /// </summary>
        private void OnRequestFormationMirror(List<FightMirrorInfo> mirrorInfos)
        {
            bool refreshHeroPowerInfo = false;
            if (mirrorInfos == null || mirrorInfos.Count == 0) return;
            for (int i = 0; i < mirrorInfos.Count; i++)
            {
                if (mirrorInfos[i].userId == Info.UserId)
                {
                    refreshHeroPowerInfo = true;
                    if (mirrorInfos[i].formationType ==(int)FormationType.TOP_ARENA_CHAMP_FIRST)
                    {
                        power1 = GetFightPower(mirrorInfos[i]);
                    }
                    else if (mirrorInfos[i].formationType ==(int)FormationType.TOP_ARENA_CHAMP_SECOND)
                    {
                        power2 = GetFightPower(mirrorInfos[i]);

                    }
                    else if (mirrorInfos[i].formationType ==(int)FormationType.TOP_ARENA_CHAMP_THIRD)
                    {
                        power3 = GetFightPower(mirrorInfos[i]);
                    }
                }
            }
            if (power == 0)
            {
                for (int i = 0; i < mirrorInfos.Count; i++)
                {
                    if (mirrorInfos[i].userId == Info.UserId)
                    {
                        refreshHeroPowerInfo = true;
                        if (mirrorInfos[i].formationType ==(int)FormationType.TOP_ARENA_VIRTUAL)
                        {
                            power1 = GetFightPower(mirrorInfos[i]);
                        }
                    }
                }
            }
            if (refreshHeroPowerInfo)
            {
                fightPowerLabel.text = power.ToString();
            }
        }

        /// <summary>
        /// Uses a precomputed combined power stored on the first hero when it is present and
        /// nonzero. Otherwise it returns the heroes' summed power plus the first pet's power from
        /// PetList. For example, heroes of 300, 400 and 500 with a pet of 150 give 1350, and an
        /// empty hero list gives 0.
        /// </summary>
        private int GetFightPower(FightMirrorInfo mirror)
        {
            if (mirror == null)
            {
                return 0;
            }
            //联合战力优化
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("MirrorAllFight"))
            {
                int fightPower = mirror.heroList[0].passHotData["MirrorAllFight"].ToInt32();
                if (fightPower != 0)
                {
                    return fightPower;
                }
            }

            List<HeroInfo> heros = new List<HeroInfo>();
            for (int i = 0; i < mirror.heroList.Count; i++)
            {
                heros.Add(mirror.heroList[i].info);
            }

            int heroPower = GetHeroFightPwer(heros);
            int petPwer = 0;
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("PetList"))
            {
                string petFormation = mirror.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(petFormation))
                {
                    List<PetMirrorInfo> petMirror = HotFormationHandler.GetPetMirrorInfo(petFormation);
                    // Only the first pet entry's power is counted.
                    if (petMirror != null && petMirror != null && petMirror.Count > 0)
                    {
                        petPwer = petMirror[0].fightPower;
                    }
                }
            }
            return heroPower + petPwer;
        }

        /// <summary>
        /// Plain sum of the heroes' fightPower; an empty list returns 0.
        /// </summary>
        private int GetHeroFightPwer(List<HeroInfo> infos)
        {
            int power = 0;
            for (int i = 0; i < infos.Count; i++)
            {
                power += infos[i].fightPower;
            }
            return power;
        }
    }
}
