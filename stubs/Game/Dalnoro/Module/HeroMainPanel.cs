// Stand-in for the client's HeroMainPanel: the hero panel; its patched methods have plain bodies.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class HeroMainPanel : BasePanel
    {
    }
}
