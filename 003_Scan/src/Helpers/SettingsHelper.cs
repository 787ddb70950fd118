/*
 * Holds the fixed defaults and allowed ranges for scan, file-format, filter, output, finishing and
 * email settings, plus small helpers that turn user text into a setting value and keep a value
 * within its range. Each ranged numeric setting has a Default, Min and Max property. Its Parse
 * method runs the text through the ParseInt, ParseFloat or ParseDouble extension and passes the
 * result to Default along with that setting's default. Its Clamp method passes Min and Max as
 * bounds to the Clamp extension. Parse and Clamp are separate calls, so a caller that reads a
 * value from text and also wants it in range must call Parse and then Clamp on the result. Every
 * property is get-only and initialized once when the class is first used, so none of these values
 * change while the program runs.
 */
using System;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Settings;

namespace Scan.Helpers
{
    /// <summary>
    /// Static and without instance fields. The only mutable object reachable through it is the
    /// PaletteDefault list.
    /// </summary>
    public static class SettingsHelper
    {
        #region Image Settings

        /// <summary>
        /// Exposure count per line, with 4 as the default and 1 and 128 as the bounds that
        /// ClampExposuresPerLine passes on.
        /// </summary>
        public static int ExposuresPerLineDefault { get; } = 4;
        public static int ExposuresPerLineMin { get; } = 1;
        public static int ExposuresPerLineMax { get; } = 128;
        public static bool ManualResolutionDefault { get; } = false;
        public static bool MultiExposureDefault { get; } = false;
        public static bool AleDefault { get; } = false;
        public static SpeedLimitType SpeedLimitDefault { get; } = SpeedLimitType.Fast;
        public static bool ScanAs16BitDefault { get; } = false;

        /// <summary>
        /// Unlike most ranged settings here there is no Parse companion, so text for this value has
        /// to be turned into an int elsewhere before it is clamped.
        /// </summary>
        public static int ClampExposuresPerLine(int val) { return val.Clamp(ExposuresPerLineMin, ExposuresPerLineMax); }

        /// <summary>
        /// The default of 300 lies inside the 100 to 9600 range. A value that ParseResolution falls
        /// back to therefore already satisfies ClampResolution's bounds.
        /// </summary>
        public static int ResolutionDefault { get; } = 300;
        public static int ResolutionMin { get; } = 100;
        public static int ResolutionMax { get; } = 9600;

        public static int ParseResolution(string text) { return text.ParseInt().Default(ResolutionDefault); }
        public static int ClampResolution(int val) { return val.Clamp(ResolutionMin, ResolutionMax); }

        public static bool AntiAliasingDefault { get; } = false;

        public static bool AutoWidthDefault { get; } = true;
        public static bool AutoLengthDefault { get; } = true;

        /// <summary>
        /// Width values are held in whatever unit UnitsHelper.FromUnits returns, so the default and
        /// maximum are 1 and 100 inches in that unit. WidthMin is written as a plain 0 with no
        /// conversion.
        /// </summary>
        public static float WidthDefault { get; } = UnitsHelper.FromUnits(1, UnitType.inch);
        public static float WidthMin { get; } = 0;
        public static float WidthMax { get; } = UnitsHelper.FromUnits(100, UnitType.inch);
        public static float ParseWidth(string text) { return text.ParseFloat().Default(WidthDefault); }
        public static float ClampWidth(float val) { return val.Clamp(WidthMin, WidthMax); }

        public static float LengthDefault { get; } = UnitsHelper.FromUnits(1, UnitType.inch);
        public static float LengthMin { get; } = 0;
        /// <summary>
        /// Unlike WidthMax, this bound does not go through FromUnits. The int constant converts
        /// implicitly to float, and because float cannot hold 2147483647 exactly, the stored bound
        /// is 2147483648.
        /// </summary>
        public static float LengthMax { get; } = int.MaxValue;
        public static float ParseLength(string text) { return text.ParseFloat().Default(LengthDefault); }
        public static float ClampLength(float val) { return val.Clamp(LengthMin, LengthMax); }

        /// <summary>
        /// Oversize bounds of 0 to 10 are plain floats and are not converted with UnitsHelper like
        /// the width and length bounds.
        /// </summary>
        public static float OversizeDefault { get; } = 0;
        public static float OversizeMin { get; } = 0;
        public static float OversizeMax { get; } = 10;
        public static float ParseOversize(string text) { return text.ParseFloat().Default(OversizeDefault); }
        public static float ClampOversize(float val) { return val.Clamp(OversizeMin, OversizeMax); }
        #endregion

