/*
 * Reads and writes an INI file through the Win32 profile-string functions, with an optional
 * in-memory cache keyed by (section, key). With the cache on, each value read or written is
 * stored; later reads come from the cache, and a write whose value equals the cached one is
 * skipped. Writes still go to the file straight away, and FlushCache, the CacheAbled setter and
 * the finalizer write every cached entry again. UIniCfgDataExt converts the stored strings to and
 * from numbers, booleans, points, sizes, colors, fonts and packed date/time integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Dorvitec.Core
{
    public class UIniCfg : ISerilizeCfg
    {
        #region

        /// <summary>
        /// Passing a null key deletes the section; passing a null value deletes the key.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(string section,
            string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def,
                                                           StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Byte-array form of GetPrivateProfileString, needed when the result is a list of names
        /// separated by '\0' characters, which a StringBuilder would cut off at the first
        /// separator.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileStringbytesVer(string section, string key,
            string def, byte[] retVal, int size, string filePath);

        /// <summary>
        /// 清除ini配置文件所有section
        /// 使用会破坏文件格式，慎用
        /// </summary>
        /// <returns></returns>
        public void ClearAllSection()
        {
            // Each section is removed in turn: a null section would only flush the system's
            // buffer.
            foreach (var section in GetAllSesstions())
                ClearSection(section);
        }

        /// <summary>
        /// 根据Key清除ini配置文件指定section
        /// 使用会破坏文件格式，慎用
        /// </summary>
        /// <param name="Section"></param>
        /// <returns></returns>
        public void ClearSection(string Section)
        {
            // Cached keys of the section go too, so later reads and FlushCache do not bring them
            // back. A null key makes WritePrivateProfileString remove the whole section.
            _cache?.Keys.Where(k => string.Equals(k.Item1, Section, StringComparison.OrdinalIgnoreCase)).ToList().ForEach(k => _cache.Remove(k));
            WritePrivateProfileStringRaw(Section, null, null, this._cfgname);
        }
        /// <summary>
        /// 读取所有的Session
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllSesstions()
        {
            List<string> sectionList = new List<string>();

            // A 1 MiB buffer bounds the combined length of all section names; the API truncates
            // anything longer.
            byte[] sectionRetVal = new byte[1024 * 1024];
            // A null section asks the API for every section name; the names are separated by '\0'
            // and the list ends with an extra '\0'.
            GetPrivateProfileStringbytesVer(null, string.Empty,
                string.Empty, sectionRetVal, 1024 * 1024, _cfgname);

            // Trimming removes the unused zero-filled tail before the split; when the file has no
            // sections the text is empty and the list holds one empty string.
            String[] helper_section =
                Encoding.UTF8.GetString(sectionRetVal).Trim('\0').Split('\0');

            foreach (String section in helper_section)
            {
                sectionList.Add(section);
            }
            return sectionList;
        }
        /// <summary>
        /// 根据Session读取所有key
        /// </summary>
        /// <param name="sec"></param>
        /// <returns></returns>
        public List<string> GetAllKeys(string sec)
        {
            List<string> sectionList = new List<string>();
            byte[] arry_sec = new byte[1024 * 1024];

            // A null key asks for all key names in the section, in the same '\0'-separated layout
            // as the section list.
            GetPrivateProfileStringbytesVer(sec, null,
                string.Empty, arry_sec, 1024 * 1024, _cfgname);
            String[] arry_ini =
                Encoding.UTF8.GetString(arry_sec).Trim('\0').Split('\0');
            foreach (String sect in arry_ini)
            {
                sectionList.Add(sect);
            }
            return sectionList;
        }
        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public string GetValue(string section, string key, string defaultVal = "")
        {
            // Values longer than 1023 characters come back truncated by the API. A missing key
            // yields defaultVal.
            var sb = new StringBuilder(1024);
            if (_cache == null)
            {
                sb = new StringBuilder(1024);
                GetPrivateProfileStringRaw(section, key, defaultVal, sb, 1024, this._cfgname);
                string keyValue = sb.ToString();
                return keyValue;
            }
            var skey = new Tuple<string, string>(section, key);
            // Once a pair is cached, later reads return the cached text without reading the file
            // again, so edits made to the file by other code are not seen.
            if (_cache.ContainsKey(skey))
            {
                return _cache[skey];
            }
            sb = new StringBuilder(1024);
            GetPrivateProfileStringRaw(section, key, defaultVal, sb, 1024, this._cfgname);
            // The value read from the file, or defaultVal when the key is missing, is cached.
            // FlushCache will later write it as a real entry.
            _cache[skey] = sb.ToString();
            string skeyValue = sb.ToString();
            return skeyValue;
        }

        [Obsolete]
        public string GetConfigParamValue(string section, string key, string defaultVal = "")
        {
            return GetValue(section, key, defaultVal);
        }
        public bool SetValue(string section, string key, string value)
        {
            if (_cache == null)
            {
                var res2 = WritePrivateProfileStringRaw(section, key, value, this._cfgname);
                // WritePrivateProfileString returns nonzero on success.
                return (res2 != 0);
            }
            var sKey = new Tuple<string, string>(section, key);
            // Skips the disk write when the cache already holds the same value, and reports
            // success.
            if (_cache.ContainsKey(sKey) && _cache[sKey] == value) return true;

            _cache[sKey] = value;
            var res = WritePrivateProfileStringRaw(section, key, value, this._cfgname);
            return (res != 0);
        }

        [Obsolete]
        public bool SetConfigParamValue(string section, string key, string value)
        {
            return SetValue(section, key, value);
        }

        public string ConfigName => this._cfgname;




        /// <summary>
        /// Path of the INI file. It is null after the parameterless constructor until Load sets it.
        /// </summary>
        string _cfgname = null;

        /// <summary>
        /// Cache of (section, key) to value. Null means caching is off, and every method checks for
        /// that.
        /// </summary>
        TDictionary<Tuple<string, string>, string> _cache;




        public UIniCfg()
        {

        }

        public UIniCfg(string cfgname, bool usedcache = false)
        {
            if (usedcache)
                _cache = new TDictionary<Tuple<string, string>, string>();
            _cfgname = cfgname;
        }

        public bool Load(string fname)
        {
            // Only records the path; the file is not opened or checked, so this always returns
            // true.
            this._cfgname = fname;
            return true;
        }

        /// <summary>
        /// 设置/获取 缓存是否启用
        /// </summary>
        public bool CacheAbled
        {
            get => _cache != null;
            set
            {
                // Cached entries are written out before the cache is replaced, so setting true
                // when the cache is already on empties it after a flush.
                FlushCache();
                if (value)
                    _cache = new TDictionary<Tuple<string, string>, string>();
                else
                    _cache = null;
            }
        }

        /// <summary>
        /// 将缓存内容刷新到磁盘上
        /// </summary>
        public void FlushCache()
        {
            if (_cache != null)
            {
                // Writes every cached pair, including pairs that were only read, so defaults seen
                // by GetValue end up stored in the file.
                foreach (KeyValuePair<Tuple<string, string>, string> kItem in _cache)
                {
                    var section = kItem.Key.Item1;
                    var key = kItem.Key.Item2;
                    var val = kItem.Value;
                    WritePrivateProfileStringRaw(section, key, val, _cfgname);
                }
            }
        }

        ~UIniCfg()
        {
            // Writes any cached values when the object is finalized.
            FlushCache();
        }


        static long WritePrivateProfileStringRaw(string section, string key, string val, string filePath)
        {
            try
            {
                return WritePrivateProfileString(section, key, val, filePath);
            }
            catch (Exception ex)
            {
                // The exception is logged to the console and then passed on to the caller.
                Console.Write(ex);
                throw ex;
            }
        }
        long GetPrivateProfileStringRaw(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            try
            {
                return GetPrivateProfileString(section, key, def, retVal, size, filePath);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                throw ex;
            }
        }
        #endregion


    }


    public static class UIniCfgDataExt
    {
        /// <summary>
        /// Invalid text gives false because TryParse leaves the result false; null and empty also
        /// give false.
        /// </summary>
        public static bool ToBool(this string input)
        {
            if (string.IsNullOrEmpty(input)) return false;
            bool.TryParse(input, out bool result);
            return result;
        }

        public static double ToDouble(this string input)
        {
            // Empty and unparsable input both give 0, so a stored 0 cannot be told apart from a
            // missing value.
            if (string.IsNullOrEmpty(input)) return 0;
            double.TryParse(input, out double result);
            return result;
        }
        public static DateTime ToDateTime(this int date)
        {
            // Expects a yyyyMMdd integer: division by 10000 gives the year, (date/100)%100 the
            // month and date%100 the day. An invalid part makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime date2 = new DateTime(date / 10000, (date / 100) % 100, date % 100);
            return date2;
        }
        public static DateTime HMSmToDateTime(this int time)
        {
            // Expects HHmmssfff on a fixed day; 123456789 gives 12 hours, 34 minutes, 56 seconds
            // and 789 milliseconds.
            DateTime time2 = new DateTime(2019, 1, 1,
                    time / 1000 / 100 / 100,
                    (time / 1000 / 100) % 100,
                    (time / 1000) % 100, (time) % 1000);
            return time2;
        }
        public static float ToFloat(this string input)
        {
            if (string.IsNullOrEmpty(input)) return 0;
            float.TryParse(input, out float result);
            return result;
        }

        public static System.Drawing.Point ToPoint(this string input)
        {
            if (string.IsNullOrEmpty(input)) return new System.Drawing.Point(0, 0);
            // Only "x,y" with exactly two parts is parsed, and anything else gives (0,0).
            // int.Parse throws FormatException when a part is not a number.
            var arr = input.Split(',');
            if (arr.Length == 2)
                return new System.Drawing.Point(int.Parse(arr[0]), int.Parse(arr[1]));
            return new System.Drawing.Point(0, 0);
        }
        /// <summary>
        /// Not an extension method, so it must be called as UIniCfgDataExt.ToMyString(point); the
        /// output matches the format ToPoint reads.
        /// </summary>
        public static string ToMyString(System.Drawing.Point point)
        {
            string str = point.X.ToString() + "," + point.Y.ToString();
            return str;
        }

        public static int ToInt(this string input)
        {
            if (string.IsNullOrEmpty(input)) return 0;
            int.TryParse(input, out int result);
            return result;
        }
        public static long ToLong(this string input)
        {
            if (string.IsNullOrEmpty(input)) return 0;
            long.TryParse(input, out long result);
            return result;
        }

        public static string ToMyString(this System.Drawing.Size size)
        {
            return size.Width.ToString() + "," + size.Height.ToString();
        }

        public static System.Drawing.Size ToMySize(this string input)
        {
            if (string.IsNullOrEmpty(input)) return System.Drawing.Size.Empty;

            // There is no check on the number of parts: input without a comma throws
            // IndexOutOfRangeException, and a non-number throws FormatException.
            var parr = input.Split(',');
            return new System.Drawing.Size(int.Parse(parr[0]), int.Parse(parr[1]));
        }

        public static System.Drawing.Color ToColor(this string input)
        {
            var icolor = 0;
            if (string.IsNullOrEmpty(input)) icolor = 0;
            else
                int.TryParse(input, out icolor);
            // The integer is read as 32-bit ARGB, so empty or invalid text gives 0, a fully
            // transparent black; "-16777216" (0xFF000000) gives opaque black.
            var color = System.Drawing.Color.FromArgb(icolor);
            return color;
        }


        public static System.Drawing.Font ToFont(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            // Reads the "name`size" form written by Font2String; a missing size part throws
            // IndexOutOfRangeException.
            var farr = input.Split('`');
            var font = new System.Drawing.Font(farr[0], float.Parse(farr[1]));
            return font;
        }

        public static string Font2String(this System.Drawing.Font input)
        {
            var str = input.Name + "`" + input.Size.ToString();
            return str;
        }
    }

}
