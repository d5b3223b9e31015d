/*
 * Builds and checks a hardware code: the machine's MAC address with "0" appended, passed through
 * the string Encrypt extension.
 */
using Dorvitec.Core;
using DalteNia.MeldeTor.Service;

namespace DalteNia.MeldeTor.Service
{
    public class AuthorizeHelper
    {
       public static string GetMyHardwareID()
       {
           var macAddr = HardwareInfoHelper.GetMacAddress();
            macAddr = macAddr + "0";
            var id = macAddr.Encrypt();
            return id;
       }

       public static bool IsMyHardwareIDs(string code)
       {
           // The code matches when it equals the encoded form of any one of the machine's MAC
           // addresses; no match or an empty list gives false.
           var ids = HardwareInfoHelper.GetMacAddresses();
           foreach (var id in ids)
           {
               var id1 = id + "0";
               var code1 = id1.Encrypt();
               if (code1 == code)
               {
                   return true;
               }
           }
           return false;
       }
    }
}