        #region Filesettings

        /// <summary>
        /// JPEG compression runs from 1 to 100, so a 0 is outside the bounds passed to the clamp.
        /// The default of 70 lies between them.
        /// </summary>
        public static int JpegCompressionDefault { get; } = 70;
        public static int JpegCompressionMin { get; } = 1;
        public static int JpegCompressionMax { get; } = 100;
        public static int ParseJpegCompression(string text) { return text.ParseInt().Default(JpegCompressionDefault); }
        public static int ClampJpegCompression(int val) { return val.Clamp(JpegCompressionMin, JpegCompressionMax); }

        /// <summary>
        /// JPEG 2000 output carries both a ratio and a size setting, each with its own range. The
        /// ratio range starts at 0 while the size range starts at 1, so the two clamps are not
        /// interchangeable.
        /// </summary>
        public static Jpeg2000CompressionType Jpeg2000CompressionDefault { get; } = Jpeg2000CompressionType.FixedRatio;
        public static int Jpeg2000RatioDefault { get; } = 10;
        public static int Jpeg2000RatioMin { get; } = 0;
        public static int Jpeg2000RatioMax { get; } = 100;
        public static int ParseJpeg2000Ratio(string text) { return text.ParseInt().Default(Jpeg2000RatioDefault); }
        public static int ClampJpeg2000Ratio(int val) { return val.Clamp(Jpeg2000RatioMin, Jpeg2000RatioMax); }

        public static int Jpeg2000SizeDefault { get; } = 1;
        public static int Jpeg2000SizeMin { get; } = 1;
        public static int Jpeg2000SizeMax { get; } = 100;
        public static int ParseJpeg2000Size(string text) { return text.ParseInt().Default(Jpeg2000SizeDefault); }
        public static int ClampJpeg2000Size(int val) { return val.Clamp(Jpeg2000SizeMin, Jpeg2000SizeMax); }

        /// <summary>
        /// The PNG default sits at the bottom of its 0 to 9 range, unlike the JPEG default, which
        /// sits inside its range.
        /// </summary>
        public static int PngCompressionDefault { get; } = 0;
        public static int PngCompressionMin { get; } = 0;
        public static int PngCompressionMax { get; } = 9;
        public static int ParsePngCompression(string text) { return text.ParseInt().Default(PngCompressionDefault); }
        public static int ClampPngCompression(int val) { return val.Clamp(PngCompressionMin, PngCompressionMax); }

        public static bool PdfUseLosslessCompressionDefault { get; } = false;

        /// <summary>
        /// These format and compression defaults are enum values only, with no Parse or Clamp
        /// helpers, because they have no numeric range.
        /// </summary>
        public static FileFormatType FileTypeDefault { get; } = FileFormatType.Tiff;
        public static TiffBwCompressionType TiffBwCompressionDefault { get; } = TiffBwCompressionType.Uncompressed;
        public static TiffCompressionType TiffCompressionDefault { get; } = TiffCompressionType.Uncompressed;
        public static DwfBwCompressionType DwfBwCompressionDefault { get; } = DwfBwCompressionType.Uncompressed;

        public static RotationType RotationDefault { get; } = RotationType.None;

        /// <summary>
        /// Alignment has a Clamp but no Parse helper. Its range is symmetric around the 0 default,
        /// from -10 to 10.
        /// </summary>
        public static float AlignmentDefault { get; } = 0;
        public static float AlignmentMin { get; } = -10;
        public static float AlignmentMax { get; } = 10;
        public static float ClampAlignment(float val) { return val.Clamp(AlignmentMin, AlignmentMax); }
        #endregion

        #region Filters

        /// <summary>
        /// Sharpen radius is a double read with ParseDouble, while the sharpen amount and threshold
        /// below are ints. Callers must use the matching numeric type for each.
        /// </summary>
        public static double SharpenRadiusDefault { get; } = 0;
        public static double SharpenRadiusMin { get; } = 0;
        public static double SharpenRadiusMax { get; } = 5;
        public static double ParseSharpenRadius(string text) { return text.ParseDouble().Default(SharpenRadiusDefault); }
        public static double ClampSharpenRadius(double val) { return val.Clamp(SharpenRadiusMin, SharpenRadiusMax); }

