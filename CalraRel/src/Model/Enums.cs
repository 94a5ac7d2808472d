namespace CalraRel.Model
{
    /// <summary>
    /// ActionItem的操作类型
    /// </summary>
    public enum enumActionType
    {
        /// <summary>
        /// 获取列表
        /// </summary>
        获取 = 1
    }

    /// <summary>
    /// ActionItem的显示控件
    /// </summary>
    public enum enumUIControl
    {
        /// <summary>
        /// 列表控件
        /// </summary>
        列表控件 = 0
    }
}
