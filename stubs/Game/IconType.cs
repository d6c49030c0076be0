// Stand-in for the client's IconType: the kinds of icon.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum IconType
{
    Faeries,
    FaeriesDefine,
    FaeriesL,
    Hero,
    ITEM,
    Icon,
    Item,
    Pet,
    PetSkin,
    Title,
}
