/*
 * Shows one story entry of the legendary-hero event, with its name and a lock marker taken from
 * HeroLegendManager.IsUnLockStory. A click handler is added on enable and removed on disable, and
 * it starts the entry's dialog only when the story is unlocked.
 */
using Dalnoro.App.Dialog;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// 传奇英雄活动剧情Item
    /// </summary>
    public class HeroLegendStoryItem : Hotfix.IGameHotFixItemInterface
    {
        public HeroLegendStoryDefintion _def;
        private UnityEngine.GameObject _LockSpriteGo;
        private UILabel _nameLabel;
        #region ui generated code
        
        private void GenAwake()
        {
            _LockSpriteGo = transform.Find("_LockSpriteGo").gameObject;
            _nameLabel = transform.Find("NormalSprite/_nameLabel").GetComponent<UILabel>();
        }
        #endregion

        public override void Awake()
        {
            GenAwake();
        }


        /// <summary>
        /// Uses the labels cached in Awake, so Awake must run first; the lock state is read only
        /// here and is not refreshed later.
        /// </summary>
        public void Init(HeroLegendStoryDefintion def)
        {
            _def = def;
            _nameLabel.text = _def.name;
            // 判断是否解锁
            bool isUnlock = App.HeroLegendManager.IsUnLockStory(_def);
            _LockSpriteGo.gameObject.SetActive(!isUnlock);

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickStory;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickStory;
        }

        /// <summary>
        /// Unlock is checked again at click time, so clicking a locked story does nothing and a
        /// story unlocked after Init still opens.
        /// </summary>
        private void OnClickStory(UnityEngine.GameObject go)
        {
            if (App.HeroLegendManager.IsUnLockStory(_def))
            {
                DialogManager.StartDialog(_def.diaLogId);
            }
        }

        public override void Start()
        {
            
        }
    }
}
