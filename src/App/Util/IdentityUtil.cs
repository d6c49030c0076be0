/*
 * Caches real-name identity data decoded from a JSON string and answers age, verification and
 * age-group questions from it. SetIdentity must run first; every getter reads the cached Hashtable
 * and falls back to a default when it or a key is missing. A missing table, or an error value of
 * "RealNameNoFunc", counts as having no real-name feature, which makes isIdentity true and GetAge
 * return 20. GetUserType turns these answers into AddictUserType groups.
 */
using System.Collections;
using Qingame.Utils;
using Dalnoro.App.Addict;

namespace Dalnoro.App.Util
{
    public static class IdentityUtil
    {
        private const string Age = "age";
        private const string RealName = "realName";
        private const string ResumeGame = "resumeGame";
        private const string Other = "other";
        private const string Error = "error";
        
        private static Hashtable _hashtable;
        private static string _id;
        private static string _account;

        public static void SetIdentity(string id)
        {
            // Once data for the current login account reports a real name, it is kept and later
            // calls cannot replace it.
            if (_account == Login.LoginManager.account && GetRealName())
            {
                return;
            }

            _account = Login.LoginManager.account;
            
            _id = id;
            
            // An empty id clears the cache, which isNoFunc then treats as no real-name feature.
            if (string.IsNullOrEmpty(id))
            {
                _hashtable = null;
                return;
            }

            // A decoding exception is swallowed and leaves the previous table in place, although
            // _id and _account are already updated; a decoded value that is not a Hashtable
            // becomes null.
            try
            {
                _hashtable = JsonUtil.jsonDecode(id) as Hashtable;
            }
            catch
            {
            }
        }

        public static int GetAge()
        {
            if (isNoFunc)
            {
                return 20;
            }
            if (_hashtable == null)
            {
                return -1;
            }
            
            if (_hashtable.ContainsKey(Age))
            {
                string s = _hashtable[Age].ToString();
                int k = 0;
                if (int.TryParse(s, out k))
                {
                    // A non-positive age from a real-named user is reported as 20; a missing or
                    // unparsable age also gives 20 when real-named, and -1 otherwise.
                    if (k <= 0 && GetRealName())
                    {
                        return 20;
                    }

                    return k;
                }
            }

            if (GetRealName())
            {
                return 20;
            }

            return -1;
        }

        public static bool GetRealName()
        {
            if (_hashtable == null)
            {
                return false;
            }
            if (_hashtable.ContainsKey(RealName))
            {
                string s = _hashtable[RealName].ToString();
                bool k;
                // Only a value whose text parses as a boolean counts; anything else reads as
                // false.
                if (bool.TryParse(s, out k))
                {
                    return k;
                }
            }
            return false;
        }

        public static bool isIdentity
        {
            get
            {
                if (GetRealName())
                {
                    return true;
                }

                if (isNoFunc)
                {
                    return true;
                }
                
                return false;
            }
        }

        public static bool isNoFunc
        {
            get
            {
                if (GetError() == "RealNameNoFunc")
                {
                    return true;
                }

                if (_hashtable == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults to true when the table, the key or a parsable value is missing.
        /// </summary>
        public static bool GetResumeGame()
        {
            if (_hashtable == null)
            {
                return true;
            }
            if (_hashtable.ContainsKey(ResumeGame))
            {
                string s = _hashtable[ResumeGame].ToString();
                bool k;
                if (bool.TryParse(s, out k))
                {
                    return k;
                }
            }
            return true;
        }

        public static string GetOther()
        {
            if (_hashtable == null)
            {
                return string.Empty;
            }
            if (_hashtable.ContainsKey(Other))
            {
                return _hashtable[Other].ToString();
            }

            return string.Empty;
        }

        public static string GetError()
        {
            if (_hashtable == null)
            {
                return string.Empty;
            }

            if (_hashtable.ContainsKey(Error))
            {
                return _hashtable[Error].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Unverified users get A; otherwise ages split at 8, 16 and 18, so 15 gives C and 20 gives
        /// E, and a non-positive age also gives E.
        /// </summary>
        public static int GetUserType()
        {
            if (!isIdentity)
            {
                return AddictUserType.A;
            }
            int age = GetAge();
            if(age <= 0)
            {
                return AddictUserType.E;
            }
            if(age < 8)
            {
                return AddictUserType.B;
            }
            if(age < 16)
            {
                return AddictUserType.C;
            }
            if(age < 18)
            {
                return AddictUserType.D;
            }
            return AddictUserType.E;
        }

        /// <summary>
        /// Builds a multi-line summary of every cached field for display.
        /// </summary>
        public static string GetDes()
        {
            if (_hashtable == null)
            {
                return "无实名信息";
            }
            return "实名信息\n"
                   + "是否有实名功能:" + (!isNoFunc).ToString() + "\n"
                   + "是否实名:" + GetRealName().ToString() + "\n"
                   + "年龄:" + GetAge().ToString() + "\n"
                   + "Error:" + GetError() + "\n"
                   + "Other:" + GetOther() + "\n"
                   + "Id:" + _id + "\n";
        }
    }
}
