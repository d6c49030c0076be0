/*
 * Flags invitation rewards waiting to be claimed. Award, delete and info-init callbacks
 * re-dispatch, and GetCount scans InvitationManager.infoList, returning 1 at the first entry with
 * something to claim.
 */
using Qingame;
using Dalnoro.App.Invitation;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class InvitationAwardNotifyHandler : BaseNotifyHandle
    {
        public InvitationAwardNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            InvitationManager.OnGetAwardBack -= OnGetAwardBack;
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
        }

        public override void Reset()
        {
            base.Reset();
        }
        public override void Init()
        {
            // Unsubscribing first keeps a repeated Init from doubling the callbacks.
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            InvitationManager.OnGetAwardBack -= OnGetAwardBack;
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;

            InvitationManager.OnDeleteUserBack += OnDeleteUserBack;
            InvitationManager.OnGetAwardBack += OnGetAwardBack;
            InvitationManager.OnInfoInitBack += OnInfoInitBack;
        }

        void OnGetAwardBack(uint obj)
        {
            DispatchNotify();
        }

        void OnInfoInitBack()
        {
            DispatchNotify();
        }

        void OnDeleteUserBack(uint obj)
        {
            DispatchNotify();
        }


        public override int GetCount()
        {
            for (int i = 0; i < InvitationManager.infoList.Count; i++)
            {
                InvitationInfo info = InvitationManager.infoList[i];
                // A positive pay counts on its own, without looking at the achievements.
                if (info.pay > 0)
                {
                    return 1;
                }
                else
                {
                    for (int j = 0; j < info.list.Count; j++)
                    {
                        InvitationAchieveInfo aInfo = info.list[j];
                        // An achievement is claimable when its current definition exists, it is
                        // not yet claimed, and either its step has reached stepMax or the entry is
                        // isDirectGet, which skips the step check. Example: step 5 against stepMax
                        // 5 that is not yet claimed gives 1, while step 4 qualifies only with
                        // isDirectGet.
                        AchieveDefinition aDef = aInfo.GetNowDef(info.isDirectGet);
                        if (aDef != null)
                        {
                            if (aInfo.step >= aDef.stepMax || info.isDirectGet)
                            {
                                if (aInfo.IsGet(aDef) == false)
                                {
                                    return 1;
                                }
                            }
                        }
                    }
                }
            }

            return 0;
        }
    }
}
