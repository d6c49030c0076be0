/*
 * Hosts two tabs, hero skins at index 0 and pet skins at index 1. Awake builds each tab as a
 * hotfix group and gives both groups the same item prefab. Init picks the starting tab from an int
 * argument and falls back to 0 when pet skins are hidden or not open. OnSelectChanging gates moves
 * to tab 1, and OnSelectChanged shows one group and calls its Init.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class DisplaySkinPanel : IGameHotFixPanelInterface
	{
		private PrefabMount _prefabMount;
		private DisplaySkinHeroGroup _heroGroup;
		private DisplaySkinPetGroup _petGroup;
		public override void Awake()
		{
			maskClickClose = false;
			_prefabMount = gameObject.GetComponent<PrefabMount>();
			maskAlpha = 0.6f;
			// ClassPrivateTool writes the title's close button into HotfixPanel's private
			// _closeButton field.
			ClassPrivateTool.SetPrivateField(gameObject.GetComponent<HotfixPanel>(), "_closeButton", transform.Find("Title/TopTween/CloseButton").gameObject);

			// The ItemGetPanel module is requested in OnlyLoad mode, and the callback does nothing
			// with the result.
			AssetManager.LoadUIModule("ItemGetPanel", delegate (GameObject g)
			{
			}, null, AssetManager.GameObjectLoadMode.OnlyLoad);

			_tabBar = transform.Find("TabBar").AddComponent<TabBar>();
			_tabBar.Initialize(0);

			HotfixItem item = transform.Find("HeroGroup").AddComponent<HotfixItem>();
			item.InitWithHotfixName(nameof(DisplaySkinHeroGroup));
			_heroGroup = item.panel as DisplaySkinHeroGroup;
			// InitSv has to run here, before any group Init, so the scroll view has its item
			// prefab.
			_heroGroup.InitSv(_prefabMount.GetGameObject("DisplaySkinItem"));

			item = transform.Find("PetGroup").AddComponent<HotfixItem>();
			item.InitWithHotfixName(nameof(DisplaySkinPetGroup));
			_petGroup = item.panel as DisplaySkinPetGroup;
			_petGroup.InitSv(_prefabMount.GetGameObject("DisplaySkinItem"));
		}
		public override void Init(object obj = null, bool isResume = false)
		{
			int type = 0;
			// Any argument that is not an int, null included, keeps type 0.
			if (obj is int)
			{
				type = (int)obj;
			}
			if (!PetSkinManager.IsShow)
			{
				_tabBar.gameObject.SetActive(false);
				_tabBar.ChangeIndex(0);
				// With the tab bar hidden, the handler is called directly instead of relying on
				// the tab bar.
				OnSelectChanged(0);
				return;
			}
			if (type==1 && !LevelOpenVerify.IsOpen(FuncFixedId.SHOW_PET_SKIN, false))
			{
				// For example, a request for tab 1 while the pet-skin function is closed opens tab
				// 0.
				type = 0;
			}
			_tabBar.SelectIndex = type;
		}
		public override void OnClose(GameObject button = null)
		{

		}
		TabBar _tabBar;
		public override void OnDestory()
		{

		}
		public override void OnDisable()
		{
			_tabBar.OnSelectChanged -= OnSelectChanged;
			_tabBar.OnSelectChanging -= OnSelectChanging;
			_tabBar.SelectIndex = -1;
		}
		public override void OnEnable()
		{
			_tabBar.OnSelectChanged += OnSelectChanged;
			_tabBar.OnSelectChanging += OnSelectChanging;
		}

		private bool OnSelectChanging(int index)
		{
			if (index==0)
			{
				return true;
			}
			// Tab 0 is always allowed. This check passes true to IsOpen, whereas Init passes
			// false.
			return LevelOpenVerify.IsOpen(FuncFixedId.SHOW_PET_SKIN, true);
		}

		private void OnSelectChanged(int index)
		{
			if (index == 0)
			{
				_petGroup.gameObject.SetActive(false);
				_heroGroup.gameObject.SetActive(true);
				_heroGroup.Init();
			}
			else
			{
				_heroGroup.gameObject.SetActive(false);
				_petGroup.gameObject.SetActive(true);
				_petGroup.Init();
			}
		}

		public override void Start()
		{
		}
	}
}
