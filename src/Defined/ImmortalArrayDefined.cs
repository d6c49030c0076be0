/*
 * Holds the loaded schedule rows and prize rows for one feature in a singleton created on first
 * use. GetInstance asks DefinedManager for each of the two config tables by name. When a table is
 * available, any XML text returned is first turned into the byte stream. Initialize or
 * InitializeReward then clears its list and refills it with one definition per parsed node.
 */
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    class ImmortalArrayDefined
    {
        public const string ImmortalArray = "immortalArray";
        public const string immortalArrayPrize = "immortalArrayPrize";

        public static ImmortalArrayDefined _instance;
        public List<ImmortalArrayTimeDefintion> defs = new List<ImmortalArrayTimeDefintion>();
        public List<ImmortalArrayAwardDefintion> rewardDefs = new List<ImmortalArrayAwardDefintion>();

        /// <summary>
        /// Every call, not only the first, reloads whichever tables DefinedManager reports as
        /// available; a table that is not available keeps its previous rows.
        /// </summary>
        public static ImmortalArrayDefined GetInstance()
        {
            if (_instance == null) _instance = new ImmortalArrayDefined();
            if (DefinedManager.TryByteStream2(ImmortalArray, out byte[] buffer, out string text))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    buffer = ConfigUtil.XmlToByteStream2(text);
                }
                _instance.Initialize(buffer);
            }

            if (DefinedManager.TryByteStream2(immortalArrayPrize, out buffer, out text))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    buffer = ConfigUtil.XmlToByteStream2(text);
                }
                _instance.InitializeReward(buffer);
            }
            return _instance;
        }

        void Initialize(byte[] bytes)
        {
            // Clearing first makes a reload replace rows rather than append them; the list object
            // itself is kept, so code holding it sees the new rows.
            defs.Clear();
            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            int count = bS2Info.nodeList.Count;
            for (int i = 0; i < count; i++)
            {
                ImmortalArrayTimeDefintion immortalArrayTimeDefintion = ImmortalArrayTimeDefintion.Create(bS2Info, bS2Info.nodeList[i]);
                defs.Add(immortalArrayTimeDefintion);
            }
            bS2Info.Clear();
        }

        void InitializeReward(byte[] bytes)
        {
            rewardDefs.Clear();
            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            int count = bS2Info.nodeList.Count;
            for (int i = 0; i < count; i++)
            {
                ImmortalArrayAwardDefintion immortalArrayAwardDefintion = ImmortalArrayAwardDefintion.Create(bS2Info, bS2Info.nodeList[i]);
                rewardDefs.Add(immortalArrayAwardDefintion);
            }
            bS2Info.Clear();
        }
    }
}
