/*
 * Shows a shop activity. Awake attaches an ActivityLittleShopGroup hotfix component to the
 * ShopGroup child and finds the detail button. Init hands the activity to that group and sets up
 * the resource bar. The detail button opens DesPanel with the activity name and description; its
 * handler is attached in OnEnable and removed in OnDisable.
 */
namespace Dalnoro.Module {
    using Dalnoro.App.UI;
    using Dalnoro.App.Util;
    using Dalnoro.Util;
    using UnityEngine;
    internal class ActivityFullShopPanel : Dalnoro.Hotfix.IGameHotFixActivityPanelInterface
    {
        private ActivityLittleShopGroup _shopGroup;
        private GameObject _btnDetail;
        public override void Awake()
        {
            this._shopGroup = HotfixUIUtil.AddHotfixItemComponent<ActivityLittleShopGroup>(this.transform.Find("ShopGroup"));
            this._btnDetail = this.transform.Find("BtnDetail").gameObject;
        }

        public override void Init(Dalnoro.App.Activity.ActivityInfo info)
        {
            this._shopGroup.Init(info);
            ResInit();
        }

        /// <summary>
        /// Shows the "ResourcesToolBar1" child only when titleItemId is non-empty, and does nothing
        /// if that child is absent.
        /// </summary>
        private void ResInit()
        {
            var rootRes = transform.Find("ResourcesToolBar1");
            if(rootRes != null)
            {
                if(activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    rootRes.gameObject.SetActive(true);
                    rootRes.transform.localPosition = new Vector3(500, 316);

                    var resInfos = Dalnoro.App.Utils.ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    var parent = new ResourcesToolBarInfo
                    {
                        parent = rootRes.gameObject,
                        infoList = resInfos,
                    };

                    // Relation ids are paired with bar entries by position, up to the shorter
                    // length. A related shop activity with child entries gets an add button that
                    // opens the exchange panel.
                    var relIds = activityInfo.definition.relationIds;
                    if(relIds != null)
                    {
                        var len = System.Math.Min(resInfos.Count, relIds.Length);
                        for(int i = 0; i < len; i++)
                        {
                            var acinfo = Dalnoro.App.Activity.ActivityManager.GetActivityInfo(relIds[i]);
                            if(acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
                            {
                                // acinfo is a loop-body local, so each callback keeps its own
                                // activity.
                                resInfos[i].addButtonBack = (id =>
                                {
                                    UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
                                });
                            }
                        }
                    }
                    // The widget key is the panel object's name plus "ResourcesToolBar".
                    UIManager.ShowWidget("ResourcesToolBar", panel.gameObject.name + "ResourcesToolBar", parent);
                }
                else
                {
                    rootRes.gameObject.SetActive(false);
                }
            }
        }


        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
        public override void ActivityListInfoToReset()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._btnDetail).onClick += this.OnClickDetail;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(this._btnDetail).onClick -= this.OnClickDetail;
        }
        private void OnClickDetail(GameObject btn)
        {
            // Reads activityInfo, so it relies on the panel's activity being assigned before the
            // click.
            UIManager.ShowModule("DesPanel", new string[] { this.activityInfo.definition.name, this.activityInfo.definition.des });
        }
    }
}
