/*
 * Event arguments carrying one read-only value of any type.
 */
using System;

namespace Dorvitec.Core
{
    public class TiEventArgs<T> : EventArgs
    {
        public TiEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
