/*
 * Replaces ForbiddenDefined.GetInstance, reading its private static _instance and private _list
 * through reflection helpers. On the first call it creates the instance and stores it back.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame;
using Dalnoro.Defined;
using wxb;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Defined.ForbiddenDefined))]
    class HotForbiddenDefined
    {
        [ReplaceFunction]
        public static ForbiddenDefined GetInstance()
        {
            ForbiddenDefined _instance = ClassPrivateTool.GetStaticNoPublicField(typeof(ForbiddenDefined), "_instance") as ForbiddenDefined;
            if (_instance == null)
            {
                _instance = new ForbiddenDefined();
                ClassPrivateTool.SetStaticNoPublicField(typeof(ForbiddenDefined), "_instance", _instance);
            }

            var _list = ClassPrivateTool.GetPrivateField(_instance, "_list") as List<string>;         
            // Every call empties _list, so entries added earlier are gone whenever the instance is
            // returned.
            _list.Clear();
            return _instance;
        }
    }
}
