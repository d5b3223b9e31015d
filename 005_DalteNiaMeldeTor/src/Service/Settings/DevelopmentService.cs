/*
 * Reports development mode by checking the machine's lowercased DNS host name for a fixed
 * substring.
 */
using System;
using System.Net;

namespace DalteNia.MeldeTor.Service.Settings
{
    public class DevelopmentService
    {
        
        public Boolean IsDevMode
        {
            get
            {
                var name=Dns.GetHostName().ToLower();
                var b = name.IndexOf("dorvitec")!=-1;
                return b;
            }
        }
    }
}
