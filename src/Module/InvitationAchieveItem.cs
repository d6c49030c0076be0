/*
 * Renders one invitation achievement quest as a row of a hotfix loop scroll view. Init takes the
 * QuestInfo out of the row data, and RefreshUI draws the progress, a single action state and the
 * award icons. Quest events re-run RefreshUI, but only for this row's quest. The claim button's
 * gray state and OnGetClick both depend on the same two InvitationManager flags, so the two must
 * change together.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Invitation;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    class InvitationAchieveItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Upper bound on the award icons one row creates; awards past this count get no icon.
        /// </summary>
        const int IconMax = 3;

        /// <summary>
        /// Icons created so far for this row, reused across refreshes; index i shows award i.
        /// </summary>
        ListCache<CommonIcon> _icons = new ListCache<CommonIcon>(null);

        UILabel _desLabel;
        GameObject _completeSprite;
        UISprite _getButton;
        GameObject _goToButton;
        UIProgressBar _bar;
        UILabel _proLabel;

        HotfixCurrencyLoopBaseInfo _baseInfo;
        QuestInfo _questInfo;
        UIGrid _grid;

        public override void Awake()
        {
            var tcfThis = gameObject.transform;

            this._desLabel = tcfThis.Find("DesLabel").GetComponent<UILabel>();
            this._completeSprite = tcfThis.Find("CompleteSprite").gameObject;
            this._getButton = tcfThis.Find("GetButton").GetComponent<UISprite>();
            this._goToButton = tcfThis.Find("GoToButton").gameObject;
            this._bar = tcfThis.Find("Bar").GetComponent<UIProgressBar>();
            this._proLabel = this._bar.transform.Find("ProLabel").GetComponent<UILabel>();
            this._grid = tcfThis.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            // InvitationPanel writes each QuestInfo under the "info" key. Without that key,
            // _questInfo keeps its old value, and with none RefreshUI draws nothing.
            this._baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if(this._baseInfo.hotfixExtendedDict != null && this._baseInfo.hotfixExtendedDict.ContainsKey("info"))
            {
                this._questInfo = this._baseInfo.hotfixExtendedDict["info"] as QuestInfo;
            }
        }

        /// <summary>
        /// Reuses cached icons first and creates new ones only while fewer than IconMax exist.
        /// Example: 5 awards and 0 cached icons creates icons for awards 0 to 2 and skips awards 3
        /// and 4. A later refresh with 1 award reuses icon 0 and hides icons 1 and 2.
        /// </summary>
        void RefreshIcon()
        {
            if (this._questInfo != null)
            {
                var vDef = this._questInfo.Definition;
                for (var i = 0; i < vDef.awards.Count; i++)
                {
                    CommonIcon vIcon = null;
                    if (i < this._icons.Count)
                    {
                        // Reactivated because an earlier refresh with fewer awards may have hidden
                        // it.
                        this._icons[i].gameObject.SetActive(true);
                        vIcon = this._icons[i];
                    }
                    else if (this._icons.Count < IconMax)
                    {
                        vIcon = GameObjectPoolManager.iconCache.AddComponent(this._grid.gameObject);
                        this._icons.Add(vIcon);
                    }
                    if (vIcon != null)
                    {
                        // Runs on every refresh, reused icons included, so the component is added
                        // only when the icon does not have it yet.
                        if (vIcon.GetComponent<UIDragScrollView>() == null)
                            vIcon.AddComponent<UIDragScrollView>();
                        var vInfo = vDef.awards[i];
                        // this._icons[i] is the same object as vIcon here, because a new icon is
                        // appended exactly when Count equals i.
                        UIUtil.UpdateIconShow(vIcon, vInfo.id, vInfo.type, vInfo.count, false, this._icons[i].gameObject, TipsTriggerType.Click);
                        vIcon.SetSize(90, 90);
                    }
                }
                // Hides icons left over from an earlier, longer award list; it does nothing when
                // there are more awards than cached icons.
                for (var i = vDef.awards.Count; i < this._icons.Count; i++)
                {
                    this._icons[i].gameObject.SetActive(false);
                }
                this._grid.Reposition();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Must mirror OnEnable exactly. A missing removal leaves a handler firing on a
            // disabled row and adds a duplicate on the next enable.
            UIEventListener.Get(this._goToButton).onClick -= OnGoToClick;
            UIEventListener.Get(this._getButton.gameObject).onClick -= this.OnGetClick;
            QuestManager.OnTaskComplete -= QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate -= QuestManager_OnQuestAwardChanged;
            this._icons.OnDisable();
        }

        public override void OnEnable()
        {

            UIEventListener.Get(this._goToButton).onClick += OnGoToClick;
            UIEventListener.Get(this._getButton.gameObject).onClick += this.OnGetClick;
            QuestManager.OnTaskComplete += QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate += QuestManager_OnQuestAwardChanged;
        }

        /// <summary>
        /// QuestManager raises these events for every quest, so each row filters by Id.
        /// </summary>
        void QuestManager_OnQuestAwardChanged(QuestInfo obj)
        {
            if(this._questInfo != null && this._questInfo.Id == obj.Id)
            {
                this.RefreshUI();
            }
        }

        private void OnGetClick(GameObject go)
        {
            // Claiming is refused only while isCanBuid is set and onceBuild is not. RefreshUI
            // grays the button under this same condition.
            if (!Dalnoro.App.Invitation.InvitationManager.isCanBuid || Dalnoro.App.Invitation.InvitationManager.onceBuild)
            {
                if(this._questInfo != null && this._questInfo.CanGetAward)
                {
                    Dalnoro.App.Quest.QuestManager.GetAward(this._questInfo);
                }
                else
                {
                    UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("条件未达成!"));
                }
            }
            else
            {
                UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("请先找个师傅吧"));
            }
        }

        void OnGoToClick(GameObject go)
        {
            if(this._questInfo != null)
            {
                // A tranType of 0 means no jump target, which matches RefreshUI showing the go-to
                // button only for non-zero values.
                if(this._questInfo.Definition.tranType != 0)
                {
                    Dalnoro.App.Utils.PanelGoToUtil.GoTo(this._questInfo.Definition.tranType, null);
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            // Returns without touching any widget, so the row keeps what it last showed.
            if (this._questInfo == null || this._questInfo.Definition == null) return;

            if (this._questInfo.Definition.grade == 0)
            {
                this._proLabel.gameObject.SetActive(false);
                this._bar.gameObject.SetActive(false);
            }

            else if (QuestProcessType.isLessProcess(this._questInfo.Definition.processType))
            {
                this._proLabel.gameObject.SetActive(true);
                this._bar.gameObject.SetActive(true);
                // This process type has no partial progress. With stepMax 5 the bar reads 0/5
                // until the step completes, then 5/5.
                var vStep = this._questInfo.IsStepComplete ? this._questInfo.Definition.stepMax : 0;
                this._bar.value = vStep / (float)this._questInfo.Definition.stepMax;
                this._proLabel.text = $"{vStep}/{this._questInfo.Definition.stepMax}";
            }
            else
            {
                this._proLabel.gameObject.SetActive(true);
                this._bar.gameObject.SetActive(true);
                // Example: CurrentStep 3 and stepMax 5 give a bar value of 0.6 and the text "3/5".
                // The float cast avoids integer division, which would give 0.
                this._bar.value = this._questInfo.CurrentStep / (float)this._questInfo.Definition.stepMax;
                this._proLabel.text = $"{this._questInfo.CurrentStep}/{this._questInfo.Definition.stepMax}";
            }

            // Resets all three action widgets first, so each branch below shows just one of them,
            // whatever a previous quest on this recycled row showed.
            this._completeSprite.SetActive(false);
            this._getButton.gameObject.SetActive(false);
            this._goToButton.SetActive(false);

     

            this._desLabel.text = this._questInfo.Definition.des;
            if (this._questInfo.hasGetAward)
            {
                this._completeSprite.SetActive(true);
            }
            else if(this._questInfo.CanGetAward)
            {
                this._getButton.gameObject.SetActive(true);
                this._getButton.SetGray(InvitationManager.isCanBuid && !InvitationManager.onceBuild);
            }
            else if (this._questInfo.Definition.tranType != 0)
            {
                this._goToButton.SetActive(true);
            }
            else
            {
                // Neither claimable nor reachable by a jump, so a grayed claim button is shown.
                this._getButton.gameObject.SetActive(true);
                this._getButton.SetGray(true);
            }

            RefreshIcon();
        }

        public override void Start()
        {

        }

    }
}
