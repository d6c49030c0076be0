/*
 * An entry icon for a hero-model activity: name, preview texture, time label and a round notify
 * widget. Init hides the object when data is null, or shows it only if needShow is set and hasGet
 * is not. It loads the preview texture only when the icon id changed and registers RefreshTime on
 * the per-second tick. OnEnable and OnDisable pair the tick with the OnGetConditionComplete
 * subscription, and OnDisable also cancels a pending texture load.
 */
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.Misc;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class ActivityHeroModelIcon : IGameHotFixItemInterface
    {
        UITexture _icon;
        UILabel _activityName;
        UILabel _timeLabel;

        public Dalnoro.App.Activity.ActivityHeroModelData ActivityData
        {
            get; private set;
        }

        /// <summary>
        /// Icon id of the texture last applied. It is set only in OnComplete, so a load cancelled
        /// by OnDisable is retried on the next Init.
        /// </summary>
        uint _iconId;

        public override void Awake()
        {
            _activityName = transform.Find("Label").GetComponent<UILabel>();
            _icon = transform.Find("Icon").GetComponent<UITexture>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public void Init(Dalnoro.App.Activity.ActivityHeroModelData data)
        {
            if (data == null)
            {
                gameObject.SetActive(false);
                return;
            }
            ActivityData = data;

            // The rest of Init still runs when the icon is hidden, so its data stays current.
            gameObject.SetActive(data.needShow && (!data.hasGet));

            if (_iconId != data.activityInfo.definition.iconId)
            {
                // Any pending load is cancelled first so that an earlier, slower load cannot
                // overwrite the new texture.
                AssetManager.PreviewCancelLoad(OnComplete);
                var iconId = data.activityInfo.definition.iconId;
                AssetManager.PreviewLoad("Preview/Activity", iconId, OnComplete, null, LangManager.systemLang);
            }

            _activityName.text = data.activityInfo.definition.name;

            // Remove-then-add avoids a double registration when OnEnable has already added the
            // tick.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);

            if (data.activityInfo != null)
            {
                NotifyManager.SetCount(10112, 0, data.activityInfo.id.ToString());
                ShowRedNotify(this.gameObject, 10112, data.activityInfo.id);
            }
        }

        /// <summary>
        /// The widget key is the target's name followed by the type, e.g. object "Icon" with type
        /// 10112 gives "Icon10112". The id and notifyInfo are passed as the widget's arguments,
        /// offset by 20/22 by default.
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, uint id, string typeName = "NotifyRoundTip", int posX = 20, int posY = 22)
        {
            NotifyInfo notifyInfo = new NotifyInfo();
            notifyInfo.attachObject = target;
            notifyInfo.offsetX = posX;
            notifyInfo.offsetY = posY;
            notifyInfo.type = type;

            var tempId = id;
            UIManager.ShowWidget(typeName, target.name + notifyInfo.type, new object[] { tempId, notifyInfo }, "c", 0f, 0f);
        }

        private void RefreshRedPoint()
        {
        }

        /// <summary>
        /// Relies on ActivityData set by Init before the load finishes.
        /// </summary>
        void OnComplete(Texture2D obj)
        {
            _iconId = ActivityData.activityInfo.definition.iconId;
            _icon.mainTexture = obj;
        }


        /// <summary>
        /// Once ActivityData is null, the first tick unregisters itself.
        /// </summary>
        public void RefreshTime()
        {
            if (ActivityData != null)
            {
                var info = ActivityData.activityInfo;
                string timeDes;
                ActivityManager.GetActivityTimeDes(out timeDes, info, false);
                _timeLabel.text = timeDes;
            }
            else
            {
                Tick.RemoveSecondsInvoke(RefreshTime);
            }
        }
        public void EndBtnTick()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
        }

        public override void OnDisable()
        {
            AssetManager.PreviewCancelLoad(OnComplete);
            Tick.RemoveSecondsInvoke(RefreshTime);
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
        }

        public override void OnEnable()
        {
            // Remove-then-add keeps a single registration across repeated enables or an Init that
            // already added it.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete -= RefreshRedPoint;
            HotfixActivityManager.activityPeripheryHandler.OnGetConditionComplete += RefreshRedPoint;
        }

        public override void Start()
        {
        }

        public void OnActivityConditionSuccess()
        {

        }
    }
}
