// Stand-in for the client's ADID: the ids of card and fund purchases.

namespace Dalnoro.App.Award
{
    public enum ADID : uint
    {
        NormalCardId = 1,
        HighCardId = 2,
        FireBoardID = 3,
        FireBoardID_PRO = 4,
        DuplicateCardId = 5,
        FundID = 6,
        noble = 7,
    }
}
