/*
 * Shows one server name in the zone server list: Init takes the name from the "Server" entry of
 * the row data, and RefreshUI writes it to the label.
 */
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
    class TopArenaServerListItem : IGameHotFixLoopItemInterface
    {
        UILabel serverLabel;

        string serverName;

        public override void Awake()
        {
            this.serverLabel = this.gameObject.transform.Find("ServerLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Resets first, so input that is not a HotfixCurrencyLoopBaseInfo shows an empty label
            // instead of the name left from the row's last use; "as string" gives null if the
            // entry is not a string.
            this.serverName = string.Empty;
            var item = obj as HotfixCurrencyLoopBaseInfo;
            if (item != null)
            {
                this.serverName = item.hotfixExtendedDict["Server"] as string;
            }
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
            this.serverLabel.text = this.serverName;
        }

        public override void Start()
        {
        }
    }
}
