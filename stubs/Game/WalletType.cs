// Stand-in for the client's WalletType enum: the members the hot-fix names.
public enum WalletType
{
    CustomizeShow
}
