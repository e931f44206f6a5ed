using ControlSoftware.Helper;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using ControlSoftware.Properties;


namespace ControlSoftware.ViewModels
{
    /// <summary>
    /// Represents the ViewModel for the home page.
    /// </summary>
    [POCOViewModel]
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the title text.
        /// </summary>
        public string Title
        {
            // GetProperty and SetProperty raise PropertyChanged, so assignments after construction
            // still update bindings.
            get => GetProperty(() => Title);
            set => SetProperty(() => Title, value);
        }

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        public string ImageSource
        {
            get => GetProperty(() => ImageSource);
            set => SetProperty(() => ImageSource, value);
        }

        /// <summary>
        /// Gets or sets the helpful message associated with the description.
        /// </summary>
        public string Description
        {
            get => GetProperty(() => Description);
            set => SetProperty(() => Description, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeViewModel"/> class.
        /// </summary>
        public HomeViewModel()
        {
            //Titel
            Title = TitleHelper.TitleGenerator();
            // Application-relative path, so the image must stay at this location under the
            // application root.
            ImageSource = "/Images/gallanix_logo.png";

            // Dev mode shows the standard description, and every other mode gets the custom text,
            // so both resources must exist.
            if (AppMode.IsDevMode)
            {
                Description = I18N.HomeViewModelDescription;
            }
            else
            {
                Description = I18N.HomeViewModelDescriptionCustom;
            }
        }
    }
}
