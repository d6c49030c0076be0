/*
 * Replaces SealLandPanel methods: Awake and Clear only forward to the originals. RefreshUI
 * rebuilds the level list for the current camp from private fields. It titles the panel advanced
 * or normal depending on whether the camp's maxLevel has reached sealLandMax. In normal mode, the
 * list is capped at the sealLandMax level. It then fills the scroll view with at most ShowNum
 * entries and shows the camp title and sprite.
 */
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.App.SealLand;
using Dalnoro.Defined;
using Dalnoro.App.Guide;
using System.Collections.Generic;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(SealLandPanel))]
    class HotSealLandPanel
    {

        [ReplaceFunction]
        public static void Awake(SealLandPanel source)
        {
            source.Awake();
        }

        [ReplaceFunction]
        public static void Clear(SealLandPanel source)
        {
            source.Clear();
        }

        [ReplaceFunction]
        static void RefreshUI(SealLandPanel source)
        {
            SealLandHighFuncGuide.canStartCamp = 0;

            //【变动】
            byte camp =(byte)ClassPrivateTool.GetPrivateField(source, "_camp");
            SealLandScrollView scrollView=ClassPrivateTool.GetPrivateField(source, "_scrollView") as SealLandScrollView;
            GameObject campTitle = ClassPrivateTool.GetPrivateField(source, "_campTitle") as GameObject;
            UISprite campSp = ClassPrivateTool.GetPrivateField(source, "_campSp") as UISprite;
            //【end】


            SealLandInfo info = SealLandManager.GetSealLandInfo(camp);

            List<SealLandItemInfo> itemInfos = new List<SealLandItemInfo>();

            var t = SealLandManager.GetListByCamp(camp);
            int k = 0;
            int max = t.Count;

            //【变动】
            //处理普通的关卡弹框非正常显示问题
            Transform level = source.transform.Find("CampTitle/TitleLabel");
            if(info!=null&& info.maxLevel >= HotProjectDefined.sealLandMax)
            {
                if(level!=null)
                    level.GetComponent<UILabel>().text = LangDefined.GetText("封印之帖|高级");
            }
            else
            {
                if (level != null)
                    level.GetComponent<UILabel>().text = LangDefined.GetText("封印之帖|普通");
                UILabel campStatus = level != null ? level.GetComponent<UILabel>() : null;

                // The cap is the position just after the sealLandMax entry: an entry at index 29
                // gives 30. FindIndex returns -1 when there is none, giving 0, which falls back to
                // the full count.
                max = t.FindIndex((SealLandItemInfo p) =>
                {
                    return p.definition != null && p.definition.id == HotProjectDefined.sealLandMax;
                }) + 1;
                if (max == 0)
                {
                    max = t.Count;
                }
            }
            //【end】

            for (int i = 0; i < t.Count; i++)
            {
                // An entry is kept if its level is not yet cleared past (maxLevel <= id) or it
                // lies in the last ShowNum before the cap. With ShowNum 3 and max 30, indices 27
                // to 29 pass the position test, as does every index of 30 or more. Collection
                // stops at ShowNum entries.
                if (t[i].sealLandInfo.maxLevel <= t[i].definition.id || max - i <= Module.SealLandPanel.ShowNum)
                {
                    itemInfos.Add(t[i]);

                    k++;
                    if (k >= Module.SealLandPanel.ShowNum)
                    {
                        break;
                    }
                }
            }

            scrollView.Init(itemInfos, -1, false);

            campTitle.SetActive(true);
            campSp.spriteName = UIUtil.GetCommonIconCamp(camp);
        }
    }
}
