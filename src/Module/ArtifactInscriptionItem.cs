/*
 * Binds one ArtifactInscriptionInfo to a list cell. Awake caches the Select and Light children and
 * NameLabel by fixed child names. Init writes the stone id into the label and sets activation.
 * SetActivation and SetSelect then toggle the two children independently, with isActive mirroring
 * the light.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// One stone in an inscription group: lit when the stone is active on the equipment,
    /// highlighted when selected.
    /// </summary>
    public class ArtifactInscriptionItem : IGameHotFixItemInterface
    {
        public ArtifactInscriptionInfo info;
        public bool isActive;

        private GameObject _select;
        private GameObject _light;
        private UILabel _nameLabel;

        public override void Awake()
        {
            // The children must carry these exact names. Transform.Find returns null for a missing
            // one, so Awake throws, and Init relies on Awake having run first.
            _select = transform.Find("Select").gameObject;
            _light = transform.Find("Light").gameObject;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(ArtifactInscriptionInfo info, bool isActive)
        {
            this.info = info;
            // Shows the numeric stoneId from the definition, not a text name.
            _nameLabel.text = info.def.stoneId.ToString();
            SetActivation(isActive);
        }

        public void SetActivation(bool isActive)
        {
            this.isActive = isActive;
            _light.SetActive(isActive);
        }

        public void SetSelect(bool isSelect)
        {
            _select.SetActive(isSelect);
        }
    }
}
