/*
 * Patches several UI types at runtime: each class is tied to a target type by wxb.ReplaceType, and
 * its methods marked wxb.ReplaceFunction stand for methods of that type, with the target instance
 * passed as the first parameter when the method works on an instance. Several of these methods
 * invoke the matching static wxb.Hotfix field with their own arguments, most of them before their
 * own steps, while the others rebuild the behaviour themselves. Private state of the targets is
 * read, written and called through ClassPrivateTool by name, so those strings must match the
 * target types exactly. The UI manager part shifts anchors and handles masks, the model view parts
 * drive model and skin loading, the util part registers tooltips, and the wrap helper part changes
 * scroll dragging.
 */
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Extends UIManager with anchor shifting on tall screens, mask handling on init and reload,
	/// and a panel sorting pass. Each of the three static wxb.Hotfix fields is invoked by the
	/// method of the same name, so the replaced behaviour runs first.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::Dalnoro.App.UI.UIManager))]
	internal class HotUIManager
	{
		private static wxb.Hotfix __Hotfix_AddAnchorCompatibilityAspectRatio;
		private static wxb.Hotfix __Hotfix_OnReloadAssets;
		private static wxb.Hotfix __Hotfix_InitEvery;

		/// <summary>
		/// Gives every active BasePanel a sorting order in module-list order, counting from 1, and
		/// then announces the change. Modules with no GameObject, no BasePanel or an inactive
		/// hierarchy are skipped and use up no number. With modules A active, B inactive and C
		/// active, A gets 1 and C gets 2.
		/// </summary>
		private static void UIPanel_OnSortComplete()
		{
			uint sortingOrder = 1u;
			List<global::Dalnoro.App.UI.UIModuleProxy> moduleList = global::Dalnoro.App.UI.UIManager.GetModuleList();
			for (int i = 0; i < moduleList.Count; i++)
			{
				global::Dalnoro.App.UI.UIModuleProxy moduleProxy = moduleList[i];
				if (moduleProxy.gameObject != null)
				{
					global::Dalnoro.App.UI.BasePanel basePanel = moduleProxy.gameObject.GetComponent<global::Dalnoro.App.UI.BasePanel>();
					if (!(basePanel == null) && basePanel.gameObject.activeInHierarchy)
					{
						basePanel.SetSortingOrder((int)sortingOrder);
						sortingOrder++;
					}
				}
			}
			// Dispatched once after all orders are set, even when no panel received one.
			global::UIPanel.DispatchUIPanelOrderChange();
		}

		/// <summary>
		/// Runs the replaced anchor setup first. Then, on screens flagged by
		/// HotUIAdaptHandler.IsNoHight whose camera aspect is below MaxScreenRatio, it moves the
		/// anchor of the given type vertically by half of the surplus height.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void AddAnchorCompatibilityAspectRatio(string type, float xPadding, bool enabled = false)
		{
			HotUIManager.__Hotfix_AddAnchorCompatibilityAspectRatio.Invoke(null, new object[]
			{
				type,
				xPadding,
				enabled
			});
			if (HotUIAdaptHandler.IsNoHight && global::Dalnoro.App.UI.UIManager.camera.aspect < HotUIAdaptHandler.MaxScreenRatio)
			{
				// fittedHeight is the height the screen would have at exactly MaxScreenRatio, and anchorShift is
				// half of the extra height. For example, 1080x2400 with a ratio of 0.5 gives fittedHeight =
				// 2160 and anchorShift = (2400 - 2160) / 2 = 120 pixels.
				float fittedHeight = (float)global::Dalnoro.App.UI.UIManager.camera.pixelWidth / HotUIAdaptHandler.MaxScreenRatio;
				float anchorShift = ((float)global::Dalnoro.App.UI.UIManager.camera.pixelHeight - fittedHeight) / 2f;
				// Top anchors (tl, tc, tr) take the negative shift and bottom anchors (bl, bc, br)
				// the positive one. Any other type string gets 0, so the check below leaves it
				// untouched.
				switch (type)
				{
				case "tl":
				case "tc":
				case "tr":
					anchorShift = -anchorShift;
					break;
				case "bl":
				case "bc":
				case "br":
					break;
				default:
					anchorShift = 0f;
					break;
				}
				if (anchorShift != 0f)
				{
					global::UnityEngine.GameObject root = global::Dalnoro.App.UI.UIManager.root;
					// The private _anchorMap cache of UIManager is refreshed for this type with
					// the child of root named by AnchorType.GetAnchorName, so later lookups
					// through the map reach the object shifted here.
					Dictionary<string, global::UnityEngine.GameObject> anchorMap = global::ClassPrivateTool.GetStaticNoPublicField(typeof(global::Dalnoro.App.UI.UIManager), "_anchorMap") as Dictionary<string, global::UnityEngine.GameObject>;
					global::UnityEngine.GameObject anchorObject = root.transform.Find(global::Dalnoro.Enums.AnchorType.GetAnchorName(type)).gameObject;
					anchorMap[type] = anchorObject;
					global::UIAnchor anchor = anchorObject.GetComponent<global::UIAnchor>();
					if (anchor != null)
					{
						global::UnityEngine.Vector2 pixelOffset = anchor.pixelOffset;
						// UIData keeps the anchor's offset as it was before the first shift, under
						// the key "offsetY". Every later call starts from that stored value, so
						// calling again does not stack the shift. With a stored 0 and anchorShift = 120,
						// the offset is 120 no matter how often this runs.
						global::Dalnoro.Mount.UIData uiData = anchor.transform.GetComponent<global::Dalnoro.Mount.UIData>();
						if (uiData == null)
						{
							uiData = anchor.transform.AddComponent<global::Dalnoro.Mount.UIData>();
							global::Dalnoro.Mount.UIDataInfo offsetInfo = new global::Dalnoro.Mount.UIDataInfo
							{
								key = "offsetY",
								value = pixelOffset.y
							};
							uiData._dateList.Add(offsetInfo);
						}
						else
						{
							pixelOffset.y = uiData.GetValueByKey("offsetY", pixelOffset.y);
						}
						pixelOffset.y += anchorShift;
						anchor.pixelOffset = pixelOffset;
					}
					// enabled can only switch the anchor on. Passing false leaves its current
					// enabled state as it was, and nothing is switched when the shift was 0.
					if (enabled && anchor != null)
					{
						anchor.enabled = enabled;
					}
				}
			}
		}

		/// <summary>
		/// Runs the replaced reload, then clears the adaptation mask through HotUIAdaptHandler.
		/// InitEvery is the counterpart that adds the mask.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void OnReloadAssets()
		{
			HotUIManager.__Hotfix_OnReloadAssets.Invoke(null, new object[0]);
			HotUIAdaptHandler.HotfixClearMask();
		}

		/// <summary>
		/// Runs the replaced initialisation step, then adds the adaptation mask that OnReloadAssets
		/// clears.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void InitEvery()
		{
			HotUIManager.__Hotfix_InitEvery.Invoke(null, new object[0]);
			HotUIAdaptHandler.HotfixAddMask();
		}
	}
}
#pragma warning restore 626

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Extends UIModelView with a UIModelViewExtend component that handles faeries and events, and
	/// rewrites model initialisation, skin choice, gray tint and clearing. The extend is reached
	/// through GetUIModelViewExtend: some callers allow it to be created there, others only look it
	/// up.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::UIModelView))]
	internal class HotUIModelView
	{
		private static wxb.Hotfix __Hotfix_InitNew_0;
		private static wxb.Hotfix __Hotfix_InitNew_1;
		private static wxb.Hotfix __Hotfix_SetGray;
		private static wxb.Hotfix __Hotfix_Clear;

		/// <summary>
		/// Hero-info overload. It prepares the extend, creating it if needed, and then always
		/// invokes the replaced InitNew with heroInfo, scale and state. When the view already holds
		/// the same unit definition, model id and spine skin and has a loaded unit, the new
		/// heroInfo is stored and the extend's OnLoadComplete runs at once on the unit already
		/// shown.
		/// </summary>
		[wxb.ReplaceFunction("__Hotfix_InitNew_0")]
		public static void InitNew(global::UIModelView source, global::Dalnoro.App.Property.HeroInfo heroInfo, float scale = 70f, string state = "idle")
		{
			global::Dalnoro.Module.UIModelViewExtend viewExtend = HotUIModelView.GetUIModelViewExtend(source, true);
			if (viewExtend != null)
			{
				// Unboxing _modelId to uint throws when the stored value is null. Any failure in
				// this block is swallowed, so AddEvent and the replaced InitNew still run.
				try
				{
					global::Dalnoro.Defined.UnitDefinition unitDefinition = global::ClassPrivateTool.GetPrivateField(source, "_unitDef", null) as global::Dalnoro.Defined.UnitDefinition;
					uint currentModelId = (uint)global::ClassPrivateTool.GetPrivateField(source, "_modelId", null);
					if (unitDefinition != null && unitDefinition.id == source.unitId && currentModelId == heroInfo.modelId && heroInfo.spineSkin == source.spineSkin && source.unit != null)
					{
						global::ClassPrivateTool.SetPrivateField(source, "_heroInfo", heroInfo, null);
						viewExtend.OnLoadComplete(source.unit);
					}
				}
				catch
				{
				}
				viewExtend.AddEvent();
			}
			HotUIModelView.__Hotfix_InitNew_0.Invoke(source, new object[]
			{
				heroInfo,
				scale,
				state
			});
		}

		/// <summary>
		/// Unit-id overload, rebuilt without invoking the replaced method. It resets view state and
		/// picks a model id and spine skin from the rank definition and the optional skin. If the
		/// same model is already shown it only refreshes the rank effect; otherwise it tears the
		/// model down and reloads it.
		/// </summary>
		[wxb.ReplaceFunction("__Hotfix_InitNew_1")]
		public static void InitNew(global::UIModelView source, uint unitId, byte rank, float scale = 70f, global::Dalnoro.Defined.EquipDefinition weaponDef = null, global::Dalnoro.Defined.SkinDefinition skinDefinition = null, string state = "idle")
		{
			// Here the extend is only looked up, never created. With faeriesId 0 its faeries are
			// cleared; otherwise its events are re-added.
			global::Dalnoro.Module.UIModelViewExtend viewExtend = HotUIModelView.GetUIModelViewExtend(source, false);
			if (viewExtend != null)
			{
				if (viewExtend.faeriesId == 0u)
				{
					viewExtend.ClearFaeries();
				}
				else
				{
					viewExtend.AddEvent();
				}
			}
			// These resets happen before any definition lookup, so they take effect even when the
			// method returns early for an unknown unit or rank.
			global::ClassPrivateTool.SetPrivateField(source, "_state", state, null);
			global::ClassPrivateTool.SetPrivateField(source, "_sortingOrder", 0, null);
			global::ClassPrivateTool.SetPrivateField(source, "_heroInfo", null, null);
			uint newModelId = 0u;
			global::Dalnoro.Defined.UnitDefinition unitDefinition = global::Dalnoro.Defined.UnitDefined.GetInstance().GetUnitDefinition(unitId);
			if (unitDefinition == null)
			{
				return;
			}
			// A rank of 0 means the unit's own rank from its definition. For example, unitId 5
			// with rank 0 and a definition rank of 2 looks up the rank-up definition for rank 2.
			global::Dalnoro.Defined.HeroRankUpDefinition rankUpDef = global::Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetRankUpDef(unitId, (rank == 0) ? unitDefinition.rank : rank);
			if (rankUpDef == null)
			{
				return;
			}
			// Defaults of scale 1 and y offset 0 are set first. Both branches below overwrite them
			// with the rank-up values.
			global::ClassPrivateTool.SetPrivateField(source, "_uiScale", 1f, null);
			global::ClassPrivateTool.SetPrivateField(source, "_modelY", 0f, null);
			string newSpineSkin = string.Empty;
			if (skinDefinition != null)
			{
				newModelId = HotUIModelView.GetModelId(unitId, skinDefinition);
				newSpineSkin = skinDefinition.spineSkin;
				global::ClassPrivateTool.SetPrivateField(source, "_modelY", rankUpDef.yOffset, null);
				global::ClassPrivateTool.SetPrivateField(source, "_uiScale", rankUpDef.uiSize, null);
			}
			else
			{
				// Without an explicit skin the spine skin stays empty. The model comes from the
				// rank's base skin if one exists, otherwise straight from the rank-up definition.
				global::Dalnoro.Defined.SkinDefinition rankBaseSkin = SkinDefinitionExtend.GetRankBaseSkin(rankUpDef.uintId, rankUpDef.rank);
				if (rankBaseSkin != null)
				{
					newModelId = HotUIModelView.GetModelId(unitId, rankBaseSkin);
				}
				else
				{
					newModelId = rankUpDef.modelId;
				}
				global::ClassPrivateTool.SetPrivateField(source, "_modelY", rankUpDef.yOffset, null);
				global::ClassPrivateTool.SetPrivateField(source, "_uiScale", rankUpDef.uiSize, null);
			}
			global::Dalnoro.Defined.UnitDefinition currentUnitDef = global::ClassPrivateTool.GetPrivateField(source, "_unitDef", null) as global::Dalnoro.Defined.UnitDefinition;
			uint currentModelId = (uint)global::ClassPrivateTool.GetPrivateField(source, "_modelId", null);
			// Same unit, model and spine skin as now shown: the model is kept. Only a changed rank
			// definition, compared by reference, is stored, and its effect is reapplied through
			// SetRankEffect. The scale argument is not applied on this path.
			if (currentUnitDef != null && currentUnitDef.id == unitId && currentModelId == newModelId && newSpineSkin == source.spineSkin)
			{
				global::Dalnoro.Defined.HeroRankUpDefinition heroRankUpDefinition = global::ClassPrivateTool.GetPrivateField(source, "_ranDef", null) as global::Dalnoro.Defined.HeroRankUpDefinition;
				if (rankUpDef != heroRankUpDefinition)
				{
					heroRankUpDefinition = rankUpDef;
					global::ClassPrivateTool.SetPrivateField(source, "_ranDef", heroRankUpDefinition, null);
					global::ClassPrivateTool.CallPrivateMethod(source, "SetRankEffect", new object[0]);
				}
				return;
			}
			// OnDisable runs before the new fields are written, so it acts on the model state
			// still in place. RefreshModel then loads newModelId.
			global::ClassPrivateTool.SetPrivateField(source, "_parentPanel", source.GetComponentInParent<global::UIPanel>(), null);
			global::ClassPrivateTool.CallPrivateMethod(source, "OnDisable", new object[0]);
			source.spineSkin = newSpineSkin;
			global::ClassPrivateTool.SetPrivateField(source, "_modelId", newModelId, null);
			global::ClassPrivateTool.SetPrivateField(source, "_unitDef", unitDefinition, null);
			global::ClassPrivateTool.SetPrivateField(source, "_ranDef", rankUpDef, null);
			global::ClassPrivateTool.SetPrivateField(source, "_uiScale", rankUpDef.uiSize, null);
			global::ClassPrivateTool.SetPrivateField(source, "_localScale", scale, null);
			global::ClassPrivateTool.CallPrivateMethod(source, "RefreshModel", new object[]
			{
				newModelId
			});
		}

		/// <summary>
		/// Chooses between a skin's real model and its harmonious model. A harmonious id of 0 means
		/// the real model is used. Otherwise, type 3 skins use the real model once the hero has
		/// ever been active, and other types use it once the skin itself is active. For example,
		/// harmonious 900, real 100 and an inactive skin give 900.
		/// </summary>
		private static uint GetModelId(uint unitId, global::Dalnoro.Defined.SkinDefinition skinDefinition)
		{
			uint result;
			uint harmoniousModelId = SkinDefinitionExtend.GetHarmoniousModelId(skinDefinition);
			if (harmoniousModelId == 0u)
			{
				result = skinDefinition.modelId;
			}
			else if (skinDefinition.type == 3)
			{
				if (global::Dalnoro.App.Property.HeroManager.IsEverActive(unitId, 0u))
				{
					result = skinDefinition.modelId;
				}
				else
				{
					result = harmoniousModelId;
				}
			}
			else if (global::Dalnoro.App.NewSkinManager.IsActive(skinDefinition.id))
			{
				result = skinDefinition.modelId;
			}
			else
			{
				result = harmoniousModelId;
			}
			return result;
		}

		/// <summary>
		/// Stores the faeries id on the extend, creating the extend if needed. InitNew by unit id
		/// later reads this id to choose between clearing faeries and re-adding events.
		/// </summary>
		public static void SetFaeriesId(global::UIModelView source, uint id)
		{
			global::Dalnoro.Module.UIModelViewExtend viewExtend = HotUIModelView.GetUIModelViewExtend(source, true);
			if (viewExtend != null)
			{
				viewExtend.faeriesId = id;
			}
		}

		/// <summary>
		/// Creates the extend if needed and asks it to refresh faeries. Nothing happens when the
		/// view has no model container.
		/// </summary>
		public static void RefreshFaeries(global::UIModelView source)
		{
			global::Dalnoro.Module.UIModelViewExtend viewExtend = HotUIModelView.GetUIModelViewExtend(source, true);
			if (viewExtend != null)
			{
				viewExtend.RefreshFaeries();
			}
		}

		/// <summary>
		/// Finds the UIModelViewExtend held by a HotfixItem on the view's private _modelContainer.
		/// It returns null when there is no container, or when there is no HotfixItem and isAdd is
		/// false. With isAdd true, a HotfixItem is added and initialised with the type name of
		/// UIModelViewExtend.
		/// </summary>
		private static global::Dalnoro.Module.UIModelViewExtend GetUIModelViewExtend(global::UIModelView source, bool isAdd)
		{
			global::UnityEngine.GameObject modelContainer = global::ClassPrivateTool.GetPrivateField(source, "_modelContainer", null) as global::UnityEngine.GameObject;
			if (modelContainer == null)
			{
				return null;
			}
			global::Dalnoro.Module.HotfixItem hotfixItem = modelContainer.GetComponent<global::Dalnoro.Module.HotfixItem>();
			if (hotfixItem == null)
			{
				if (!isAdd)
				{
					return null;
				}
				hotfixItem = modelContainer.AddComponent<global::Dalnoro.Module.HotfixItem>();
				hotfixItem.InitWithHotfixName(typeof(global::Dalnoro.Module.UIModelViewExtend).Name);
			}
			global::Dalnoro.Module.UIModelViewExtend viewExtend = hotfixItem.panel as global::Dalnoro.Module.UIModelViewExtend;
			// The view reference is set again on every lookup, so the extend points at the view
			// that asked most recently.
			viewExtend.view = source;
			return viewExtend;
		}

		/// <summary>
		/// Applies source.spineSkin to the Spine animation. When the _isLeftWeapon flag is set
		/// (SetShowSkin writes it), a skin definition whose modelId matches the current model can
		/// replace spineSkin with its non-empty showSkin entry in passHotData.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void SetSpinSkin(global::UIModelView source)
		{
			global::Spine.Unity.SkeletonAnimation skeletonAnimation = global::ClassPrivateTool.GetPrivateField(source, "_animator", null) as global::Spine.Unity.SkeletonAnimation;
			bool isShowSkin = (bool)global::ClassPrivateTool.GetPrivateField(source, "_isLeftWeapon", null);
			uint modelId = (uint)global::ClassPrivateTool.GetPrivateField(source, "_modelId", null);
			if (isShowSkin && skeletonAnimation != null)
			{
				// Find returns the first matching definition in list order, so only that
				// definition's showSkin entry is used.
				global::Dalnoro.Defined.SkinDefinition skinDefinition = global::Dalnoro.Defined.SkinDefined.GetInstance().list.Find((global::Dalnoro.Defined.SkinDefinition p) => p.modelId == modelId);
				string value;
				if (skinDefinition != null && skinDefinition.passHotData.TryGetValue("showSkin", out value) && !string.IsNullOrEmpty(value))
				{
					source.spineSkin = value;
				}
			}
			if (!string.IsNullOrEmpty(source.spineSkin) && skeletonAnimation != null)
			{
				string initialSkinName = skeletonAnimation.initialSkinName;
				skeletonAnimation.initialSkinName = source.spineSkin;
				// If the requested skin cannot be set, initialSkinName falls back to "default".
				// That skin is applied only when the previous initial name was not already
				// "default".
				if (!skeletonAnimation.Skeleton.SetSkin(skeletonAnimation.initialSkinName))
				{
					skeletonAnimation.initialSkinName = "default";
					if (initialSkinName != skeletonAnimation.initialSkinName)
					{
						skeletonAnimation.Skeleton.SetSkin(skeletonAnimation.initialSkinName);
					}
				}
			}
		}

		/// <summary>
		/// Shows gray mode as a black tint: true sets an opaque black colour, false passes null to
		/// SetColor. The replaced method is not invoked.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void SetGray(global::UIModelView source, bool isGray)
		{
			if (isGray)
			{
				source.SetColor(new global::UnityEngine.Color?(new global::UnityEngine.Color(0f, 0f, 0f, 1f)));
				return;
			}
			source.SetColor(null);
		}

		/// <summary>
		/// Runs the replaced Clear, then sets the private _unit to null and removes any tint left
		/// by SetGray.
		/// </summary>
		[wxb.ReplaceFunction]
		public static void Clear(global::UIModelView source)
		{
			HotUIModelView.__Hotfix_Clear.Invoke(source, new object[0]);
			global::UnityEngine.GameObject value = null;
			global::ClassPrivateTool.SetPrivateField(source, "_unit", value, null);
			source.SetColor(null);
		}

		/// <summary>
		/// Writes the flag that SetSpinSkin reads from _isLeftWeapon. If setting the field fails,
		/// the failure is swallowed and the old value stays.
		/// </summary>
		public static void SetShowSkin(global::UIModelView source, bool flag)
		{
			try
			{
				global::ClassPrivateTool.SetPrivateField(source, "_isLeftWeapon", flag, null);
			}
			catch
			{
			}
		}
	}
}
#pragma warning restore 626

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Pet model view. InitNew resets state and loads by pet id, RefreshModel starts an
	/// asynchronous prefab load only when no unit is present, and OnModelComplete plays the stored
	/// state animation on the loaded model.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::UIPetModelView))]
	public class HotUIPetModelView
	{
		private static wxb.Hotfix __Hotfix_InitNew_1;
		private static wxb.Hotfix __Hotfix_OnModelComplete;

		/// <summary>
		/// Sets state, sort order and parent panel, runs OnDisable on the current model, stores the
		/// scale and calls the private RefreshModel with petId as the model id. The replaced
		/// InitNew is not invoked.
		/// </summary>
		[wxb.ReplaceFunction("__Hotfix_InitNew_1")]
		private static void InitNew(global::UIPetModelView view, uint petId, float scale = 100f, uint suitModelId = 0u, string state = "idle")
		{
			global::ClassPrivateTool.SetPrivateField(view, "_state", state, null);
			global::ClassPrivateTool.SetPrivateField(view, "_sortingOrder", 0, null);
			global::ClassPrivateTool.SetPrivateField(view, "_parentPanel", view.GetComponentInParent<global::UIPanel>(), null);
			global::ClassPrivateTool.CallPrivateMethod(view, "OnDisable", new object[0]);
			global::ClassPrivateTool.SetPrivateField(view, "_localScale", scale, null);
			global::ClassPrivateTool.CallPrivateMethod(view, "RefreshModel", new object[]
			{
				petId
			});
		}

		[wxb.ReplaceFunction]
		private static void RefreshModel(global::UIPetModelView view, uint modelId)
		{
			// A load starts only when there is no _unit and modelId is non-zero. It binds the
			// view's private OnModelComplete as the callback for the "Unit" prefab load. In every
			// other case, including modelId 0 with no unit, only ResetModelSort runs.
			if (global::ClassPrivateTool.GetPrivateField(view, "_unit", null) as global::UnityEngine.GameObject == null && modelId != 0u)
			{
				global::System.Action<global::UnityEngine.GameObject> completeCallback = global::ClassPrivateTool.GetDelegate(typeof(global::System.Action<global::UnityEngine.GameObject>), "OnModelComplete", view.GetType(), view) as global::System.Action<global::UnityEngine.GameObject>;
				global::Dalnoro.App.Loader.AssetManager.prefabLoader.LoadInstance("Unit", modelId, completeCallback, null, null, true);
				return;
			}
			global::ClassPrivateTool.CallPrivateMethod(view, "ResetModelSort", new object[0]);
		}

		/// <summary>
		/// Runs the replaced completion handler first. It then plays the _state stored by InitNew
		/// on track 0 as a looping animation, or clears track 0 when that state is null or empty.
		/// Models with no SkeletonAnimation in their children are left as the replaced handler set
		/// them.
		/// </summary>
		[wxb.ReplaceFunction]
		private static void OnModelComplete(global::UIPetModelView view, global::UnityEngine.GameObject go)
		{
			HotUIPetModelView.__Hotfix_OnModelComplete.Invoke(view, new object[]
			{
				go
			});
			global::Spine.Unity.SkeletonAnimation skeletonAnimation = go.GetComponentInChildren<global::Spine.Unity.SkeletonAnimation>();
			if (skeletonAnimation != null)
			{
				string state = global::ClassPrivateTool.GetPrivateField(view, "_state", null) as string;
				if (!string.IsNullOrEmpty(state))
				{
					skeletonAnimation.state.SetAnimation(0, state, true);
					return;
				}
				skeletonAnimation.state.ClearTrack(0);
			}
		}
	}
}
#pragma warning restore 626

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Tooltip registration for UIUtil. It picks a definition by a numeric type code and registers
	/// it on a GameObject with the matching tips skin; it also holds two icon refresh helpers.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::Dalnoro.App.UI.UIUtil))]
	public class HotUIUtil
	{
		/// <summary>
		/// Any earlier tips on tipsGo are unregistered first. So a missing definition or an
		/// unlisted type code leaves the object with no tips, not stale ones.
		/// </summary>
		public static void ShowTips(global::UnityEngine.GameObject tipsGo, global::Dalnoro.Enums.TipsTriggerType triggerType, byte uiDiret, byte type, uint id)
		{
			global::Dalnoro.App.UI.TipsManager.UnRegister(tipsGo);
			switch (type)
			{
			case 5:
				HotUIUtil.ItemAddTips(tipsGo, triggerType, uiDiret, id);
				break;
			case 6:
			{
				global::Dalnoro.Defined.EquipDefinition equipDefinition = global::Dalnoro.Defined.EquipDefined.GetInstance().GetEquipDefinition(id);
				if (equipDefinition == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "EquipTipsSkin", tipsGo, uiDiret, equipDefinition);
				break;
			}
			case 7:
			{
				global::Dalnoro.Defined.UnitDefinition unitDefinition = global::Dalnoro.Defined.UnitDefined.GetInstance().GetUnitDefinition(id);
				if (unitDefinition == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "HeroMainPanelTipsSkin", tipsGo, uiDiret, unitDefinition);
				break;
			}
			case 11:
			{
				global::Dalnoro.Defined.UnitActivationDefinition activationDefinition = global::Dalnoro.Defined.UnitDefined.GetInstance().GetActivationDefinition(id);
				if (activationDefinition == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "HeroMainPanelTipsSkin", tipsGo, uiDiret, activationDefinition);
				break;
			}
			case 13:
			{
				global::Dalnoro.Defined.NewPetDefinition petDefinitionById = global::Dalnoro.Defined.PetUpgradeDefined.GetInstance().GetPetDefinitionById(id);
				if (petDefinitionById == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "PetTipsSkin", tipsGo, uiDiret, petDefinitionById);
				break;
			}
			case 14:
			{
				global::Dalnoro.Defined.RobotDefinition definition = global::Dalnoro.Defined.RobotDefined.GetInstance().GetDefinition(id);
				if (definition == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "UnitTipsSkin", tipsGo, uiDiret, definition);
				break;
			}
			case 1:
			case 2:
			case 3:
			case 4:
			case 8:
			case 9:
			case 12:
				// For these property type codes the incoming id is discarded and replaced by an
				// item id derived from the type itself, which is then shown as an item tip.
				id = global::Dalnoro.Enums.PropertyType.ParsePropertyTypeToItemId(type);
				HotUIUtil.ItemAddTips(tipsGo, triggerType, uiDiret, id);
				break;
			case 15:
			{
				global::Dalnoro.Defined.ClothesDefinition clothesDef = global::Dalnoro.Defined.ClothesDefined.GetInstance().GetDefinition(id);
				if (clothesDef == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.HotfixUITipsSkinType.SkinBookDetailsTipSkin, tipsGo, uiDiret, clothesDef);
				break;
			}
			case 16:
			{
				global::Dalnoro.Defined.HomeworldFurnitureDefintion furnitureDef = global::Dalnoro.Defined.HomeworldDefined.GetInstance().GetFurnitureDef(id);
				if (furnitureDef == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.HotfixUITipsSkinType.FurnitureTipSkin, tipsGo, uiDiret, furnitureDef);
				break;
			}
			case 17:
			{
				global::Dalnoro.Defined.HeroFetterDefiniton defById = global::Dalnoro.Defined.HeroFetterDefined.GetInstance().GetDefById(id);
				if (defById == null)
				{
					break;
				}
				// Unlike the other cases, the fetter case registers the definition's id rather
				// than the definition object.
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.HotfixUITipsSkinType.FetterTipsSkin, tipsGo, uiDiret, defById.id);
				break;
			}
			case 18:
			{
				global::Dalnoro.Defined.FaeriesDefinition faeriesDef = global::Dalnoro.Defined.FaeriesDefined.GetInstance().GetFaeriesDef(id);
				if (faeriesDef == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.HotfixUITipsSkinType.FaeriesTipSkin, tipsGo, uiDiret, faeriesDef);
				break;
			}
			case 19:
			{
				global::Dalnoro.Defined.PetSkinDefinition skinDefinition = global::Dalnoro.Defined.PetSkinDefined.GetInstance().GetSkinDefinition(id);
				if (skinDefinition == null)
				{
					break;
				}
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.HotfixUITipsSkinType.PetSkinTipSkin, tipsGo, uiDiret, skinDefinition);
				break;
			}
			}
		}

		/// <summary>
		/// Registers item tips only when the id resolves to an item definition; otherwise it does
		/// nothing.
		/// </summary>
		private static void ItemAddTips(global::UnityEngine.GameObject tipsGo, global::Dalnoro.Enums.TipsTriggerType triggerType, byte uiDiret, uint id)
		{
			global::Dalnoro.Defined.ItemDefinition itemDefinition = global::Dalnoro.Defined.ItemDefined.GetInstance().GetItemDefinition(id);
			if (itemDefinition != null)
			{
				global::Dalnoro.App.UI.TipsManager.Register(triggerType, "ItemTipsSkin", tipsGo, uiDiret, itemDefinition);
			}
		}

		/// <summary>
		/// Fills the icon from the fetter definition and, when tipsGo is given, registers fetter
		/// tips on it. Returns the definition, or null when the id is unknown, in which case the
		/// icon is left untouched.
		/// </summary>
		[wxb.ReplaceFunction]
		private static global::Dalnoro.Defined.BasePropertyDefinition RefreshFetterIcon(global::Dalnoro.App.UI.CommonIcon icon, uint id, global::UnityEngine.GameObject tipsGo, global::Dalnoro.Enums.TipsTriggerType triggerType, byte uiDiret)
		{
			global::Dalnoro.Defined.HeroFetterDefiniton defById = global::Dalnoro.Defined.HeroFetterDefined.GetInstance().GetDefById(id);
			if (defById != null)
			{
				icon.Init(10, defById, true, 0, 0u);
				if (tipsGo != null)
				{
					global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.UITipsSkinType.FetterTipsSkin, tipsGo, uiDiret, defById);
				}
			}
			return defById;
		}

		/// <summary>
		/// Follows the same pattern as RefreshFetterIcon for pet skins, using icon type 13 and the
		/// pet skin tips skin.
		/// </summary>
		[wxb.ReplaceFunction]
		private static global::Dalnoro.Defined.BasePropertyDefinition RefreshPetSkinIcon(global::Dalnoro.App.UI.CommonIcon icon, uint id, global::UnityEngine.GameObject tipsGo, global::Dalnoro.Enums.TipsTriggerType triggerType, byte uiDiret)
		{
			global::Dalnoro.Defined.PetSkinDefinition skinDefinition = global::Dalnoro.Defined.PetSkinDefined.GetInstance().GetSkinDefinition(id);
			if (skinDefinition != null)
			{
				icon.Init(13, skinDefinition, true, 0, 0u);
				if (tipsGo != null)
				{
					global::Dalnoro.App.UI.TipsManager.Register(triggerType, global::Dalnoro.Enums.UITipsSkinType.PetSkinTipSkin, tipsGo, uiDiret, skinDefinition);
				}
			}
			return skinDefinition;
		}
	}
}
#pragma warning restore 626

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Adjusts UIWrapContentHelper: after the replaced SetCount runs, its private scroll view gets
	/// disableDragIfFits set, which stops dragging when the content fits in view.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(global::Dalnoro.Mount.UIWrapContentHelper))]
	internal class HotUIWrapContentHelper
	{
		private static wxb.Hotfix __Hotfix_SetCount;

		[wxb.ReplaceFunction]
		private static void SetCount(global::Dalnoro.Mount.UIWrapContentHelper source, int count, bool invertOrder = false)
		{
			HotUIWrapContentHelper.__Hotfix_SetCount.Invoke(source, new object[]
			{
				count,
				invertOrder
			});
			// This is applied after every count change. A helper with no _scrollView is left as it
			// is.
			global::UIScrollView uiscrollView = global::ClassPrivateTool.GetPrivateField(source, "_scrollView", null) as global::UIScrollView;
			if (uiscrollView != null)
			{
				uiscrollView.disableDragIfFits = true;
			}
		}
	}
}
#pragma warning restore 626
