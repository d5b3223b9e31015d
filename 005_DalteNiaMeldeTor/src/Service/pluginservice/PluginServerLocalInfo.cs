/*
 * Serializable record that pairs a server-side plugin version and description with the locally
 * installed version, with display names for a property grid.
 */
using System;
using System.ComponentModel;
using Dorvitec.Core;

namespace DalteNia.MeldeTor.Service.pluginservice
{
    [Serializable]
    public class PluginServerLocalInfo
    {
        [DisplayName("服务器版本")]
        public string ServerVersion { get; set; }

        [DisplayName("描述")]
        public string ServerDiscribe { get; set; }

        [DisplayName("本地版本")]
        public string LocalVersion { get; set; }
    }
}
