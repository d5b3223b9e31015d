using System;
using System.IO;
using System.Net;
namespace Dorvitec.Core.Network
{
    /// <summary>
    /// SumDownLoad is the running byte total. On failure HasErr, ErrMsg and FileName are set, so
    /// a handler can name the file that failed.
    /// </summary>
    public class HttpDownloaderArgs : EventArgs
    {
        public int SumDownLoad { get; set; }
        public string FileName { get; set; }
        public bool HasErr { get; set; }
        public string ErrMsg { get; set; }
    }
    public class HttpDownloader
    {
        /// <summary>
        /// 下载事件
        /// </summary>
        public event EventHandler<HttpDownloaderArgs> DownloadProgressed;

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">文件来源路径</param>
        /// <param name="path">文件保存目的路径</param>
        /// <param name="timeout">连接超时时间</param>
        public bool Download(string url, string path, int timeout = 0x7fffffff)
        {
            string dir = Path.GetDirectoryName(path) + "\\temp";
            Directory.CreateDirectory(dir);
            // The bytes go to the temp folder first and replace the target only once complete, so
            // a failed download leaves an existing file at the target as it was.
            string fileTempName = Path.Combine(dir, Path.GetFileName(path));
            // A leftover temp file is deleted first so that Append mode starts from an empty file.
            if (File.Exists(fileTempName))
            {
                File.Delete(fileTempName);
            }

            try
            {
                using (var fs = new FileStream(fileTempName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                    request.Timeout = timeout;
                    using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                    using (Stream stream = response.GetResponseStream())
                    {
                        byte[] bArr = new byte[1024];
                        // Reads in 1024-byte blocks; a read returning 0 marks the end of the stream.
                        int size = stream.Read(bArr, 0, (int)bArr.Length); int sum = 0;
                        while (size > 0)
                        {
                            sum += size;
                            // Raised once per block before it is written, so a 2500-byte file reports
                            // totals 1024, 2048, 2500.
                            this.DownloadProgressed?.Invoke( this , new HttpDownloaderArgs 
                                { SumDownLoad = sum ,   FileName = path});
                            fs.Write(bArr, 0, size);
                            size = stream.Read(bArr, 0, (int)bArr.Length);
                       }
                        fs.Close();
                        stream.Close();
                    }
                }
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(fileTempName, path);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during the request or copy is reported through the same event, and
                // false is returned instead of rethrowing.
                this.DownloadProgressed?.Invoke(this, new HttpDownloaderArgs
                {  HasErr=true , ErrMsg = ex.ToString(), FileName = path });
                return false;
            }
        }     
    }
}
