/*
 * Holds the output type chosen with a group of radio buttons, whether that choice differs from the
 * default, and a visibility flag for each output option. RbCommand takes the name of a button as a
 * string, maps it to an OutputType value and sets HasChanges. It then raises notifications for
 * both properties. The constructor starts at the default choice, NA with no changes, and shows
 * every option.
 */
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using System.Windows;

namespace ControlSoftware.ViewModels;

public class UcOutputTypeViewModel : ViewModelBase
{
    #region Properties

    public bool DefaultIsChecked
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    public GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType OutputType
    {
        get { return GetValue<GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType>(); }
        set { SetValue(value); }
    }

    public bool HasChanges
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    public Visibility UartVisibility { get { return GetValue<Visibility>(); } set { SetValue(value); } }
    public Visibility PwmVisibility { get { return GetValue<Visibility>(); } set { SetValue(value); } }
    public Visibility I2CVisibility { get { return GetValue<Visibility>(); } set { SetValue(value); } }
    public Visibility SwitchVisibility { get { return GetValue<Visibility>(); } set { SetValue(value); } }

    #endregion

    public UcOutputTypeViewModel()
    {
        this.DefaultIsChecked = true;
        this.OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.NA;
        this.HasChanges = false;
        this.UartVisibility = Visibility.Visible;
        this.PwmVisibility = Visibility.Visible;
        this.I2CVisibility = Visibility.Visible;
        this.SwitchVisibility = Visibility.Visible;

        // Raises notifications again for all seven properties after they have been set.
        this.RaisePropertiesChanged(nameof(DefaultIsChecked) , nameof(OutputType) , nameof(HasChanges) ,
            nameof(UartVisibility), nameof(PwmVisibility), nameof(I2CVisibility), nameof(SwitchVisibility));
    }


    /// <summary>
    /// "rbDefault" resets to NA with no changes. "rbUART", "rbPWM", "rbI2C" and "rbSwitch" map to
    /// Serial, PWM, I2C and SWITCH and mark a change. Any other string leaves both properties as
    /// they were, but the notifications still fire. A new command instance is built on every get.
    /// </summary>
    public ICommand<string> RbCommand
    {
        get
        {
            return new DelegateCommand<string>(s =>
            {
                if (s == "rbDefault")
                {
                    OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.NA;
                    HasChanges = false;
                }

                // This chain starts with a separate if, so after "rbDefault" matches, the chain is
                // still checked but none of its branches can match.
                if (s == "rbUART")
                {
                    OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.Serial;
                    HasChanges = true;
                }
                else if (s == "rbPWM")
                {
                    OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.PWM;
                    HasChanges = true;
                }
                else if (s == "rbI2C")
                {
                    OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.I2C;
                    HasChanges = true;
                }
                else if (s == "rbSwitch")
                {
                    OutputType = GALLANIX.Framework.Communication20.Protocol.ES2P.OutputType.SWITCH;
                    HasChanges = true;
                }

                RaisePropertiesChanged(nameof(OutputType), nameof(HasChanges));
            });
        }
    }
}
