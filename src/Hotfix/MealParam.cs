/*
 * Plain data holder: three byte meals and three long times, all zero at start, plus ints keyed by
 * uint.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class MealParam
    {
        public List<byte> meals = new List<byte> { 0, 0, 0 };

        public List<long> times = new List<long> { 0, 0, 0 };

        public Dictionary<uint, int> upgradeLevelNums = new Dictionary<uint, int>();
    }
}
