/*
 * Fills a UIGrid with pooled award icons, reusing icons created by earlier calls and hiding any
 * left over. InitWithGridName, or a direct assignment of _grid, must come before Init, because
 * Init returns without doing anything while the grid is null. A click on any icon raises
 * onClickCallback with no arguments. OnDisable detaches those click handlers and lets the
 * ListCache run its own disable step; a later Init attaches the handlers again.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Defined;

namespace Dalnoro.Module {
	public class AwardIconList2 : IGameHotFixItemInterface {

		private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
		public UIGrid _grid;

        public System.Action onClickCallback;

		public override void Awake(){}

		/// <summary>
		/// The named child must exist under this transform and carry a UIGrid. Returns this so the
		/// call can be chained with Init.
		/// </summary>
		public AwardIconList2 InitWithGridName(string name){
			this._grid = base.transform.Find(name).GetComponent<UIGrid>();
			return this;
		}

		/// <summary>
		/// itemIds, types and itemCounts are read in step by index, so types and itemCounts need at
		/// least as many entries as itemIds. isTwo only chooses the drag component for newly
		/// created icons; reused icons keep the one they got when they were made. Example: with 5
		/// cached icons and 3 ids, icons 0 to 2 are refreshed and icons 3 and 4 are hidden.
		/// </summary>
		public void Init (uint[] itemIds , byte[] types , uint[] itemCounts , bool isTwo , int width=100 ){
			if( null == _grid ) {
                return;
            }
			for(int i = 0 ; i < itemIds.Length; ++i) {
				CommonIcon icon = null;
				if( i >= _iconList.Count ) {
                    icon = GameObjectPoolManager.iconCache.AddComponent( _grid.transform.gameObject );            
                    _iconList.Add( icon );
                    if(isTwo) {
						icon.AddComponent<TwoDragScrollView> ();
					} else {
						icon.AddComponent<UIDragScrollView> ();
					}
				} else {
					icon = _iconList[i];
                    icon.gameObject.SetActive( true );
				}
                icon.SetSize( width , width );
                UIUtil.UpdateIconShow( icon , itemIds[i] , types[i] , itemCounts[i] , false , icon.gameObject , Enums.TipsTriggerType.onClick , 2 );
                // Any earlier copy of the handler is removed before adding it, so repeated Inits
                // keep a single handler per icon.
                UIEventListener.Get(icon.gameObject).onClick -= OnClick;
                UIEventListener.Get(icon.gameObject).onClick += OnClick;
			}
			for(int i = itemIds.Length ; i < _iconList.Count ; ++i) {
                _iconList[i].gameObject.SetActive( false );
			}
			_grid.Reposition();
		}

		/// <summary>
		/// Same flow as the array overload, taking id, type and count from each
		/// AwardInfoDefinition.
		/// </summary>
		public void Init (List<AwardInfoDefinition> list , bool isTwo , int width=100 ){
			if( null == _grid ) {
                return;
            }
			for(int i = 0 ; i < list.Count; ++i) {
				CommonIcon icon = null;
				if( i >= _iconList.Count ) {
                    icon = GameObjectPoolManager.iconCache.AddComponent( _grid.transform.gameObject );            
                    _iconList.Add( icon );
                    if(isTwo) {
						icon.AddComponent<TwoDragScrollView> ();
					} else {
						icon.AddComponent<UIDragScrollView> ();
					}
				} else {
					icon = _iconList[i];
                    icon.gameObject.SetActive( true );
				}
                icon.SetSize( width , width );
                AwardInfoDefinition info = list[i];
                UIUtil.UpdateIconShow( icon , info.id , info.type , info.count , false , icon.gameObject , Enums.TipsTriggerType.onClick , 2 );
                UIEventListener.Get(icon.gameObject).onClick -= OnClick;
                UIEventListener.Get(icon.gameObject).onClick += OnClick;
			}
			for(int i = list.Count ; i < _iconList.Count ; ++i) {
                _iconList[i].gameObject.SetActive( false );
			}
			_grid.Reposition();
		}

        void OnClick( GameObject go ) {
            onClickCallback?.Invoke();
        }

        /// <summary>
        /// 物品是否已领取
        /// </summary>
        /// <param name="isSelected">Is get.</param>
        public void SetGet (bool isSelected){
            // Applies the same flag to each icon the cache returns.
            foreach(var icon in _iconList.GetList()) {
                icon.isSelect = isSelected;
            }
		}

		public override void OnDestory(){}
        public override void OnDisable() {
            if( null != _iconList ) {
                foreach(var icon in _iconList.GetList()) {
                    if( null != icon ) {
                        UIEventListener.Get(icon.gameObject).onClick -= OnClick;
                    }
                }
                _iconList.OnDisable();
            }
        }
        public override void OnEnable() {}
        public override void Start(){}

	}
}
