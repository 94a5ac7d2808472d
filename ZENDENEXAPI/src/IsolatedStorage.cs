/*
 * Saves login details, cached menus, the last API header, URL parameters and a notification switch
 * in the application's isolated storage settings. All methods work on one shared settings
 * dictionary. Writers add or overwrite a key and then call Save so the change is persisted.
 * Readers check for the key first and fall back to an empty string, null or false. Every exception
 * is swallowed, so a failed write is silent and a failed read looks the same as a missing key.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using ZENDENEX.FUNC;

namespace ZENDENEX.API
{
    /// <summary>
    /// 本地程序存储类
    /// </summary>
    public class IsolatedStorage
    {
        /// <summary>
        /// ApplicationSettings is the application-wide settings store, so every instance of this
        /// class reads and writes the same entries.
        /// </summary>
        IsolatedStorageSettings setting = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// 写入加密的用户信息
        /// </summary>
        /// <param name="encryptUserInfo">加密的用户信息</param>
        public void WriteEncryptUserInfo(string encryptUserInfo)
        {
            // Add is used for a new key and the indexer for an existing one. Save then persists
            // the settings, and an exception from any step is discarded.
            try
            {
                if (!setting.Contains("EncryptUserInfo"))
                {
                    setting.Add("EncryptUserInfo", encryptUserInfo);
                }
                else
                {
                    setting["EncryptUserInfo"] = encryptUserInfo;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 读取本地保存的用户信息
        /// </summary>
        /// <returns>加密的用户信息</returns>
        public string ReadEncryptUserInfo()
        {
            try
            {
                if (setting.Contains("EncryptUserInfo"))
                {
                    // ToString is applied to whatever object is stored under the key, so a
                    // non-string value comes back as its string form.
                    return setting["EncryptUserInfo"].ToString();
                }
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// 读取本地保存的用户信息
        /// </summary>
        /// <returns>用户名</returns>
        public string ReadUserName()
        {
            try
            {
                // UserName is a separate key from EncryptUserInfo, so writing one does not update
                // the other.
                if (setting.Contains("UserName"))
                {
                    return setting["UserName"].ToString();
                }
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// 读取本地保存的用户信息
        /// </summary>
        /// <returns>密码</returns>
        public string ReadPassword()
        {
            try
            {
                // The key is spelled PassWord with a capital W here and in WritePassword, and the
                // two spellings must match for the value to be found.
                if (setting.Contains("PassWord"))
                {
                    return setting["PassWord"].ToString();
                }
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// 写入用户名
        /// </summary>
        /// <param name="userName">用户名</param>
        public void WriteUserName(string userName)
        {
            try
            {
                if (!setting.Contains("UserName"))
                {
                    setting.Add("UserName", userName);
                }
                else
                {
                    setting["UserName"] = userName;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 写入密码
        /// </summary>
        /// <param name="passWord">密码</param>
        public void WritePassword(string passWord)
        {
            try
            {
                if (!setting.Contains("PassWord"))
                {
                    setting.Add("PassWord", passWord);
                }
                else
                {
                    setting["PassWord"] = passWord;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 保存要缓存的功能菜单列表
        /// </summary>
        /// <param name="key">功能菜单名称</param>
        /// <param name="navs">功能菜单列表</param>
        public void WriteNavs(string key, Dictionary<string, object> navs)
        {
            try
            {
                // The caller's key shares one dictionary with the fixed keys used by the other
                // methods. A menu key of "UserName", for example, would replace the stored user
                // name.
                if (!setting.Contains(key))
                {
                    setting.Add(key, navs);
                }
                else
                {
                    setting[key] = navs;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 读取保存的功能菜单列表
        /// </summary>
        /// <param name="key">功能菜单名称</param>
        /// <returns>功能菜单列表</returns>
        public Dictionary<string, object> ReadNavs(string key)
        {
            try
            {
                if (setting.Contains(key))
                {
                    // The cast uses as, so a value under this key that is not a Dictionary<string,
                    // object> returns null, the same as a missing key.
                    return setting[key] as Dictionary<string, object>;
                }
                return null;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// 清除本地保存的功能菜单
        /// </summary>
        /// <param name="key">功能菜单名</param>
        public void ClearActionItem(string key)
        {
            try
            {
                // Save runs even when the key was absent, so clearing an unknown key still
                // persists the settings.
                if (setting.Contains(key))
                {
                    setting.Remove(key);
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 将最后一次成功请求的APIHeader写入信息
        /// </summary>
        public void WriteAPIHeader(string apiHeader)
        {
            try
            {
                if (!setting.Contains("APIHeader"))
                {
                    setting.Add("APIHeader", apiHeader);
                }
                else
                {
                    setting["APIHeader"] = apiHeader;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 读取最后一次成功的APIHeader信息
        /// </summary>
        public string ReadAPIHeader()
        {
            try
            {
                if (setting.Contains("APIHeader"))
                {
                    return setting["APIHeader"].ToString();
                }
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// 保存URLParams信息
        /// </summary>
        public void WriteURLParams(string urlParams)
        {
            try
            {
                if (!setting.Contains("URLParams"))
                {
                    setting.Add("URLParams", urlParams);
                }
                else
                {
                    setting["URLParams"] = urlParams;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 读取URLParams信息
        /// </summary>
        public string ReadURLParams()
        {
            try
            {
                if (setting.Contains("URLParams"))
                {
                    return setting["URLParams"].ToString();
                }
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// 写入通知中心设置
        /// </summary>
        /// <param name="isOpen">是否开启通知中心</param>
        public void WriteNotificationSet(bool isOpen)
        {
            try
            {
                // The flag is stored as a bool under IsOpen. ReadNotificationSet passes the stored
                // object to Parse.ParseBool instead of casting it.
                if (!setting.Contains("IsOpen"))
                {
                    setting.Add("IsOpen", isOpen);
                }
                else
                {
                    setting["IsOpen"] = isOpen;
                }
                setting.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 读取是否启用通知中心
        /// </summary>
        /// <returns>通知中心设置信息</returns>
        public bool ReadNotificationSet()
        {
            try
            {
                if (setting.Contains("IsOpen"))
                {
                    return Parse.ParseBool(setting["IsOpen"]);
                }
                // A missing setting reads as false, so notifications count as off until the first
                // write.
                return false;
            }
            catch (Exception) { return false; }
        }
    }
}
