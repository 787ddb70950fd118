/*
 * Maps the task's image type setting onto a group of seven radio buttons and a reset button.
 * OnSettingsUpdated checks the button that matches State.Settings.Current.Task.ImageType and
 * enables reset only when that value differs from the preset. Each button's Checked handler, and
 * the reset button, funnel into SelectImageType, which writes the setting and announces it through
 * State.Update. Every path returns without touching anything while State is null, including the
 * call made from the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels
{
    public partial class ImageTypePanel : IUpdatingPanel
    {
        #region Properties, Fields, Constructors

        public SharedState State { get; set; }

        public ImageTypePanel()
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

            // For the current image type, mark the corresponding radio button with a 'checkmark' by marking it as "selected"
            GetMatchingImageTypeButton(State.Settings.Current.Task.ImageType).IsChecked = true;
            ResetButton.IsEnabled = State.Settings.Current.Task.ImageType != State.Settings.Preset.Task.ImageType;
        }
        #endregion

        #region Private Helper Functions

        /// <summary>
        /// Color and any value not listed below fall through to ColorRadioButton, so an unexpected
        /// type shows as Color rather than leaving the group unchecked.
        /// </summary>
        private RadioButton GetMatchingImageTypeButton(ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.ColorIndexed:
                    return IndexedColorRadioButton;
                case ImageType.Grayscale:
                    return GrayscaleRadioButton;
                case ImageType.BwAdaptive2006:
                    return BwAdaptive2006RadioButton;
                case ImageType.BwAdaptive2012:
                    return BwAdaptive2012RadioButton;
                case ImageType.BwErrorDiffused:
                    return BwDitherRadioButton;
                case ImageType.BwThreshold:
                    return BwThresholdRadioButton;
                default:
                    return ColorRadioButton;
            }
        }
        private void SelectImageType(ImageType imageType)
        {
            if (State == null)
                return;

            // Setting IsChecked during a refresh raises the Checked handlers, and this equality
            // test stops a refresh from writing the same type back and sending another update.
            if (State.Settings.Current.Task.ImageType != imageType)
            {
                State.Settings.Current.Task.ImageType = imageType;
                State.Update.SendSettingsUpdated(UpdateType.Setting, "ImageType");
            }
        }
        #endregion

        #region Private Event Handlers
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (State == null)
                return;

            // Reset goes through the same path as a click: only the setting is written and
            // announced, and the radio buttons are not touched here.
            SelectImageType(State.Settings.Preset.Task.ImageType);
        }
        /// <summary>
        /// Each Checked handler passes the type its button stands for; only Checked is handled, so
        /// unchecking a button writes nothing.
        /// </summary>
        private void ColorRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.Color);
        }

        private void IndexedColorRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.ColorIndexed);
        }

        private void GrayscaleRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.Grayscale);
        }

        private void BwAdaptive2012RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.BwAdaptive2012);
        }

        private void BwAdaptive2006RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.BwAdaptive2006);
        }

        private void BwThresholdRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.BwThreshold);
        }

        private void BwDitherRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            SelectImageType(ImageType.BwErrorDiffused);
        }

        #endregion
    }
}
