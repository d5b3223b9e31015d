/*
 * Defines authorization enums and an attribute that tags a class with an authorization type. Two
 * extension methods read that attribute from a type or from an object's runtime type.
 */
using System;

namespace DalteNia.MeldeTor.Service
{
    public enum AuthoMode
    {
        eNone = 0,
        eServer2Client,
        eEmail2Client,
    }

    public enum AuthorizeType
    {
        eNone = 0,
        eWeb,
    }

    //授权认证属性类
    public class AuthorizeAttribute : Attribute
    {
        public AuthorizeType authType { get; set; }
    }
    public static class AuthorizeExt
    {
        public static  AuthorizeAttribute GetAuthorizeInfo(this Type theclass)
        {
            // The true argument also searches base classes; the first AuthorizeAttribute found is
            // returned, or null when the class has none.
            var res = theclass.GetCustomAttributes(true);
            foreach (var item in res)
            {
                if (item is AuthorizeAttribute)
                {
                    var auth = item as AuthorizeAttribute;
                    return auth;
                }
            }
            return null;
        }

        /// <summary>
        /// 判断某个类需要授权信息
        /// </summary>
        /// <param name="theobj"></param>
        /// <returns></returns>
        public static AuthorizeAttribute GetAuthorizeInfo(this Object theobj)
        {
            // Uses the runtime type, so a derived instance reports the attribute found on its own
            // class or its bases.
            var auth = theobj.GetType().GetAuthorizeInfo();
            return auth;
        }
    }
}
