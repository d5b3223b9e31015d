/*
 * Writes each LogItem to the console as one line in its ToString form. It needs no configuration
 * and has nothing to close.
 */
using System;

namespace Dorvitec.Core.Loggers
{
    public class LoggerConsole : ILogger
    {
        public string GetName()
        {
            return "LoggerConsole";
        }

        public bool SetConfig(object param)
        {
            return true;
        }

        public void Log(LogItem item)
        {
            Console.WriteLine(item);
        }

        public void Close()
        {
        }
    }
}
