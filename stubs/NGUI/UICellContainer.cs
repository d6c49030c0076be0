// Stand-in for the client's UICellContainer: the base of the layouts that place child cells.
using UnityEngine;

public abstract class UICellContainer : MonoBehaviour
{
    public abstract void Reposition();
}
