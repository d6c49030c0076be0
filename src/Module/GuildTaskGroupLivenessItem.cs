/*
 * A single liveness reward marker: a label with the target liveness and three state objects, of
 * which each setter leaves exactly one active. GuildTaskGroupLivenessGroup picks the state and
 * target on each refresh; the lifecycle overrides do nothing.
 */
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    class GuildTaskGroupLivenessItem : IGameHotFixItemInterface
    {
        private UILabel _countLabel;
        private GameObject _hasGetObj;
        private GameObject _canGetObj;
        private GameObject _dontGetObj;

        public override void Awake()
        {
            _countLabel = transform.Find("CountLabel").GetComponent<UILabel>();
            _hasGetObj = transform.Find("HasGetSprite").gameObject;
            _canGetObj = transform.Find("IconContainer").gameObject;
            _dontGetObj = transform.Find("Will").gameObject;
        }

        /// <summary>
        /// The value is shown with float ToString, so a non-whole product from the caller appears
        /// with decimals.
        /// </summary>
        public void SetTarget(float needLiveness)
        {
            _countLabel.text = needLiveness.ToString();
        }
       
        /// <summary>
        /// Each setter sets all three objects, so calling one fully replaces whatever state the
        /// marker showed before.
        /// </summary>
        public void SetDontGet()
        {
            _dontGetObj.SetActive(true);
            _canGetObj.SetActive(false);
            _hasGetObj.SetActive(false);
        }

        public void SetHasGet()
        {
            _dontGetObj.SetActive(false);
            _canGetObj.SetActive(false);
            _hasGetObj.SetActive(true);
        }

        public void SetCanGet()
        {
            _dontGetObj.SetActive(false);
            _canGetObj.SetActive(true);
            _hasGetObj.SetActive(false);
        }

        public override void OnEnable()
        {
            
        }
        public override void OnDisable()
        {
         
        }

        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
           
        }
    }
}
