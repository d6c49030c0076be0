// Stand-in for the client's GuildEliteActionPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its parts: the rank group src reads (_svGroup) and the day's action target, a GuildTargetGroup, on which src hangs its
// GuildEliteActionGroup (_targetGroup: the stand-in's own name, src names none), drawn when the panel opens (its Init).
// Left empty: OnEnable, OnDisable (Unity messages); OnSelectChanging (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildEliteActionPanel : BasePanel
    {
        private GuildSvTargetGroup _svGroup;
        private GuildTargetGroup _targetGroup;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _targetGroup.Init();
        }

        public bool OnSelectChanging(int index)
        {
            return default;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
