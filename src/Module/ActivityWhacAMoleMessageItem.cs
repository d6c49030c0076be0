/*
 * Shows one animal legend entry, made of the animal's looping idle animation, its point value and
 * an optional extra label. Init stores the data and refreshes. OnEnable refreshes again, so data
 * set while the object was inactive is displayed. Animal instances are built from the PrefabMount
 * by id and cached, as in the hole item.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class ActivityWhacAMoleMessageItem : IGameHotFixItemInterface
    {
        WhacAMoleAnimalData _animalData = null;
        bool _isShowExr;

        private PrefabMount _prefabMount = null;

        private UILabel _scoreLabel = null;
        private UILabel _exrLabel = null;

        private Dictionary<int, UnitInteractionAnimation> _animalDic = new Dictionary<int, UnitInteractionAnimation>();

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            _exrLabel = transform.Find("ExrLabel").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
            Refresh();
        }

        public override void OnDisable()
        {
            
        }

        public void Init(WhacAMoleAnimalData animal ,bool  isShowExr)
        {
            _animalData = animal;
            _isShowExr = isShowExr;
            Refresh();
        }

        void Refresh()
        {
            // Every cached animal is hidden first; with null data the method returns here, and the
            // labels keep their previous text.
            foreach (var item in _animalDic)
            {
                item.Value.gameObject.SetActive(false);
            }

            if ( _animalData == null)
                return;

            UnitInteractionAnimation curAni = null;
            if (!_animalDic.TryGetValue(_animalData.id, out curAni))
            {
                // The prefab is looked up by the id's decimal string; a null result leaves nothing
                // cached and nothing shown.
                GameObject itemObj = NGUITools.AddChild(gameObject, _prefabMount.GetGameObject(_animalData.id.ToString()));
                if (itemObj != null)
                {
                    itemObj.transform.localScale = Vector3.one * 100;
                    curAni = itemObj.AddComponent<UnitInteractionAnimation>();
                    _animalDic[_animalData.id] = curAni;
                }
            }
            if (curAni != null)
            {
                curAni.gameObject.SetActive(true);
                curAni.PlayAnim("idle", true);
            }

            // Non-negative points get an explicit plus, so 5 shows "+5" and 0 shows "+0", while -3
            // shows "-3" through its own sign. No colour is applied here.
            if(_animalData.point >= 0)
            {
                _scoreLabel.text = LangDefined.GetText("积分") + "+" + _animalData.point;
            }
            else
            {
                _scoreLabel.text = LangDefined.GetText("积分") + _animalData.point;
            }
            // The extra label's visibility follows the flag passed to Init.
            _exrLabel.gameObject.SetActive(_isShowExr);
        }

        public override void Start() {
            
        }

        public override void OnDestory() {
             
        }
    }
}
