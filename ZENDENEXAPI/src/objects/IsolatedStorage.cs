/*
 * Keeps the app's local state in two places: values in the shared application settings dictionary,
 * and files in two isolated-storage folders named by StorageKey, Main for channel data and Content
 * for article data. Text files are stored under the MD5 of a caller-given name and are rewritten
 * only when their text changes. Images are fetched by WebClient: WriteZImg starts the download,
 * and a completion handler later saves the stream through the stream overload of WriteZImg. Public
 * methods of IsolatedStorage catch their own exceptions and return null, empty, false or nothing
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Media.Imaging;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using System.Windows;
using Microsoft.Phone.Shell;
using System.Windows.Controls;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// Fixed names for settings keys, and in MainFileKey and ContentFileKey for the two storage
    /// folders; ClearCacheKeys relies on eight of these names to decide which settings survive a
    /// cache clear.
    /// </summary>
    public class StorageKey
    {
        /// <summary>
        /// 频道列表
        /// </summary>
        public string ChannelListKey
        {
            get
            {
                return "ChannelList";
            }
        }
        /// <summary>
        /// 版块文件目录
        /// </summary>
        public string MainFileKey
        {
            get
            {
                return "Main";
            }
        }
        /// <summary>
        /// 正文文件目录
        /// </summary>
        public string ContentFileKey
        {
            get
            {
                return "Content";
            }
        }
        /// <summary>
        /// 登录用户名
        /// </summary>
        public string UserNameKey
        {
            get
            {
                return "UserName";
            }
        }
        /// <summary>
        /// 登录加密信息
        /// </summary>
        public string EncryptUserInfoKey
        {
            get
            {
                return "EncryptUserInfo";
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string PassWordKey
        {
            get
            {
                return "PassWord";
            }
        }
        /// <summary>
        /// HTTP HEAD信息
        /// </summary>
        public string APIHeadKey
        {
            get
            {
                return "APIHeader";
            }
        }
        /// <summary>
        /// 提醒设置
        /// </summary>
        public string NotificationSetKey
        {
            get
            {
                return "IsOpen";
            }
        }
        /// <summary>
        /// 查询提醒变化日期
        /// </summary>
        public string NotificationURLChangeKey
        {
            get
            {
                return "NotificationURLChangeDate";
            }
        }
        /// <summary>
        /// URL后缀设置
        /// </summary>
        public string URLParamsKey
        {
            get
            {
                return "URLParams";
            }
        }
        /// <summary>
        /// 小说阅读记录
        /// </summary>
        public string StartReadKey
        {
            get
            {
                return "NovelStartRead";
            }
        }
        /// <summary>
        /// 检测是否第一次安装
        /// </summary>
        public string CheckNewInstallKey
        {
            get
            {
                return "NewInstall";
            }
        }
        /// <summary>
        /// 更新后插件ID
        /// </summary>
        public string SoftUpdateIDKey
        {
            get
            {
                return "NewLastID";
            }
        }
    }

    public class IsolatedStorage
    {
        StorageKey storageKey = new StorageKey();
        /// <summary>
        /// Refers to the one application-wide settings dictionary, so every IsolatedStorage
        /// instance reads and writes the same values.
        /// </summary>
        private IsolatedStorageSettings setting = IsolatedStorageSettings.ApplicationSettings;

        #region --清除缓存信息(IsolatedStorageSettings)--
        /// <summary>
        /// Removes the key if present and then saves in every case, so any pending writes made
        /// earlier with isSave false are persisted here too.
        /// </summary>
        public void ClearStorageData(string key)
        {
            try
            {
                if (setting.Contains(key))
                {
                    setting.Remove(key);
                }
                setting.Save();
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ClearStorageData():" + e.Message);
            }
        }
        #endregion

        #region --保存信息至本机记忆(IsolatedStorageSettings)--
        /// <summary>
        /// Adds the key or overwrites its value. With isSave false the change lives only in the
        /// in-memory dictionary until some later Save, so a caller can batch several writes and
        /// save once.
        /// </summary>
        public void WirteIsolatedStorageSetting(string key, object value, bool isSave)
        {
            try
            {
                if (!setting.Contains(key))
                {
                    setting.Add(key, value);
                }
                else
                {
                    setting[key] = value;
                }
                if (isSave)
                {
                    setting.Save();
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_WirteIsolatedStorageSetting():" + e.Message);
            }
        }
        #endregion

        #region --读取信息至本机记忆(IsolatedStorageSettings)--
        /// <summary>
        /// Returns the stored object, which the caller must cast, or null when the key is absent or
        /// reading fails, so a stored null cannot be told from a missing key.
        /// </summary>
        public object ReadIsolatedStorageSetting(string key)
        {
            try
            {
                if (setting.Contains(key))
                {
                    return setting[key];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ReadIsolatedStorageSetting():" + e.Message);
                return null;
            }
        }
        #endregion

        #region --保存GIF图片至记忆--
        /// <summary>
        /// 保存GIF图片至记忆
        /// </summary>
        /// <param name="zimgName">文件名称：空时为channelList图片，channel不为空时另算</param>
        /// <param name="zimgURL">图片URL</param>
        /// <param name="channelIMG">是否频道列表图片</param>
        public void WriteZImg(string zimgName, string zimgURL, bool channelIMG)
        {
            // Starts an asynchronous download and returns at once; the target path, e.g.
            // Content/pic.gif for a non-channel image, travels as the UserState and is written by
            // the completion handler.
            try
            {
                string filePath = string.Empty;
                // The store opened here only prepares the folder and is disposed before the
                // download completes; the handler opens its own store.
                using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string folder = storageKey.MainFileKey;
                    if (!channelIMG)
                    {
                        folder = storageKey.ContentFileKey;
                    }

                    if (!storageFile.DirectoryExists(folder))
                    {
                        storageFile.CreateDirectory(folder);
                    }

                    filePath = folder + "/" + zimgName;
                    WebClient wc = new WebClient();
                    if (channelIMG)
                    {
                        // The two handlers differ only in their error handling; both save the
                        // downloaded stream as raw bytes.
                        wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wc_OpenReadCompleted);
                    }
                    else
                    {
                        wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wcContent_OpenReadCompleted);
                    }
                    wc.OpenReadAsync(new Uri(zimgURL, UriKind.RelativeOrAbsolute), filePath);
                }
            }
            catch (WebException)
            {
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_WriteZImg():" + e.Message);
            }
        }
        #endregion

        #region --读取记忆图片--
        /// <summary>
        /// 读取记忆图片
        /// </summary>
        /// <param name="zimgName">文件名称：空时为channelList图片，channel不为空时另算</param>
        /// <param name="channelIMG">是否频道列表图片</param>
        /// <returns></returns>
        public BitmapImage ReadZImg(string zimgName, bool channelIMG)
        {
            // Returns null when the file is missing, when its bytes cannot be decoded as an image,
            // or on any storage error; the image is loaded while the file stream is still open.
            try
            {
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    BitmapImage image = new BitmapImage();
                    string folder = storageKey.MainFileKey;
                    if (!channelIMG)
                    {
                        folder = storageKey.ContentFileKey;
                    }

                    string filePath = folder + "/" + zimgName;
                    if (myIsolatedStorage.FileExists(filePath))
                    {
                        using (IsolatedStorageFileStream fileStream = myIsolatedStorage.OpenFile(filePath, FileMode.Open, FileAccess.Read))
                        {
                            try
                            {
                                image.SetSource(fileStream);
                                return image;
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ReadZImg():" + e.Message);
                return null;
            }
        }
        #endregion

        #region --用临时流保存图片(协助网页抓取图片)--
        /// <summary>
        /// Writes a stream to filePath, replacing any existing file; the folder must already exist.
        /// Non-PNG data is decoded and re-encoded as a full-size JPEG at quality 100, so other
        /// formats come out as JPEG, while PNG data is copied byte for byte.
        /// </summary>
        public void WriteZImg(Stream stream, string filePath, bool isPng)
        {
            try
            {
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (Stream output = myIsolatedStorage.OpenFile(filePath, FileMode.Create, FileAccess.Write))
                    {
                        if (!isPng)
                        {
                            BitmapImage bi = new BitmapImage();
                            bi.SetSource(stream);
                            WriteableBitmap btmMap = new WriteableBitmap(bi);
                            btmMap.SaveJpeg(output, btmMap.PixelWidth, btmMap.PixelHeight, 0, 100);
                        }
                        else
                        {
                            // The buffer is sized from stream.Length, so this branch needs a
                            // stream that reports its length.
                            byte[] bytes = new byte[stream.Length];
                            stream.Read(bytes, 0, bytes.Length);
                            output.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_WriteZImg()重载方法:" + e.Message);
            }
        }
        #endregion

        #region 私有相关功能函数

        #region --读取频道列表GIF图片事件--
        private void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // Failed or cancelled downloads are dropped without logging. A file already present at
            // the path is kept, so a second download of the same image does not rewrite it.
            if (e.Error == null && !e.Cancelled)
            {
                try
                {
                    using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (!myIsolatedStorage.FileExists(e.UserState.ToString()))
                        {
                            // isPng true copies the downloaded bytes unchanged, whatever the image
                            // format.
                            WriteZImg(e.Result, e.UserState.ToString(), true);
                        }
                    }
                }
                catch (WebException)
                {
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("IsolatedStorage_wc_OpenReadCompleted():" + ex.Message);
                }
            }
        }
        #endregion

        #region --读取内容页GIF图片事件--
        /// <summary>
        /// Same flow as wc_OpenReadCompleted, for content images; a WebException here is logged
        /// rather than ignored.
        /// </summary>
        private void wcContent_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled)
            {
                try
                {
                    using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        if (!myIsolatedStorage.FileExists(e.UserState.ToString()))
                        {
                            WriteZImg(e.Result, e.UserState.ToString(), true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("IsolatedStorage_wcContent_OpenReadCompleted():" + ex.Message);
                }
            }
        }
        #endregion

        #endregion

        #region --保存小说章节至记忆--
        /// <summary>
        /// 保存小说章节至记忆
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="NewFileStr">文件内容</param>
        public void WriteFile(string fileName, string NewFileStr, bool isChannelFile)
        {
            // The stored file is Main or Content plus /<MD5 of fileName>.txt, so any name becomes
            // a fixed-form file name; ReadFile derives the same path.
            try
            {
                string fName = Encrypt.MD5(fileName);
                string fileSaveRS = string.Empty;
                // Comparing with the current text skips the write when nothing changed; since
                // ReadFile returns empty for a missing file, saving an empty string under a new
                // name creates no file.
                string oldFileString = ReadFile(fileName, isChannelFile);
                if (oldFileString != NewFileStr)
                {
                    using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string folder = storageKey.MainFileKey;
                        if (!isChannelFile)
                        {
                            folder = storageKey.ContentFileKey;
                        }

                        if (!myIsolatedStorage.DirectoryExists(folder))
                        {
                            myIsolatedStorage.CreateDirectory(folder);
                        }

                        fileSaveRS = folder + "/" + fName + ".txt";
                        // Deleting first and then creating with FileMode.Create leaves the file
                        // holding only the new UTF-8 text.
                        if (myIsolatedStorage.FileExists(fileSaveRS))
                        {
                            myIsolatedStorage.DeleteFile(fileSaveRS);
                        }

                        using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(fileSaveRS, FileMode.Create, myIsolatedStorage), Encoding.UTF8))
                        {
                            writer.Write(NewFileStr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_WriteFile():" + e.Message);
            }
        }
        #endregion

        #region --读取小说章节至记忆--
        /// <summary>
        /// 读取小说章节至记忆
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <returns></returns>
        public string ReadFile(string fileName, bool isChannelFile)
        {
            // Returns the whole UTF-8 text, or an empty string when the folder or file is missing
            // or reading fails, so these cases look the same as an empty file.
            try
            {
                string readRS = string.Empty;
                string fileReadRS = string.Empty;

                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string folder = storageKey.MainFileKey;
                    if (!isChannelFile)
                    {
                        folder = storageKey.ContentFileKey;
                    }


                    if (myIsolatedStorage.DirectoryExists(folder))
                    {
                        fileReadRS = folder + "/" + Encrypt.MD5(fileName) + ".txt";
                        if (myIsolatedStorage.FileExists(fileReadRS))
                        {
                            using (IsolatedStorageFileStream fileStream = myIsolatedStorage.OpenFile(fileReadRS, FileMode.Open, FileAccess.Read))
                            {
                                using (StreamReader reader = new StreamReader(fileStream, Encoding.UTF8))
                                {
                                    readRS = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                }
                return readRS;
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ReadFile():" + e.Message);
                return string.Empty;
            }
        }
        #endregion

        #region --清空保存在本机上的缓存列表和缓存文件--
        /// <summary>
        /// 清空保存在本机上的缓存列表
        /// </summary>
        public bool ClearCacheKeys()
        {
            try
            {
                List<string> keyList = new List<string>();
                // Keys are gathered first and removed afterwards, because removing entries while
                // enumerating Keys would break the enumeration.
                foreach (string key in IsolatedStorageSettings.ApplicationSettings.Keys)
                {
                    // Eight keys survive: API header, encrypted user info, notification switch,
                    // password, URL params, user name, new-install flag and update ID. Every other
                    // key, including ChannelList, NotificationURLChangeDate and NovelStartRead, is
                    // removed.
                    if (key != storageKey.APIHeadKey
                        && key != storageKey.EncryptUserInfoKey
                        && key != storageKey.NotificationSetKey
                        && key != storageKey.PassWordKey
                        && key != storageKey.URLParamsKey
                        && key != storageKey.UserNameKey
                        && key != storageKey.CheckNewInstallKey
                        && key != storageKey.SoftUpdateIDKey)
                    {
                        keyList.Add(key);
                    }
                }

                if (keyList != null)
                {
                    // ClearStorageData saves after each removal and logs its own failures, so a
                    // true result means the loop ran, not that every key is gone.
                    foreach (string str in keyList)
                    {
                        ClearStorageData(str);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ClearCacheKeys():" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// 清空正文或栏目缓存
        /// </summary>
        /// <param name="clearChannelCache">清除频道缓存?</param>
        public bool ClearCacheFiles(bool clearChannelCache)
        {
            try
            {
                // true targets Main and false targets Content. Only the files directly in that
                // folder are deleted, so the folder and any subfolders stay, and a missing folder
                // still returns true.
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string folder = storageKey.ContentFileKey;
                    if (clearChannelCache)
                    {
                        folder = storageKey.MainFileKey;
                    }
                    if (myIsolatedStorage.DirectoryExists(folder))
                    {
                        foreach (var file in myIsolatedStorage.GetFileNames(folder + "/*"))
                        {
                            // GetFileNames returns bare names, so the folder prefix is added back
                            // for DeleteFile; a failure partway leaves the earlier files deleted
                            // and returns false.
                            myIsolatedStorage.DeleteFile(folder + "/" + file);
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("IsolatedStorage_ClearCacheFiles():" + e.Message);
                return false;
            }
        }
        #endregion
    }
}
