/*
 * Queries WMI for processor, video controller, motherboard and network adapter properties and
 * turns them into identifier strings. The static constructor runs the Update methods once, before
 * the class is first used. Each Update method has SetProperties fill a small info object by
 * reflection, then joins that object's non-null fields into an id. DeviceId and SystemId are built
 * from those ids, so they are computed last. Failures in WMI or reflection leave fields null
 * rather than throwing.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;

namespace DrataZo
{
    /// <summary>
    /// Collects hardware information through WMI and builds machine identifiers from it.
    /// </summary>
    static class SystemInformation
    {
        ///<summary>
        /// Processor properties read from the WMI class Win32_Processor.
        /// </summary>
        public class ProcessorInfo
        {
            /// <summary>
            /// Each field name must match a Win32_Processor property name, because SetProperties
            /// reads properties by field name and keeps only string values.
            /// </summary>
            public String UniqueId;
            public String ProcessorId;
            public String Name;
            public String Manufacturer;
            public String MaxClockSpeed;
        }
        public static String CpuId { get; private set; }
        public static ProcessorInfo Processor { get; private set; }
        static void UpdateProcessor()
        {
            Processor = SetProperties<ProcessorInfo>("Win32_Processor");
            // The first non-null of UniqueId or ProcessorId is used alone. Only when both are null
            // is a fallback built from Name or Manufacturer plus MaxClockSpeed.
            if (Processor.UniqueId != null) { CpuId = Processor.UniqueId; return; }
            if (Processor.ProcessorId != null) { CpuId = Processor.ProcessorId; return; }
            if (Processor.Name != null) { CpuId = Processor.Name; }
            else if (Processor.Manufacturer != null) { CpuId = Processor.Manufacturer; }
            else CpuId = "";
            // Example: Name "N" and MaxClockSpeed "S" give "NS". With all four null, CpuId is the
            // empty string.
            if (Processor.MaxClockSpeed != null) { CpuId += Processor.MaxClockSpeed; };
        }

        /// <summary>
        /// Video controller properties read from the WMI class Win32_VideoController.
        /// </summary>
        public class VideoInfo
        {
            public String Name;
            public String DriverVersion;
        }
        public static String VideoId { get; private set; }
        public static VideoInfo Video { get; private set; }
        static void UpdateVideo()
        {
            Video = SetProperties<VideoInfo>("Win32_VideoController");
            VideoId = "";
            // Parts are joined without a separator, DriverVersion first, and null parts are
            // skipped. For example, DriverVersion "D" with no Name gives "D".
            if (Video.DriverVersion != null) { VideoId += Video.DriverVersion; }
            if (Video.Name != null) { VideoId += Video.Name; }

        }

        /// <summary>
        /// Motherboard properties read from the WMI class Win32_BaseBoard.
        /// </summary>
        public class BaseBoardInfo
        {
            public String Model;
            public String Manufacturer;
            public String Name;
            public String SerialNumber;
        }
        public static String BaseId { get; private set; }
        public static BaseBoardInfo BaseBoard { get; private set; }
        static void UpdateBaseBoard()
        {
            BaseBoard = SetProperties<BaseBoardInfo>("Win32_BaseBoard");
            // Starting from "" keeps every append off null. The id is Model, Manufacturer, Name
            // and SerialNumber run together in that order.
            BaseId = "";
            if (BaseBoard.Model != null) { BaseId += BaseBoard.Model; }
            if (BaseBoard.Manufacturer != null) { BaseId += BaseBoard.Manufacturer; }
            if (BaseBoard.Name != null) { BaseId += BaseBoard.Name; }
            if (BaseBoard.SerialNumber != null) { BaseId += BaseBoard.SerialNumber; }
        }

        /// <summary>
        /// Network adapter properties read from the WMI class Win32_NetworkAdapter.
        /// </summary>
        public class NetworkInfo
        {
            public String MACAddress;
        }
        public static String NetworkId { get; private set; }
        public static NetworkInfo Network { get; private set; }
        static void UpdateNetwork()
        {
            Network = SetProperties<NetworkInfo>("Win32_NetworkAdapter");
            // Takes the first non-null MACAddress across adapter instances, or "" when no adapter
            // has one.
            if (Network.MACAddress != null) { NetworkId = Network.MACAddress; }
            else NetworkId = "";
        }

        /// <summary>
        /// Prioritizes network info over processor info.
        /// </summary>
        public static String DeviceId { get; private set; }
        static void UpdateDeviceId()
        {
            if (NetworkId != null) { DeviceId = NetworkId; }
            else if (CpuId != null) { DeviceId = CpuId; }
            else DeviceId = "";
        }

        /// <summary>
        /// Combines processor, motherboard and video info into a single blob.
        /// </summary>
        public static String SystemId { get; private set; }
        static void UpdateSystemId()
        {
            // String concatenation treats a null id as empty, so the result is never null.
            SystemId = CpuId + BaseId + VideoId;
        }

        /// <summary>
        /// Fills the public string fields of T with the first non-null values of the
        /// same-named properties found on the instances of the given WMI class.
        /// Any failure leaves the remaining fields unset.
        /// </summary>
        static T SetProperties<T>(String name)
            where T : new()
        {
            var info = new T();
            // GetFields returns the public fields, so every public field of T takes part. found
            // counts how many have been filled.
            var fields = typeof(T).GetFields();
            int found = 0;
            try {
                using (var searcher = new ManagementClass(name))
                {
                    var collection = searcher.GetInstances();
                    foreach (var instance in collection)
                    {
                        foreach (var field in fields)
                        {
                            try
                            {
                                // Skips fields already filled from an earlier instance, so each
                                // field keeps the first non-null value it finds. Different fields
                                // may come from different instances.
                                if (field.GetValue(info) == null)
                                {
                                    // GetPropertyValue throws for a property the WMI class lacks,
                                    // and the catch below skips just that field. The as cast turns
                                    // any non-string value into null.
                                    var value = instance.GetPropertyValue(field.Name) as String;
                                    if (value != null)
                                    {
                                        field.SetValue(info, value);
                                        // Stops going through instances once every field has a
                                        // value.
                                        if (++found == fields.Length) { return info; }
                                    }

                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            } catch(Exception e) { }
            return info;
        }

        static SystemInformation()
        {
            UpdateProcessor();
            UpdateBaseBoard();
            UpdateVideo();
            UpdateNetwork();
            UpdateDeviceId();
            UpdateSystemId();
        }
    }
}
