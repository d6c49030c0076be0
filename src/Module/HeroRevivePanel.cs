/*
 * Reusable revive/selection dialog. The caller passes an object[] of at least 8 entries: callback,
 * callback argument, hero list, title, description, second description, no-hero text and button
 * text. Confirm calls the callback with the argument, and any OnNodeAction reply hides the panel.
 * OnDisable clears the hero list and the callback.
 */
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroRevivePanel : IGameHotFixPanelInterface
    {
		/// <summary>
		/// Set only from objs[0] when it has the right delegate type; cleared on disable.
		/// </summary>
		private System.Action<object> confirmCallback;
		private object actionParm;
		public List<HeroPathHeroInfo> _datas;
        private HotfixCurrencyLoopScrollView _sv;

		private UILabel _title;
		private UILabel _btnLabel;
		private PrefabMount _perfabMount;
		private GameObject _heroReviveItem;
		private UILabel _NoHeroLabel;
		private UIScrollView _HeroScrollViewSv;
		private UIGrid _HeroScrollViewGrid;
		private GameObject _confirmBtn;
		private UILabel _desLabel;
		private UILabel _desLabel2;
		private void GenAwake ()
		{
			_perfabMount = GetComponent<PrefabMount>();
			_heroReviveItem = _perfabMount.GetGameObject("HeroReviveItem");
			#region
			_NoHeroLabel = transform.Find("_NoHeroLabel").GetComponent<UILabel>();
			_HeroScrollViewSv = transform.Find("_HeroScrollView").GetComponent<UIScrollView>();
			_HeroScrollViewGrid = transform.Find("_HeroScrollView/Grid").GetComponent<UIGrid>();
			#endregion
			#region
			_confirmBtn = transform.Find("_confirmBtn").gameObject;
			#endregion
			#region
			_desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
			#endregion
			#region 
			_desLabel2 = transform.Find("_desLabel2").GetComponent<UILabel>();
			#endregion
		}
        public override void Awake()
        {
            GenAwake();
            // The item prefab gets a loop-item component naming HeroReviveItem, so each cell runs
            // that class.
            _sv = _HeroScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _heroReviveItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(HeroReviveItem).Name;
            _sv.ConfigScrollView(_heroReviveItem,ArrangeDirection.VERTICAL, _HeroScrollViewGrid.cellWidth, _HeroScrollViewGrid.cellHeight, 1f, _HeroScrollViewGrid.maxPerLine, true);

			_title = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
			_btnLabel = transform.Find("_confirmBtn/Label").GetComponent<UILabel>();
		}

        public override void Init(object obj = null, bool isResume = false)
        {
			if(obj is object[])
			{
				var objs =  obj as object[];
				// Anything that is not an object[] of length 8 or more is ignored, and labels and
				// list keep their previous content.
				if(objs.Length<8)
				{
					return;
				}else
				{
					// Each slot is type-checked on its own. A slot of the wrong type is skipped,
					// and its field or label keeps whatever it held before.
					if(objs[0] is System.Action<object>)
					{
						confirmCallback = objs[0] as System.Action<object>;
					}
					actionParm = objs[1];

					if(objs[2] is List<HeroPathHeroInfo>)
					{
						_datas = objs[2] as List<HeroPathHeroInfo>;
						if(_datas.Count>0)
						{
							_NoHeroLabel.gameObject.SetActive(false);
                        }
					}
					
					if(objs[3] is string)
					{
						_title.text = (string)objs[3];
					}
					if(objs[4] is string)
					{
						_desLabel.text = (string)objs[4];
					}
					if (objs[5] is string)
					{
						_desLabel2.text = (string)objs[5];
					}
					if (objs[6] is string)
					{
						_NoHeroLabel.text = (string)objs[6];
					}
					// The no-hero label is shown whenever the list is null or empty, which settles
					// the earlier partial toggle.
					_NoHeroLabel.gameObject.SetActive(_datas == null || _datas.Count == 0);
					if (objs[7] is string)
					{
						_btnLabel.text = (string)objs[7];
					}

					RefreshList(_datas);
				}
			}
        }

		/// <summary>
		/// Wraps each hero under the "info" key that HeroReviveItem.Init reads. A null or empty
		/// list hides the scroll view instead.
		/// </summary>
		public void RefreshList(List<HeroPathHeroInfo> data)
		{
			if(data != null && data.Count>0)
			{
				var baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
				for (var i = 0; i < data.Count; i++)
				{
					HotfixCurrencyLoopBaseInfo heroData = new HotfixCurrencyLoopBaseInfo();
					heroData.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>(1);
                    heroData.hotfixExtendedDict["info"] = data[i];
					baseInfos.Add(heroData);
				}
				_sv.gameObject.SetActive(true);
				_sv.Init(baseInfos, -1, false);
			}
            else
            {
				_sv.gameObject.SetActive(false);
			}
		}

        public override void OnClose(GameObject button = null)
        {
        }

        #region 事件监听
        public override void OnEnable()
        {
			UIEventListener.Get(_confirmBtn).onClick += this.OnClickConfirm;
			HeroPathPVEManager.OnNodeAction += OnEnterNodeBack;
		}

		/// <summary>
		/// Hides on any node reply, without comparing group or idx.
		/// </summary>
		private void OnEnterNodeBack(uint arg1, uint arg2)
		{
			UIManager.HideModule(HotfixUIModuleName.HeroRevivePanel, true);
		}

		/// <summary>
		/// Clearing the callback means a confirm after reopening cannot reach the old caller unless
		/// Init sets a new one. actionParm is not cleared.
		/// </summary>
		public override void OnDisable()
        {
			this._datas = null;
			this.confirmCallback = null;
            UIEventListener.Get(_confirmBtn).onClick -= this.OnClickConfirm;
			HeroPathPVEManager.OnNodeAction -= OnEnterNodeBack;
		}
		#endregion

		public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
        /// <summary>
        /// Only runs the callback; closing is left to the callback or to the OnNodeAction reply.
        /// </summary>
        public void OnClickConfirm(GameObject btn)
		{
			this.confirmCallback?.Invoke(this.actionParm);
		}

       
    }
}
