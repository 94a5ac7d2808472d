/*
 * Plain data holders for a form reply (title, comment, action items and fields), for the options
 * of one category and for the result of running an action; each carries its own StatusInfo.
 * Collection properties start as null, and value properties as 0 or false, until a reader sets
 * them.
 */
using System.Collections.ObjectModel;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 表单信息
    /// </summary>
    public class ActionShowInfo
    {
        public StatusInfo statusInfo { get; set; }

        public string Title { get; set; }

        public string Comment { get; set; }

        public Collection<ActionItem> actionItems { get; set; }

        public Collection<ActionShowItem> actionShowItems { get; set; }
    }

    /// <summary>
    /// 表单项
    /// </summary>
    public class ActionShowItem
    {
        public string ID { get; set; }

        public string Description { get; set; }

        public string Hint { get; set; }

        public string Type { get; set; }

        public string DefaultValue { get; set; }

        public int CataLogID { get; set; }

        public string AttachCataID { get; set; }

        public bool TextAllowEmpty { get; set; }

        public int TextMaxLength { get; set; }

        public string TextReg { get; set; }

        public string TextRegHint { get; set; }

        public int InputType { get; set; }

        /// <summary>
        /// The options of a field that offers a choice; null when none were set.
        /// </summary>
        public Collection<SItem> sItems { get; set; }
    }

    /// <summary>
    /// 分类选项信息
    /// </summary>
    public class SItemInfo
    {
        public StatusInfo statusInfo { get; set; }

        public Collection<SItem> sitems { get; set; }
    }

    /// <summary>
    /// 动作执行结果
    /// </summary>
    public class ActionResultInfo
    {
        public StatusInfo statusInfo { get; set; }

        /// <summary>
        /// Action items returned with the result; null if none were read.
        /// </summary>
        public Collection<ActionItem> actionItems { get; set; }
    }
}
