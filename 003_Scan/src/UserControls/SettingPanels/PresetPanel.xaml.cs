using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// Chooses a preset: the task settings kept as an XML file in the predefined folder, named by its
/// file name (Default.xml is "Default"). The chosen preset becomes both the preset and the current
/// settings, and the undo history starts over.
/// </summary>
public partial class PresetPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the selection is set from the settings; the change then loads nothing.
    /// </summary>
    private bool updating;
    private SharedState? state;

    public PresetPanel()
    {
        InitializeComponent();
    }

    public SharedState? State
    {
        get => state;
        set
        {
            state = value;
            if (state != null && !this.InDesignMode())
                PresetComboBox.ItemsSource = GetPresetNames();
        }
    }

    /// <summary>
    /// The predefined folder holds other XML files too, so only those holding task settings count.
    /// </summary>
    private static string[] GetPresetNames()
    {
        var serializer = new XmlSerializer(typeof(TaskSettings));
        return Directory.GetFiles(PathHelper.XmlPath(PathType.Predefined), "*.xml")
            .Where(file =>
            {
                using var reader = XmlReader.Create(file);
                return serializer.CanDeserialize(reader);
            })
            .Select(file => Path.GetFileNameWithoutExtension(file))
            .Order(StringComparer.OrdinalIgnoreCase)
            .ToArray();
    }

    private static string PresetFile(string name) => Path.Combine(PathHelper.XmlPath(PathType.Predefined), name + ".xml");

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (State is null)
            return;

        IsEnabled = State.SettingsPanelState != SettingsPanelState.Position;
        updating = true;
        // No preset chosen yet, or an opened file's settings, select nothing.
        PresetComboBox.SelectedItem = State.Settings.Current.Task.Preset;
        updating = false;
    }

    private void PresetComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (updating || State is null || PresetComboBox.SelectedItem is not string name)
            return;

        var task = SerializationHelper.Deserialize<TaskSettings>(PresetFile(name));
        task.Preset = name;
        // The viewer's crop and alignment belong to the image, not to the preset, so they stay.
        State.Settings.Preset = new HistorySettings { Task = task, Viewer = State.Settings.Current.Viewer.Clone() };
        State.Settings.Current = State.Settings.Preset.Clone();
        State.Update.Reset();
    }
}
