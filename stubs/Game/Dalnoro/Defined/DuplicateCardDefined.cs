// Stand-in for the client's config table DuplicateCardDefined: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateCardDefined
    {
        private static readonly DuplicateCardDefined _instance = new DuplicateCardDefined();

        public static DuplicateCardDefined GetInstance()
        {
            return _instance;
        }

        public DuplicateCardDefinition cardInfo = new DuplicateCardDefinition();
    }
}
