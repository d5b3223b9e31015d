using System;

namespace Dorvitec.Core
{
    /// <summary>
    /// Marks a settings class (a class whose properties are kept in the INI store).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TSettingAttribue : Attribute
    {
    }
}
