// Stand-in for the client's UI component HeroCard: kept to what the hot-fix uses.
// Left empty: Clear, SetSize, Init (drawing); Awake (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Defined
{
    public class HeroCard : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public bool isSelect;
        public bool isShowLevel;
        public bool isShowName;
        public bool isShowStar;
        public int normalSizeHeight;
        public int normalSizeWidth;

        public void Clear()
        {
        }

        public void Init(object p1)
        {
        }

        public void SetSize(int p1, int p2 = default, bool p3 = default)
        {
        }
    }
}
