// Stand-in for the client's class AwardPreviewInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Award
{
    public class AwardPreviewInfo
    {
        public bool canGetAward;
        public string desText;
        public bool hasGetAward;
        public List<AwardInfoDefinition> list;
        public string titleText;
    }
}
