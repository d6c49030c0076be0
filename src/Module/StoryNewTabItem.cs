/*
 * Chapter tab that shows the chapter name on both its selected and normal labels, along with a
 * lock overlay and a red point. Init stores the chapter id, then works out the lock from the
 * chapter's stories. The red point is refreshed on Init and again whenever StoryManager raises
 * OnFirstReadStoryFinsh while the tab is enabled.
 */
namespace Dalnoro.Module
{
    using Dalnoro.Mount;
    using UnityEngine;
    using Dalnoro.Hotfix;
    using System.Collections.Generic;
    using Dalnoro.Defined;
    using Dalnoro.App.Story;
    using Dalnoro.App.Duplicate;

    public class StoryNewTabItem : IGameHotFixItemInterface
    {
        public UILabel _nameLabel;
        public UILabel _nameLabel2;
        public GameObject _lockGameObject;
        public bool isLock = true;
        public uint _chaperId;

        private ToggleButton _button;
        public GameObject _redPoint;

        public override void Awake()
        {
            _nameLabel = transform.Find("SelectSprite/Label").GetComponent<UILabel>();
            _nameLabel2 = transform.Find("NormalSprite/Label").GetComponent<UILabel>();
            _lockGameObject = transform.Find("Lock").gameObject;
            // ShowSelect drives this toggle's selected state, which the panel sets by comparing
            // each tab's _chaperId with the chosen chapter.
            _button = gameObject.AddComponent<ToggleButton>();
            _redPoint = transform.Find("RedPoint").gameObject;
        }
        public override void OnDestory() { }
        public override void OnDisable()
        {
            StoryManager.OnFirstReadStoryFinsh -= RefreshRed;
        }
        public override void OnEnable()
        {
            StoryManager.OnFirstReadStoryFinsh += RefreshRed;
        }
        public override void Start() { }

        /// <summary>
        /// _chaperId is set before CheckChapterIsLock and RefreshRed because both read it.
        /// </summary>
        public void Init(string name, uint sectionId)
        {
            _nameLabel.text = LangDefined.GetText(name);
            _nameLabel2.text = LangDefined.GetText(name);
            _chaperId = sectionId;
            CheckChapterIsLock();
            _lockGameObject.SetActive(isLock);
            RefreshRed();
        }

        public void ShowSelect(bool isSelect)
        {
            _button.selected = isSelect;
        }

        public void RefreshRed()
        {
            _redPoint.SetActive(StoryManager.IsChapterRed(_chaperId));
        }

        /// <summary>
        /// The chapter stays locked unless at least one of its stories is open; a null definition
        /// list leaves it locked.
        /// </summary>
        public void CheckChapterIsLock()
        {
            isLock = true;
            List<DialogPlaybackDefinition> dialogDefs = DialogPlaybackDefined.GetInstance().GetDefinitionList(_chaperId);
            if (dialogDefs == null)
            {
                return;
            }
            foreach (DialogPlaybackDefinition def in dialogDefs)
            {
                bool isPassLevel = true;
                bool isView = false;
                // A null entry keeps isView false and so never unlocks the chapter.
                if (def != null)
                {
                    // As in the story row, a story without a PASSLEVEL unlock counts as
                    // passed here.
                    if (def.unlockType == Enums.StoryUnlockType.PASSLEVEL)
                    {
                        uint dunId = def.unlockParams[0];
                        byte level = (byte)def.unlockParams[1];
                        uint levelId = def.unlockParams[2];
                        DuplicateDefined.GetInstance().GetLevelDefinition(dunId, levelId);
                        bool isPass = DuplicateManager.adventureHandler.GetLevelIsPass(dunId, level, levelId);
                        if (!isPass)
                        {
                            isPassLevel = false;
                        }
                    }

                    // One read prerequisite is enough here, and a null list counts as met, but an
                    // empty non-null array leaves isView false. Example: with prerequisites {7, 9}
                    // and only 9 read, this story unlocks the tab, while its row stays locked on
                    // unread 7.
                    uint[] pre = HotDialogPlaybackDefinition.GetPerId(def);
                    if (pre != null)
                    {
                        for (int i = 0; i < pre.Length; i++)
                        {
                            if (StoryManager.IsStoryRead(pre[i]))
                            {
                                isView = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isView = true;
                    }
                }
                // The first story meeting both conditions unlocks the chapter and ends the scan.
                if (isView && isPassLevel)
                {
                    isLock = false;
                    break;
                }
            }
        }
    }
}
