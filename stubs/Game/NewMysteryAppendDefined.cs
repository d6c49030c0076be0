// Stand-in for the client's mystery-path (append) definitions: the rounds, cards, heroes and passives it was given. The rounds
// table's config file name appears nowhere in src: Table is the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Defined;

public class NewMysteryAppendDefined
{
    public const string Table = "newMysteryAppend";

    private static NewMysteryAppendDefined _instance;

    public readonly List<NewMysteryAppendDefintion> list = new List<NewMysteryAppendDefintion>();
    public readonly List<NewMysteryAppendCardDefintion> cards = new List<NewMysteryAppendCardDefintion>();
    public readonly Dictionary<long, NewMysteryAppendHeroDefintion> heroes = new Dictionary<long, NewMysteryAppendHeroDefintion>();
    public readonly List<NewMysteryAppendPassiveDefintion> passives = new List<NewMysteryAppendPassiveDefintion>();

    public static NewMysteryAppendDefined GetInstance()
    {
        return _instance ?? (_instance = new NewMysteryAppendDefined());
    }

    public NewMysteryAppendDefintion GetDef(long id)
    {
        return list.Find(d => d.id == id);
    }

    // The round with the highest id.
    public NewMysteryAppendDefintion GetMaxDef()
    {
        NewMysteryAppendDefintion max = null;
        foreach (NewMysteryAppendDefintion def in list)
        {
            if (max == null || def.id > max.id)
            {
                max = def;
            }
        }
        return max;
    }

    public NewMysteryAppendCardDefintion GetCard(long id)
    {
        return cards.Find(d => d.id == id);
    }

    public NewMysteryAppendHeroDefintion GetHeroDef(long id)
    {
        NewMysteryAppendHeroDefintion def;
        heroes.TryGetValue(id, out def);
        return def;
    }

    public NewMysteryAppendPassiveDefintion GetPassive(long id)
    {
        return passives.Find(d => d.id == id);
    }
}
