// Stand-in for the client's UI component HeroPathDreamItem: kept to what the hot-fix uses.
// Left empty: ChangeStatus (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathDreamItem : MonoBehaviour
    {
        public virtual void ChangeStatus(byte status)
        {
        }

        private HeroPathItemAnimation _animationOpen;

        private GameObject _fightSprite;

        private GameObject _lockSprite;

        private GameObject _nameFightObj;

        private GameObject _nameLockObj;

        private GameObject _namePassObj;

        private GameObject _passSprite;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _animationOpen = transform.Find("animationOpen").GetComponent<HeroPathItemAnimation>();
            _fightSprite = transform.Find("fightSprite").gameObject;
            _lockSprite = transform.Find("lockSprite").gameObject;
            _nameFightObj = transform.Find("nameFightObj").gameObject;
            _nameLockObj = transform.Find("nameLockObj").gameObject;
            _namePassObj = transform.Find("namePassObj").gameObject;
            _passSprite = transform.Find("passSprite").gameObject;
        }
    }
}
