/*
 * Two plain property bags with no logic: LoginInfo pairs a StatusInfo with a LoginStr, and
 * AutoRegisterInfo carries those two plus a UserName and a PassWord.
 */
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 登录信息
    /// </summary>
    public class LoginInfo
    {
        public StatusInfo statusInfo { get; set; }

        public string LoginStr { get; set; }
    }

    /// <summary>
    /// 自动注册信息
    /// </summary>
    public class AutoRegisterInfo
    {
        public StatusInfo statusInfo { get; set; }

        public string UserName { get; set; }

        public string PassWord { get; set; }

        public string LoginStr { get; set; }
    }
}
