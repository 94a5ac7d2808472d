namespace CalraRel.Controls
{
    /// <summary>
    /// 列表控件用到的枚举
    /// </summary>
    public class Enums
    {
        /// <summary>
        /// 列表中ActionItem的操作类型
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// 列表：在本控件中重新加载
            /// </summary>
            loadMore = 1,

            /// <summary>
            /// 服务器执行，返回结果
            /// </summary>
            confirm = 4
        }
    }
}
