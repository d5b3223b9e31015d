/*
 * Keeps a list of loggers under a lock and passes every item, or the Close call, to each one. Log,
 * Close and GetLogger work on a copy of the list from GetAll, so loggers can be added or removed
 * while a call is running. The static Error method fills in the module name from the SettingLog
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvitec.Core.Loggers
{
    /// <summary>
    /// Holds the program's loggers (Singleton&lt;ILoggerMgr&gt;) and hands every item to each.
    /// </summary>
    public class ILoggerMgr : IMultiLogger
    {
        readonly List<ILogger> _loggers = new List<ILogger>();

        public string GetName()
        {
            return "ILoggerMgr";
        }

        public bool SetConfig(object param)
        {
            return true;
        }

        public void Log(LogItem item)
        {
            foreach (var logger in GetAll())
                logger.Log(item);
        }

        public void Close()
        {
            foreach (var logger in GetAll())
                logger.Close();
        }

        public bool AddLogger(ILogger logger)
        {
            lock (_loggers)
            {
                // The same logger instance is refused a second time, and the method then returns
                // false.
                if (_loggers.Contains(logger)) return false;
                _loggers.Add(logger);
                return true;
            }
        }

        /// <summary>
        /// Makes the logger class of that name from this namespace; false when there is none.
        /// </summary>
        public bool AddLogger(string name)
        {
            // The name is a bare class name: "LoggerConsole" is looked up as
            // Dorvitec.Core.Loggers.LoggerConsole in this assembly. The type also needs a public
            // parameterless constructor for CreateInstance.
            var type = typeof(ILoggerMgr).Assembly.GetType(typeof(ILoggerMgr).Namespace + "." + name);
            if (type == null || !typeof(ILogger).IsAssignableFrom(type)) return false;
            return AddLogger((ILogger)Activator.CreateInstance(type));
        }

        public bool RemoveLogger(ILogger logger)
        {
            lock (_loggers) return _loggers.Remove(logger);
        }

        public ILogger GetLogger(string name)
        {
            return GetAll().FirstOrDefault(o => o.GetName() == name);
        }

        public List<ILogger> GetAll()
        {
            // Returns a copy, so callers iterate outside the lock.
            lock (_loggers) return _loggers.ToList();
        }

        public static void Error(string msg)
        {
            Singleton<ILoggerMgr>.Instance.Log(new LogItem
            {
                Level = EILoggerLev.Error,
                Module = Singleton<SettingLog>.Instance.ModuleName,
                Message = msg
            });
        }
    }
}
