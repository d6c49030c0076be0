/*
 * Rank list row whose only live behaviour is the like red point at "Like/RedPoint", found once in
 * Awake and toggled by Refresh; the other loop item hooks are empty.
 */
using Dalnoro.App.Rank;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class RankBaseItem : IGameHotFixLoopItemInterface
    {
        private UnityEngine.Transform _redPoint;

        public override void Awake()
        {
            _redPoint = gameObject.transform.Find("Like/RedPoint");
        }

        public override void Init(object obj)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public void Refresh(bool isShow)
        {
            // The point shows only while RankSystemManager reports likes left and isShow is false;
            // without that child Refresh does nothing.
            if (_redPoint != null)
                _redPoint.gameObject.SetActive(RankSystemManager.GetLeftLikeTimes() > 0 && !isShow);
        }

        public override void Start()
        {
        }
    }
}
