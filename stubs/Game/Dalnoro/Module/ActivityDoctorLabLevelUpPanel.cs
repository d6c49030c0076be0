// Stand-in for the client's ActivityDoctorLabLevelUpPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDoctorLabLevelUpPanel : BasePanel
    {
        private GameObject _awardItemPrefab;
        private AwardPreviewList _awardSv;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}
