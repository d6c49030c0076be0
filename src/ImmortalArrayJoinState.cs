/*
 * Three integer join-state constants: None is 0, Join1 is 1, Join2 is 2.
 */
using UnityEngine;
using Dalnoro;
using wxb;
using Dalnoro.Mount;
using Dalnoro.Module;

public class ImmortalArrayJoinState
{
    public const int None = 0;
    public const int Join1 = 1;
    public const int Join2 = 2;
}
