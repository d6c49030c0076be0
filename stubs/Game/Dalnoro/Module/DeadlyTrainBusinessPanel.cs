// Stand-in for the client's DeadlyTrainBusinessPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages); Init (drawing of the goods).
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainBusinessPanel : BasePanel
    {
        private DeadlyTrainDropType type;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
