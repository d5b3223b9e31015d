/*
 * Attribute that carries a name string for tagging code as an RPC.
 */
using System;

namespace DalteNia.MeldeTor.Service.RPCs
{
    public class RPCAttribute : Attribute
    {
        public String Name { get; set; }
    }
}
