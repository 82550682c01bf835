/*
 * Reads machine identifiers through WMI and a session id through a native export of HchSafe.dll.
 * GetCPUId, GetHDId and GetMacAddress each open a WMI class and read a property from the first
 * matching instance. Each prints any exception to the console and returns null when nothing is
 * found or the query fails. GetSID is the only stateful member. It caches its result in the static
 * sid field, uses a random GUID when the native call fails, and writes the chosen value to
 * UserSetting.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;

namespace Evmenia.DranoNo.Windows
{
    /// <summary>
    /// 获取硬件信息
    /// </summary>
    public class HardwareInfo
    {
        /// <summary>
        /// Native export that fills the byte buffer with the session id. The int passed by ref
        /// carries the buffer capacity in, and GetSID treats it as the usable length afterwards;
        /// GetSID counts a return of 0 as success.
        /// </summary>
        [DllImport("HchSafe.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetSessionId(byte[] strSessionId, ref int strAction);

        /// <summary>
        /// 获取CPU ID
        /// </summary>
        /// <returns></returns>
        public static string GetCPUId()
        {
            string strCpu = null;
            try
            {
                using (ManagementClass cimobject = new ManagementClass("win32_Processor"))
                {
                    ManagementObjectCollection moc = cimobject.GetInstances();
                    foreach (ManagementObject mo in moc)
                    {
                        // Only the first processor instance is read. The break runs whether or not
                        // Processorid was present, so a null property yields null instead of a try
                        // on the next instance.
                        if (mo.Properties["Processorid"].Value != null)
                        {
                            strCpu = mo.Properties["Processorid"].Value.ToString();
                        }
                        mo.Dispose();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return strCpu;
        }

        /// <summary>
        /// 硬盘ID
        /// </summary>
        /// <returns></returns>
        public static string GetHDId()
        {
            string HardDiskID = null;
            try
            {
                using (ManagementClass cimobject = new ManagementClass("Win32_DiskDrive"))
                {
                    ManagementObjectCollection moc = cimobject.GetInstances();
                    // As in GetCPUId, only the first enumerated disk drive is examined.
                    foreach (ManagementObject mo in moc)
                    {
                        if (mo.Properties["SerialNumber"].Value != null)
                        {
                            HardDiskID = mo.Properties["SerialNumber"].Value.ToString();
                        }
                        mo.Dispose();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return HardDiskID;
        }

        /// <summary>
        /// MAC地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            string strMac = null;
            try
            {
                using (ManagementClass cimobject = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                {
                    ManagementObjectCollection moc = cimobject.GetInstances();
                    foreach (ManagementObject mo in moc)
                    {
                        // Adapters without IP enabled are skipped. The loop ends at the first
                        // IP-enabled adapter and returns null if there is none.
                        if ((bool)mo["IPEnabled"])
                        {
                            strMac = mo["MacAddress"].ToString();
                        }
                        mo.Dispose();
                        if (strMac != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return strMac;
        }

        //3.3.2	远程回话ID
        private static string sid = null;
        public static string GetSID()
        {
            // Later calls return the cached value without calling the native library or writing
            // settings.
            if (sid != null)
            {
                return sid;
            }
            int size = 256;
            byte[] sidBuffer = new byte[size];
            int status = GetSessionId(sidBuffer, ref size);
            if (status == 0)
            {
                // Walks back from the last reported byte and shrinks size past trailing zero
                // bytes. For example, if 10 ASCII bytes are followed by zeros, size ends at 10 and
                // only those bytes are decoded.
                for (int i = size - 1; i >= 0; --i)
                {
                    if (!sidBuffer[i].Equals((byte)0))
                    {
                        break;
                    }
                    --size;
                }
                sid = ASCIIEncoding.ASCII.GetString(sidBuffer, 0, size).Trim();
                Console.WriteLine(sid);
            }
            else
            {
                // On any nonzero status a new GUID in the 32-hex-digit N format is used instead,
                // so callers always get a non-null id.
                sid = Guid.NewGuid().ToString("N");
            }
            // The in-memory setting and the persisted "SID" key both receive whichever value was
            // chosen.
            UserSetting.SID = sid;
            UserSetting.SaveSettingValue("SID", sid);

            return sid;
        }
    }
}
