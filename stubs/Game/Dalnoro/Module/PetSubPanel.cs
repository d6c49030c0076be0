// Stand-in for the client's PetSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (placing the pet models on screen; src reads nothing it sets).
using System;
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetSubPanel : MonoBehaviour
    {
        public event Action<PetPositionItem> OnDragModelOut;
        public Func<object, object, int> OnDragReplacing;

        public void Init(FightParam param)
        {
        }
    }
}
