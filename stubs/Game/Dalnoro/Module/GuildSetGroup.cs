// Stand-in for the client's GuildSetGroup: a UI part that keeps what it is given; drawing does nothing.
using Dalnoro.App.Chat;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildSetGroup : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void ResetUI()
        {
        }

        public void OnFightClick(GameObject go)
        {
        }

        public void OnChatInfoAdd(ChatInfo info)
        {
        }

        public void OnNoticeClick(GameObject go)
        {
        }

        public void OnDesClick(GameObject go)
        {
        }

        public void OnGuildNoticClick(GameObject go)
        {
        }

        public void OnRecruitClick(GameObject go)
        {
        }

        public void OnQuitClick(GameObject go)
        {
        }

        public void OnMailClick(GameObject go)
        {
        }

        public void OnGuildAttrChangeBack()
        {
        }

        public void OnSelectIndexChanged(int index)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnGuildNoticeChanged(string name, GuildNameType type)
        {
        }
    }
}
