// Stand-in for the client's UI component UserOtherInfoGroupItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.User
{
    public class UserOtherInfoGroupItem : MonoBehaviour
    {
    }
}
