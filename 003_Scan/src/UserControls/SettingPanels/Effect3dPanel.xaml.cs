/*
 * Binds one integer setting, the 3D effect strength, to a slider, a label and a reset button.
 * OnSettingsUpdated reads the current and preset values from State.Settings and pushes them into
 * the controls. The slider and reset handlers write into State.Settings.Current and announce the
 * change through State.Update. Nothing happens while State is null, so the call in the constructor
 * returns at once.
 */
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.CustomEventArgs;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.State;
using CtxLog;

namespace Scan.UserControls.SettingPanels
{
    public partial class Effect3dPanel
    {
        #region Properties, Fields, Constructors
        public SharedState State { get; set; }

        public Effect3dPanel()
        {
            InitializeComponent();
            OnSettingsUpdated(this, System.EventArgs.Empty);
        }
        #endregion

        #region Public Event Handlers
        public void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            if (this.InDesignMode())
                return;

            if (State == null)
                return;

            var presetEffect = State.Settings.Preset.Task.IlluminationEffect;
            var currentEffect = State.Settings.Current.Task.IlluminationEffect;
            // The label highlight and the reset button both depend on the current value differing
            // from the preset.
            bool isChanged = currentEffect.Effect3D != presetEffect.Effect3D;

            EffectLabel.Content = $"{currentEffect.Effect3D}";
            EffectLabel.IsSettingChanged = isChanged;
            EffectResetButton.IsEnabled = isChanged;

            EffectSlider.Minimum = SettingsHelper.Effect3dMin;
            EffectSlider.Maximum = SettingsHelper.Effect3dMax;
            EffectSlider.SmallChange = 1;
            EffectSlider.LargeChange = 1;
            // Setting the slider raises EffectSlider_ValueChanged, which sends nothing when the
            // value already matches the stored one, so a refresh does not echo back as an update.
            EffectValueAsInt = currentEffect.Effect3D;
        }

        #endregion

        #region Private Helper Functions

        private int EffectValueAsInt
        {
            // Convert.ToInt32 rounds a double to the nearest integer, with ties going to the even
            // one, so 2.5 reads as 2 and 3.5 as 4.
            get => System.Convert.ToInt32(EffectSlider.Value);
            set => EffectSlider.Value = value;
        }

        #endregion

        #region Private Event Handlers

        private void EffectResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (State == null)
                return;

            State.Settings.Current.Task.IlluminationEffect.Effect3D = State.Settings.Preset.Task.IlluminationEffect.Effect3D;
            State.Update.SendSettingsUpdated(UpdateType.Setting, "Effect3D");
        }

        private void EffectSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (State == null)
                return;

            // Only a value that differs after rounding is written and sent.
            if (State.Settings.Current.Task.IlluminationEffect.Effect3D != EffectValueAsInt)
            {
                State.Settings.Current.Task.IlluminationEffect.Effect3D = EffectValueAsInt;
                State.Update.SendSettingsUpdated(UpdateType.Setting, "Effect3D");
            }
        }

        #endregion
    }
}
