namespace Dalnoro.Hotfix
{
    /// <summary>
    /// A default struct has null strings and both flags false; num holds text, not a number.
    /// </summary>
    public struct VipDesData
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string des;
        /// <summary>
        /// 特权数量
        /// </summary>
        public string num;
        /// <summary>
        /// 是否为新特权
        /// </summary>
        public bool isNew;
        /// <summary>
        /// 是否为升级特权
        /// </summary>
        public bool isUp;
    }
}
