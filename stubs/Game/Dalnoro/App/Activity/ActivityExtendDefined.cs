// Stand-in for the client's config table ActivityExtendDefined: kept to what the hot-fix uses.
// Its config file name (DoctorExtendTable "activity_doctorExtend") is the stand-in's own, taken from its reader's name in src
// (src names no file). The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initializeactivity_doctorExtend, GetDoctorLabExtendDef (src's patches replace them whole).
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityExtendDefined
    {
        public const string DoctorExtendTable = "activity_doctorExtend";

        private static readonly ActivityExtendDefined _instance = new ActivityExtendDefined();

        public static ActivityExtendDefined GetInstance()
        {
            return _instance;
        }

        public virtual void Initializeactivity_doctorExtend(byte[] bytes)
        {
        }

        public virtual ActivityDoctorLabExtendDefinition GetDoctorLabExtendDef(uint id)
        {
            return default;
        }
    }
}
