/*
 * Wraps two GeneManager requests. Confirming a replacement is blocked when the current gene hero
 * may not be deleted. Creating heroes sends c4013, and the reply callback merges duplicate
 * equipment entries in PropertyManager's pending item list, then shows the list and dispatches the
 * create event.
 */
using System;
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.App.Gene;
using Dalnoro.App.Net;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.App.Gene.GeneManager))]
    internal class HotGeneManager
    {
        private static wxb.Hotfix __Hotfix_ReqComfirmHero;

        [wxb.ReplaceFunction]
        static void ReqComfirmHero(bool isRepalce)
        {
            // Only a replacement is checked. When GeneManager.uid maps to a hero that
            // IsHeroCanDelete rejects, the request is dropped; an unknown uid or a cancel (false)
            // goes through.
            if (isRepalce)
            {
                var hero = HeroManager.GetInfoByUid(GeneManager.uid);
                if (hero != null && !HeroManager.IsHeroCanDelete(hero, true))
                {
                    return;
                }
            }
            __Hotfix_ReqComfirmHero.Invoke(null, isRepalce);
        }

        /// <summary>
        /// Scratch list holding the first entry kept for each equipment id. It is static and
        /// cleared at the start of each reply.
        /// </summary>
        static List<ItemGetInfo> _mergeTempList = new List<ItemGetInfo>();

        [wxb.ReplaceFunction]
        public static void ReqCreateHero(byte type, int num)
        {
            PropertyManager.OpenGet();
            HotPropertyManager.isMerge = false;

            Action<SpRpcResult> setRefresh = delegate (SpRpcResult sp)
            {
                _mergeTempList.Clear();
                var _itemGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_itemGetList") as List<ItemGetInfo>;
                // Walks backwards. The first entry found for an equipment id is moved to the end
                // and kept, later ones are removed and their count is added to it, and rings and
                // non-equipment stay in place. A move only shifts entries already visited, so
                // lower indices stay valid. Example: [A2, B1, A3] ends as [A5, B1], with the A3
                // entry holding the sum.
                for (int i = _itemGetList.Count - 1; i >= 0; i--)
                {
                    var item = _itemGetList[i];
                    if (item.type == (byte)ItemOwnType.Equip)
                    {
                        var itemDef = ItemDefined.GetInstance().GetItemDefinition(item.id);
                        if (itemDef.section == EquipSectionType.Ring)
                        {
                            continue;
                        }
                        var existItem = _mergeTempList.Find(p => p.id == item.id && p.type == (byte)ItemOwnType.Equip);
                        if (existItem == null)
                        {
                            existItem = item;
                            _itemGetList.Remove(item);
                            _itemGetList.Add(item);
                            _mergeTempList.Add(existItem);
                        }
                        else
                        {
                            _itemGetList.Remove(item);
                            existItem.count += item.count;
                        }
                    }
                }

                PropertyManager.ShowItemList("", 1);
                // DisptachCreateHero is a private static method of GeneManager, reached by
                // reflection after the list is shown and passed the request's type and num.
                ClassPrivateTool.CallStaticMethod(typeof(GeneManager), "DisptachCreateHero", new object[] { type, num });
            };

            SocketConnection.SendAsyncDiscRetry("c4013", new SpTable("Type", type, "Num", num), setRefresh);

            // Runs as soon as the request is sent, not when the reply arrives.
            PrefsManager.SetFuncClick(1, true);
        }
    }
}
