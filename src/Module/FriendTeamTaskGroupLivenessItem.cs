/*
 * One prize marker on the liveness bar, which shows the required liveness and switches among three
 * child objects for the locked, claimable and claimed states. The owning liveness group positions
 * it and calls one state method per refresh.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class FriendTeamTaskGroupLivenessItem : IGameHotFixItemInterface
    {
        UILabel _countLabel;
        GameObject _hasGetObj;
        GameObject _canGetObj;
        GameObject _dontGetObj;

        public override void Awake ()
        {
            _countLabel = this.transform.Find ("CountLabel").GetComponent<UILabel> ();
            _hasGetObj = transform.Find ("HasGetSprite").gameObject;
            _canGetObj = transform.Find ("IconContainer").gameObject;
            _dontGetObj = transform.Find ("Will").gameObject;
        }

        /// <summary>
        /// The value is shown through float formatting, so a whole requirement such as 50 displays
        /// without decimals.
        /// </summary>
        public void SetTarget (float needLiveness)
        {
            _countLabel.text = needLiveness.ToString ();

        }
        /// <summary>
        /// Each state method activates one of the three children and hides the other two, so the
        /// last call decides the visible state.
        /// </summary>
        public void SetDontGet ()
        {
            _dontGetObj.SetActive (true);
            _canGetObj.SetActive (false);
            _hasGetObj.SetActive (false);
        }
        public void SetHasGet ()
        {
            _dontGetObj.SetActive (false);
            _canGetObj.SetActive (false);
            _hasGetObj.SetActive (true);
        }
        public void SetCanGet ()
        {
            _dontGetObj.SetActive (false);
            _canGetObj.SetActive (true);
            _hasGetObj.SetActive (false);
        }

        public override void OnEnable ()
        {
        }

        public override void OnDisable ()
        {
        }

        public override void Start ()
        {
        }

        public override void OnDestory ()
        {
        }


    }
}