        public static int SharpenAmountDefault { get; } = 1;
        public static int SharpenAmountMin { get; } = 0;
        public static int SharpenAmountMax { get; } = 50;
        public static int ParseSharpenAmount(string text) { return text.ParseInt().Default(SharpenAmountDefault); }
        public static int ClampSharpenAmount(int val) { return val.Clamp(SharpenAmountMin, SharpenAmountMax); }

        public static int SharpenThresholdDefault { get; } = 0;
        public static int SharpenThresholdMin { get; } = 0;
        public static int SharpenThresholdMax { get; } = 50;
        public static int ParseSharpenThreshold(string text) { return text.ParseInt().Default(SharpenThresholdDefault); }
        public static int ClampSharpenThreshold(int val) { return val.Clamp(SharpenThresholdMin, SharpenThresholdMax); }

        public static int SmoothenRadiusDefault { get; } = 0;
        public static int SmoothenRadiusMin { get; } = 0;
        public static int SmoothenRadiusMax { get; } = 10;
        public static int ParseSmoothenRadius(string text) { return text.ParseInt().Default(SmoothenRadiusDefault); }
        public static int ClampSmoothenRadius(int val) { return val.Clamp(SmoothenRadiusMin, SmoothenRadiusMax); }

        public static int SmoothenAmountDefault { get; } = 1;
        public static int SmoothenAmountMin { get; } = 0;
        public static int SmoothenAmountMax { get; } = 255;
        public static int ParseSmoothenAmount(string text) { return text.ParseInt().Default(SmoothenAmountDefault); }
        public static int ClampSmoothenAmount(int val) { return val.Clamp(SmoothenAmountMin, SmoothenAmountMax); }

        /// <summary>
        /// The gamma range is 0.1 to 5, so zero lies outside the bounds passed to ClampGamma. The
        /// 2.2 default is inside them.
        /// </summary>
        public static double GammaDefault { get; } = 2.2;
        public static double GammaMin { get; } = 0.1;
        public static double GammaMax { get; } = 5;
        public static double ParseGamma(string text) { return text.ParseDouble().Default(GammaDefault); }
        public static double ClampGamma(double val) { return val.Clamp(GammaMin, GammaMax); }

        public static bool AutoBlackPointDefault { get; } = false;
        /// <summary>
        /// Black point and white point are clamped independently, and nothing here compares them.
        /// For example, a black point of 200 and a white point of 150 each lie within their own
        /// ranges of 0 to 254 and 1 to 255.
        /// </summary>
        public static int BlackPointDefault { get; } = 0;
        public static int BlackPointMin { get; } = 0;
        public static int BlackPointMax { get; } = 254;
        public static int ParseBlackPoint(string text) { return text.ParseInt().Default(BlackPointDefault); }
        public static int ClampBlackPoint(int val) { return val.Clamp(BlackPointMin, BlackPointMax); }

        public static bool AutoWhitePointDefault { get; } = false;
        public static int WhitePointDefault { get; } = 232;
        public static int WhitePointMin { get; } = 1;
        public static int WhitePointMax { get; } = 255;
        public static int ParseWhitePoint(string text) { return text.ParseInt().Default(WhitePointDefault); }
        public static int ClampWhitePoint(int val) { return val.Clamp(WhitePointMin, WhitePointMax); }

        public static bool AutoEnhanceWhiteDefault { get; } = false;
        /// <summary>
        /// The enhance white and enhance black levels share the range 0 to 255 with a default of 0.
        /// Each has its own Auto flag next to it.
        /// </summary>
        public static int EnhanceWhiteDefault { get; } = 0;
        public static int EnhanceWhiteMin { get; } = 0;
        public static int EnhanceWhiteMax { get; } = 255;
        public static int ParseEnhanceWhite(string text) { return text.ParseInt().Default(EnhanceWhiteDefault); }
        public static int ClampEnhanceWhite(int val) { return val.Clamp(EnhanceWhiteMin, EnhanceWhiteMax); }

        public static bool AutoEnhanceBlackDefault { get; } = false;
        public static int EnhanceBlackDefault { get; } = 0;
        public static int EnhanceBlackMin { get; } = 0;
        public static int EnhanceBlackMax { get; } = 255;
        public static int ParseEnhanceBlack(string text) { return text.ParseInt().Default(EnhanceBlackDefault); }
        public static int ClampEnhanceBlack(int val) { return val.Clamp(EnhanceBlackMin, EnhanceBlackMax); }

