/*
 * Error codes as int constants, listed in no numeric order, with four-digit and six-digit values
 * mixed.
 */
namespace Dalnoro.Enums
{
    public static class HotfixErrorCode
    {
        public const int InvitationDelete = 3068;
        public const int InvitationRequested = 3071;
        public const int HasBeenSaved = 3100;
        public const int CantFight = 2270;
        public const int PowerLow = 1848;
        public const int HasFeed = 3530;
        public const int GearAlreadyApply = 437702;
        public const int GearInvalidApply = 437803;
        public const int ImmrotalPlayerDied = 446801;
        public const int ScratchCard = 2068;
        /// <summary>
        /// Has the value 1848, the same as PowerLow, so a check against either name matches the
        /// same code.
        /// </summary>
        public const int OtherWorldSignFight = 1848;
    }
}
