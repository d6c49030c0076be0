// Stand-in for the client's TransferType enum: the members the hot-fix names.
public enum TransferType
{
    Item
}
