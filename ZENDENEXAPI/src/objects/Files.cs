/*
 * Holds the files to be uploaded as an ordered list of name and file pairs.
 */
using System.Collections.Generic;
using ZENDENEX.FUNC;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// 功能描述:文件列表
    /// </summary>
    public class Files
    {
        public Files()
        {
            // Starts empty; the setter is private, so callers change the list only through Add and
            // Clear.
            FileItems = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, UploadFile>>();
        }

        /// <summary>
        /// 文件集
        /// </summary>
        public List<KeyValuePair<string, UploadFile>> FileItems { get; private set; }

        public void Clear()
        {
            FileItems.Clear();
        }

        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="name">文件名称</param>
        /// <param name="file">图片实体</param>
        public void Add(string name, UploadFile file)
        {
            // Pairs are kept in the order they were added, and the same name can be added more
            // than once.
            FileItems.Add(new KeyValuePair<string, UploadFile>(name, file));
        }
    }
}
