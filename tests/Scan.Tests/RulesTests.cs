using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;
using Xunit;

namespace Scan.Tests;

/// <summary>
/// The rules of Scan that load without WPF. WPF does not run on Linux, so nothing here touches a
/// type that holds a WPF type (SettingsHelper, TemporarySettings, the panels and the windows).
/// </summary>
public class RulesTests
{
    /// <summary>
    /// The scan waits for Ready with no options and the oscilloscope allows a moved or unknown
    /// original; a moving table is waited for, everything else needs the user.
    /// </summary>
    [Fact]
    public void OriginalStatus_IsReadyFollowsTheOptions_AndOnlyBackMovingIsMoving()
    {
        var both = IsReadyOptions.AllowMoved | IsReadyOptions.AllowUnknown;

        Assert.True(OriginalStatusType.ReadyLoaded.IsReady(IsReadyOptions.None));
        Assert.False(OriginalStatusType.ReadyPaperMoved.IsReady(IsReadyOptions.AllowUnknown));
        Assert.True(OriginalStatusType.ReadyAtEnd.IsReady(IsReadyOptions.AllowMoved));
        Assert.False(OriginalStatusType.NotReadyPaperJam.IsReady(IsReadyOptions.AllowMoved));
        Assert.True(OriginalStatusType.NotReadyOriginalPositionUnknown.IsReady(both));
        Assert.False(OriginalStatusType.CommunicationError.IsReady(both));

        var moving = Enum.GetValues<OriginalStatusType>().Where(x => x.IsMoving()).ToArray();
        Assert.Equal(new[]
        {
            OriginalStatusType.BackMovingToEndLeft, OriginalStatusType.BackMovingToEndRight,
            OriginalStatusType.BackMovingToStartLeft, OriginalStatusType.BackMovingToStartRight
        }, moving);
    }

    /// <summary>
    /// The oscilloscope moves the table to the neutral side; a value outside the enum goes left.
    /// </summary>
    [Fact]
    public void NeutralTablePosition_GivesTheSameSideForEveryMove_AndUnknownIsLeft()
    {
        Assert.Equal(TableMoveType.ToRight, NeutralTablePosition.Right.ToTableMoveType());
        Assert.Equal(OriginalPositionType.EndRight, NeutralTablePosition.Right.ToOriginalPositionType());
        Assert.Equal(TableMoveType.ToRightWhileScanning, NeutralTablePosition.Right.ToTableMoveTypeWhileScanning());

        var unknown = (NeutralTablePosition)7;
        Assert.Equal(TableMoveType.ToLeft, unknown.ToTableMoveType());
        Assert.Equal(OriginalPositionType.EndLeft, unknown.ToOriginalPositionType());
        Assert.Equal(TableMoveType.ToLeftWhileScanning, unknown.ToTableMoveTypeWhileScanning());
    }

    /// <summary>
    /// Every image type is in exactly one of the colour, grayscale and black-and-white groups, and
    /// every black-and-white type in exactly one of threshold and adaptive; an unknown type counts
    /// as colour, so the Color button and colour processing stay on.
    /// </summary>
    [Fact]
    public void ImageType_BelongsToExactlyOneGroup_AndUnknownIsColor()
    {
        foreach (var type in Enum.GetValues<ImageType>())
        {
            Assert.Equal(1, new[] { type.IsColorGroup(), type.IsGrayscaleGroup(), type.IsBwGroup() }.Count(x => x));
            Assert.Equal(type.IsBwGroup() ? 1 : 0, new[] { type.IsBwThresholdGroup(), type.IsBwAdaptiveGroup() }.Count(x => x));
        }

        Assert.True(ImageType.BwErrorDiffused.IsBwThresholdGroup());
        Assert.True(ImageType.BwAdaptive2006.IsBwAdaptiveGroup());
        Assert.False(ImageType.ColorIndexed.IsGrayscaleGroup());

        var unknown = (ImageType)99;
        Assert.True(unknown.IsColorGroup());
        Assert.False(unknown.IsGrayscaleGroup() || unknown.IsBwGroup() || unknown.IsBwThresholdGroup() || unknown.IsBwAdaptiveGroup());
    }

    /// <summary>
    /// An opened file's colour depth gives the preset's image type; 16 bits only say whether the
    /// input is 16-bit.
    /// </summary>
    [Fact]
    public void ColorDepth_ConvertsToTheImageType_AndOnlySixteenBitDepthsAreSixteenBit()
    {
        Assert.Equal(ImageType.BwThreshold, ColorDepthType.BW.Convert());
        Assert.Equal(ImageType.ColorIndexed, ColorDepthType.Indexed.Convert());
        Assert.Equal(ImageType.Grayscale, ColorDepthType.Grayscale16bit.Convert());
        Assert.Equal(ImageType.Color, ColorDepthType.Color16bit.Convert());
        Assert.Equal(ImageType.Color, ((ColorDepthType)42).Convert());

        Assert.Equal(new[] { ColorDepthType.Grayscale16bit, ColorDepthType.Color16bit },
            Enum.GetValues<ColorDepthType>().Where(x => x.Is16Bit()));
    }

