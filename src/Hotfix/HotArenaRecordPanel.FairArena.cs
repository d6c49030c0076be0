using wxb;

using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.App.FairArena;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The daily brawl's records in the client's arena record panel: FairArenaInfoGroup opens the
    /// panel with HotfixArenaMainType.FairArena, which the client's Init does not know.
    /// </summary>
    partial class HotArenaRecordPanel
    {
        // Whether the open panel shows the daily brawl's records.
        static bool _isFairArena;

        [ReplaceFunction]
        static void Init(ArenaRecordPanel panel, object obj, bool isResume)
        {
            _isFairArena = obj is byte && (byte)obj == HotfixArenaMainType.FairArena;
            if (!_isFairArena)
            {
                __Hotfix_Init.Invoke(panel, obj, isResume);
                return;
            }
            // Records fetched less than 180 s ago are shown at once; otherwise they are asked for
            // and shown when OnRecordListBack comes.
            if (FairArenaManager.HasRecord())
            {
                panel.ShowRecordList(FairArenaManager.GetRecordList());
            }
            else
            {
                FairArenaManager.RequestMyRecordList();
            }
        }

        static void OnRecordListBack(bool isMy)
        {
            if (_panel != null && _isFairArena && isMy)
            {
                _panel.ShowRecordList(FairArenaManager.GetRecordList());
            }
        }
    }
}
