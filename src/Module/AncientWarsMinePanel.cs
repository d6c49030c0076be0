/*
 * Runs the treasure-seeking screen for one camp: lists its mine prizes with remaining claims,
 * shows the cost item and how many the player holds, and sends a seek request on the award button.
 * Init builds or reuses one row per prize and takes the first prize's param1 as the cost item.
 * While enabled, the panel listens for item count changes to refresh the cost and for seek
 * replies, which refresh the matching row, play its effect, and after a short delay open the
 * item-get panel with the manager's mine results. OnDisable removes the listeners and any pending
 * delayed call.
 */
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Qingame.Utils;
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
	public class AncientWarsMinePanel : IGameHotFixPanelInterface
    {
		private GameObject AncientWarsMineItem;
		private UI.ItemIconLoad _cost;
		private UILabel _costLabel;
		private GameObject _awardButton;
		private UIScrollView _awardSv;
		private UIGrid _grid;

		private AncientWarsDefinition _def;
		private AncientWarsCampInfo _campInfo;
		/// <summary>
		/// The first prize of the list; its param1 is the cost item id used by the cost display,
		/// the count listener and the seek check.
		/// </summary>
		private AncientWarsPrizeDefinition _prizeDef;
		private PrefabMount _prefabMount;
		/// <summary>
		/// Rows created so far; Init reuses them by position and hides the extras, like the icon
		/// cache in the prize rows.
		/// </summary>
		List<AncientWarsMineItem> _itemList = new List<AncientWarsMineItem>();
		private PreviewLoad _previewLoad;

		public override void Awake()
		{
			maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
			AncientWarsMineItem = _prefabMount.GetGameObject("AncientWarsMineItem");

			_cost = transform.Find("Cost").AddComponent<UI.ItemIconLoad>();
			_costLabel = _cost.transform.Find("CostLabel").GetComponent<UILabel>();
			_awardButton = transform.Find("AwardButton").gameObject;
			_awardSv = transform.Find("AwardSv").GetComponent<UIScrollView>();
			_grid = _awardSv.transform.Find("Grid").GetComponent<UIGrid>();
			_previewLoad = transform.Find("BgTexture").AddComponent<PreviewLoad>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			_campInfo = obj as AncientWarsCampInfo;
			_previewLoad.Init(HotfixAssetChildPath.PreviewAncientWars, AncientWarsManager.MineTex + _campInfo.camp);
			_prizeDef = null;
			// Assumes a mine definition exists for the camp, since its prizeId is read without a
			// check.
			_def = AncientWarsDefined.GetInstance().GetDeByType(_campInfo.camp, AncientWarsDefined.AncientWarsMine);
			List<AncientWarsPrizeDefinition> prizeDefList = AncientWarsDefined.GetInstance().GetPrizeDefList(AncientWarsDefined.PrizeMine, _def.prizeId);
			int count = 0;
			if (prizeDefList != null && prizeDefList.Count > 0)
			{
				_prizeDef = prizeDefList[0];
				count = prizeDefList.Count;
				for (int i = 0; i < prizeDefList.Count; i++)
				{
					AncientWarsMineItem item = null;
					if (i < _itemList.Count)
					{
						item = _itemList[i];
						item.gameObject.SetActive(true);
					}
					else
					{
						HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, AncientWarsMineItem).GetComponent<HotfixItem>();
						// The hotfix script is bound only when the new child has none yet, then
						// the row logic is taken from it.
						if(hotfixItem.panel == null)
						{
						  hotfixItem.InitWithHotfixName(typeof(AncientWarsMineItem).Name);
						}
						item = hotfixItem.panel as AncientWarsMineItem;
						_itemList.Add(item);
					}
					item.Init(prizeDefList[i], _campInfo);
				}
			}
			// With no prize list count stays 0, so every existing row is hidden.
			for (int i = count; i < _itemList.Count; i++)
			{
				_itemList[i].gameObject.SetActive(false);
			}
			_grid.Reposition();
			// Resets the scroll view after the rows change so the list starts at its top.
			_awardSv.ResetPosition();
			RefreshCost();
		}

		private void RefreshCost()
		{
			if (_prizeDef != null)
			{
				// The label reads 1 over the held count and is drawn red when the player has none.
				if (ItemManager.GetItemCount((uint)_prizeDef.param1) == 0)
				{
					_costLabel.text = TextColorUtil.GetRed("1/" + ItemManager.GetItemCount((uint)_prizeDef.param1));
				}
				else
				{
					_costLabel.text = "1/" + ItemManager.GetItemCount((uint)_prizeDef.param1);
				}
				_cost.Init((uint)_prizeDef.param1);
			}
		}

		public override void OnClose (GameObject button = null)
		{
		}

		public override void OnDestory ()
		{
		}

		public override void OnDisable ()
		{
			UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
			ItemManager.OnCountChange -= OnCountChange;
			AncientWarsManager.OnSeekMineBack -= OnSeekMineBack;
			Tick.RemoveTimeoutInvoke(ShowGet);
		}

		public override void OnEnable ()
		{
			UIEventListener.Get(_awardButton).onClick += OnAwardClick;
			ItemManager.OnCountChange += OnCountChange;
			AncientWarsManager.OnSeekMineBack += OnSeekMineBack;
		}

		private void OnSeekMineBack(uint camp, uint subId)
		{
			// Replies for other camps are ignored.
			if (camp == _campInfo.camp)
			{
				for (int i = 0; i < _itemList.Count; i++)
				{
					if (_itemList[i].subId == subId)
					{
						_itemList[i].RefreshLimt();
						_itemList[i].SetEffect();
						break;
					}
				}
				// Any pending call is cancelled first, so several replies in quick succession
				// leave only one delayed display.
				Tick.RemoveTimeoutInvoke(ShowGet);
				if (AncientWarsManager.mineList != null && AncientWarsManager.mineList.Count > 0)
				{
					// The item-get panel opens 0.4 seconds later, after the row effect has
					// started; ShowGet checks mineList again when it runs.
					Tick.AddTimeoutInvoke(ShowGet, 0.4f);
				}
			}
		}

		private void ShowGet()
		{
			if (AncientWarsManager.mineList != null && AncientWarsManager.mineList.Count > 0)
			{
				UIManager.ShowModule("ItemGetPanel", new object[] { "", AncientWarsManager.mineList, (byte)1 });
			}
		}

		private void OnCountChange(uint id, long arg2)
		{
			if (_prizeDef != null && _prizeDef.param1 == id)
			{
				RefreshCost();
			}
		}
		
		private void OnAwardClick(GameObject go)
		{
			if (_prizeDef != null)
			{
				// isInfinite stays true only when every prize has a nonzero prizeNum already
				// reached by its claimed count; an unlimited prize or one with claims left sets it
				// false and stops the scan.
				bool isInfinite = true;
				List<AncientWarsPrizeDefinition> prizeDefList = AncientWarsDefined.GetInstance().GetPrizeDefList(AncientWarsDefined.PrizeMine, _def.prizeId);
				if (prizeDefList != null)
				{
					for (int i = 0; i < prizeDefList.Count; i++)
					{
						var def = prizeDefList[i];
						if (def.prizeNum == 0)
						{
							isInfinite = false;
							break;
						}
						int count;
						_campInfo.getMineDict.TryGetValue(def.subId, out count);
						if (def.prizeNum > count)
						{
							isInfinite = false;
							break;
						}
					}
				}
				// When isInfinite is true the seek is refused with a tip; otherwise a request is
				// sent only if the cost item is held, else a tip names the missing item.
				if(isInfinite)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("该宝藏已枯竭,无法继续寻宝"), 1f);
				}
				else
				{
					if (ItemManager.GetItemCount((uint)_prizeDef.param1) > 0)
					{
						AncientWarsManager.ReqSeekMine(_campInfo);
					}
					else
					{
						UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足无法寻宝"), ItemDefined.GetInstance().GetItemName((uint)_prizeDef.param1)), 1f);
					}
				}
			}
		}

		public override void Start()
		{
		}

    }
}
