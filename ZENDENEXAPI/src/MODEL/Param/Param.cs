namespace ZENDENEX.MODEL.Param
{
    /// <summary>
    /// Codes for Message.ReturnErrorInfo: negative codes are loading texts, the others error texts.
    /// </summary>
    public enum MessageType
    {
        /// <summary>正在加载表单</summary>
        CACHE = -5,
        /// <summary>正在重新加载表单</summary>
        RELOAD = -6,
        /// <summary>手机网络不可用</summary>
        NULLCONNECTION = 0,
        /// <summary>数据解析失败</summary>
        ERROR = 2,
        /// <summary>服务器没有返回任何数据</summary>
        ERRORDATA = 3
    }

    /// <summary>
    /// ActionShowItem.InputType of a file item: TERMINAL lets the phone's camera take the photo.
    /// </summary>
    public enum UploadType
    {
        TERMINAL = 1
    }

    /// <summary>
    /// ActionItem.ActionType of a form's buttons: Invalid submits the form to the result URL, as
    /// ActionType 4 does in the lists.
    /// </summary>
    public enum ActionType
    {
        Invalid = 4
    }

    /// <summary>
    /// ActionItem.UIControl of an action, read after its result comes back with no actions.
    /// </summary>
    public enum ActionResultUIControlType
    {
        /// <summary>返回来源页并刷新 (form)</summary>
        UPDATE = 1,
        /// <summary>返回来源页并刷新 (content)</summary>
        Back = 1,
        ClearBuffer = 2,
        RefreshActionResult = 3,
        InputHeight = 4,
        Share = 5,
        Connect = 6
    }

    public static class ActionItemHelper
    {
        public enum ActionItemEnum
        {
            /// <summary>isPush of an item fetched by ID from a content link: 0, not a push</summary>
            GetValueFromForm = 0,
            /// <summary>ActionID of the item that opens a page's original link</summary>
            OpenOrgLink = 1
        }

        /// <summary>ActionItem.ActionType values, as PageNavigation reads them.</summary>
        public enum ActionTypeEnum
        {
            Content = 2,
            ActionResult = 4,
            Action_Native_OrgURL = 10
        }
    }
}
