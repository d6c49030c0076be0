/*
 * Holds a sign-in time and fight mirror data for guild war.
 */
using UnityEngine;
using Dalnoro.App.Fight;

namespace Dalnoro.App
{
    public class GuildWarNewMirrorInfo
    {
        public long signInTime;

        public FightMirrorInfo mirrorInfo;
    }
}
