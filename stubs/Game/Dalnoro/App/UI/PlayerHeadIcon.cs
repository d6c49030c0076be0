// Stand-in for the client's PlayerHeadIcon: a player's head icon (head image, border, path) with its name and level labels.
// Left empty: Awake, Refresh, OnLoadBorderConplect (the head's image and border drawn on screen: drawing; src's patches
// read nothing they set).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class PlayerHeadIcon : MonoBehaviour
    {
        public enum PlayerHeadType : byte
        {
            World = 1,
        }

        public enum OptionalRightTopType : byte
        {
            LEVEL = 1,
        }

        public uint headImgId;
        public uint headBorderId;
        public string headPath;
        public byte type;
        public int width = 100;
        public int height = 100;
        public bool clickEnabled;
        public bool isTrigger;
        public string nameLabel { get; set; }
        public string levelLabel { get; set; }

        public void Awake()
        {
        }

        public void Init(uint headImgId, uint headBorderId, string headPath = "", byte type = 0)
        {
            this.headImgId = headImgId;
            this.headBorderId = headBorderId;
            this.headPath = headPath;
            this.type = type;
            Refresh();
        }

        public void Refresh()
        {
        }

        public bool isGray;

        public void SetGray(bool gray)
        {
            isGray = gray;
        }

        public void SetSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void Clear()
        {
            headImgId = 0;
            headBorderId = 0;
            headPath = null;
            nameLabel = null;
            levelLabel = null;
        }

        public void OnLoadBorderConplect(GameObject target, string targetName)
        {
        }
    }
}
