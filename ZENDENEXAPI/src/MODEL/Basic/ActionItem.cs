namespace ZENDENEX.MODEL.Basic
{
    /// <summary>
    /// 功能项. Read from XML replies, from JSON links (DataContractJsonSerializer) and from XML
    /// (XmlSerializer), and kept in the application settings.
    /// </summary>
    public class ActionItem
    {
        public long ActionID { get; set; }

        public int ActionType { get; set; }

        public string ActionName { get; set; }

        public int ZID { get; set; }

        public string SourceID { get; set; }

        public bool DefaultAction { get; set; }

        public string Description { get; set; }

        public string ActionParam { get; set; }

        public string IMG { get; set; }

        public int UIControl { get; set; }

        public bool UIWindow { get; set; }

        public bool UIBack { get; set; }

        public long CacheTime { get; set; }

        public string ConfirmTitle { get; set; }

        public string APIURL { get; set; }

        public long DynaID { get; set; }
    }

    /// <summary>
    /// An action item as read from an about:actionitemstart: JSON link: the members of ActionItem
    /// without DynaID.
    /// </summary>
    public class ActionItemStart
    {
        public long ActionID { get; set; }

        public int ActionType { get; set; }

        public string ActionName { get; set; }

        public int ZID { get; set; }

        public string SourceID { get; set; }

        public bool DefaultAction { get; set; }

        public string Description { get; set; }

        public string ActionParam { get; set; }

        public string IMG { get; set; }

        public int UIControl { get; set; }

        public bool UIWindow { get; set; }

        public bool UIBack { get; set; }

        public long CacheTime { get; set; }

        public string ConfirmTitle { get; set; }

        public string APIURL { get; set; }
    }
}
