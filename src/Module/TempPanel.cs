/*
 * Two empty hot-fix templates, a panel and an item, whose lifecycle overrides all have empty
 * bodies.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.App;
using Dalnoro.Util;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;

using Extension = hot.Extension;
using Object = System.Object;

using Qingame;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    /// <summary>
    /// Every override is empty, so opening this panel draws nothing, subscribes to nothing and
    /// needs no argument in Init.
    /// </summary>
    public class TempPanel : IGameHotFixPanelInterface
    {
        public override void Awake()
        {
            
        }

        public override void Init(object obj = null,bool isResume = false)
        {
            
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {

        }
    }



    /// <summary>
    /// Overrides only the item lifecycle methods, with no Refresh and no stored data, so it behaves
    /// as a blank item.
    /// </summary>
    public class TempItem : IGameHotFixItemInterface
    {
        public override void Awake()
        {
           
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {

        }
    }
}
