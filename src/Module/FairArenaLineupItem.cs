/*
 * Renders one formation row: its number, total fight power, hero icons and an optional pet with
 * its level and quality frame. On first use, Init creates a pooled icon for each "Hero" + index
 * child of "Heros". It then recreates any slot that has become null, and fills power, heroes and
 * pet. Heroes are sorted by cell index and split in two: cells up to 9 go to the first two slots,
 * higher cells go to the remaining slots in order. OnDisable passes the disable on to the icon
 * cache.
 */
using Qingame.Utils.Pool;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairArenaLineupItem : IGameHotFixItemInterface
    {
        private GameObject _fightHeroContainer;
        private GameObject _petInfo;
        private UILabel _levelLabel;
        private UISprite _rarity;
        private CommonIcon _petIcon;
        private FairArenaFormationInfo _info;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private UserInfo _userInfo;
        private UILabel _numLabel;
        private UILabel _fightPower;
        public override void Awake()
        {
            _fightHeroContainer = transform.Find("Heros").gameObject;
            _petInfo = transform.Find("Pet/PetInfo").gameObject;
            _levelLabel = _petInfo.transform.Find("LevelLabel").GetComponent<UILabel>();
            _rarity = _petInfo.transform.Find("Rarity")?.GetComponent<UISprite>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _fightPower = transform.Find("FightPower").GetComponent<UILabel>();
        }
        public void SetNum(int v)
        {
            _numLabel.text = v.ToString();
        }
        public void Init(FairArenaFormationInfo info)
        {
            _info = info;
            // Icons are created only while the cache is empty, so a row reused by the lineup panel
            // keeps its icons across Init calls.
            if (_iconList.Count <= 0)
            {
                for (int i = 0; i < _fightHeroContainer.transform.childCount; i++)
                {
                    CommonIcon commonIcon = GameObjectPoolManager.iconCache.AddComponent(_fightHeroContainer.transform.Find("Hero" + i).gameObject);
                    _iconList.Add(commonIcon);
                }
            }
            SetList();
            _fightPower.text = FairArenaManager.GetAllFightPower(_info.heroList, _info.petId).ToString();
            RefreshHero(_info.heroList);
            RefreshPet(_info.petId);
        }

        public void SetList()
        {
            Transform tran = transform.Find("Heros");
            System.Collections.Generic.List<CommonIcon> icons = _iconList.GetList();
            for (int i = 0; i < icons.Count; i++)
            {
                if (icons[i] == null)
                {
                    // Here slot i is matched to the i-th child by position, while creation in Init
                    // matched the name "Hero" + i. Both assume the children are in name order.
                    Transform childTran = tran.GetChild(i);
                    if (childTran != null)
                    {
                        icons[i] = GameObjectPoolManager.iconCache.AddComponent(childTran.gameObject);
                    }
                }
            }
        }

        private void RefreshPet(uint petId)
        {
            // A pet id of 0 means no pet: the icon, if any, is cleared and the pet block is
            // hidden.
            if (petId == 0)
            {
                if (_petIcon != null)
                {
                    _petIcon.Clear();
                }
                _petInfo.gameObject.SetActive(false);
                return;
            }
            _petInfo.gameObject.SetActive(true);
            // A fresh record holding only the id is passed to FairArenaManager.SetPetFixed before
            // its level and definition quality are read below.
            PetNewInfo pet = new PetNewInfo();
            pet.petId = petId;
            FairArenaManager.SetPetFixed(pet);
            if (_petIcon == null)
            {
                // The pet icon is created on the first pet and kept for later calls, at the same
                // 85 size as the hero icons.
                _petIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Pet").gameObject);
                _petIcon.SetSize(85, 85, false);
            }
            HotCommonIcon.Init(_petIcon, pet, false);
            _levelLabel.text = pet.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_rarity, pet.definition.quality, true);
        }

        private void RefreshHero(System.Collections.Generic.List<HeroInfo> heros)
        {
            if (heros != null && heros.Count > 0)
            {
                System.Collections.Generic.List<HeroInfo> list = new System.Collections.Generic.List<HeroInfo>();
                System.Collections.Generic.List<HeroInfo> topList = new System.Collections.Generic.List<HeroInfo>();
                System.Collections.Generic.List<HeroInfo> bottomList = new System.Collections.Generic.List<HeroInfo>();
                // The sort works on a copy, so the formation's own hero list keeps its order.
                list.AddRange(heros);
                list.Sort(HeroSort);
                foreach (var item in list)
                {
                    // Example: cells [12, 3, 15, 7, 20] sort to [3, 7, 12, 15, 20]. Cells 3 and 7
                    // fill slots 0 and 1, and 12, 15 and 20 fill slots 2 to 4. A third hero at
                    // cell 9 or below would get no slot, since only two slots take the top list.
                    if(item.cellIndex <= 9)
                    {
                        topList.Add(item);
                    }
                    else
                    {
                        bottomList.Add(item);
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    if (i < topList.Count)
                    {
                        _iconList[i].gameObject.SetActive(true);
                        var icon = _iconList[i];
                        icon.Init(topList[i]);
                        icon.SetSize(85, 85, false);
                    }
                    else
                    {
                        _iconList[i].gameObject.SetActive(false);
                    }
                }
                // Bottom heroes beyond the remaining slots are not shown.
                for (int i = 2; i < _iconList.Count; i++)
                {
                    if (i - 2 < bottomList.Count)
                    {
                        var icon = _iconList[i];
                        icon.Init(bottomList[i - 2]);
                        icon.SetSize(85, 85, false);
                        _iconList[i].gameObject.SetActive(true);
                    }
                    else
                        _iconList[i].gameObject.SetActive(false);
                }
                return;
            }
            // An empty or null hero list hides every icon in the cache.
            if (_iconList != null)
            {
                _iconList.SetUnActive();
            }
        }

        /// <summary>
        /// Orders by ascending cell index. List.Sort is not stable, so heroes with equal cell
        /// indexes may come out in either order.
        /// </summary>
        private int HeroSort(HeroInfo a, HeroInfo b)
        {
            if(a.cellIndex > b.cellIndex)
            {
                return 1;
            }
            if(a.cellIndex < b.cellIndex)
            {
                return -1;
            }
            return 0;
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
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
