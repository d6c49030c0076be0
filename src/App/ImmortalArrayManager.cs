using System;
using System.Collections.Generic;

namespace Dalnoro.App
{
    public static class ImmortalArrayManager
    {
    }
}
