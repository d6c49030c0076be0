/*
 * Makes StoryInBattleDefined's Initialize do nothing, so the bytes it receives are ignored.
 */
using Dalnoro.Defined;
using Dalnoro.App.Item;
using Dalnoro.Enums;

using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{	
	[ReplaceType(typeof(StoryInBattleDefined))]
    [AutoInitAndRelease]
    class HotStoryInBattleDefined
    {
        [ReplaceFunction]
        static void Initialize(StoryInBattleDefined def, byte[] bytes)
        {
            
        }
    }
}
