// Stand-in for the client's bag cell icon info: the item shown and its special effect, if any.
namespace Dalnoro.App.Property
{
    public class BagItemIconInfo
    {
        public ItemInfo info;
        public object effect;
    }
}
