/*
 * Wraps the four dialog-start overloads so that each one records in the shared canSkip flag that
 * the dialog may be skipped, then passes all arguments to the original. StartDialogCantSkip clears
 * the flag and starts a single dialog through the array overload's original handle. The flag keeps
 * its value until the next start call.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Dialog;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DialogManager))]
    public static class HotDialogManager
    {
        /// <summary>
        /// Set before each dialog starts. The replaced overloads set it to true, and only
        /// StartDialogCantSkip sets it to false.
        /// </summary>
        public static bool canSkip;

        private static wxb.Hotfix __Hotfix_StartDialog_1;
        private static wxb.Hotfix __Hotfix_StartDialog_0;
        private static wxb.Hotfix __Hotfix_StartDialog_3;
        private static wxb.Hotfix __Hotfix_StartDialog_2;

        [ReplaceFunction]
        public static void StartDialog_1(uint dialogId, List<DialogItemDefinition> defList, Action onComplete)
        {
            canSkip = true;
            __Hotfix_StartDialog_1?.Invoke(null, dialogId, defList, onComplete);
        }

        [ReplaceFunction]
        public static void StartDialog_0(uint dialogId, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            canSkip = true;
            __Hotfix_StartDialog_0.Invoke(null, dialogId, onComplete, heroTexReplace);
        }

        [ReplaceFunction]
        public static void StartDialog_3(uint dialogId, int index, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            canSkip = true;
            __Hotfix_StartDialog_3?.Invoke(null, dialogId, index, onComplete, heroTexReplace);
        }

        [ReplaceFunction]
        public static void StartDialog_2(uint[] dialogId, Action onComplete, Dictionary<uint, uint> heroTexReplace = null)
        {
            canSkip = true;
            __Hotfix_StartDialog_2?.Invoke(null, dialogId, onComplete, heroTexReplace);
        }

        public static void StartDialogCantSkip(uint dialogId, Action onComplete = null, Dictionary<uint, uint> heroTexReplace = null)
        {
            canSkip = false;
            // Wraps the single id in an array to reuse the array overload. Because the handle is
            // called directly, the replaced StartDialog_2 is bypassed and canSkip stays false.
            __Hotfix_StartDialog_2.Invoke(null, new uint[] { dialogId}, onComplete, heroTexReplace);
        }
    }
}
