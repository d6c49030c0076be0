/*
 * Chooser that lists ChooseItemDesData entries as ChatChooseDesItem hotfix items in a scroll view
 * and writes the chosen entry into desLabel and input. Init lays the items out in a column that
 * grows upward or downward depending on the content pivot, and may preselect the first entry.
 * Clicking an item changes the selection, and when isSelect is false this also closes the chooser;
 * clicking the mask closes it too. Hide deactivates the object and, if an item is selected, copies
 * its des and key into the label and input and then calls chooseCallback.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Qingame.XLua;
using UnityEngine;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class ChatChooseContainer : IGameHotFixItemInterface {

        GameObject _mask;

        UIScrollView _sv;
        Transform _grid;
        /// <summary>
        /// Assigned from outside. Hide writes to both whenever an item is selected, so they must be
        /// set before that happens.
        /// </summary>
        public UILabel desLabel;
        public UIInput input;

        public Action<ChooseItemDesData> chooseCallback;

        /// <summary>
        /// When true, Init preselects the first entry and clicks only change the selection. When
        /// false, nothing is preselected and the first click that changes the selection closes the
        /// chooser.
        /// </summary>
        public bool isSelect = true;

        public ChooseItemDesData selectData {
            get {
                if( null != _selectItem ) {
                    return _selectItem.info;
                }
                return null;
            }
        }
        GameObject ChatChooseDesItem;
        List<ChatChooseDesItem> _itemList = new List<ChatChooseDesItem>();

        ChatChooseDesItem _selectItem;

        public override void Awake() {
            PrefabMount prefabMount = base.transform.GetComponent<PrefabMount>();
            ChatChooseDesItem = prefabMount.GetGameObject("ChatChooseDesItem");
            _sv = base.transform.Find( "ScrollView" ).GetComponent<UIScrollView>();
            _grid = _sv.transform.Find( "Grid" );
            _mask = base.transform.Find( "Mask" ).gameObject;

            // When this object sits under another UIPanel, both this panel and the scroll view's
            // panel get 5 added to their sorting order, so the list draws above its parent.
            if( null != base.transform.parent && null != base.transform.parent.GetComponentInParent<UIPanel>() ) {
                UIPanel panel = _sv.GetComponent<UIPanel>();
                panel.addOrder = 5;
                panel.sortingOrder += panel.addOrder;

                panel = base.transform.GetComponent<UIPanel>();
                panel.addOrder = 5;
                panel.sortingOrder += panel.addOrder;
            }
        }

        /// <summary>
        /// parm.content needs at least one entry, since its first entry is read before the loop.
        /// Example with item lengths 60 and 80: pivot Bottom places them at 0 and 60, and any other
        /// pivot places them at 0 and -60.
        /// </summary>
        public void Init( OpenChooseDesPanelParm parm , UIWidget.Pivot contentPivot ) {
            _selectItem = null;
            _sv.contentPivot = contentPivot;
            this.chooseCallback = parm.chooseCallback;

            ChooseItemDesData firstData = parm.content[ 0 ];
            int pos = 0;
            for( int i = 0 ; i < parm.content.Count ; i++ ) {
                ChatChooseDesItem item = GetItem( i );
                UIEventListener.Get( item.gameObject ).onClick -= OnItemClick;
                UIEventListener.Get( item.gameObject ).onClick += OnItemClick;
                item.Init( parm.content[ i ] );
                // Matches by reference to the first entry.
                if( item.info == firstData && isSelect) {
                    _selectItem = item;
                    _selectItem.Select( true );
                }
                item.transform.localPosition = new Vector3( 0 , pos );
                if( contentPivot == UIWidget.Pivot.Bottom) {
                    pos += item.GetLength();
                } else {
                    pos -= item.GetLength();
                }
            }
            for( int i = parm.content.Count ; i < _itemList.Count ; i++ ) {
                _itemList[ i ].gameObject.SetActive( false );
            }
            _sv.ResetPosition();
        }

        /// <summary>
        /// Reuses and reactivates pooled items by index. Otherwise it instantiates the prefab under
        /// the grid and binds the hotfix class only if the prefab's HotfixItem has no panel yet.
        /// </summary>
        ChatChooseDesItem GetItem( int i ) {
            if( i < _itemList.Count ) {
                ChatChooseDesItem desItem =  _itemList[ i ];
                desItem.gameObject.SetActive( true );
                return desItem;
            }
                HotfixItem item = NGUITools.AddChild( _grid.gameObject , ChatChooseDesItem ).GetComponent<HotfixItem>();
                if( null == item.panel ) {
                    item.InitWithHotfixName( typeof( ChatChooseDesItem ).Name );
                }
                ChatChooseDesItem result = item.panel as ChatChooseDesItem;
                _itemList.Add( result );
                return result;
        }

        public override void OnDestory() { }

        public override void OnDisable() {
            UIEventListener.Get( _mask ).onClick -= OnMaskClick;
            for( int i = 0 ; i < _itemList.Count ; i++ ) {
                UIEventListener.Get( _itemList[ i ].gameObject ).onClick -= OnItemClick;
            }
        }

        public override void OnEnable() {
            UIEventListener.Get( _mask ).onClick += OnMaskClick;
            for( int i = 0 ; i < _itemList.Count ; i++ ) {
                UIEventListener.Get( _itemList[ i ].gameObject ).onClick -= OnItemClick;
                UIEventListener.Get( _itemList[ i ].gameObject ).onClick += OnItemClick;
            }
        }

        void OnItemClick( GameObject go ) {
            HotfixItem item = go.GetComponent<HotfixItem>();
            if( null != item && item.panel is ChatChooseDesItem ) {
                ChatChooseDesItem clickedItem = item.panel as ChatChooseDesItem;
                // Clicking the item that is already selected does nothing, so with isSelect false
                // it does not close the chooser.
                if( clickedItem != _selectItem ) {
                    if( null != _selectItem ) {
                        _selectItem.Select( false );
                    }
                    _selectItem = clickedItem;
                    _selectItem.Select( true );
                    if(!isSelect) {
                        Hide();
                    }
                }
            }
        }

        void OnMaskClick( GameObject go ) {
            Hide();
        }

        public void Hide() {
            this.gameObject.SetActive( false );
            if( null != _selectItem ) {
                ChooseItemDesData info = _selectItem.info;
                desLabel.text = info.des;
                input.value = info.key;
                if( null != chooseCallback ) {
                    chooseCallback.Invoke( info );
                }
            }
        }

        public override void Start() {}
    }
}
