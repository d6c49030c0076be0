// Stand-in for the client's enum Rank: hero grades, compared with a definition's rank.
namespace Dalnoro.App.Util
{
    // In Dalnoro.App.Util: from there a plain 'Rank' finds this type before the namespace
    // Dalnoro.App.Rank, as src's HeroSelectUtil reads it.
    public enum Rank
    {
        // The client's numbers aren't known (src shows none); these keep apart from the ranks src
        // compares with numbers (0 to 10).
        SSR = 101,
        UR = 102,
    }
}
