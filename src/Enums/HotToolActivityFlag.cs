/*
 * String keys for activity kinds. The tour and crazy-gacha keys are lowercase values that do not
 * spell their constant names.
 */
namespace Dalnoro.Enums
{
    internal class HotToolActivityFlag
    {
        public const string ActivityCardDay = "ActivityCardDay";
        public const string ActivityCarnival = "ActivityCarnival";
        public const string ActivityCarnivalSingle = "ActivityCarnivalSingle";
        public const string ActivityTour = "tour";
        public const string ActivityCrazyGacha = "crazyGacha";
    }
}
