/*
 * Reads optional flags from VersionManager's non-public rootNode hashtable through reflection, and
 * manages a token-login switch. Turning token login on saves VersionManager's realNameType and
 * sets it to 0. Turning it off restores the saved value, but only if token login was on. Each flag
 * falls back to a default when the table or its key is missing.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using Qingame.Utils;
namespace Dalnoro.App.Version {
    public static class HotfixVersionManager {
        #region Fields
        private static byte _realNameType;
        private static bool _tokenLogin;
        #endregion
        #region Public Properties
        /// <summary> token登录 如果变动 重新走登录流程 </summary>                
        public static bool tokenLogin {
            get { return _tokenLogin; }
            set {
                // When token login is not allowed, the flag is forced to false and realNameType is
                // left untouched.
                if(isCanTokenLogin) {
                    if(value) {
                        _realNameType = VersionManager.realNameType;
                        ClassPrivateTool.SetStaticNoPublicProperty(typeof(VersionManager), "realNameType", (byte)0);
                    } else {
                        // Checking the old flag means a saved value is written back only after one
                        // was captured, for example not when the first value ever set is false.
                        if(_tokenLogin) {
                            ClassPrivateTool.SetStaticNoPublicProperty(typeof(VersionManager), "realNameType", _realNameType);
                        }
                    }
                    _tokenLogin = value;
                } else {
                    _tokenLogin = false;
                }
            }
        }

        //是否允许关注社区
        public static bool addSocial {
            // Closed VIP always hides it. A missing table, missing key or empty value allows it;
            // otherwise the value is parsed as a bool.
            get {
                if(VersionManager.isCloseVip) return false;
                Hashtable ht = GetHashtable();
                if(ht != null) {
                    string value = ht.ContainsKey("addSocial") ? Convert.ToString(ht["addSocial"]) : string.Empty;
                    if(string.IsNullOrEmpty(value)) return true;
                    return value.ToBool();
                } return true;
            }
        }

        public static string privacyDate {
            // With a table present, a missing key gives an empty string; without a table,
            // VersionManager's durl is returned instead.
            get {
                Hashtable ht = GetHashtable();
                if(ht != null) {
                    if(!ht.ContainsKey("privacyDate")) return string.Empty;
                    return Convert.ToString(ht["privacyDate"]);
                } return VersionManager.durl;
            }
        }
        /// <summary>
        /// Needs a debug build and a true token_login entry in the table.
        /// </summary>
        public static bool isCanTokenLogin {
            get {
                if(!VersionManager.isDebug) return false;
                Hashtable ht = GetHashtable();
                if(ht != null) {
                     if(!ht.ContainsKey("token_login")) return false;
                    return Convert.ToBoolean(ht["token_login"]);
                } return false;
            }
        }
        #endregion
        #region Public methods

        /// <summary>获取配置</summary>
        public static Hashtable GetHashtable() {
            // Any exception during the reflection read yields null, which each caller treats as a
            // missing table.
            try {
                return ClassPrivateTool.GetStaticNoPublicProperty(typeof(VersionManager), "rootNode") as Hashtable;
            } catch {
                return null;
            }
        }
        #endregion
    }
}