    /// <summary>
    /// Lengths are kept in 1/1200 inch; an unknown unit is taken as inch.
    /// </summary>
    [Fact]
    public void Units_ConvertInternalUnitsToInchAndMm_AndUnknownIsInch()
    {
        Assert.Equal(1200f, UnitsHelper.FromUnits(1, UnitType.inch));
        Assert.Equal(101.6f, UnitsHelper.ToUnits(4800, UnitType.mm), 3);
        Assert.Equal(2400f, UnitsHelper.FromUnits(2, (UnitType)9));
    }

    /// <summary>
    /// With colour management on, a file in the Device colour space is converted from the scanner's
    /// profile to that same profile, while any other target gets sRGB. The settings are made without
    /// their defaults, which come from SettingsHelper (WPF).
    /// </summary>
    [Fact]
    public void IccOptions_DeviceSpaceKeepsTheSourceProfileForFiles_AndOtherTargetsGetSRGB()
    {
        var settings = (ColorSettings)RuntimeHelpers.GetUninitializedObject(typeof(ColorSettings));
        settings.EnableColorManagement = true;
        settings.ColorSpace = ColorSpace.Device;
        settings.ScannerProfile = "Scanner.icc";

        var toFile = new FilterIccOptions();
        settings.FillIccOptions(null!, ImageType.Color, false, TransferTargetType.File, ref toFile);
        Assert.Equal(("Scanner.icc", "Scanner.icc"), (toFile.sourcePath, toFile.targetPath));

        var toPrinter = new FilterIccOptions();
        settings.FillIccOptions(null!, ImageType.Color, false, TransferTargetType.Printer, ref toPrinter);
        Assert.Equal(IcmHelper.sRGB, toPrinter.targetPath);
    }

    /// <summary>
    /// A file name may hold one auto count and known tags in any case, but no separator; a folder
    /// may hold no auto count and no colon except after the drive letter. Anything else is refused
    /// as an empty string.
    /// </summary>
    [Fact]
    public void PathTags_KeepValidTemplates_AndRefuseTheRest()
    {
        Assert.Equal("Scan <date> <001>", "Scan <date> <001>".ParseFilenameOrTag());
        Assert.Equal("", "Scan <001> <01>".ParseFilenameOrTag());
        Assert.Equal("", "Scan <Nope>".ParseFilenameOrTag());
        Assert.Equal("", "Scan <>".ParseFilenameOrTag());
        Assert.Equal("", "Scans/Scan".ParseFilenameOrTag());

        Assert.Equal(@"<MyPictures>\Scans <Year>", @"<MyPictures>\Scans <Year>".ParsePathOrTag());
        Assert.Equal(@"C:\Scans", @"C:\Scans".ParsePathOrTag());
        Assert.Equal("", @"C:\Scans\<001>".ParsePathOrTag());
        Assert.Equal("", @"C:\Scans:old".ParsePathOrTag());
    }

    /// <summary>
    /// The preset panel offers every predefined XML file that holds task settings and loads it with
    /// the XML serializer, so each shipped preset must have the serializer's shape of TaskSettings:
    /// the element names, their order and the enum values. The schema is taken from the type only;
    /// a TaskSettings cannot be made here, as its defaults come from SettingsHelper (WPF).
    /// </summary>
    [Fact]
    public void ShippedPresets_HaveTheShapeOfTaskSettings()
    {
        var schemas = new XmlSchemas();
        new XmlSchemaExporter(schemas).ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(typeof(TaskSettings)));
        var schemaSet = new XmlSchemaSet();
        foreach (XmlSchema schema in schemas)
            schemaSet.Add(schema);

        var serializer = new XmlSerializer(typeof(TaskSettings));
        var presets = Directory.GetFiles(PathHelper.XmlPath(PathType.Predefined), "*.xml")
            .Where(file =>
            {
                using var reader = System.Xml.XmlReader.Create(file);
                return serializer.CanDeserialize(reader);
            })
            .ToList();
        Assert.Contains(presets, file => Path.GetFileName(file) == "Default.xml");
        foreach (var file in presets)
            XDocument.Load(file).Validate(schemaSet, (_, e) => Assert.Fail($"{Path.GetFileName(file)}: {e.Message}"));
    }
}
