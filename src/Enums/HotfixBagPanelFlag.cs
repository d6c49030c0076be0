namespace Dalnoro.Enums
{
    /// <summary>
    /// Bag tab flags stored as byte constants. Each one has to stay unique among the bag panel
    /// flags.
    /// </summary>
    public class HotfixBagPanelFlag
    {
        ///<summary>
        ///宝石
        ///</summary>
        public const byte Gemsnote = 7;
        ///<summary>
        ///仙灵
        ///</summary>
        public const byte Faeris = 8;
    }
}
