// Stand-in for the client's UI component HeroCommentItem: kept to what the hot-fix uses.
// Left empty: Init (drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Comment
{
    public class HeroCommentItem : MonoBehaviour
    {
        public HeroCommentInfo info;

        public void Init(HeroCommentInfo p1)
        {
        }
    }
}
