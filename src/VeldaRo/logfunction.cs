/*
 * Appends timestamped lines to a per-day text file in a log folder under the current working
 * directory, creating the folder when it is missing.
 */
using System;
using System.IO;
using System.Text;

// log功能
namespace VeldaRo
{
    internal class logfunction
    {
        #region 写入txt记录
        public void Write(string format, params object[] arg)
        {
            // Formatting happens here, so the single-argument overload writes its text unchanged.
            Write(string.Format(format, arg));
        }
        public void Write(string message)
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), "log");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The name comes from the current day, so all writes on one day append to the same
            // file.
            string filePath = path + string.Format(@"\{0:yyyy-MM-dd}.txt", DateTime.Now);

            FileInfo finfo = new FileInfo(filePath);
            if (!finfo.Directory.Exists)
            {
                finfo.Directory.Create();
            }

            string messages = string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DateTime.Now, message) + Environment.NewLine;
            // Writes UTF-16 text and creates the file if it does not exist yet.
            File.AppendAllText(filePath, messages, Encoding.Unicode);
        }

        #endregion
    }
}