        /// <summary>
        /// Brightness, contrast, saturation and balance all use the same symmetric range of -100 to
        /// 100, with 0 as the default.
        /// </summary>
        public static int BrightnessDefault { get; } = 0;
        public static int BrightnessMin { get; } = -100;
        public static int BrightnessMax { get; } = 100;
        public static int ParseBrightness(string text) { return text.ParseInt().Default(BrightnessDefault); }
        public static int ClampBrightness(int val) { return val.Clamp(BrightnessMin, BrightnessMax); }

        public static int ContrastDefault { get; } = 0;
        public static int ContrastMin { get; } = -100;
        public static int ContrastMax { get; } = 100;
        public static int ParseContrast(string text) { return text.ParseInt().Default(ContrastDefault); }
        public static int ClampContrast(int val) { return val.Clamp(ContrastMin, ContrastMax); }

        public static int SaturationDefault { get; } = 0;
        public static int SaturationMin { get; } = -100;
        public static int SaturationMax { get; } = 100;
        public static int ParseSaturation(string text) { return text.ParseInt().Default(SaturationDefault); }
        public static int ClampSaturation(int val) { return val.Clamp(SaturationMin, SaturationMax); }

        public static int BalanceDefault { get; } = 0;
        public static int BalanceMin { get; } = -100;
        public static int BalanceMax { get; } = 100;
        public static int ParseBalance(string text) { return text.ParseInt().Default(BalanceDefault); }
        public static int ClampBalance(int val) { return val.Clamp(BalanceMin, BalanceMax); }

        public static bool EnhanceGrayDefault { get; } = false;
        /// <summary>
        /// The black-and-white threshold default of 127 sits inside its range of 0 to 255.
        /// </summary>
        public static int BwThresholdDefault { get; } = 127;
        public static int BwThresholdMin { get; } = 0;
        public static int BwThresholdMax { get; } = 255;
        public static int ParseBwThreshold(string text) { return text.ParseInt().Default(BwThresholdDefault); }
        public static int ClampBwThreshold(int val) { return val.Clamp(BwThresholdMin, BwThresholdMax); }

        /// <summary>
        /// The two adaptive-level settings both default to 0 but have different ranges: -100 to 200
        /// here and -10 to 20 for the 2012 variant. A value valid for one can fall outside the
        /// other's bounds, for example 50.
        /// </summary>
        public static int BwAdaptiveLevel2006Default { get; } = 0;
        public static int BwAdaptiveLevel2006Min { get; } = -100;
        public static int BwAdaptiveLevel2006Max { get; } = 200;
        public static int ParseBwAdaptiveLevel2006(string text) { return text.ParseInt().Default(BwAdaptiveLevel2006Default); }
        public static int ClampBwAdaptiveLevel2006(int val) { return val.Clamp(BwAdaptiveLevel2006Min, BwAdaptiveLevel2006Max); }

        public static int BwAdaptiveLevel2012Default { get; } = 0;
        public static int BwAdaptiveLevel2012Min { get; } = -10;
        public static int BwAdaptiveLevel2012Max { get; } = 20;
        public static int ParseBwAdaptiveLevel2012(string text) { return text.ParseInt().Default(BwAdaptiveLevel2012Default); }
        public static int ClampBwAdaptiveLevel2012(int val) { return val.Clamp(BwAdaptiveLevel2012Min, BwAdaptiveLevel2012Max); }

        /// <summary>
        /// Despeckle and hole fill share the range 0 to 10, with the default at the lower bound.
        /// </summary>
        public static int DespeckleDefault { get; } = 0;
        public static int DespeckleMin { get; } = 0;
        public static int DespeckleMax { get; } = 10;
        public static int ParseDespeckle(string text) { return text.ParseInt().Default(DespeckleDefault); }
        public static int ClampDespeckle(int val) { return val.Clamp(DespeckleMin, DespeckleMax); }

        public static int HolefillDefault { get; } = 0;
        public static int HolefillMin { get; } = 0;
        public static int HolefillMax { get; } = 10;
        public static int ParseHolefill(string text) { return text.ParseInt().Default(HolefillDefault); }
        public static int ClampHolefill(int val) { return val.Clamp(HolefillMin, HolefillMax); }

