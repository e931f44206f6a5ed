using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using System.Windows.Controls;
using ControlSoftware.Properties;

namespace ControlSoftware.ViewModels
{
    /// <summary>
    /// Represents the ViewModel for the help page.
    /// </summary>
    [POCOViewModel]
    public class HelpViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the helpful message associated with the sensor.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the link text for the hyperlink.
        /// </summary>
        public string LinkText { get; set; }

        /// <summary>
        /// Gets or sets the URL for the link.
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// Gets or sets the phone number text.
        /// </summary>
        public string Phone { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="HelpViewModel"/> class.
        /// </summary>
        public HelpViewModel()
        {
            // These are plain auto-properties with no change notification, so they are read from
            // I18N once here. Later assignments or culture changes will not refresh bound views.
            Message = I18N.HelpViewMessage;
            LinkText = I18N.HelpViewLinkText;
            LinkUrl = I18N.HelpViewLinkUrl;
            Phone = I18N.HelpViewPhone;
        }
    }
}
