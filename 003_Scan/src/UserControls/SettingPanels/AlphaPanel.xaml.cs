/*
 * Binds the Alpha section of the shared settings to three checkboxes, three alignment radio
 * buttons and a reset button. Each UI change writes the new value into State.Settings.Alpha and
 * announces it through State.Update.SendSettingsUpdated with the property name. OnSettingsUpdated
 * works the other way, copying the stored settings back into the controls. Nothing happens until
 * State is assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Settings;
using Scan.State;

namespace Scan.UserControls.SettingPanels;

public partial class AlphaPanel
{
    public AlphaPanel()
    {
        InitializeComponent();
        // State is still null here, so this call returns early. The controls only show real values
        // once State is set and OnSettingsUpdated runs again.
        OnSettingsUpdated(this, EventArgs.Empty);
    }

    public SharedState? State
    {
        get;
        set;
    }
    
    #region Event handling
    /// <summary>
    /// Setting IsChecked here fires the CheckedChanged handlers below. Their equality checks stop
    /// that from sending another update.
    /// </summary>
    public void OnSettingsUpdated(object sender, EventArgs e)
    {
        if (this.InDesignMode())
        {
            return;
        }
        
        if (State is null)
        {
            return;
        }
        
        AlphaSettings settings = this.State.Settings.Alpha;
        
        this.ResetButton.IsEnabled = !settings.IsDefault();
        this.UseModifiedGammaCheckBox.IsChecked = settings.UseModifiedGamma;
        this.AntiReflectionCheckBox.IsChecked = settings.AntiReflection;
        this.ShowSuggestionsCheckBox.IsChecked = settings.ShowSuggestions;
            
        RadioButton button = this.GetMatchingHorizontalAlignmentButton(settings.HorizontalAlignment);
        button.IsChecked = true;
    }
    
    private void UseModifiedGammaCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
    {
        if (State is null)
        {
            return;
        }
        
        bool useModifiedGamma = UseModifiedGammaCheckBox.IsChecked.GetValueOrDefault(false);
        // Writes and notifies only on a real change, so refreshing from settings does not cause an
        // update loop.
        if (State.Settings.Alpha.UseModifiedGamma != useModifiedGamma)
        {
            State.Settings.Alpha.UseModifiedGamma = useModifiedGamma;
            State.Update.SendSettingsUpdated(UpdateType.Setting, nameof(AlphaSettings.UseModifiedGamma));
        }
    }
    
    private void AntiReflectionCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
    {
        if (State is null)
        {
            return;
        }
        
        bool antiReflection = AntiReflectionCheckBox.IsChecked.GetValueOrDefault(false);
        if (State.Settings.Alpha.AntiReflection != antiReflection)
        {
            State.Settings.Alpha.AntiReflection = antiReflection;
            State.Update.SendSettingsUpdated(UpdateType.Setting, nameof(AlphaSettings.AntiReflection));
        }
    }
    
    private void ShowSuggestionsCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
    {
        if (State is null)
        {
            return;
        }
        
        bool showSuggestions = ShowSuggestionsCheckBox.IsChecked.GetValueOrDefault(false);
        if (State.Settings.Alpha.ShowSuggestions != showSuggestions)
        {
            State.Settings.Alpha.ShowSuggestions = showSuggestions;
            State.Update.SendSettingsUpdated(UpdateType.Setting, nameof(AlphaSettings.ShowSuggestions));
        }
    }
    
    /// <summary>
    /// Left maps to Back and Right maps to Front. Any other value falls back to Back.
    /// </summary>
    private RadioButton GetMatchingHorizontalAlignmentButton(HorizontalAlignmentType horizontalAlignment)
    {
        return horizontalAlignment switch
        {
            HorizontalAlignmentType.Left => this.OriginalPositionBackRadioButton,
            HorizontalAlignmentType.Center => this.OriginalPositionCenterRadioButton,
            HorizontalAlignmentType.Right => this.OriginalPositionFrontRadioButton,
            _ => this.OriginalPositionBackRadioButton
        };
    }
    
    private void OriginalPositionBackRadioButton_Checked(object sender, RoutedEventArgs e)
    {
        this.SelectHorizontalAlignment(HorizontalAlignmentType.Left);
    }
    
    private void OriginalPositionCenterRadioButton_Checked(object sender, RoutedEventArgs e)
    {
        this.SelectHorizontalAlignment(HorizontalAlignmentType.Center);
    }
    
    private void OriginalPositionFrontRadioButton_Checked(object sender, RoutedEventArgs e)
    {
        this.SelectHorizontalAlignment(HorizontalAlignmentType.Right);
    }
    
    /// <summary>
    /// Shared by all three radio handlers, with the same change check as the checkboxes.
    /// </summary>
    private void SelectHorizontalAlignment(HorizontalAlignmentType horizontalAlignment)
    {
        if (State is null)
        {
            return;
        }
        
        if (State.Settings.Alpha.HorizontalAlignment != horizontalAlignment)
        {
            State.Settings.Alpha.HorizontalAlignment = horizontalAlignment;
            State.Update.SendSettingsUpdated(UpdateType.Setting, nameof(AlphaSettings.HorizontalAlignment));
        }
    }
    
    private void ResetButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
        {
            return;
        }
        
        // Resets every Alpha field at once and sends "ResetAlpha" instead of a single property
        // name.
        State.Settings.Alpha.SetDefault();
        State.Update.SendSettingsUpdated(UpdateType.Setting, "ResetAlpha");
    }
    #endregion
}
