/*
 * Turns each child of a transform into a furniture slot and shows one furniture item across all of
 * them. Init builds a SingleFurniture per child, gives each a BoxCollider and, where the child has
 * a UIWidget, routes its click to OnClick. Set shows or hides each slot's empty marker, cancels
 * the pending preview load, then either clears the slots or starts an async texture load for the
 * item's current level image. The loaded texture reaches every slot through LoadBuildingTexutre;
 * if loading fails, OnImgLoadErro loads the same image id as a dynamic object instead. OnClick
 * opens the set-item panel only while canClick is true, passing the type stored by SetType.
 */
using hot;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FurnitureGroup 
    {
        /// <summary>
        /// Gates OnClick; it starts false, so clicks do nothing until the owner sets it.
        /// </summary>
        public bool canClick;
        Transform _transform;
        SingleFurniture[] furnitures;
        public HomeworldFurnitureInfo _info;
        /// <summary>
        /// Sent to the set-item panel on click; it stays 0 until SetType is called.
        /// </summary>
        int _furnitureType;

        public FurnitureGroup(Transform transform)
        {
            Init(transform);           
        }

        public void Init(Transform transform)
        {      
            _transform = transform;
            // The array is sized to the child count at the moment Init runs, so children added
            // later get no slot.
            furnitures = new SingleFurniture[_transform.childCount];
            for (int i = 0; i < _transform.childCount; i++)
            {
                var child = _transform.GetChild(i);
                furnitures[i] = new SingleFurniture(child);
                // Every child gets a collider, but only children with a UIWidget get it resized
                // and get a click handler.
                child.gameObject.GetOrAddHComponent<BoxCollider>();
                var widget = child.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.ResizeCollider();
                    // Plain assignment replaces any handler already on the widget rather than
                    // adding to it.
                    UIEventListener.Get(widget).onClick = OnClick;
                }
            }
        }

        public void SetType(int furnitureType)
        {
            _furnitureType = furnitureType;
        }
        /// <summary>
        /// All slots share one texture, and SetTexture also clears each slot's dynamic loader.
        /// </summary>
        void LoadBuildingTexutre(Texture2D obj)//设备Text图片异步加载后的回调方法
        {
            foreach (var item in furnitures)
            {
                item.SetTexture(obj);
            }
        }

        public void Set(HomeworldFurnitureInfo info)
        {
            _info = info;
            foreach (var item in furnitures)
            {
                item.Set(info);
            }
            AssetManager.PreviewCancelLoad(LoadBuildingTexutre,null);//预览页签终止上一次加载
            // level is 1-based: level 3 reads levelDefs[2]; an img of 0 means the level has no
            // image.
            if (info != null && info.Def.levelDefs[(int)info.level - 1].img!=0)
            {
                foreach (var item in furnitures)
                {
                    item.SetGameObject(0);
                }
                // Only the dynamic objects are cleared here; each slot keeps its previous texture
                // until the load callback replaces it.
                AssetManager.PreviewLoad(HotfixAssetChildPath.Homeworld, info.Def.levelDefs[(int)info.level - 1].img, LoadBuildingTexutre, OnImgLoadErro,LangManager.systemLang, true);
            }
            else
            {
                // With no info or no image, both texture and dynamic object are cleared, leaving
                // the Empty marker as the only visual when info is null.
                foreach (var item in furnitures)
                {
                    item.SetTexture(null);
                    item.SetGameObject(0);
                }
            }
        }

        /// <summary>
        /// Reads _info when the error arrives, not the info that started the load, and falls back
        /// to loading that image id as a dynamic object in every slot.
        /// </summary>
        public void OnImgLoadErro(string erroInfo)
        {
            var tempHomeworldFurnitureInfo = _info;
            if (tempHomeworldFurnitureInfo != null && tempHomeworldFurnitureInfo.Def.levelDefs[(int)tempHomeworldFurnitureInfo.level - 1].img != 0)
            {
                foreach (var item in furnitures)
                {
                    item.SetTexture(null);
                    item.SetGameObject(tempHomeworldFurnitureInfo.Def.levelDefs[(int)tempHomeworldFurnitureInfo.level - 1].img);
                }
            }
        }

        public void OnClick(GameObject btn)
        {
            if (canClick)
            {
                // The room comes from the static roomIdx of HomeworldRoomPanel, cast to uint.
                UIManager.ShowModule(HotfixUIModuleName.HomeworldSetItemPanel, new object[] { (uint)HomeworldRoomPanel.roomIdx, _furnitureType });
            }
        }

        /// <summary>
        /// Cancels the pending load so its callback does not run after the group is hidden.
        /// </summary>
        public void OnDisable()
        {
            AssetManager.PreviewCancelLoad(LoadBuildingTexutre, null);//预览页签终止上一次加载
        }

        internal void SetLock(bool v)
        {
            foreach (var item in furnitures)
            {
                item.SetLock(v);
            }
        }

        internal void PlayTween()
        {
            // Collects tweens on the root and on all nested children, restarting each from its
            // start state.
            var ss = _transform.GetComponentsInChildren<UITweener>();
            foreach (var item in ss)
            {
                item.ResetToStart();
                item.PlayForward();
            }
        }
    }
}
