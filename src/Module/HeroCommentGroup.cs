/*
 * Shows a paged list of comments for one hero in a recycled scroll view, and lets the player open
 * an input panel to add a comment. The comment data lives in HeroCommentManager. Init fetches the
 * player's own likes first if they have not been fetched yet, and the like response then requests
 * the first page of comments. Each comment response calls RefreshUI, which points _list at the
 * manager's list and redraws the recycled items. While enabled, a per-frame tick checks every 0.2
 * seconds whether the user is dragging near the end of the list, and if so requests the next page
 * starting at the loaded count.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Comment;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroCommentGroup : IGameHotFixItemInterface
    {
        private UIWrapContent _wapContent;
        private UIWrapContentHelper _helper;
        private UIScrollView _scrollView;
        /// <summary>
        /// Set when a next-page request is sent, and cleared by RefreshUI, ReqHeroComment and Init,
        /// so dragging does not send a second page request before the first one is answered.
        /// </summary>
        private bool isLoadingNext;
        private uint _heroId;
        /// <summary>
        /// After a refreshing RefreshUI this is the same list instance as
        /// HeroCommentManager.heroCommentList; items render straight from it by index.
        /// </summary>
        private List<HeroCommentInfo> _list;
        private HeroCommentInputPanel _inputPanel;
        private GameObject _addButton;
        /// <summary>
        /// Time.time of the last drag check; OnFrame compares against it so that UpdatePerTime runs
        /// at most once every 0.2 seconds.
        /// </summary>
        private float time;
        
        public override void Awake()
        {
            _wapContent = transform.Find("_commentScrollView/Grid").GetComponent<UIWrapContent>();

            // Each existing child of the grid becomes a recycled comment item, and _items keeps
            // them so GetItem can find the item that shows a given comment.
            for (int i = 0; i < _wapContent.transform.childCount; i++)
            {
                var item = _wapContent.transform.GetChild(i).AddComponent<HeroCommentItem>();
 
                _items.Add(item);
            }

            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
            _scrollView = transform.Find("_commentScrollView").GetComponent<UIScrollView>();
            transform.Find("HeroCommentInputPanel").gameObject.SetActive(true);
            _inputPanel = transform.Find("HeroCommentInputPanel").AddComponent<HeroCommentInputPanel>();
            _addButton = transform.Find("_addButton").gameObject;
            // Binds _list to the manager's current list so render callbacks have data before the
            // first response arrives.
            RefreshUI(true);
        }

        private List<int> tempIndex = new List<int>();
        private void OnRenderWrapContent(GameObject gameObj,int index,int code)
        {
            // Until a list is bound, the requested index is only recorded in tempIndex and nothing
            // is drawn.
            if (_list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            // The wrap content can ask for more rows than there are comments, and those rows are
            // hidden; for example, index 5 is hidden when there are 5 comments.
            if (index>=_list.Count)
            {
                gameObj.SetActive(false);
                return;
            }
            Transform transform = gameObj.transform;
            if (transform == null)
            {
                return;
            }
            HeroCommentItem item = transform.GetComponent<HeroCommentItem>();
            HeroCommentInfo info = _list[index];
            item.Init(info);
        }

        public void Init(uint unitId)
        {
            time = Time.time;
            isLoadingNext = false;
           uint tid = unitId;
           // Switching to a different hero drops the previous hero's cached comments and redraws
           // the empty list before new data arrives.
           if (_heroId != tid)
           {
               HeroCommentManager.Clear();
               RefreshUI(true);
           }

            _heroId = tid;
            
            // Likes are fetched once before any comments; when they arrive, ShowHeroCommentLike
            // makes the same first-page request with offset 0, so both branches end with a request
            // for this hero's comments.
            if (!HeroCommentManager.isReqLikeList)
            {
                HeroCommentManager.ReqMySelfLike();
            }
            else if(_heroId!=0)
            {
                
                HeroCommentManager.ReqHeroComment(_heroId, 0, 40, true);
            }
            
            _inputPanel.Init(_heroId);
            _inputPanel.gameObject.SetActive(false);
            // The add button appears only for heroes the player has ever activated, and it is
            // hidden again when opinions are limited.
            _addButton.SetActive(HeroManager.IsEverActive(_heroId));
            if (HotfixUserManager.isOpinionLimit)
            {
                _addButton.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Every subscription and the frame tick added here are removed in OnDisable, so a
            // disabled group receives no manager events.
            HeroCommentManager.OnReqHeroComment += ShowHeroComment;
            HeroCommentManager.OnReqMySelfLike += ShowHeroCommentLike;
            HeroCommentManager.OnSendHeroComment += ReqHeroComment;
            HeroCommentManager.OnDeleteHeroComment+=OnHeroCommentDelete;
            UIEventListener.Get(_addButton).onClick += OnAddButtonClick;
            
            Tick.AddFrameInvoke(OnFrame);
        }

        public override void OnDisable()
        {
            HeroCommentManager.OnReqHeroComment -= ShowHeroComment;
            HeroCommentManager.OnReqMySelfLike -= ShowHeroCommentLike;
            HeroCommentManager.OnSendHeroComment -= ReqHeroComment;
            UIEventListener.Get(_addButton).onClick -= OnAddButtonClick;
            HeroCommentManager.OnDeleteHeroComment -= OnHeroCommentDelete;
            Tick.RemoveFrameInvoke(OnFrame);
        }

        private void OnHeroCommentDelete(uint id)
        {
            // Redraws with the current count after a deletion; unlike a refreshing RefreshUI, it
            // does not call ResetScroll.
            _helper.Refresh(_list.Count,false);
        }

        private void OnAddButtonClick(GameObject go)
        {
            // Each player may comment on a hero only once; a second attempt shows a tip instead of
            // opening the input panel.
            if (HeroCommentManager.HasComment(_heroId))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经评论过当前英雄！"), 1f);
                return;
            }
            _inputPanel.gameObject.SetActive(true);
        }

        private void OnFrame()
        {
            // Throttles the drag check to roughly five times a second instead of running it every
            // frame.
            if (Time.time - time > 0.2f)
            {
                time = Time.time;
                UpdatePerTime();
            }
        }

        private void ShowHeroCommentLike()
        {
            if (_heroId!=0)
            {
                 HeroCommentManager.ReqHeroComment(_heroId,0,40,true);
            }
        }

        private void ShowHeroComment(bool isRefresh)
        {
            RefreshUI(isRefresh);
        }

        private void RefreshUI(bool isRefresh)
        {
            // A refresh rebinds _list to the manager's list and resets the scroll. Otherwise the
            // same list is expected to have grown, so only the item count is updated and the
            // scroll position is kept.
            if (isRefresh)
            {
                _list = HeroCommentManager.heroCommentList;   
                _helper.Refresh(_list.Count);
                _helper.ResetScroll();
            }
            else
            {
                _helper.Refresh(_list.Count);
            }

            // Clearing the flag here lets the next drag request another page once a response has
            // been applied.
            isLoadingNext = false;
        }

        private void ReqHeroComment()
        {
            // Removing the handler before adding it leaves exactly one subscription of this
            // handler, even though OnEnable already added it.
            HeroCommentManager.OnSendHeroComment -= ReqHeroComment;
            HeroCommentManager.OnSendHeroComment += ReqHeroComment;
            RefreshUI(true);
            isLoadingNext = false;
        }

        private void UpdatePerTime()
        {
            //拖拽时检查是否加载新的评论
            if (_scrollView.isDragging && (!isLoadingNext))
            {
                // Only the item that shows the last loaded comment is measured; if that comment is
                // not bound to any recycled item, GetItem returns null and no page loads.
                if (HeroCommentManager.canLoadNextPage)
                {
                    var item = GetItem(HeroCommentManager.GetLastInfo());
                    if (item != null)
                    {
                        var trans = item.transform;
                        if (item != null && trans.gameObject.activeInHierarchy)
                        {
                            // Both values are in uiRoot space: the item's y minus half its height,
                            // and the lower edge of the panel clip region (panel y, plus clip
                            // offset y, plus base clip y, minus half the view height). Example: an
                            // item at y -300 with height 100 gives -350; a panel at y 0 with clip
                            // offset y -500, view height 600 and base clip y 0 gives -800. The
                            // difference of 450 exceeds 100, so the next page loads.
                            var itemTop = UIManager.uiRoot.transform.InverseTransformPoint(item.transform.position).y - item.gameObject.GetComponent<UIWidget>().height/2;
                            var panel = _scrollView.GetComponent<UIPanel>();
                            var scrollBoxBottom = UIManager.uiRoot.transform.InverseTransformPoint(_scrollView.transform.position).y +panel.clipOffset.y - panel.GetViewSize().y/2f+panel.baseClipRegion.y;
                            var invisibleBottom = itemTop - scrollBoxBottom;
                            if (invisibleBottom > 100)
                            {
                                StartLoadingNext();
                            }
                        }
                    }
                }
            }
        }

        private List<HeroCommentItem> _items = new List<HeroCommentItem>();

        public HeroCommentItem GetItem(HeroCommentInfo info)
        {
            // Linear search by reference over the recycled items; it returns null when no item
            // currently shows the given comment.
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                  
                if (item!=null&&item.info == info)
                {
                    return item;
                }
            }
            return null;
        }
        private void StartLoadingNext()
        {
            // The next page starts at the number of comments already loaded, for example 40 after
            // the first page. The flag is set so the next 0.2-second check does not request the
            // same page again.
            int offset = HeroCommentManager.GetCommentCount();
            isLoadingNext = true;
            HeroCommentManager.ReqHeroComment(_heroId, offset, 40);
        }
    }
}
