/*
 * Internal int constants 1, 2 and 101, usable as switch case labels.
 */
namespace Dalnoro.Enums
{
    class HeroSelectPanelType
    {
        public const int HeroRankUp = 1;
        public const int TaiXuMainBuild=2;
        public const int NotAutomaticallyClose = 101;
    }
}
