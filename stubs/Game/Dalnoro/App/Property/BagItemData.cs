// Stand-in for the client's bag cell data (BagInformationData.itemInfo): the icon data of one bag cell.
namespace Dalnoro.App.Property
{
    public class BagItemData
    {
        public BagItemIconInfo itemInfo;
    }
}
