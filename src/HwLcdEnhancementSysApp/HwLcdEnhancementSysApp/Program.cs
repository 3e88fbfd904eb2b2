/*
 * Runs a one-shot startup sequence: it registers a native crash handler, stops the color DLL's
 * logger, records the user's locale in a text file, and reapplies saved color settings from
 * SetColor.ini through SetColorDll.dll. Main takes no arguments into account and calls these steps
 * in a fixed order. Ini values come through Read, which falls back to a fixed legacy path. The
 * color step depends on the display type reported by DisplayQuery: the NVIDIA path passes RGB,
 * eye-protect and blue-protect values, while the Intel path converts a slider position into a
 * temperature. Each color change sits between EnterColorObject and ExitColorObject.
 */
using HwDumpFile;
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Util.Tools;

namespace MonitorManageStart
{
    class Program
    {        
        /// <summary>
        /// WritePrivateProfileString将值写入制定文件
        /// </summary>
        /// <param name="section">节点名称</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>  
        /// GetPrivateProfileString读取制定文件  
        /// </summary>  
        /// <param name="section">节点名称</param>  
        /// <param name="key">键名</param>  
        /// <param name="def">缺省值</param>  
        /// <param name="retVal">StringBuilder对象,用来装载读取的内容</param>  
        /// <param name="size">StringBuilder容量大小</param>  
        /// <param name="filePath">文件路径</param>  
        /// <returns></returns>  
        [DllImport("kernel32")]
        static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);



