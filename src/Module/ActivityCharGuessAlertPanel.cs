/*
 * Confirmation popup for a character-guess choice. The caller passes an
 * ActivityCharGuessAlertOpenParm holding the activity, the chosen values and a submit callback.
 * Awake binds each existing Grid child as an ActivityCharGuessItem. Init shows one item per chosen
 * value and hides the rest, and the submit button runs the callback.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCharGuessAlertOpenParm
    {
        public ActivityInfo info;
        /// <summary>
        /// Each value fills one item slot in order; values beyond the number of prefab children are
        /// not shown.
        /// </summary>
        public List<int> choose;
        public Action submitCallback;
    }

    class ActivityCharGuessAlertPanel: IGameHotFixPanelInterface
    {
        private ActivityCharGuessAlertOpenParm parm;
        public List<ActivityCharGuessItem> showItem = new List<ActivityCharGuessItem>();
        public UIScrollView sv;
        public UnityEngine.GameObject submitBtn;

        public override void Awake()
        {
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            submitBtn = transform.Find("SelectButton").gameObject;
            
            // The slot count is fixed by the prefab; no items are created at runtime.
            var itemTrans = transform.Find("Scroll View/Grid");
            for (int i = 0; i < itemTrans.childCount; i++)
            {
                var item = itemTrans.GetChild(i).GetOrAddHotfixItemComponent<ActivityCharGuessItem>();
                showItem.Add(item);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            parm = obj as ActivityCharGuessAlertOpenParm;
            // Every item uses the first child definition, cast to ActivityCharGuessDefinition.
            var def = parm.info.definition.childList[0] as ActivityCharGuessDefinition;
            for (int i = 0; i < showItem.Count; i++)
            {
                if (i < parm.choose.Count)
                {
                    showItem[i].gameObject.SetActive(true);
                    showItem[i].Init(def, parm.choose[i]);
                }
                else
                {
                    showItem[i].gameObject.SetActive(false);
                }
            }
            transform.Find("Scroll View/Grid").GetComponent<UIGrid>().Reposition();
            sv.ResetPosition();
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(submitBtn).onClick += this.OnClickSubmit;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(submitBtn).onClick -= this.OnClickSubmit;
        }
        
        private void OnClickSubmit(UnityEngine.GameObject go)
        {
            // The popup does not hide itself here; only the callback runs.
            parm.submitCallback?.Invoke();
        }
    }
}
