// Stand-in for the client's DialogManager: plays story dialogs and tells when they end.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Dialog
{
    /// <summary>
    /// Every StartDialog overload only records the dialog id and the completion callback, with an
    /// array's first id or 0 when it is null or empty. Nothing plays until SkipDialog clears that
    /// state and then runs the saved callback once.
    /// </summary>
    public static class DialogManager
    {
        public static Action OnDialogRecovery;
        public static Action<int> OnDialogSuspend;
        public static uint currentDialogId;
        public static uint[] currentDialogIds;
        private static Action _onComplete;

        public static void StartDialog(uint dialogId, Action onComplete = null, Dictionary<uint, uint> heroTexReplace = null)
        {
            StartDialog_0(dialogId, onComplete, heroTexReplace);
        }

        public static void StartDialog(uint dialogId, int index, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            StartDialog_3(dialogId, index, onComplete, heroTexReplace);
        }

        public static void StartDialog(uint[] dialogId, Action onComplete = null, Dictionary<uint, uint> heroTexReplace = null)
        {
            StartDialog_2(dialogId, onComplete, heroTexReplace);
        }

        public static void StartDialog(uint dialogId, List<DialogItemDefinition> defList, Action onComplete)
        {
            StartDialog_1(dialogId, defList, onComplete);
        }

        public static void StartDialog_0(uint dialogId, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            currentDialogId = dialogId;
            _onComplete = onComplete;
        }

        public static void StartDialog_1(uint dialogId, List<DialogItemDefinition> defList, Action onComplete)
        {
            currentDialogId = dialogId;
            _onComplete = onComplete;
        }

        public static void StartDialog_2(uint[] dialogId, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            currentDialogIds = dialogId;
            currentDialogId = dialogId != null && dialogId.Length > 0 ? dialogId[0] : 0;
            _onComplete = onComplete;
        }

        public static void StartDialog_3(uint dialogId, int index, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            currentDialogId = dialogId;
            _onComplete = onComplete;
        }

        // Ends the playing dialog and runs its completion.
        public static void SkipDialog()
        {
            Action onComplete = _onComplete;
            _onComplete = null;
            currentDialogId = 0;
            currentDialogIds = null;
            onComplete?.Invoke();
        }

        // A dialog stopped at its suspend step (the index of that step); OnDialogRecovery resumes it.
        public static void DispatchDialogSuspend(int suspendIndex)
        {
            OnDialogSuspend?.Invoke(suspendIndex);
        }
    }
}
