// Stand-in for the client's BagInformationModel: the data behind a bag information box, its entries in order.
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public class BagInformationModel
    {
        public List<BagInformationData> InfoList = new List<BagInformationData>();
    

        public bool signleCheck;
        public bool hideCheckBox;
        public bool isHock;
}
}
