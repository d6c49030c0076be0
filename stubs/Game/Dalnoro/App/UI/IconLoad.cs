// Stand-in for the client's IconLoad: loads an icon texture by path and id into its UITexture.
using Dalnoro.App.Loader;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class IconLoad : MonoBehaviour
    {
        public UITexture tex;
        public string path;
        public object id;

        public void Init(string path, object id)
        {
            Clear();
            this.path = path;
            this.id = id;
            AssetManager.iconLoader.Load(path, id, OnLoaded);
        }

        private void OnLoaded(Texture2D texture)
        {
            if (this == null)
            {
                return;
            }
            if (tex == null)
            {
                tex = GetComponent<UITexture>();
            }
            if (tex != null)
            {
                tex.mainTexture = texture;
            }
        }

        public bool isGray;

        public void SetGray(bool gray)
        {
            isGray = gray;
        }

        public void Clear()
        {
            AssetManager.iconLoader.CancelLoad(OnLoaded);
            if (tex != null)
            {
                tex.mainTexture = null;
            }
        }
    }
}
