using System.Collections.Generic;

namespace Dorvitec.Core
{
    /// <summary>
    /// The dictionary the UIniCfg cache keeps its (section, key) values in.
    /// </summary>
    public class TDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
