using System;
using System.Diagnostics;

namespace ZENDENEX.FUNC
{
    /// <summary>
    /// 错误日志. Called from catch blocks and background callbacks: it writes to the debug output
    /// and never throws.
    /// </summary>
    public static class ErrorLog
    {
        public static void WriteLog(string message)
        {
            try
            {
                Debug.WriteLine(message);
            }
            catch (Exception)
            {
            }
        }
    }
}
