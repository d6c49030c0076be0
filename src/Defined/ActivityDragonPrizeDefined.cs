/*
 * Loads the dragon-prize main and weight tables into a lazily created singleton and answers
 * lookups on them. Each GetInstance call re-reads both tables through
 * DefinedManager.TryByteStream2, converting XML text to a byte stream when text is returned. It
 * then rebuilds the main list and the weight dictionary from scratch, while a table that cannot be
 * read keeps its earlier contents. Weight rows are grouped by id in file order, and
 * GetWeightListByLayer filters one group by layer.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDragonPrizeDefined
    {
        private const string main = "activity_dragonPrizeMain";
        private const string weight = "activity_dragonPrizeWeight";
        private static ActivityDragonPrizeDefined _instance;

        public static ActivityDragonPrizeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ActivityDragonPrizeDefined();
            }
            // Runs on every call, not only when the instance is created, so each GetInstance call
            // rebuilds both tables.
            if (DefinedManager.TryByteStream2(main, out byte[] bytes, out string content))
            {
                // Non-empty content is XML text, which is converted and replaces bytes.
                if (!string.IsNullOrEmpty(content))
                {
                    bytes = ConfigUtil.XmlToByteStream2(content);
                }
                _instance.InitializeMain(bytes);
            }
            if (DefinedManager.TryByteStream2(weight, out bytes, out content))
            {
                if (!string.IsNullOrEmpty(content))
                {

                    bytes = ConfigUtil.XmlToByteStream2(content);
                }
                _instance.InitializeWeight(bytes);
            }
            return _instance;
        }

        private System.Collections.Generic.List<ActivityDragonPrizeMainDefinition> mainList = new System.Collections.Generic.List<ActivityDragonPrizeMainDefinition>();
        private System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition>> weightDic = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition>>();

        private void InitializeMain(byte[] bytes)
        {
            // Clearing first makes a reload replace rows instead of appending duplicates.
            mainList.Clear();
            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bS2Info.nodeList.Count; i++)
            {
                mainList.Add(ActivityDragonPrizeMainDefinition.Create(bS2Info, bS2Info.nodeList[i]));
            }
        }

        private void InitializeWeight(byte[] bytes)
        {
            weightDic.Clear();
            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bS2Info.nodeList.Count; i++)
            {
                ActivityDragonPrizeWeightDefinition def = ActivityDragonPrizeWeightDefinition.Create(bS2Info, bS2Info.nodeList[i]);
                // Rows sharing an id go into one list in file order; for example, three rows with
                // id 5 give weightDic[5] three entries.
                if (!weightDic.TryGetValue(def.id, out System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition> defs))
                {
                    defs = new System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition>();
                    weightDic.Add(def.id, defs);
                }
                defs.Add(def);
            }
        }

        public ActivityDragonPrizeMainDefinition GetMainDefById(uint id)
        {
            // Linear scan that returns the first row with the id, or null when none matches.
            for (int i = 0; i < mainList.Count; i++)
            {
                ActivityDragonPrizeMainDefinition def = mainList[i];
                if (def.id == id)
                {
                    return def;
                }
            }
            return null;
        }

        public System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition> GetWeightListByLayer(uint id, int layer)
        {
            weightDic.TryGetValue(id, out System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition> weight);
            System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition> result = null;
            // An unknown id gives null, while a known id with no row at that layer gives an empty
            // list, so callers must handle both.
            if (weight != null)
            {
                result = new System.Collections.Generic.List<ActivityDragonPrizeWeightDefinition>();
                for (int i = 0; i < weight.Count; i++)
                {
                    if (weight[i].layer == layer)
                    {
                        result.Add(weight[i]);
                    }
                }
            }
            return result;
        }
    }
}
