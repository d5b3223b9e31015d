using System;

namespace Dorvitec.Core.Loggers
{
    /// <summary>
    /// One log record, as ILogger.Log takes it and the output pane shows it.
    /// </summary>
    public class LogItem
    {
        public DateTime Time { get; set; } = DateTime.Now;
        public EILoggerLev Level { get; set; }
        public string Module { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return $"{Time:yyyy-MM-dd HH:mm:ss.fff} [{Level}] {Module}: {Message}";
        }
    }
}
