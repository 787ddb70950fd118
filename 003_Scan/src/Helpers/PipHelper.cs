using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using CtxLog;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan.Helpers
{
    /// <summary>
    /// Posts usage records as JSON to the usage-statistics service at the address in the system
    /// settings: each transfer to "{address}/scan", and the machine once per run to
    /// "{address}/system" before its first record. The records are filled at once, so later
    /// setting changes do not reach them, and sent in the background; a failure is only logged.
    /// An empty address sends nothing.
    /// </summary>
    public static class PipHelper
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static bool systemDataSent;

        public static void SendScanData(AllSettings settings, TransferSourceType source, TransferTargetType target)
        {
            var data = new APITorriroScanDataModel();
            data.Fill(settings, source, target);
            Send(settings.System, data);
        }

        /// <summary>
        /// For targets that are no transfer target, e.g. "Email".
        /// </summary>
        public static void SendScanData(AllSettings settings, TransferSourceType source, string target)
        {
            var data = new APITorriroScanDataModel();
            data.Fill(settings, source, target);
            Send(settings.System, data);
        }

        public static void SendHeightMeasurementScanData(SystemSettings system, ScannerOptions options, LampLeverPosition lever)
        {
            var data = new APITorriroScanDataModel();
            data.FillHeightMeasurement(system, options, lever);
            Send(system, data);
        }

        public static void SendCalibrationData(SystemSettings system, Scan.PInvoke.CalibrateLoader.ApiMode apiMode, LampLeverPosition lever)
        {
            var data = new APITorriroScanDataModel();
            data.FillCalibration(system, apiMode, lever);
            Send(system, data);
        }

        private static void Send(SystemSettings system, APITorriroScanDataModel data)
        {
            var address = system.UsageStatisticsAddress.TrimEnd('/');
            if (string.IsNullOrEmpty(address))
                return;

            _ = Post(address, system, data);
        }

        private static async Task Post(string address, SystemSettings system, APITorriroScanDataModel data)
        {
            try
            {
                if (!systemDataSent)
                {
                    systemDataSent = true;
                    // The machine queries are slow, so they run off the caller's thread.
                    var systemData = await Task.Run(() =>
                    {
                        var model = new APITorriroSystemDataModel();
                        model.Fill(system);
                        return model;
                    }).ConfigureAwait(false);
                    await Post(address + "/system", systemData).ConfigureAwait(false);
                }

                await Post(address + "/scan", data).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Warning, $"Usage statistics not sent to {address}: {e.Message}");
            }
        }

        private static async Task Post<T>(string url, T data)
        {
            using var response = await Client.PostAsJsonAsync(url, data).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }
    }
}
