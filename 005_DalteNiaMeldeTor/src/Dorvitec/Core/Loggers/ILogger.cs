/*
 * Defines log levels and two logger contracts: a single named logger that is configured, logs
 * items and closes, and a composite logger that adds, removes, finds and lists child loggers.
 */
using System;
using System.Collections.Generic;

namespace Dorvitec.Core.Loggers
{
    public enum EILoggerLev
    {
        Debug = 0,
        Info,
        Warn,
        Error,
        /// <summary>
        /// Success is 9 rather than 4, so it sorts above Error in numeric comparisons.
        /// </summary>
        Success = 9
    }
    public interface ILogger
    {
        String GetName();
        Boolean SetConfig(Object param);
        void Log(LogItem item);
        void Close();
    }

    public interface IMultiLogger : ILogger
    {
        Boolean AddLogger(ILogger logger);
        Boolean RemoveLogger(ILogger logger);
        ILogger GetLogger(String name);
        List<ILogger> GetAll();
    }
}
