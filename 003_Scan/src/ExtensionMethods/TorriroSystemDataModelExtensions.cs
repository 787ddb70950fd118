/*
 * Fills an APITorriroSystemDataModel with the installation's identity and a description of the
 * machine: operating system, program and OS languages, product version, processor count and name,
 * and installed memory. Processor names and memory size are read through WMI queries on the
 * root\CIMV2 namespace.
 */
using Scan.DataTypes;
using Scan.Settings;
using TELSALIA.Logic.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Scan.ExtensionMethods;

public static class TorriroSystemDataModelExtensions
{
    public static void Fill(this APITorriroSystemDataModel data, SystemSettings system)
    {
        data.GUID = system.GUID;
        data.OS = Environment.OSVersion.ToString();
        data.OSLanguage = Culture.OSCulture.Name;
        data.Product = InstallSettings.Product;
        data.ProgramVersion = InstallSettings.Version + " (build " + InstallSettings.Build + ")";
        data.ProgramLanguage = Culture.UICulture.Name;
        data.CpuCount = Environment.ProcessorCount;
        data.CpuName = GetCpuName();
        data.RamGB = GetRamGB();
    }

    private static string GetCpuName()
    {
        var cpuNames = new List<string>();

        using var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

        // Each Win32_Processor instance adds its name, and the names are joined with semicolons,
        // e.g. "CPU A;CPU B" for two processors.
        foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
        {
            cpuNames.Add(queryObj["Name"].ToString() ?? "");
        }

        return string.Join(";", cpuNames);
    }

    private static string GetRamGB()
    {
        long physicalMemory = 0;

        using var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Capacity FROM Win32_PhysicalMemory");

        foreach (var queryObj in searcher.Get().Cast<ManagementObject>())
        {
            // The capacities of all memory modules are summed in bytes and divided by 2^30. For
            // example, two 8 GiB modules give 17179869184 bytes and "16.0 GB".
            physicalMemory += Convert.ToInt64(queryObj.Properties["Capacity"].Value, Culture.UICulture);
        }

        var ramGB = physicalMemory / (1024.0f * 1024.0f * 1024.0f);
        return $"{ramGB:0.0} GB";
    }
}
