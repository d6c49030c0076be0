// Stand-in for the client's GeneManager: the hero being made in the gene lab.
using System;

namespace Dalnoro.App.Gene
{
    /// <summary>
    /// Its request methods only store their arguments; nothing is sent.
    /// </summary>
    public static class GeneManager
    {
        public static Action<byte, int> OnCreateHeroEvent;
        public static Action OnRecomHeroEvent;
        public static uint uid;
        public static uint id;
        public static bool isReplace;
        public static byte createType;
        public static int createNum;

        public static void ReqCreateHero(byte type, int num)
        {
            createType = type;
            createNum = num;
        }

        private static void DisptachCreateHero(byte type, int num)
        {
            OnCreateHeroEvent?.Invoke(type, num);
        }

        public static void ReqComfirmHero(bool isRepalce)
        {
            isReplace = isRepalce;
        }
    }
}
