/*
 * Reads and writes Windows registry values through Microsoft.Win32.Registry. Three helpers work
 * under HKEY_LOCAL_MACHINE\SOFTWARE and swallow every exception, returning an empty string or
 * false instead. In that group, GetRegistData first asks IsRegeditExit whether the value name
 * exists and only then reads it. GetRegValue takes a full path that starts with a root hive name,
 * and its failures reach the caller. The CreateRegValue overloads and button5_Click all open or
 * create the same HKEY_CURRENT_USER\software\Quavovan\Quavovan.INI\TalviVex key and write string
 * values into it.
 */
using System.Windows.Forms;
using System.Data;
using System;
using Microsoft.Win32;

namespace TalviVex
{
    public class RegInfo
    {
        public RegInfo()
		{
		}
        /// <summary>
        /// 获取指定路径的键值
        /// </summary>
        /// <param name="strPath">注册表路径</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static string GetRegistData(string strPath, string key)
        {
            // Stays empty when the value is missing or any step throws, so a caller cannot tell a
            // missing value from a stored empty string.
            string registData=string.Empty;
            try
            {
            RegistryKey HKLM = Registry.LocalMachine;
            RegistryKey Software = HKLM.OpenSubKey("SOFTWARE"); 
            // Checking first keeps GetValue from returning null, which would make ToString throw;
            // the check opens the same keys a second time.
            if(IsRegeditExit(strPath,key))
            {
            RegistryKey aimdir = Software.OpenSubKey(strPath);
            registData = aimdir.GetValue(key).ToString();
            }
            }
            catch
            {
            }
            return registData;
        }
        /// <summary>
        /// 写入注册表的方法
        /// </summary>
        /// <param name="strPath">指定的注册表路径</param>
        /// <param name="key">键名</param>
        /// <param name="value">键值</param>
        private void WriteRegedit(string strPath, string key, string value)
        {
            try
            {
                RegistryKey HKLM = Registry.LocalMachine;
                // Passing true opens SOFTWARE for writing, which CreateSubKey needs; CreateSubKey
                // opens strPath or creates every missing level. Any failure, such as a denied
                // write, is swallowed, so the caller gets no sign that nothing was written.
                RegistryKey Software = HKLM.OpenSubKey("SOFTWARE",true);
                RegistryKey aimdir = Software.CreateSubKey(strPath);
                aimdir.SetValue(key, value);
               
            }
            catch
            { }
        }
        /// <summary>
        /// 删除一个注册表项
        /// </summary>
        /// <param name="strPath">注册表项路径</param>
        /// <param name="key">键路径</param>
        private void DeleteRegist(string strPath, string key)
        {
            try
            {
                string[] name;
                RegistryKey HKLM = Registry.LocalMachine;
                RegistryKey Software = HKLM.OpenSubKey("SOFTWARE",true);
                RegistryKey aimdir = Software.OpenSubKey(strPath, true);
                // Here key names a subkey, not a value: each child of strPath is compared with key
                // by case-sensitive equality, and a match is deleted along with everything beneath
                // it. If strPath is absent, aimdir is null and the exception is swallowed.
                name = aimdir.GetSubKeyNames();
                foreach (string s in name)
                    if (s == key) aimdir.DeleteSubKeyTree(key);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 判断注册表项是否存在
        /// </summary>
        /// <param name="strPath">指定注册表路径</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static bool IsRegeditExit(string strPath, string key)
        {
            bool _exit = false;
            try
            {
                string[] name;
                RegistryKey HKLM = Registry.LocalMachine;
                RegistryKey Software = HKLM.OpenSubKey("SOFTWARE");  //打开该路径下保存的数据信息
                RegistryKey aimdir = Software.OpenSubKey(strPath);
                if (aimdir != null)
                {
                    // Only value names are searched, not subkeys, using case-sensitive ==, so
                    // asking for "version" when the value is stored as "Version" returns false.
                    name = aimdir.GetValueNames();
                    foreach (string s in name)
                        if (s == key)
                        {
                            _exit = true;
                            return _exit;
                        }
                }
            }
            catch
            {
            }
            return _exit;
        }
        /// <summary>
        /// 列出所有网卡
        /// </summary>
        public void CreateList()
        {

            RegistryKey HKLM = Registry.LocalMachine;
            HKLM = HKLM.OpenSubKey(@"SYSTEM\ControlSet001\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}");
            string[] subKeyNames = null;
            if (HKLM.GetSubKeyNames().Length > 0)
                subKeyNames = HKLM.GetSubKeyNames();


            RegistryKey regFolder;
            foreach (string name in subKeyNames)
            {
                // Every child except the one named Descriptions has its Connection subkey opened.
                if (name == "Descriptions")
                    continue;


                regFolder = HKLM.OpenSubKey(name);
                regFolder = regFolder.OpenSubKey("Connection");

              

            }
        }
        /// <summary>
        /// 获取注册表的值
        /// </summary>
        /// <param name="strRegPath"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        public object GetRegValue(string strRegPath, string strName)
        {
            // Trimming comes first, so surrounding spaces do not stop the backslash stripping
            // below. Only an empty strName is rejected; a null one passes this check.
            strRegPath = strRegPath.Trim();
            if (strName == "")
                throw (new ArgumentNullException(strName, "键值不能为空!"));

            //确保路径没以“\”开始
            if (strRegPath.StartsWith(@"\"))
                strRegPath = strRegPath.Substring(1, strRegPath.Length - 1);
            //确保路径是以“\”结束的
            if (strRegPath.EndsWith(@"\"))
                strRegPath = strRegPath.Substring(0, strRegPath.Length - 1);

            object objGet;
            string RegWay, RegName;  //定义下面使用的项与键名称
            //以"\"做分隔符，先分离出根项与子项路径
            int RegPoint = strRegPath.IndexOf(@"\");
            // Splits at the first backslash: for "HKEY_CURRENT_USER\Software\Foo\", RegPoint is
            // 17, RegWay is HKEY_CURRENT_USER and RegName is Software\Foo. A path with no
            // backslash gives RegPoint -1, and Substring throws ArgumentOutOfRangeException.
            // Upper-casing lets a lower-case root still match.
            RegWay = strRegPath.Substring(0, RegPoint).ToUpper();
            RegName = strRegPath.Substring(RegPoint + 1, strRegPath.Length - RegPoint - 1);

            //进行一个判断，看要读取的是什么路径下的项
            switch (RegWay)
            {
                // Each case opens RegName read-only under its root, then reads strName. An absent
                // value gives null, but an absent subkey makes OpenSubKey return null, and
                // GetValue then throws NullReferenceException, which is passed on.
                case "HKEY_CLASSES_ROOT":
                    RegistryKey hkcr = Registry.ClassesRoot;
                    try
                    {
                        RegistryKey tmpHKCR = hkcr.OpenSubKey(RegName);
                        objGet = tmpHKCR.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_CURRENT_CONFIG":
                    RegistryKey hkcc = Registry.CurrentConfig;

                    try
                    {
                        RegistryKey tmpHKCC = hkcc.OpenSubKey(RegName);
                        objGet = tmpHKCC.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_CURRENT_USER":
                    RegistryKey hkcu = Registry.CurrentUser;
                    try
                    {
                        RegistryKey tmpHKCU = hkcu.OpenSubKey(RegName);
                        objGet = tmpHKCU.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_DYN_DATA":
                    RegistryKey hkdd = Registry.DynData;
                    try
                    {
                        RegistryKey tmpHKDD = hkdd.OpenSubKey(RegName);
                        objGet = tmpHKDD.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_LOCAL_MACHINE":
                    RegistryKey hklm = Registry.LocalMachine;

                    try
                    {
                        RegistryKey tmpLklm = hklm.OpenSubKey(RegName);
                        objGet = tmpLklm.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_PERFORMANCE_DATA":
                    RegistryKey hkpd = Registry.PerformanceData;
                    try
                    {
                        RegistryKey tmpHKPD = hkpd.OpenSubKey(RegName);
                        objGet = tmpHKPD.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                case "HKEY_USERS":
                    RegistryKey hku = Registry.Users;
                    try
                    {
                        RegistryKey tmpHKU = hku.OpenSubKey(RegName);
                        objGet = tmpHKU.GetValue(strName);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    break;
                default:
                    // Any first segment other than these seven full root names, such as HKCU, ends
                    // here.
                    throw (new Exception("找不到路径!"));
            }

            return objGet;
        }

        /// <summary>
        /// 打开一个指定的路径，如果存在则打开，不存在则创建
        /// </summary>
        public void CreateRegValue()
        {
            // CreateSubKey opens each level if it exists and creates it otherwise, so repeated
            // calls reuse one key. The chain still needs software to exist under
            // HKEY_CURRENT_USER.
            RegistryKey aimdir = Registry.CurrentUser.OpenSubKey("software", true).CreateSubKey("Quavovan").CreateSubKey("Quavovan.INI").CreateSubKey("TalviVex");

            // SetValue overwrites existing values, so each call resets the key, company name and
            // phone to these defaults.
            aimdir.SetValue("MySoft","TalviVex");
            aimdir.SetValue("Version", "1");
            aimdir.SetValue("Copyright", "Copyright@ 2010  Quavovan. All rights reserved.");
            //序列号
            aimdir.SetValue("key", "100");
            aimdir.SetValue("CorpName","示 例 零 售 店");
            aimdir.SetValue("CorpPhone", "55501234");
            
        }
        /// <summary>
        /// 打开一个指定的路径，如果存在则打开，不存在则创建
        /// </summary>
        public void CreateRegValue(string key)
        {
           

            RegistryKey aimdir = Registry.CurrentUser.OpenSubKey("software", true).CreateSubKey("Quavovan").CreateSubKey("Quavovan.INI").CreateSubKey("TalviVex");

            aimdir.SetValue("MySoft", "TalviVex");
            aimdir.SetValue("Version", "1");
            aimdir.SetValue("Copyright", "Copyright@ 2010  Quavovan. All rights reserved.");
            //序列号
            aimdir.SetValue("key", key.ToString());
            aimdir.SetValue("CorpName", "示 例 零 售 店");
            aimdir.SetValue("CorpPhone", "55501234");
            
        }
        /// <summary>
        /// Overwrites only the company name and phone, leaving the other values alone, then calls
        /// AddFile when ExistsFile returns false. Returns true whenever it returns; registry and
        /// file errors are not caught.
        /// </summary>
        public bool button5_Click(string CorpName,string CorpPhone)
        {

                RegistryKey aimdir = Registry.CurrentUser.OpenSubKey("software", true).CreateSubKey("Quavovan").CreateSubKey("Quavovan.INI").CreateSubKey("TalviVex");
                aimdir.SetValue("CorpName", CorpName);
                aimdir.SetValue("CorpPhone", CorpPhone);
                TestFile testfile = new TestFile();
                if (!testfile.ExistsFile())
                    testfile.AddFile();

                return true;
          
        }
    }
}