        /// <summary>
        /// Color management defaults are plain flags and enum values with no range helpers.
        /// </summary>
        public static bool EnableColorManagementDefault { get; } = true;
        public static bool AutoScannerProfileDefault { get; } = true;
        public static ColorSpace ColorSpaceDefault { get; } = ColorSpace.sRGB;
        public static ColorSpaceIntent ColorSpaceIntentDefault { get; } = ColorSpaceIntent.AdjustedWhitePoint;

        /// <summary>
        /// The getter always returns the same List instance, which starts empty. Any Add or Clear
        /// by a caller changes the default seen by every later reader.
        /// </summary>
        public static System.Collections.Generic.List<System.Windows.Media.Color> PaletteDefault { get; } = new System.Collections.Generic.List<System.Windows.Media.Color>();
        /// <summary>
        /// The palette size default equals its maximum of 256, and the minimum is 2.
        /// </summary>
        public static int PaletteSizeDefault { get; } = 256;
        public static int PaletteSizeMin { get; } = 2;
        public static int PaletteSizeMax { get; } = 256;
        public static int ParsePaletteSize(string text) { return text.ParseInt().Default(PaletteSizeDefault); }
        public static int ClampPaletteSize(int val) { return val.Clamp(PaletteSizeMin, PaletteSizeMax); }

        /// <summary>
        /// The 3D effect setting uses the same -100 to 100 range as brightness, with 0 as the
        /// default.
        /// </summary>
        public static int Effect3dDefault { get; } = 0;
        public static int Effect3dMin { get; } = -100;
        public static int Effect3dMax { get; } = 100;
        public static int ParseEffect3d(string text) { return text.ParseInt().Default(Effect3dDefault); }
        public static int ClampEffect3d(int val) { return val.Clamp(Effect3dMin, Effect3dMax); }
        #endregion

        #region Output options
        /// <summary>
        /// Output options are flags and an enum only, with no Parse or Clamp helpers.
        /// </summary>
        public static bool AutoScaleWidthDefault { get; } = true;
        public static bool AutoScaleLengthDefault { get; } = true;
        public static ImageType ImageTypeDefault { get; } = ImageType.Color;
        public static bool SaveAs16BitDefault { get; } = false;
        public static bool InvertDefault { get; } = false;
        public static bool FlipDefault { get; } = false;
        #endregion

        #region Finishing
        /// <summary>
        /// The copy count runs from 1 to 100. A 0 is below the lower bound passed to ClampCopies.
        /// </summary>
        public static int CopiesDefault { get; } = 1;
        public static int CopiesMin { get; } = 1;
        public static int CopiesMax { get; } = 100;
        public static int ParseCopies(string text) { return text.ParseInt().Default(CopiesDefault); }
        public static int ClampCopies(int val) { return val.Clamp(CopiesMin, CopiesMax); }

        /// <summary>
        /// The Pictures folder path is read once when the class is initialized. A later change to
        /// the user's folder setting is not reflected until the process restarts.
        /// </summary>
        public static string FolderDefault { get; } = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        /// <summary>
        /// A null text short-circuits through the null-conditional operator to an empty string, and
        /// a null returned by ParsePathOrTag also becomes an empty string. Unlike the numeric
        /// parsers, this method does not fall back to FolderDefault.
        /// </summary>
        public static string ParseFolder(string text) { return text?.ParsePathOrTag() ?? ""; }

        /// <summary>
        /// This literal is returned as is. ParseFilename does not fall back to it.
        /// </summary>
        public static string FilenameDefault { get; } = "Scan <001>";
        /// <summary>
        /// The null handling is the same as ParseFolder's: a null input or a null result from
        /// ParseFilenameOrTag yields an empty string rather than FilenameDefault.
        /// </summary>
        public static string ParseFilename(string text) { return text?.ParseFilenameOrTag() ?? ""; }

        /// <summary>
        /// The default action for an existing output file is the Ask value of IfFileExistsType.
        /// </summary>
        public static IfFileExistsType IfFileExistsDefault { get; } = IfFileExistsType.Ask;
        #endregion

        #region Email settings
        /// <summary>
        /// Port 587 is the standard SMTP submission port, and it is paired here with SSL turned on
        /// by default. These email settings have no Parse or Clamp helpers.
        /// </summary>
        public static int SmtpPortDefault { get; } = 587;
        public static bool SmtpUseSslDefault { get; } = true;
        #endregion
    }
}
