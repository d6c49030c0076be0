/*
 * Row types for the expanded tips under a list item. The base class stores the sub-definition and
 * reports a height of 0, and the list uses that height as the gap to the next entry. Sub1 rows
 * show a name and a help button that opens DesPanel with the name and text, and they use a fixed
 * height. Sub2 rows show the name and the full text, and their height follows both labels. Sub2
 * also re-anchors its background one frame after each fill.
 */
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class HelpExplainHelpDesSub : IGameHotFixItemInterface
    {
        public NewPlayerTipsSubDefinition def;
        /// <summary>
        /// Distance from this row to the next entry below it in RefreshPos.
        /// </summary>
        public virtual int height
        {
            get
            {
                return 0;
            }
        }


        public virtual void Init(NewPlayerTipsSubDefinition def)
        {
            this.def = def;
        }

        public override void Awake()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }

    public class HelpExplainHelpDesSub1 : HelpExplainHelpDesSub
    {
        private UILabel _nameLabel;
        private GameObject _helpButton;

        /// <summary>
        /// Fixed spacing, whatever the name's length.
        /// </summary>
        public override int height
        {
            get
            {
                return 70;
            }
        }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public override void Init(NewPlayerTipsSubDefinition def)
        {
            base.Init(def);
            _nameLabel.text = def.name;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
        }

        public override void OnEnable()
        {
            // Subscribed on enable and removed on disable, so a row that is hidden and shown again
            // keeps a single handler.
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { def.name, def.text });
        }

        public override void Start()
        {

        }
    }

    public class HelpExplainHelpDesSub2 : HelpExplainHelpDesSub
    {
        private UILabel _nameLabel;
        private UILabel _textLabel;
        private UISprite _bg;

        /// <summary>
        /// Sum of the two label heights, refreshed on every Init.
        /// </summary>
        private int _height = 0;

        public override int height
        {
            get
            {
                // For example, a name label of 30 and a text label of 80 give 110 + 35 = 145.
                return _height + 35;
            }
        }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _textLabel = transform.Find("TextLabel").GetComponent<UILabel>();
            _bg = transform.Find("Bg").GetComponent<UISprite>();
        }

        public override void Init(NewPlayerTipsSubDefinition def)
        {
            base.Init(def);

            _nameLabel.text = def.name;

            // Heights are read after each label's text is set, so they reflect the new content.
            _height = _nameLabel.height;
            _textLabel.text = def.text;
            _height += _textLabel.height;

            _textLabel.ResetAndUpdateAnchors();

            // Stops any pending update first, so at most one background refresh is waiting per
            // row.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine = Tick.StartCoroutineInvoke(StartCoroutineInvoke());
        }

        Coroutine _coroutine;

        /// <summary>
        /// Waits one frame before re-anchoring Bg to the labels.
        /// </summary>
        IEnumerator StartCoroutineInvoke()
        {
            yield return null;
            _bg.ResetAndUpdateAnchors();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Cancels a pending background update while the row is hidden and clears the handle
            // for the next Init.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
