/*
 * Wraps one side of a record detail, the left or the right player, bound to an existing transform
 * rather than being a component itself. The constructor finds the name label, head icon, win and
 * lose markers, fight power label, hero formation group and a hotfix-hosted pet item under that
 * transform. SetInfo fills the player part, and SetFormation fills the heroes and the pet.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class NewTeamArenaRecordDetailPlayerItem
    {
        private UnityEngine.Transform transform;

        private UILabel nicknameLabel;
        private PlayerHeadIcon playerHeadIcon;
        private GameObject win;
        private GameObject lose;

        private FriendInfoFormationGroup formationGroup;
        private TopArenaChampFormationPetItem pet;

        private UILabel fightPowerLabel;

        public NewTeamArenaRecordDetailPlayerItem(UnityEngine.Transform attachTarget)
        {
            transform = attachTarget;
            nicknameLabel = transform.Find("NicknameLabel").GetComponent<UILabel>();
            playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHead"));
            win = transform.Find("Win").gameObject;
            lose = transform.Find("Lose").gameObject;

            formationGroup = transform.Find("Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            pet = transform.Find("Formation/Pet/PetChampFormationItem").AddComponent<HotfixItem>().InitWithHotfixName(nameof(TopArenaChampFormationPetItem)).panel as TopArenaChampFormationPetItem;

            fightPowerLabel = transform.Find("FightPower").GetComponent<UILabel>();
        }

        public void SetInfo(FriendTeamMemberInfo info, int fightPower, bool iswin)
        {
            // Unpacks the member's level, nickname, head image and border; the info must not be
            // null.
            SetInfo(info.Level, fightPower, info.Nickname, info.HeadImgId, info.HeadBorder, iswin);
        }

        private void SetInfo(uint level, int fightPower, string nickname, uint headimg, uint headborder, bool iswin)
        {
            fightPowerLabel.text = fightPower.ToString();
            nicknameLabel.text = nickname;
            playerHeadIcon.Init(headimg, headborder, string.Empty);
            playerHeadIcon.levelLabel = level.ToString();
            // Exactly one of the win and lose markers is active.
            win.SetActive(iswin);
            lose.SetActive(!iswin);
        }

        public void SetFormation(List<HeroInfo> list, PetNewInfo petinfo)
        {
            formationGroup.Init(list, 86, -1);
            // The pet argument is null when the log held no pet for this side, since CopyPet
            // returns null then.
            pet.Init(petinfo);
        }
    }
}
