/*
 * Shows the current task's output file settings and writes the user's edits back. The constructor
 * fills each combo box once with every value of its enum. OnSettingsUpdated sets the updating
 * flag, selects the stored values and fills the compression sliders with the preset as default. It
 * then shows only the compression controls that fit the chosen format and whether the image type
 * is black and white. The combo boxes share one handler, which picks the setting by the type of
 * the selected value, and the two text boxes write only when focus leaves them. Every write goes
 * through Write, which changes the current task and sends a Setting update named after the
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// The output file: folder and file name (path tags allowed, e.g. "Scan &lt;001&gt;"), what to do
/// when it exists, the format, and the compression of that format for the image type. A folder or
/// file name that does not parse is refused and the text goes back to the setting.
/// </summary>
public partial class OutputPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public OutputPanel()
    {
        InitializeComponent();
        // The if-exists box and the TIFF and DWF compression boxes show enum member names through
        // ToString; the format and JPEG 2000 boxes use their own text.
        IfFileExistsComboBox.ItemsSource = Entries<IfFileExistsType>(x => x.ToString());
        FileFormatComboBox.ItemsSource = Entries<FileFormatType>(x => x.ButtonText());
        TiffCompressionComboBox.ItemsSource = Entries<TiffCompressionType>(x => x.ToString());
        TiffBwCompressionComboBox.ItemsSource = Entries<TiffBwCompressionType>(x => x.ToString());
        DwfBwCompressionComboBox.ItemsSource = Entries<DwfBwCompressionType>(x => x.ToString());
        Jpeg2000CompressionComboBox.ItemsSource = Entries<Jpeg2000CompressionType>(x => x.Text());
    }

    public SharedState? State { get; set; }

    /// <summary>
    /// Builds one value and text entry per enum value, in declaration order; the struct, Enum
    /// constraint lets Enum.GetValues&lt;T&gt; run without casts.
    /// </summary>
    private static List<ValueTextEntry<T>> Entries<T>(Func<T, string> text) where T : struct, Enum =>
        Enum.GetValues<T>().Select(x => new ValueTextEntry<T> { Value = x, Text = text(x) }).ToList();

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        // Nothing is filled in the designer, or while no state has been handed over.
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.OutputFile;
        var preset = State.Settings.Preset.Task.OutputFile;
        // Taken from the current image type, isBw picks between the black-and-white and colour
        // compression controls below.
        var isBw = State.Settings.Current.Task.ImageType.IsBwGroup();
        updating = true;
        // The text boxes are overwritten with the stored folder and name on every redraw. After a
        // commit they therefore show what ParseFolder and ParseFilename returned, and an edit not
        // yet committed by leaving the box is replaced by any redraw.
        FolderTextBox.Text = current.Folder;
        FilenameTextBox.Text = current.Filename;
        IfFileExistsComboBox.SelectedValue = current.IfFileExists;
        FileFormatComboBox.SelectedValue = current.FileFormat;
        TiffCompressionComboBox.SelectedValue = current.TiffCompression;
        TiffBwCompressionComboBox.SelectedValue = current.TiffBwCompression;
        DwfBwCompressionComboBox.SelectedValue = current.DwfBwCompression;
        Jpeg2000CompressionComboBox.SelectedValue = current.Jpeg2000Compression;
        PdfLosslessCheckBox.IsChecked = current.PdfUseLosslessCompression;
        // The PDF lossy and DWF colour compression sliders use the JPEG compression range as well.
        JpegCompressionControl.InitAsInt(Options(SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
            preset.JpegCompression, current.JpegCompression));
        // PdfLossyCompression is converted to int for the whole-number slider, both for the preset
        // and for the current value.
        PdfLossyCompressionControl.InitAsInt(Options(SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
            (int)preset.PdfLossyCompression, (int)current.PdfLossyCompression));
        DwfCompressionControl.InitAsInt(Options(SettingsHelper.JpegCompressionMin, SettingsHelper.JpegCompressionMax,
            preset.DwfCompression, current.DwfCompression));
        Jpeg2000RatioControl.InitAsInt(Options(SettingsHelper.Jpeg2000RatioMin, SettingsHelper.Jpeg2000RatioMax,
            preset.Jpeg2000Ratio, current.Jpeg2000Ratio));
        Jpeg2000SizeControl.InitAsInt(Options(SettingsHelper.Jpeg2000SizeMin, SettingsHelper.Jpeg2000SizeMax,
            preset.Jpeg2000Size, current.Jpeg2000Size));
        PngCompressionControl.InitAsInt(Options(SettingsHelper.PngCompressionMin, SettingsHelper.PngCompressionMax,
            preset.PngCompression, current.PngCompression));
        // Cleared before the visibility changes; the filling above ran with writes suppressed.
        updating = false;

        // Only the compression of the chosen format is shown; black and white has its own for TIFF
        // and DWF, and a black-and-white PDF is not compressed by choice.
        var format = current.FileFormat;
        // BigTiff counts as TIFF and PdfA as PDF when choosing the compression controls.
        var isTiff = format is FileFormatType.Tiff or FileFormatType.BigTiff;
        var isPdf = format is FileFormatType.Pdf or FileFormatType.PdfA;
        TiffCompressionComboBox.Visibility = Show(isTiff && !isBw);
        TiffBwCompressionComboBox.Visibility = Show(isTiff && isBw);
        DwfBwCompressionComboBox.Visibility = Show(format == FileFormatType.Dwf && isBw);
        DwfCompressionControl.Visibility = Show(format == FileFormatType.Dwf && !isBw);
        // JPEG shows its slider whether or not the image type is black and white.
        JpegCompressionControl.Visibility = Show(format == FileFormatType.Jpeg);
        PdfLosslessCheckBox.Visibility = Show(isPdf && !isBw);
        // For example, a colour PDF with lossless unchecked shows the check box and the lossy
        // slider. Checking lossless hides the slider on the next redraw, and a black-and-white PDF
        // shows neither.
        PdfLossyCompressionControl.Visibility = Show(isPdf && !isBw && !current.PdfUseLosslessCompression);
        Jpeg2000CompressionComboBox.Visibility = Show(format == FileFormatType.Jpeg2000);
        // The ratio and size sliders follow the stored JPEG 2000 compression mode, so at most one
        // of them shows.
        Jpeg2000RatioControl.Visibility = Show(format == FileFormatType.Jpeg2000 && current.Jpeg2000Compression == Jpeg2000CompressionType.FixedRatio);
        Jpeg2000SizeControl.Visibility = Show(format == FileFormatType.Jpeg2000 && current.Jpeg2000Compression == Jpeg2000CompressionType.FixedSize);
        // Any format not named above shows no compression control.
        PngCompressionControl.Visibility = Show(format == FileFormatType.Png);
    }

    private static SettingControlOptionsAsInt Options(int min, int max, int preset, int value) => new()
    {
        Min = min, Max = max, Inc = 1, Default = preset, Value = value
    };

    /// <summary>
    /// Collapsed rather than Hidden, so a hidden control takes no space.
    /// </summary>
    private static Visibility Show(bool show) => show ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<OutputFileSettings> write)
    {
        // Returns for events raised while the controls are filled, and while there is no state to
        // write into.
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.OutputFile);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    /// <summary>
    /// The folder is committed only when the box loses focus, so typing sends no update per key.
    /// </summary>
    private void FolderTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        var current = State.Settings.Current.Task.OutputFile;
        var folder = SettingsHelper.ParseFolder(FolderTextBox.Text);
        // An empty result from ParseFolder writes nothing and puts the stored folder back in the
        // box. An unchanged folder also sends nothing, so just passing through the box adds no
        // undo step and starts no detection.
        if (folder.Length == 0)
            FolderTextBox.Text = current.Folder;
        else if (folder != current.Folder)
            Write(nameof(OutputFileSettings.Folder), x => x.Folder = folder);
    }

    private void FilenameTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        var current = State.Settings.Current.Task.OutputFile;
        var filename = SettingsHelper.ParseFilename(FilenameTextBox.Text);
        // Handled the same way as the folder: an empty parse result restores the stored name, and
        // an unchanged name writes nothing.
        if (filename.Length == 0)
            FilenameTextBox.Text = current.Filename;
        else if (filename != current.Filename)
            Write(nameof(OutputFileSettings.Filename), x => x.Filename = filename);
    }

    /// <summary>
    /// One handler serves all six combo boxes. The case is chosen by the runtime type of
    /// SelectedValue, so it relies on each box holding a different enum type; a null selection
    /// matches no case and writes nothing.
    /// </summary>
    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        switch (((ComboBox)sender).SelectedValue)
        {
            case IfFileExistsType value:
                Write(nameof(OutputFileSettings.IfFileExists), x => x.IfFileExists = value);
                break;
            // A new format changes which compression controls show, once the redraw that follows
            // this update arrives.
            case FileFormatType value:
                Write(nameof(OutputFileSettings.FileFormat), x => x.FileFormat = value);
                break;
            case TiffCompressionType value:
                Write(nameof(OutputFileSettings.TiffCompression), x => x.TiffCompression = value);
                break;
            case TiffBwCompressionType value:
                Write(nameof(OutputFileSettings.TiffBwCompression), x => x.TiffBwCompression = value);
                break;
            case DwfBwCompressionType value:
                Write(nameof(OutputFileSettings.DwfBwCompression), x => x.DwfBwCompression = value);
                break;
            case Jpeg2000CompressionType value:
                Write(nameof(OutputFileSettings.Jpeg2000Compression), x => x.Jpeg2000Compression = value);
                break;
        }
    }

    /// <summary>
    /// Only IsChecked == true counts as lossless; the lossy slider's visibility follows this value
    /// on the next redraw.
    /// </summary>
    private void PdfLosslessCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(OutputFileSettings.PdfUseLosslessCompression), x => x.PdfUseLosslessCompression = PdfLosslessCheckBox.IsChecked == true);

    private void JpegCompressionControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.JpegCompression), x => x.JpegCompression = JpegCompressionControl.ValueAsInt);

    /// <summary>
    /// The slider's whole number is stored back into PdfLossyCompression, the value that was
    /// converted to int when it was filled.
    /// </summary>
    private void PdfLossyCompressionControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.PdfLossyCompression), x => x.PdfLossyCompression = PdfLossyCompressionControl.ValueAsInt);

    private void DwfCompressionControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.DwfCompression), x => x.DwfCompression = DwfCompressionControl.ValueAsInt);

    private void Jpeg2000RatioControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.Jpeg2000Ratio), x => x.Jpeg2000Ratio = Jpeg2000RatioControl.ValueAsInt);

    private void Jpeg2000SizeControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.Jpeg2000Size), x => x.Jpeg2000Size = Jpeg2000SizeControl.ValueAsInt);

    private void PngCompressionControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(OutputFileSettings.PngCompression), x => x.PngCompression = PngCompressionControl.ValueAsInt);
}
