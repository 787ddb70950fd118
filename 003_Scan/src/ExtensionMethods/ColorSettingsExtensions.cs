/*
 * Turns ColorSettings into options for the color filters (LUT gamma, saturation, gray snapping)
 * and into ICC color-management profile paths. Each Fill method writes into a caller-owned options
 * struct passed by ref. It leaves the struct untouched when the image type is not in the color
 * group, so the caller's defaults survive for gray and black-and-white images. ICC handling first
 * resolves a source profile: the embedded file for opened files, or the automatic or chosen
 * scanner profile for scans. It then picks a target profile that depends on where the image is
 * sent.
 */
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.Settings;
using CtxLog;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.TaskEngine;
using System.IO;

namespace Scan.ExtensionMethods;

public static class ColorSettingsExtensions
{
    public static void FillLutOptions(this ColorSettings settings, ImageType imageType, ref FilterLutOptions options)
    {
        if (!imageType.IsColorGroup())
        {
            return;
        }

        options.red = Balance2Gamma(settings.Red);
        options.green = Balance2Gamma(settings.Green);
        options.blue = Balance2Gamma(settings.Blue);
    }

    /// <summary>
    /// Maps a balance to a gamma factor, with a steeper slope for positive values: 50 gives 1.5 and
    /// 100 gives 2.0, while -50 gives 0.75 and -100 gives 0.5. The division is float, so small
    /// values are not truncated to zero.
    /// </summary>
    private static float Balance2Gamma(int balance)
    {
        return balance >= 0 ? 1.0f + balance / 100.0f : 1.0f + balance / 200.0f;
    }

    public static void FillCscOptions(this ColorSettings settings, ImageType imageType, ref FilterCSCOptions options)
    {
        if (!imageType.IsColorGroup())
        {
            return;
        }

        options.saturation = settings.Saturation;
    }

    public static void FillClcOptions(this ColorSettings settings, ImageType imageType, ref FilterCLCOptions options)
    {
        if (!imageType.IsColorGroup())
        {
            return;
        }

        options.snapToGray = settings.EnhanceGray;
    }

    /// <summary>
    /// Returns an empty string when no profile applies. For Device it returns the same source
    /// profile that FillIccOptions uses.
    /// </summary>
    public static string GetIccPath(this ColorSettings settings, ScannerFamilyHelper scannerFamily, ImageType imageType,
        bool isOpenedFile)
    {
        if (!imageType.IsColorGroup())
        {
            return "";
        }

        if (!settings.EnableColorManagement)
        {
            return "";
        }
        
        return settings.ColorSpace switch
        {
            ColorSpace.sRGB => IcmHelper.sRGB,
            ColorSpace.Adobe => IcmHelper.Adobe,
            ColorSpace.ProPhoto => IcmHelper.ProPhoto,
            ColorSpace.Device => GetSourceProfile(settings, scannerFamily, isOpenedFile),
            _ => LogAndReturnEmptyPath(settings.ColorSpace),
        };
    }

    private static string LogAndReturnEmptyPath(ColorSpace colorSpace)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown color space: {colorSpace}");
        return "";
    }

    public static void FillIccOptions(this ColorSettings settings, ScannerFamilyHelper scannerFamily,
        ImageType imageType, bool isOpenedFile, TransferTargetType target, ref FilterIccOptions options)
    {
        if (!imageType.IsColorGroup())
        {
            return;
        }

        if (!settings.EnableColorManagement)
        {
            return;
        }

        // The source must be filled before the target, because a Device color space copies
        // options.sourcePath into the target.
        settings.FillIccSource(scannerFamily, isOpenedFile, ref options);
        settings.FillIccTarget(target, ref options);
        settings.FillIccIntent(ref options);
    }

    public static string GetIccSource(this ColorSettings settings, ScannerFamilyHelper scannerFamily, bool isOpenedFile)
    {
        return GetSourceProfile(settings, scannerFamily, isOpenedFile);
    }

    private static void FillIccSource(this ColorSettings settings, ScannerFamilyHelper scannerFamily, 
        bool isOpenedFile, ref FilterIccOptions options)
    {
        options.sourcePath = settings.GetIccSource(scannerFamily, isOpenedFile);
    }

    private static void FillIccTarget(this ColorSettings settings, TransferTargetType target, ref FilterIccOptions options)
    {
        // Any destination other than a file is converted to sRGB, whatever color space is chosen.
        if (target != TransferTargetType.File)
        {
            options.targetPath = IcmHelper.sRGB;
            return;
        }

        options.targetPath = settings.ColorSpace switch
        {
            ColorSpace.sRGB => IcmHelper.sRGB,
            ColorSpace.Adobe => IcmHelper.Adobe,
            ColorSpace.ProPhoto => IcmHelper.ProPhoto,
            ColorSpace.Device => options.sourcePath,
            _ => LogAndReturnDefaultProfile(settings.ColorSpace),
        };
    }

    private static string LogAndReturnDefaultProfile(ColorSpace colorSpace)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown color space: {colorSpace}");
        return IcmHelper.sRGB;
    }

    /// <summary>
    /// Any intent other than AbsoluteWhitePoint, including unknown values, renders with the
    /// relative intent.
    /// </summary>
    private static void FillIccIntent(this ColorSettings settings, ref FilterIccOptions options)
    {
        options.intent = settings.ColorSpaceIntent switch
        {
            ColorSpaceIntent.AdjustedWhitePoint => IccRenderingIntentType.Relative,
            ColorSpaceIntent.AbsoluteWhitePoint => IccRenderingIntentType.Absolute,
            _ => IccRenderingIntentType.Relative,
        };
    }

    /// <summary>
    /// Opened files take priority over scanner profiles. An embedded profile that is missing on
    /// disk yields an empty path.
    /// </summary>
    private static string GetSourceProfile(this ColorSettings settings, ScannerFamilyHelper scannerFamily, bool isOpenedFile)
    {
        return isOpenedFile ? GetEmbeddedProfile() :
            settings.AutoScannerProfile ? IcmHelper.AutoScannerProfile(scannerFamily) : settings.ScannerProfile;
    }

    private static string GetEmbeddedProfile()
    {
        if (!File.Exists(IcmHelper.Embedded))
        {
            return "";
        }

        return IcmHelper.Embedded;
    }
}
