/*
 * Keeps the illumination mode and the lamp lever position in step between two checkboxes, four
 * lever radio buttons and the shared settings. OnSettingsUpdated renders State.Settings.Current
 * into the controls. The control handlers turn clicks back into settings writes, each followed by
 * State.Update.SendSettingsUpdated. The LampLeverPositionChanged event from State.Events supplies
 * the lever position reported by the hardware. The mode is stored as one of four values, each
 * mapped to a pair of checkbox states, so rendering and reading mirror each other. A warning
 * highlight marks the selected lever option when it differs from the last reported physical
 * position.
 */
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.CustomEventArgs;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.State;
using Scan.UserControls.MainWindowPanels;
using CtxLog;

namespace Scan.UserControls.SettingPanels
{
    public partial class IlluminationPanel : IUpdatingPanel
    {
        #region Fields, Properties, Constructors
        private SharedState state;
        /// <summary>
        /// Last position reported through LampLeverPositionChanged; it keeps its default value
        /// until the first event arrives.
        /// </summary>
        private LampLeverPosition physicalLampLeverPosition;
        /// <summary>
        /// True only while OnSettingsUpdated pushes the stored mode into the checkboxes, so
        /// OnModeSettingChanged can ignore the events this raises.
        /// </summary>
        private bool isUpdatingMode;
        public SharedState State
        {
            get => state;
            set
            {
                state = value;

                if (state != null)
                {
                    // Lever reports only reach the panel once State has been assigned a non-null
                    // value.
                    state.Events.LampLeverPositionChanged += Events_LampLeverPositionChanged;
                }
            }
        }

        public IlluminationPanel()
        {
            InitializeComponent();
            // State is still null here, so this call returns at once.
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

            isUpdatingMode = true;
            UpdateMode(State.Settings.Current.Task.Scan.Illumination.Mode);
            isUpdatingMode = false;

            // The lever is refreshed after the flag is cleared; its radio button events go through
            // OnLampLeverSettingChanged, which writes nothing when the value already matches.
            UpdateLampLeverPosition();
        }
        #endregion

        #region Relay and Event Handlers for Illumination Mode

        private void Events_LampLeverPositionChanged(object sender, LampLeverPositionChangedEventArgs e)
        {
            physicalLampLeverPosition = e.Position;
            // Re-renders from the stored setting rather than the reported position, so only the
            // warning highlight reflects the hardware.
            UpdateLampLeverPosition();
        }

        /// <summary>
        /// Update the current illumination settings on the mode settings control
        /// </summary>
        /// <param name="current">The mode to mark as current</param>
        private void UpdateMode(IlluminationMode current)
        {
            // Each mode is a checkbox pair (3D effect, super flat): A is off/on, AX off/off, TABX
            // on/off and TAB on/on; an unknown value is logged and shown as A.
            switch (current)
            {
                case IlluminationMode.A:
                    Surface3DEffectCheckBox.IsChecked = false;
                    SuperFlatSurfaceCheckBox.IsChecked = true;
                    break;

                case IlluminationMode.AX:
                    Surface3DEffectCheckBox.IsChecked = false;
                    SuperFlatSurfaceCheckBox.IsChecked = false;
                    break;

                case IlluminationMode.TABX:
                    Surface3DEffectCheckBox.IsChecked = true;
                    SuperFlatSurfaceCheckBox.IsChecked = false;
                    break;

                case IlluminationMode.TAB:
                    Surface3DEffectCheckBox.IsChecked = true;
                    SuperFlatSurfaceCheckBox.IsChecked = true;
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown mode: {current}");
                    goto case IlluminationMode.A;
            }
        }

        private IlluminationMode DetermineIlluminationMode()
        {
            // Reads the checkboxes back through the same four-way table UpdateMode uses, and an
            // indeterminate (null) state counts as unchecked. For example, with 3D checked and
            // super flat unchecked the first test fails and TABX is returned.
            if (Surface3DEffectCheckBox.IsChecked.GetValueOrDefault(false))
            {
                if (SuperFlatSurfaceCheckBox.IsChecked.GetValueOrDefault(false))
                {
                    return IlluminationMode.TAB;
                }
            }

            if (Surface3DEffectCheckBox.IsChecked.GetValueOrDefault(false))
            {
                return IlluminationMode.TABX;
            }

            if (SuperFlatSurfaceCheckBox.IsChecked.GetValueOrDefault(false))
            {
                return IlluminationMode.A;
            }

            return IlluminationMode.AX;
        }

