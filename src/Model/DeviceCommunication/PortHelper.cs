/*
 * Resets a serial-port device by disabling and then re-enabling it through the Windows SetupAPI,
 * found either by PnP instance id or by display name. The name path resolves the name to a
 * Win32_PnPEntity DeviceID and passes it to the instance-id path. That path walks the present
 * devices, lists the instance ids of present devices sharing each device's setup class, and on the
 * first exact match calls SetDeviceEnabled twice with a pause between. Each SetupAPI query opens
 * its own device information set and destroys and closes it in a finally block, so no handle is
 * shared between methods. Helpers throw on failure, and the two public reset methods turn any
 * exception into a false result.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Microsoft.Win32.SafeHandles;

namespace Cascade.Model.DeviceCommunication
{
    public class PortHelper
    {
        // ERROR_INSUFFICIENT_BUFFER
        private const int ErrorInsufficientBuffer = 122;

        /***
         * try to reset the port 
         * 查询设备管理器中的端口设备
         * ***/
        public static bool TryResetPortByInstanceId(string instanceId)
        {
            #region 忽略有些端口, 通过instanceId决定

            // A null, empty or whitespace id can never equal a device instance id, so the search
            // is skipped and false is returned.
            if( string.IsNullOrWhiteSpace(instanceId) )
            {
                return false;
            }

            #endregion

            #region 获取端口设备

            // Declared outside the try so the finally block can release it even when class lookup
            // or enumeration throws.
            DeviceInfoSetHandle m_deviceInfoSetHandle = null;

            try
            {
                // Only the first GUID registered under "Ports" is passed, and because
                // DIGCF_ALLCLASSES is also set, SetupDiGetClassDevs returns present devices of
                // every class, not just that one.
                Guid[] classGuidArray = EnumerateClassGuids("Ports");
                m_deviceInfoSetHandle = Native.SetupDiGetClassDevs(ref classGuidArray[0], null, IntPtr.Zero, DIGCF.DIGCF_ALLCLASSES | DIGCF.DIGCF_PRESENT);

                DeviceInfoData[] m_deviceInfoDatas = EnumerateDevices(m_deviceInfoSetHandle);

                int m_deviceInfoCount = 0;

                for( ; m_deviceInfoCount < m_deviceInfoDatas.Length; m_deviceInfoCount++ )
                {
                    var m_deviceInfoData = m_deviceInfoDatas[m_deviceInfoCount];

                    // For each device, every present device of the same setup class is queried
                    // again for its instance id, so a class seen on several devices is queried
                    // once per device.
                    var m_instanceIds = GetComPortsIdsFromDevice(m_deviceInfoData.ClassGuid);

                    foreach (var m_instanceId in m_instanceIds)
                    {
                        // 只控制我们的设备
                        if (string.Equals(m_instanceId, instanceId))
                        {
                            // SetDeviceEnabled opens its own device set from the class GUID,
                            // independent of the handle held here; the 100 ms pause separates the
                            // disable from the enable.
                            SetDeviceEnabled(m_deviceInfoData.ClassGuid, m_instanceId, false);

                            Thread.Sleep(100);

                            SetDeviceEnabled(m_deviceInfoData.ClassGuid, m_instanceId, true);

                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a Win32Exception or the ArgumentException for a device that
                // cannot be disabled, yields false. If the disable succeeded but the enable threw,
                // the device stays disabled.
                return false;
            }
            finally
            {
                if (m_deviceInfoSetHandle != null)
                {
                    // The list is destroyed only for a valid handle, but the SafeHandle is closed
                    // in either case.
                    if (!ClassDevs.IsInvalidHandleValue(m_deviceInfoSetHandle))
                    {
                        Native.SetupDiDestroyDeviceInfoList(m_deviceInfoSetHandle);
                    }

                    m_deviceInfoSetHandle.Close();
                }
            }

            #endregion

            // Reached when no present device reports an instance id equal to the argument.
            return false;
        }

        /***
         * 查询设备管理器中的端口设备
         * ***/
        public static bool TryResetPortByName(string portName)
        {
            #region 获取端口设备

            try
            {
                // 端口名称
                string portId = string.Empty;

                ManagementObjectSearcher searcher;

                // Every Plug and Play entity is fetched through WMI and matched here by name.
                searcher = new ManagementObjectSearcher("Select * from Win32_PnPEntity");

                // The first PnP entity whose Name equals portName exactly is used.
                // Convert.ToString turns a missing DeviceID into an empty string, which never passes
                // the whitespace check below.
                foreach (ManagementObject obj in searcher.Get())
                {
                    if (string.Equals(Convert.ToString(obj["Name"]), portName))
                    {
                        // A Win32_PnPEntity DeviceID is the PnP device instance id, the same
                        // string the instance-id path compares against.
                        portId = Convert.ToString(obj["DeviceID"]);
                        break;
                    }
                }

                if (!string.IsNullOrWhiteSpace(portId))
                {
                    return TryResetPortByInstanceId(portId);
                }

                return false;

            }
            catch (Exception ex)
            {
                // WMI query or enumeration errors produce false rather than propagating.
                return false;
            }

            #endregion
        }

        /// <summary>
        /// Retrieves the class GUIDs that belong to the given class name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static Guid[] EnumerateClassGuids(string name)
        {
            // The first call has room for one GUID, and requiredSize receives the total number of
            // GUIDs registered for the name.
            uint requiredSize = 0;
            var guidArray = new Guid[1];
            var succeeded = Native.SetupClassGuidsFromName(name, ref guidArray[0], 1, ref requiredSize);

            if (!succeeded)
            {
                throw new Win32Exception();
            }

            // With requiredSize 2, for example, the array is reallocated to two slots and the call
            // repeated so both are returned. Otherwise the one-slot array is returned as is.
            if (requiredSize > 1)
            {
                guidArray = new Guid[requiredSize];
                Native.SetupClassGuidsFromName(name, ref guidArray[0], requiredSize, ref requiredSize);
            }

            return guidArray;
        }

        /// <summary>
        /// Retrieves the device information of all devices in the device information set
        /// </summary>
        /// <param name="deviceInfoSetHandle"></param>
        static DeviceInfoData[] EnumerateDevices(DeviceInfoSetHandle deviceInfoSetHandle)
        {
            var deviceInfoList = new List<DeviceInfoData>();
            var deviceInfo = new DeviceInfoData();

            // SetupAPI requires the structure's size field to equal its marshaled size, so it is
            // set on the first instance and on every fresh one.
            var size = Marshal.SizeOf(deviceInfo);

            deviceInfo.Size = size;

            int index = 0;

            // Indexes run from 0 until SetupDiEnumDeviceInfo returns false, which ends the loop
            // when the set is exhausted or on any error. An empty set yields an empty array.
            while (Native.SetupDiEnumDeviceInfo(deviceInfoSetHandle, index, ref deviceInfo))
            {
                deviceInfoList.Add(deviceInfo);

                deviceInfo = new DeviceInfoData();
                deviceInfo.Size = size;

                index++;
            }

            return deviceInfoList.ToArray();
        }

        static List<string> GetComPortsIdsFromDevice(Guid guid)
        {
            var deviceInfoSetHandle = default(DeviceInfoSetHandle);

            var ports = new List<string>();

            try
            {
                // Only DIGCF_PRESENT is set here, so the set is limited to present devices of this
                // class GUID.
                deviceInfoSetHandle = Native.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, DIGCF.DIGCF_PRESENT);

                // Fill an array with DeviceInfoData structures that contains information about each device in the DeviceInfoSet.
                var devices = EnumerateDevices(deviceInfoSetHandle);

                for (int i = 0; i < devices.Length; i++)
                {
                    // Capacity 1 makes the first call fail with ERROR_INSUFFICIENT_BUFFER and
                    // report the needed length. For example, requireSize 30 sets the capacity to
                    // 30 before the second call.
                    var sb = new StringBuilder(1);

                    var requireSize = 0;

                    /* Fill a buffer with the instance id of a device that specified in the DeviceInfoSet.*/
                    var succeeded = Native.SetupDiGetDeviceInstanceId(deviceInfoSetHandle.DangerousGetHandle(), ref devices[i], sb, sb.Capacity, ref requireSize);

                    // An id is collected only on this retry path, so a device whose first call
                    // fails with any other error is left out.
                    if (!succeeded && Marshal.GetLastWin32Error() == ErrorInsufficientBuffer)
                    {
                        // allocate the buffer according to requireSize
                        sb.Capacity = requireSize;

                        // Once the buffer has been allocated, Fill it with the instance id of the device.
                        succeeded = Native.SetupDiGetDeviceInstanceId(deviceInfoSetHandle.DangerousGetHandle(), ref devices[i], sb, sb.Capacity, ref requireSize);

                        ports.Add(sb.ToString());
                    }
                }
            }
            finally
            {
                if (deviceInfoSetHandle != null)
                {
                    if (!ClassDevs.IsInvalidHandleValue(deviceInfoSetHandle))
                    {
                        Native.SetupDiDestroyDeviceInfoList(deviceInfoSetHandle);
                    }

                    deviceInfoSetHandle.Close();
                }
            }

            return ports;
        }

        public static void SetDeviceEnabled(Guid classGuid, string instanceId, bool enable)
        {
            // get the list of all port devices
            DeviceInfoSetHandle m_deviceInfoSetHandle = null;

            try
            {
                // The set is reopened from the class GUID rather than passed in, so this public
                // method works with just a class GUID and instance id.
                m_deviceInfoSetHandle = Native.SetupDiGetClassDevs(ref classGuid, null, IntPtr.Zero, DIGCF.DIGCF_PRESENT);

                DeviceInfoData[] m_deviceInfoDatas = EnumerateDevices(m_deviceInfoSetHandle);

                var ret = FindDeviceInfoIndex(m_deviceInfoSetHandle, m_deviceInfoDatas, instanceId);

                ChangeDeviceState(m_deviceInfoSetHandle, m_deviceInfoDatas[ret], enable);
            }
            finally
            {
                if (m_deviceInfoSetHandle != null)
                {
                    if (!ClassDevs.IsInvalidHandleValue(m_deviceInfoSetHandle))
                    {
                        Native.SetupDiDestroyDeviceInfoList(m_deviceInfoSetHandle);
                    }

                    m_deviceInfoSetHandle.Close();
                }
            }
        }

        /// <summary>
        /// Returns the position of the first device whose instance id equals instanceId exactly, or
        /// -1 when none does. Any lookup failure other than a too-small buffer throws
        /// Win32Exception.
        /// </summary>
        static int FindDeviceInfoIndex(DeviceInfoSetHandle deviceInfoSetHandle, DeviceInfoData[] deviceInfoDatas, string instanceId)
        {
            for (int index = 0; index < deviceInfoDatas.Length; index++)
            {
                var sb = new StringBuilder(1);

                var requireSize = 0;

                var succeeded = Native.SetupDiGetDeviceInstanceId(deviceInfoSetHandle.DangerousGetHandle(), ref deviceInfoDatas[index], sb, sb.Capacity, ref requireSize);

                if (!succeeded && Marshal.GetLastWin32Error() == ErrorInsufficientBuffer)
                {
                    sb.Capacity = requireSize;

                    succeeded = Native.SetupDiGetDeviceInstanceId(deviceInfoSetHandle.DangerousGetHandle(), ref deviceInfoDatas[index], sb, sb.Capacity, ref requireSize);
                }

                // Reached after the retry as well, so a second failed call also throws.
                if (!succeeded)
                {
                    throw new Win32Exception();
                }

                if (string.Equals(instanceId, sb.ToString()))
                {
                    return index;
                }
            }

            return -1;
        }

        static void ChangeDeviceState(DeviceInfoSetHandle deviceInfoSetHandle, DeviceInfoData deviceInfoData, bool enable)
        {
            // Size is the 8-byte class-install header length, while the full structure size is
            // passed separately to SetupDiSetClassInstallParams. StateChange selects enable or
            // disable from the flag.
            var StateChangeParams = new PropertyChangeParams()
            {
                Size = 8,

                //设备属性修改
                InstallFunction = DeviceStateChange.DIF_PROPERTYCHANGE,

                StateChange = enable ? (int)DiStateChange.DICS_ENABLE : (int)DiStateChange.DICS_DISABLE,

                // DICS_FLAG_GLOBAL
                Scope = 1
            };

            // The parameters are attached to the device first because the DIF_PROPERTYCHANGE call
            // below acts on the device's stored class install params.
            if (!SetupApi.SetupDiSetClassInstallParams(deviceInfoSetHandle, ref deviceInfoData,
                ref StateChangeParams,
                Marshal.SizeOf(StateChangeParams)))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            if (SetupApi.SetupDiCallClassInstaller(DeviceStateChange.DIF_PROPERTYCHANGE, deviceInfoSetHandle,
                ref deviceInfoData))
            {
                return;
            }

            // The last error is read directly after the failing call, before another Win32 call
            // can overwrite it.
            int m_errorCode = Marshal.GetLastWin32Error();

            if( m_errorCode == (int)SetupApiError.NotDisableable )
            {
                throw new ArgumentException("The device cannot be disabled.");
            }

            // Codes from NoAssociatedClass through OnlyValidateViaAuthenticode are reported by
            // their SetupApiError name. Any other code falls through to a Win32Exception carrying
            // the raw value.
            if (m_errorCode <= (int)SetupApiError.OnlyValidateViaAuthenticode && m_errorCode >= (int)SetupApiError.NoAssociatedClass)
            {
                throw new Exception("Code: " + ((SetupApiError)m_errorCode).ToString());
            }

            throw new Win32Exception(m_errorCode);
        }
    }
}
