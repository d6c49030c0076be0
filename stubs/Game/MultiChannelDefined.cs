// Stand-in for the client's channel definitions: the channels it was given, by channel type.
using System.Collections.Generic;
using Dalnoro.Defined;

public class MultiChannelDefined
{
    private static MultiChannelDefined _instance;

    public readonly Dictionary<string, ChannelDefinition> defs = new Dictionary<string, ChannelDefinition>();

    public static MultiChannelDefined GetInstance()
    {
        return _instance ?? (_instance = new MultiChannelDefined());
    }

    public ChannelDefinition GetDef(object channelType)
    {
        ChannelDefinition def;
        return channelType != null && defs.TryGetValue(channelType.ToString(), out def) ? def : null;
    }
}
