/*
 * Tracks which dialog playbacks have been read: StoryHandler keys StoryInfo records by playback id
 * in storyInfos, AddReadStory creates or marks an entry, and CheckHasRead answers from that
 * dictionary, so the dictionary is the only state and it starts empty.
 */
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Story
{
    //剧本一句话的剧情信息
    public class StoryHandler
    {
        //默认一进来系统加载的时候是无字典信息，你把每个剧情完成的时候记录下来，把字典传进去就可以开始筛选对应的数据了
        public Dictionary<uint, StoryInfo> storyInfos = new Dictionary<uint, StoryInfo>();

        public void Initialize()
        {

        }

        /// <summary>
        /// Safe to call repeatedly for the same id: an existing entry is only re-marked, so
        /// Dictionary.Add is reached only for new ids and never throws on a duplicate.
        /// </summary>
        public void AddReadStory(uint dialogPlayBackId)
        {
            StoryInfo storyInfo;
            if (storyInfos.TryGetValue(dialogPlayBackId, out storyInfo))
            {
                storyInfo.hasRead = true;
            }
            else
            {
                storyInfo = new StoryInfo();
                storyInfo.dialogPlaybackId = dialogPlayBackId;
                storyInfo.hasRead = true;
                storyInfos.Add(dialogPlayBackId, storyInfo);
            }
        }
        /// <summary>
        /// Any id never passed to AddReadStory reports false, the same as an entry whose hasRead is
        /// false.
        /// </summary>
        public bool CheckHasRead(uint dialogPlayBackId)
        {
            StoryInfo storyInfo;
            if (storyInfos.TryGetValue(dialogPlayBackId, out storyInfo))
            {
                return storyInfo.hasRead;
            }
            else
            {
                return false;
            }
        }


    }
    public class StoryInfo
    {
        public uint dialogPlaybackId;
        public bool hasRead;
    }
}
