// Stand-in for the client's choose-text panel parameters: the choices of one kind and what to do with the pick.
using System;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class OpenChooseDesPanelParm
    {
        // Kind -> its choices (filled by the client's config; the host may add).
        public static readonly Dictionary<uint, List<ChooseItemDesData>> contents = new Dictionary<uint, List<ChooseItemDesData>>();

        public uint desId;
        public List<ChooseItemDesData> content = new List<ChooseItemDesData>();
        public Action<ChooseItemDesData> chooseCallback;

        public static OpenChooseDesPanelParm GetData(uint desId)
        {
            OpenChooseDesPanelParm parm = new OpenChooseDesPanelParm { desId = desId };
            List<ChooseItemDesData> list;
            if (contents.TryGetValue(desId, out list))
            {
                parm.content.AddRange(list);
            }
            return parm;
        }
    }
}
