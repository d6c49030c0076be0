namespace Dalnoro.App.Utils
{
    /// <summary>
    /// One entry for HotfixSortUtil: the object to order and up to five keys, parameter1 first.
    /// </summary>
    public class HotfixSortUtilInfo
    {
        public long parameter1;
        public long parameter2;
        public long parameter3;
        public long parameter4;
        public long parameter5;
        public object obj;
    }
}