        /// <summary>
        /// In this file, every Set call into SetColorDll.dll is made between EnterColorObject and
        /// ExitColorObject.
        /// </summary>
        [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnterColorObject();

        [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ExitColorObject();

        [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetColorAdjust(uint uColorTemp, uint uColorBlue);

       [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
       public static extern int SetTemperature(uint uColorTemp, uint uColorBlue);

        [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetTemperatureForNvidia(float r, float g, float b, uint eyeProtectValue, double currentBlueProtect);

        [DllImport("SetColorDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopLogger();
        /// <summary>
        /// 主函数
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            // Registered first, ahead of every other native call in Main; by parameter name, the
            // arguments turn off the dump window and restart and pass language type 1.
            CPPDLL.RegisterCrashHandler(false, false, 1);
            StopLogger();
            SetMouseRightMenuName setMouseRightMenuName = new SetMouseRightMenuName();
            setMouseRightMenuName.ModifyMouseRightMenuName();
            // Each color method checks the display type itself and needs a different value (NVIDIA
            // or INTEL), so at most one of them changes colors on a run.
            SetColorTemperatureForNvidia();
            SetColorDll();
        }
        public class SetMouseRightMenuName
        {
            public void ModifyMouseRightMenuName(){
                // Language.xml in the StartUri folder acts as a gate: when it is missing, the
                // locale is not read and language.txt is not written.
                string languageFilePath = ConfigurationManager.AppSettings["StartUri"] + @"\Language.xml";
                if (!File.Exists(languageFilePath))
                    return;
                // GetCurrentLanguage writes the locale to language.txt as it reads it.
                string currentLanguage = GetCurrentLanguage();
            }
            /// <summary>
            /// Reads LocaleName from the user's International registry key, first under HKEY_USERS
            /// by SID and otherwise under HKEY_CURRENT_USER, and writes it to language.txt. Only
            /// the HKEY_USERS branch sets the return value, so the HKEY_CURRENT_USER and en-US
            /// fallbacks still return an empty string.
            /// </summary>
            private string GetCurrentLanguage()
            {
                // 获取当前系统所选区域信息
                string site = string.Empty;
                // The SID string names the user's hive under HKEY_USERS, so the key opened is the
                // caller's own International settings.
                string user = WindowsIdentity.GetCurrent().User.ToString();
                Microsoft.Win32.RegistryKey reg_hku = Microsoft.Win32.Registry.Users;
                Microsoft.Win32.RegistryKey reg = reg_hku.OpenSubKey(user + @"\Control Panel\International", true);
                string languageFilePath = @"C:\ProgramData\Comms\HwLcdEnhancement\language.txt";
                if (reg != null)
                {
                    site = reg.GetValue("LocaleName").ToString();                                      //打开子项键值
                    reg.Close();
                    try
                    {
                        // A write failure, such as a missing folder, is caught and dropped, so the
                        // method still returns the locale.
                        File.WriteAllText(languageFilePath, site);
                    }
                    catch (Exception ex)
                    {
                        string error = ex.Message;
                    }
                }
                else
                {
                    Microsoft.Win32.RegistryKey reg_hkcu = Microsoft.Win32.Registry.CurrentUser;
                    Microsoft.Win32.RegistryKey reg_hkcuSon = reg_hkcu.OpenSubKey(@"Control Panel\International", true);
                    try
                    {
                        if (reg_hkcuSon != null)
                        {
                            File.WriteAllText(languageFilePath, reg_hkcuSon.GetValue("LocaleName").ToString());
                        }
                        else
                        {
                            // When neither key can be opened, en-US is written as the default
                            // locale.
                            File.WriteAllText(languageFilePath, "en-US");
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = ex.Message;
                    }
                }

                // Closes the HKEY_USERS root handle taken at the start.
                reg_hku.Close();
                return site;
            }
        }
        /// <summary>
        ///  将滑动块的位置转换为色温信息
        /// </summary>
        /// <param name="value"> 滑动块的位置，调色百分比信息</param>
        /// <returns> 色温数值</returns>
        private static UInt32 ChangePositionToColorTemp(int value)
        {
            // Integer arithmetic: the cast applies to the difference, and the division by 366 then
            // truncates. Slider 0 gives 93330/366 = 255, slider 100 gives 67830/366 = 185, and
            // slider 366 gives 0; values above 366 make the difference negative before the cast.
            return (UInt32)(93330 - 255 * value) / 366;
        }

        static void SetColorDll()
        {

            // The session is opened first, so every route out (the missing-ini return, a caught
            // exception, or normal completion) ends with ExitColorObject.
            EnterColorObject();
            try
            {
                // StartCommUri in the app config is the folder holding SetColor.ini; without that
                // file, the session is closed and nothing is changed.
                var iniFilePath = ConfigurationManager.AppSettings["StartCommUri"] + @"\SetColor.ini";
                if (!File.Exists(iniFilePath))
                {
                    ExitColorObject();
                    return;
                }

                // The display type is queried again here, apart from the NVIDIA step; only
                // DISPLAY_INTEL applies settings, yet the session is still entered and exited for
                // other types.
                Util.Tools.DISPLAY_TYPE eCurDisplayType = Util.Tools.DisplayQuery.GetDisplayType();
                if (eCurDisplayType == DISPLAY_TYPE.DISPLAY_INTEL)
                {
                    // Read returns an empty string when a key or file is missing, which int.Parse
                    // rejects; the exception is caught below and no color is set.
                    var currentTemperatureSlider = int.Parse(Read("TEMPERATURE", "CurrentTemperatureSlider", "", iniFilePath));
                    var isEnableEyeProtect = int.Parse(Read("EYEPROTECT", "IsEnableEyeProtect", "", iniFilePath));

                    // With eye protection off, 0 is passed as the blue value, and with it on, 255;
                    // the same temperature goes to SetTemperature and then SetColorAdjust.
                    if (isEnableEyeProtect == 0)
                    {
                        SetTemperature(ChangePositionToColorTemp(currentTemperatureSlider), 0);
                        SetColorAdjust(ChangePositionToColorTemp(currentTemperatureSlider), 0);
                    }
                    else
                    {
                        SetTemperature(ChangePositionToColorTemp(currentTemperatureSlider), 255);
                        SetColorAdjust(ChangePositionToColorTemp(currentTemperatureSlider), 255);
                    }
                    
                }
            }
            catch(Exception e)
            {
                // The exception is swallowed so control falls through to ExitColorObject.
                string message = e.Message;
            }
            ExitColorObject();
        }
        /// <summary>
        /// Looks up Section/Key in iniFilePath, or in the fixed legacy SetColor.ini when that file
        /// is absent, and returns the text GetPrivateProfileString copies into a 1024-character
        /// buffer. NoText is what the API copies for a missing key; an empty string is returned
        /// when neither file exists.
        /// </summary>
        public static string Read(string Section, string Key, string NoText, string iniFilePath)
        {
            if (File.Exists(iniFilePath))
            {
                var temp = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);

                return temp.ToString();
            }

            var legacyIniFilePath = @"C:\Program Files\Vendor\HwLcdEnhancement\SetColor.ini";

            if (File.Exists(legacyIniFilePath))
            {
                var temp = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, legacyIniFilePath);

                return temp.ToString();
            }

            return string.Empty;
        }

        public static void SetColorTemperatureForNvidia()
        {
            Util.Tools.DISPLAY_TYPE eCurDisplayType = Util.Tools.DisplayQuery.GetDisplayType();
            // The NVIDIA path does nothing on other display types or when SetColor.ini is missing.
            if (eCurDisplayType != DISPLAY_TYPE.DISPLAY_NVIDIA)
            {
                return;
            }
            var iniFilePath = ConfigurationManager.AppSettings["StartCommUri"] + @"\SetColor.ini";
            if (!File.Exists(iniFilePath))
            {
                return;
            }
            try
            {
                // All values are parsed before EnterColorObject, so a missing or malformed entry
                // throws into the catch without opening the color session.
                int eyeProtect = int.Parse(Read("EYEPROTECT", "EyeProtectValue", "", iniFilePath));
                double blueProtect = double.Parse(Read("BLUEPROTECT", "CurrentBlueProtect", "", iniFilePath));

                float r = float.Parse(Read("CIRCLE", "R", "", iniFilePath));
                float g = float.Parse(Read("CIRCLE", "G", "", iniFilePath));
                float b = float.Parse(Read("CIRCLE", "B", "", iniFilePath));

                // CurrentBlueProtect is divided by 1000, so a stored 750 is passed as 0.75.
                blueProtect = blueProtect/1000.0;
            
                // Here the session is opened for just this one call and closed right after it.
                EnterColorObject();
                SetTemperatureForNvidia(r, g, b, (uint)eyeProtect, blueProtect);
                ExitColorObject();
            }
            catch(Exception e)
            {
                string message = e.Message;
            }
        }
    }
}
