/*
 * Keeps the most recently constructed instance in the static my, along with a reflection flag set
 * that covers all members.
 */
using System.Reflection;
using UnityEngine;
namespace hot
{
    /// <summary>
    /// App.
    /// </summary>
    class hotApp
    {
        /// <summary>
        /// Includes NonPublic and Static, so reflection lookups with these flags also find private
        /// static members like TestLog.
        /// </summary>
        public const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static void TestLog()
        {
            Debug.LogFormat("TestLog");
        }

        public static hotApp my
        {
            get;
            private set;
        }

        public hotApp()
        {
            // Each construction overwrites my, so it always points to the newest instance.
            my = this;
        }

        private void Init()
        {
        }

        public void ReleaseAll()
        {
        }
    }
}
