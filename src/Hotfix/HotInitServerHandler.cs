/*
 * Replaces steps in InitServerHandler's startup chain, where each handler moves initialization on
 * by calling the next private step. The arena step unsubscribes its own handler and goes to
 * OnTeamArenaInitialize. A Faeries info request is inserted between the equip list and
 * OnRobotList. The pet list goes straight to OnGetSpaceShipSuccess, and the gender swap request
 * moves on to OnGenderSwapInitSuccess.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.Faeries;
using Dalnoro.App.Global;
using Dalnoro.App.Guide;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;
using System;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.App.Global.InitServerHandler))]
    class HotInitServerHandler
    {
        static Dalnoro.App.Global.InitServerHandler _source;
        [ReplaceFunction]
        static void OnArenaInfoComplete(Dalnoro.App.Global.InitServerHandler source)
        {
            // Delegate removal matches on target and method, so a delegate bound to this same
            // instance's OnArenaInfoComplete is built to unsubscribe it.
            Action onArenaInfoComplete = ClassPrivateTool.GetDelegate(typeof(Action), nameof(OnArenaInfoComplete), source.GetType(), source) as Action;
            ArenaManager.arenaHandler.OnMyInfoComplete -= onArenaInfoComplete;
            source.CallPrivateMethod("OnTeamArenaInitialize");
        }
        [ReplaceFunction]
        static void OnEquipList(Dalnoro.App.Global.InitServerHandler source)
        {
            // Stored statically because the static OnInfoList handler needs it to continue the
            // chain. Removing before adding keeps a single subscription.
            _source = source;
            FaeriesManager.OnInfoList -= OnInfoList;
            FaeriesManager.OnInfoList += OnInfoList;
            FaeriesManager.ReqInit();
        }

        public static void OnInfoList()
        {
            // Unsubscribes itself so OnRobotList runs only once per request.
            FaeriesManager.OnInfoList -= OnInfoList;
            _source.CallPrivateMethod("OnRobotList");
        }

        [ReplaceFunction]
        static void OnGetPetListSuccess(Dalnoro.App.Global.InitServerHandler source)
        {
            source.CallPrivateMethod("OnGetSpaceShipSuccess");
        
            try
            {
                // If the pet-master trial extend-button guide is not complete and any hero has
                // reached level 10, the guide value is sent to the server. Exceptions here are
                // swallowed, so they do not leave this handler.
                if (!GuideManager.IsGuideComplete((uint)HotProjectDefined.GuideIDs.PetMasterTrialGuide_ID_1, (uint)HotProjectDefined.GuideTemporaryIDs.PetMasterTrialExtendButton_ID_1))
                {
                    if (HeroManager.GetList().Find(p => p.level >= 10) != null)
                    {
                        GuideManager.SetGuideValueToServer((uint)HotProjectDefined.GuideIDs.PetMasterTrialGuide_ID_1, (uint)HotProjectDefined.GuideTemporaryIDs.PetMasterTrialExtendButton_ID_1);
                    }
                }
            }
            catch
            {
            }
        }
        [ReplaceFunction]
        static void RequestGenderSwap(Dalnoro.App.Global.InitServerHandler source)
        {
            source.CallPrivateMethod("OnGenderSwapInitSuccess");
        }
    }
}
