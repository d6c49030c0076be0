/*
 * A static registry of formation-management handlers for several competitive modes, plus a guarded
 * back callback. The handler list is built on the first read of LockFormationHandler and reused
 * after that. Most entries take their display name from FuncOpenTipsDefined by function id, then
 * pass numeric arguments and that id to the handler. DispatchBack invokes OnBack only when a
 * callback is set and isOnBack is true.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public static class LockFormationUtil
    {
        /// <summary>
        /// Must be true for DispatchBack to fire, even when OnBack is set.
        /// </summary>
        public static bool isOnBack = false;
        public static Action OnBack;
        private static List<FormationManagePanelHandler> _formationDic;

        public static void DispatchBack()
        {
            if (OnBack != null && isOnBack)
            {
                OnBack();
            }
        }
        /// <summary>
        /// The first read builds the list, and later reads return the same instance without
        /// rebuilding it.
        /// </summary>
        public static List<FormationManagePanelHandler> LockFormationHandler
        {
            get
            {
                if (_formationDic == null)
                {
                    InitFormationDics();
                }
                return _formationDic;
            }
        }
        private static void InitFormationDics()
        {
            _formationDic = new List<FormationManagePanelHandler>();

            FuncOpenTipsDefinition def = FuncOpenTipsDefined.GetInstance().GetDefinition(24);
            //竞技场
            _formationDic.Add(new ArenaFormationManagePanelHandler(def.name, 1, 14, 24));

            //武神脸
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(25);
            // Reads formationIds[0] of ArenaManager.championHandler once, when the list is first
            // built.
            _formationDic.Add(new ChampionArenaFormationManagePanelHandler(def.name, 3, ArenaManager.championHandler.formationIds[0], 25));

            //3v3
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(98);
            _formationDic.Add(new NewTeamArenaFormationManagerPanelHandler(def.name, 1, 60, 98));

            //天界排位赛
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(79);
            _formationDic.Add(new ArenaFormationManagePanelHandler(def.name, 1, 43, 79));
            //天界排位赛三队
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(79);
            // Definition 79 is looked up again and its name gets an extra localised suffix, so two
            // entries share the same function id.
            _formationDic.Add(new TopArena3FormationManagerPanelHandler(def.name + LangDefined.GetText("三队"), 3, 37, 79));

            //周周乱斗
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(83);
            _formationDic.Add(new FairFormationManagerPanelHandler(def.name, 1, 46, 83));
            //周周乱斗三队
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(83);
            _formationDic.Add(new FairFormation3ManagerPanelHandler(def.name + LangDefined.GetText("三队"), 3, 47, 83));

            //修仙矿场
            _formationDic.Add(new TaixuMineFormationManagePanelHandler());

            //拔魔塔
            def = FuncOpenTipsDefined.GetInstance().GetDefinition(160);
            _formationDic.Add(new GearFormationManagerPanelHandler(def.name + LangDefined.GetText("三队"), 3, 81, 160));
        }
    }
}
