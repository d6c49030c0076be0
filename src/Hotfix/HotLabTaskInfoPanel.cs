/*
 * Makes the lab task info panel slide aside while the hero chooser is open and slide back when the
 * chooser closes. Clicking a hero slot either removes that hero from the task and opens the
 * chooser, or, for an empty slot, toggles the chooser. Each opening plays the panel's
 * TweenPosition forward and adds a PlayTweenBack handler to HotLabHeroChoosePanel.OnClose, which
 * the chooser runs when it is disabled. Init leaves the tween reset and disabled, and OnClose
 * plays it forward before the panel's own close runs.
 */
using QMap = System.Collections.Generic.Dictionary<int, object>;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.Lab;
using Dalnoro.App.User;
using Dalnoro.App.Cache;
using Dalnoro.App.Guide;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.LabTaskInfoPanel))]
    public class HotLabTaskInfoPanel
    {
        private static wxb.Hotfix __Hotfix_OnClose;
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void OnHeroEmptyBtnClick(LabTaskInfoPanel source, GameObject go)
        {
            LabItemInfo _info = (LabItemInfo)(ClassPrivateTool.GetPrivateField(source, "_info"));
            // Slots can be changed only while the task is in the NORMAL state.
            if(_info.taskState != LabTask.NORMAL)
            {
                return;
            }
            ClassPrivateTool.SetPrivateField(source, "_selectedObj", go);
            var heroShowItem = go;
		    LabManager.selectedIconUId = 0;
            var heroItem = heroShowItem.transform.GetComponent<LabHeroShowItem>();
            // A slot with uid above 0 holds a hero; HotLabHeroShowItem sets uid to 0 for empty
            // slots.
            if(heroItem.uid > 0)
            {
                bool removed = false;
                for(int i = 0; i < _info.heroList.Count; i++)
                {
                    // heroList holds hero uids; each is resolved through HeroManager and compared
                    // with the slot's uid, and the first match is removed and reported as a
                    // cancelled choice.
                    HeroInfo removedInfo = HeroManager.GetInfoByUid(_info.heroList[i]);
                    if(removedInfo.uid == heroItem.uid)
                    {
                        removed = true;
                        _info.heroList.Remove(_info.heroList[i]);
                        LabManager.DispatchOnCancelChooseEvent(removedInfo.uid);
                        break;
                    }
                }
                if(removed)
                {
                    heroItem.Clear();
                    ClassPrivateTool.CallPrivateMethod(source, "SetConditionInfo");
                    // 弹出候选框
                    if(!UIManager.IsModuleView("LabHeroChoosePanel"))
                    {
                        Func<uint, bool> f = IsShowFlag;
                        UIManager.ShowModule("LabHeroChoosePanel", 0f, 100, f);
                        TweenPosition _tween = source.transform.GetComponent<TweenPosition>();
                        _tween.ResetToStart();
                        _tween.PlayForward();
                        // The handler captures this panel; because OnClose is cleared after it
                        // runs, each opening adds one slide-back for the chooser's next disable.
                        HotLabHeroChoosePanel.OnClose += () =>
                        {
                            PlayTweenBack(source);
                        };
                    }       
                }
                // The start button state is refreshed whether or not a hero was removed.
                ClassPrivateTool.CallPrivateMethod(source, "SetStartBtnState");
                return;
            }
            // For an empty slot a click toggles the chooser: it hides it if shown, otherwise opens
            // it and slides the panel as above.
            if(UIManager.IsModuleView("LabHeroChoosePanel"))
            {
                UIManager.HideModule("LabHeroChoosePanel");
            }
            else
            {
                Func<uint, bool> f = IsShowFlag;
                UIManager.ShowModule("LabHeroChoosePanel", 0f, 100, f);
                TweenPosition _tween = source.transform.GetComponent<TweenPosition>();
                _tween.ResetToStart();
                _tween.PlayForward();
                HotLabHeroChoosePanel.OnClose += () =>
                {
                    PlayTweenBack(source);
                };
            }
        }

        static bool IsShowFlag(uint uid)
        {
            return LabManager.IsUsed(uid);
        }

        [ReplaceFunction]
        private static void OnClose(LabTaskInfoPanel source, GameObject button = null)
        {
            TweenPosition _tween = source.transform.GetComponent<TweenPosition>();
            // Playing forward first starts the slide-out before the panel's own close runs.
            _tween.PlayForward();
            __Hotfix_OnClose.Invoke(source, button);
        }

        public static void PlayTweenBack(LabTaskInfoPanel source)
        {
            // The handler can run after the panel is gone; Unity's null check for destroyed
            // objects skips it then.
            if(source != null)
            {
                TweenPosition _tween = source.transform.GetComponent<TweenPosition>();
                // Snapping to the end before reversing makes the panel slide from its moved-out
                // position back to its start.
                _tween.ResetToEnd();
                _tween.PlayReverse();
            }
        }
        
        [ReplaceFunction]
        public static void Init(LabTaskInfoPanel source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            TweenPosition _tween = source.transform.GetComponent<TweenPosition>();
            // The tween is reset and disabled so the panel opens in place; OnHeroEmptyBtnClick
            // starts it with PlayForward.
            _tween.ResetToStart();
            _tween.enabled = false;
        }
    }
}
