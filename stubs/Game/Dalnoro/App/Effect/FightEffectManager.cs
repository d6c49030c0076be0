// Stand-in for the client's FightEffectManager: plays fight effects (drawing is left out) and clears them.
using System.Collections.Generic;
using System;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Effect
{
    /// <summary>
    /// Playing only records the effect id, duplicates included; Clear empties the record.
    /// </summary>
    public static class FightEffectManager
    {
        private static readonly List<uint> _playing = new List<uint>();

        public static void PlayNormalEffect(int layer, Vector3 position, SkillEffectDefinition config, Transform parent, uint effectId, float scale, Action onComplete, bool loop)
        {
            _playing.Add(effectId);
        }

        public static void PlayNormalEffect(FightUnitMobile unit, uint effectId, int anchor)
        {
            _playing.Add(effectId);
        }

        public static void Clear()
        {
            _playing.Clear();
        }
    }
}
