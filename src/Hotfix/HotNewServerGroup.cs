/*
 * Replaces NewServerGroup's Awake. After the wrapped Awake, it passes the _sv scroll view's panel
 * with 1 to UIUtil.UpdatePanelOrder and, if a LeftTime child exists, activates it and moves it to
 * (-444, -272).
 */
using Dalnoro.Module;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.UI;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(NewServerGroup))]
    [AutoInitAndRelease]
    class HotNewServerGroup
    {
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        protected static void Awake(SevenGroup source)
        {
            __Hotfix_Awake.Invoke(source);
            UIUtil.UpdatePanelOrder(((UIScrollView)ClassPrivateTool.GetPrivateField(source, "_sv")).GetComponent<UIPanel>(), 1);

            Transform lefttime_tran = source.transform.Find("LeftTime");
            if (lefttime_tran != null)
            {
                lefttime_tran.gameObject.SetActive(true);
                lefttime_tran.transform.localPosition = new Vector3(-444, -272f);
            }
        }
    }
}
