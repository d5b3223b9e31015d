/*
 * Settings object with the fixed name "SettingRPC" that holds a remote host string.
 */
using System;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.Service.RPCs
{
    public class SettingRPC : ITSetting
    {
        public string Name
        {
            
            get { return "SettingRPC"; }
        }

        public String RemoteHost { get; set; }
    }
}
