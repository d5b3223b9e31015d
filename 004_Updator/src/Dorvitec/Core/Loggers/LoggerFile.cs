using System.IO;

namespace Dorvitec.Core.Loggers
{
    /// <summary>
    /// Appends one line a LogItem to a file; SetConfig("") takes log.txt in the program's folder.
    /// </summary>
    public class LoggerFile : ILogger
    {
        string _file;

        public string GetName()
        {
            return "LoggerFile";
        }

        public bool SetConfig(object param)
        {
            var file = param as string;
            _file = string.IsNullOrEmpty(file) ? Path.Combine(UDirectory.GetAppDirectory(), "log.txt") : file;
            return true;
        }

        public void Log(LogItem item)
        {
            if (_file == null) SetConfig("");
            lock (this)
                File.AppendAllText(_file, item + System.Environment.NewLine);
        }

        public void Close()
        {
        }
    }
}