        /// <summary>
        /// Derives the illumination mode from the surface checkboxes and makes sure
        /// the current settings are synced to the settings store.
        /// Because there are multiple things that call this routine, it is consolidated here.
        /// </summary>
        private void OnModeSettingChanged()
        {
            // UpdateMode sets the two checkboxes one after the other, so the first change would
            // fire this with a mixed pair; a refresh writes no mode back.
            if (State == null || isUpdatingMode)
                return;

            var newIlluminationMode = DetermineIlluminationMode();
            // Writing and notifying only on a real change means a click that leaves the mode as it
            // was sends no update.
            if (State.Settings.Current.Task.Scan.Illumination.Mode != newIlluminationMode)
            {
                State.Settings.Current.Task.Scan.Illumination.Mode = newIlluminationMode;
                State.Update.SendSettingsUpdated(UpdateType.Setting, "IlluminationMode");
            }
        }

        /// <summary>
        /// The plane and uneven radio buttons also land here, but the mode is derived only from the
        /// two checkboxes.
        /// </summary>
        private void PlaneRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnModeSettingChanged();
        }

        private void UnevenRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnModeSettingChanged();
        }

        private void Surface3DEffectCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            OnModeSettingChanged();
        }

        private void SuperFlatSurfaceCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            OnModeSettingChanged();
        }

        #endregion

        #region Relay and Event Handlers for Lamp Lever

        /// <summary>
        /// Maps each lever position to its radio button; an unknown value is logged and falls back
        /// to the UpUp button.
        /// </summary>
        private RadioButton GetLampLeverPositionRadioButton(LampLeverPosition current)
        {
            switch (current)
            {
                case LampLeverPosition.UpDown:
                    return LampLeverUpDownRadioButton;
                case LampLeverPosition.DownUp:
                    return LampLeverDownUpRadioButton;
                case LampLeverPosition.DownDown:
                    return LampLeverDownDownRadioButton;
                case LampLeverPosition.UpUp:
                    return LampLeverUpUpRadioButton;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown position: {current}");
                    goto case LampLeverPosition.UpUp;

            }
        }

        private static void UpdateLeverWarning(bool showWarning, RadioButton radioButton, ContentControl contentControl)
        {
            // The warning is signalled only through the Tag strings "1" and "0". They are set on
            // both the radio button and the content control it holds, so the text colour can
            // follow.
            radioButton.Tag = showWarning ? "1" : "0";
            contentControl.Tag = showWarning ? "1" : "0";
        }

        private void UpdateLampLeverPosition()
        {
            if (State == null)
                return;

            var currentSettingPosition = State.Settings.Current.Task.Scan.Illumination.LampLeverPosition;
            // Checking the button raises its Checked handler, which finds the setting already
            // equal and sends nothing.
            GetLampLeverPositionRadioButton(currentSettingPosition).IsChecked = true;
            UpdateLampLeverColor(currentSettingPosition);
        }

        private void UpdateLampLeverColor(LampLeverPosition current)
        {
            // The warning follows the stored setting. For example, a setting of UpDown with the
            // lever reported at DownDown lights only the UpDown pair and clears the other three.
            var showWarning = current != physicalLampLeverPosition;

            /* Overriding the color of text is necessary as we cannot just change the radiobutton text foreground.
             * Need to change the "Content" of the radiobutton's content for that. 
             * For this, each radiobutton holds its own content control. */
            UpdateLeverWarning(showWarning && current == LampLeverPosition.UpDown, LampLeverUpDownRadioButton, LampLeverUpDownContent);
            UpdateLeverWarning(showWarning && current == LampLeverPosition.DownUp, LampLeverDownUpRadioButton, LampLeverDownUpContent);
            UpdateLeverWarning(showWarning && current == LampLeverPosition.DownDown, LampLeverDownDownRadioButton, LampLeverDownDownContent);
            UpdateLeverWarning(showWarning && current == LampLeverPosition.UpUp, LampLeverUpUpRadioButton, LampLeverUpUpContent);
        }

        /// <summary>
        /// Syncs the chosen lamp lever position to the settings store and updates the lever warning highlight.
        /// </summary>
        /// <param name="position">The lamp lever option</param>
        private void OnLampLeverSettingChanged(LampLeverPosition position)
        {
            if (State == null)
                return;

            if (State.Settings.Current.Task.Scan.Illumination.LampLeverPosition != position)
            {
                State.Settings.Current.Task.Scan.Illumination.LampLeverPosition = position;
                // The highlight is refreshed here so it follows the new choice without waiting for
                // OnSettingsUpdated.
                UpdateLampLeverColor(position);
                State.Update.SendSettingsUpdated(UpdateType.Setting, "LampLeverPosition");
            }
        }

        private void LampLeverUpDownRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnLampLeverSettingChanged(LampLeverPosition.UpDown);
        }

        private void LampLeverDownUpRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnLampLeverSettingChanged(LampLeverPosition.DownUp);
        }

        private void LampLeverDownDownRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnLampLeverSettingChanged(LampLeverPosition.DownDown);
        }

        private void LampLeverUpUpRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            OnLampLeverSettingChanged(LampLeverPosition.UpUp);
        }

        #endregion
    }
}
