/*
 * Holds the settings of one switch output for the UI and converts them to and from protocol switch
 * parameters. Mode, logic and hardware type are chosen from lists of localized options, and the
 * set point, reset point, hysteresis and timing values are plain decimals. GenerateSwitchCommands
 * reads each mapped property by reflection and builds a parameter value with the factory.
 * ApplySwitchCommands does the reverse: it maps each parameter id to a property name, extracts the
 * value and writes it through the public setter. A failure on one entry is swallowed in both
 * directions, so the remaining entries still go through.
 */
using ControlSoftware.Properties;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ControlSoftware.ViewModels.XCRX
{
    /// <summary>
    /// Pairs a localized label with the enum value it stands for, so a selector can show one and
    /// bind the other; the setters are internal, so only this assembly fills these items.
    /// </summary>
    public class OptionsItem<T>
    {
        public string DisplayName { get; internal set; } = string.Empty;
        public T EnumValue { get; internal set; }
    }

    public class ChartDatenPunkt
    {
        public DateTime X { get; set; }
        public int Y { get; set; }
        public ChartDatenPunkt(DateTime x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public class XCRXSwitchViewModel : ViewModelBase
    {
        public ObservableCollection<OptionsItem<SwitchMode>> SwitchModeOptionsItems { get; set; } = new()
        {
            new OptionsItem<SwitchMode>
            {
                EnumValue = SwitchMode.Disabled,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchMode_Disabled
            },
            new OptionsItem<SwitchMode>
            {
                EnumValue = SwitchMode.SinglePoint,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchMode_SinglePoint
            },
            new OptionsItem<SwitchMode>
            {
                EnumValue = SwitchMode.Window,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchMode_Window
            }
        };

        /// <summary>
        /// The change hook runs before SetValue stores the value, so a SwitchEnabledChanged handler
        /// that reads this property still sees the old mode. The hook runs on every set, even when
        /// the value is unchanged. IsEnabled is derived from this property and has no notification
        /// of its own, so it is raised here by hand.
        /// </summary>
        public SwitchMode SelectedSwitchModeOption
        {
            get => GetValue<SwitchMode>();
            set
            {
                OnSwitchModeChanged(value);
                SetValue(value);
                RaisePropertiesChanged(nameof(IsEnabled));
            }
        }

        public ObservableCollection<OptionsItem<SwitchLogic>> SwitchLogicOptionsItems { get; set; } = new()
        {
            new OptionsItem<SwitchLogic>
            {
                EnumValue = SwitchLogic.NO,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchLogic_NO
            },
            new OptionsItem<SwitchLogic>
            {
                EnumValue = SwitchLogic.NC,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchLogic_NC
            }
        };

        public SwitchLogic SelectedSwitchLogicOption
        {
            get => GetValue<SwitchLogic>();
            set
            {
                OnSwitchLogicChanged(value);
                SetValue(value);
            }
        }

        public ObservableCollection<OptionsItem<SwitchHardwareType>> SwitchHardwareTypeOptionsItems { get; set; } = new()
        {
            new OptionsItem<SwitchHardwareType>
            {
                EnumValue = SwitchHardwareType.NPN,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchHardwareType_NPN
            },
            new OptionsItem<SwitchHardwareType>
            {
                EnumValue = SwitchHardwareType.PNP,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchHardwareType_PNP
            },
            new OptionsItem<SwitchHardwareType>
            {
                EnumValue = SwitchHardwareType.PushPull,
                DisplayName = I18N.XCRXSwitchViewModel_SwitchHardwareType_PushPull
            }
        };

        public SwitchHardwareType SelectedSwitchHardwareTypeOption
        {
            get => GetValue<SwitchHardwareType>();
            set
            {
                OnSwitchHardwareTypeChanged(value);
                SetValue(value);
            }
        }

        /// <summary>
        /// True for SinglePoint and Window, false only for Disabled.
        /// </summary>
        public bool IsEnabled => SelectedSwitchModeOption != SwitchMode.Disabled;

        /// <summary>
        /// Point, hysteresis and time values are kept as decimals here but sent as whole numbers:
        /// the mapping below casts each to long, which truncates, so 12.7 goes out as 12.
        /// </summary>
        public decimal SwitchPoint_X
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal SwitchPoint_Y
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal ResetPoint_X
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal ResetPoint_Y
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal Hysteresis
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal SwitchTime_minP
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal SwitchTime_dS
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        public decimal SwitchTime_dR
        {
            get => GetValue<decimal>();
            set => SetValue(value);
        }

        /// <summary>
        /// Carries true for any mode other than Disabled and false for Disabled.
        /// </summary>
        public event EventHandler<bool>? SwitchEnabledChanged;

        private void OnSwitchEnabledChanged(bool enabled)
        {
            SwitchEnabledChanged?.Invoke(this, enabled);
        }

        /// <summary>
        /// Setting the defaults through the setters runs the mode hook, so
        /// SwitchEnabledChanged(false) fires during construction, before any handler can have
        /// subscribed.
        /// </summary>
        public XCRXSwitchViewModel()
        {
            SelectedSwitchModeOption = SwitchMode.Disabled;
            SelectedSwitchLogicOption = SwitchLogic.NO;
            SelectedSwitchHardwareTypeOption = SwitchHardwareType.NPN;
        }

        private void OnSwitchModeChanged(SwitchMode selectedMode)
        {
            OnSwitchEnabledChanged(selectedMode != SwitchMode.Disabled);
        }

        private void OnSwitchLogicChanged(SwitchLogic selectedLogic)
        {
        }

        private void OnSwitchHardwareTypeChanged(SwitchHardwareType selectedHardwareType)
        {
        }

        /// <summary>
        /// Only null counts as a default, so Disabled, NO, NPN and decimal zero are all treated as
        /// real values and still produce commands.
        /// </summary>
        private static bool IsDefaultValue(object? value) => value switch
        {
            null => true,
            _ => false
        };

        /// <summary>
        /// Returns the property's value boxed, or null if there is no public instance property with
        /// that name or if its getter throws.
        /// </summary>
        private object? GetPropertyValue(string propertyName)
        {
            try { return GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public)?.GetValue(this); }
            catch { return null;  }
        }

        /// <summary>
        /// Writes only when the property exists, is writable and the value is not null. The value
        /// is first converted to the property's type, for example a numeric parameter value to
        /// decimal. Because the write goes through the public setter, setting the mode this way
        /// also runs its hook and raises SwitchEnabledChanged. If the conversion or the setter
        /// throws, the method returns false and the property keeps its old value.
        /// </summary>
        private bool SetPropertyValue(string propertyName, object? value)
        {
            try
            {
                var prop = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if (prop?.CanWrite == true && value != null)
                {
                    prop.SetValue(this, Convert.ChangeType(value, prop.PropertyType));
                    RaisePropertyChanged(propertyName);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Maps each property name to its protocol parameter id and to a factory that builds the
        /// parameter from the boxed property value. The enum entries unbox directly, so they need
        /// the exact enum type. The numeric entries unbox to decimal and then cast to long; a
        /// decimal outside the long range throws, and GenerateSwitchCommands catches that and drops
        /// the entry.
        /// </summary>
        private static readonly Dictionary<string, (SwitchParameterId, Func<object, ISwitchParameterValue>)> 
            PropertyToCommandMapping = new()
        {
            { nameof(SelectedSwitchModeOption),
                (SwitchParameterId.Mode, value => SwitchParameterFactory.CreateMode((SwitchMode)value)) },
            { nameof(SelectedSwitchLogicOption), 
                (SwitchParameterId.Logic, value => SwitchParameterFactory.CreateLogic((SwitchLogic)value)) },
            { nameof(SelectedSwitchHardwareTypeOption), 
                (SwitchParameterId.HardwareType, value => SwitchParameterFactory.CreateHardwareType((SwitchHardwareType)value)) },
            { nameof(SwitchPoint_X), 
                (SwitchParameterId.SetPointXValue, value => SwitchParameterFactory.CreateSetPointX((long)(decimal)value)) },
            { nameof(SwitchPoint_Y), 
                (SwitchParameterId.SetPointYValue, value => SwitchParameterFactory.CreateSetPointY((long)(decimal)value)) },
            { nameof(ResetPoint_X), 
                (SwitchParameterId.ResetPointXValue, value => SwitchParameterFactory.CreateResetPointX((long)(decimal)value)) },
            { nameof(ResetPoint_Y), 
                (SwitchParameterId.ResetPointYValue, value => SwitchParameterFactory.CreateResetPointY((long)(decimal)value)) },
            { nameof(Hysteresis), 
                (SwitchParameterId.Hysteresis, value => SwitchParameterFactory.CreateHysteresis((long)(decimal)value)) },
            { nameof(SwitchTime_dS), 
                (SwitchParameterId.DelaySetPoint, value => SwitchParameterFactory.CreateDelaySetPoint((long)(decimal)value)) },
            { nameof(SwitchTime_dR), 
                (SwitchParameterId.DelayResetPoint, value => SwitchParameterFactory.CreateDelayResetPoint((long)(decimal)value)) },
            { nameof(SwitchTime_minP), 
                (SwitchParameterId.MinimumPulseWidth, value => SwitchParameterFactory.CreateMinimumPulseWidth((long)(decimal)value)) }
        };

        /// <summary>
        /// Reverse of the map above, with the same eleven pairs. A parameter added to one map and
        /// not the other can be sent but never applied, or applied but never sent.
        /// </summary>
        private static readonly Dictionary<SwitchParameterId, string> ParameterIdToPropertyName =
            new()
        {
            { SwitchParameterId.Mode, nameof(SelectedSwitchModeOption) },
            { SwitchParameterId.Logic, nameof(SelectedSwitchLogicOption) },
            { SwitchParameterId.HardwareType, nameof(SelectedSwitchHardwareTypeOption) },
            { SwitchParameterId.SetPointXValue, nameof(SwitchPoint_X) },
            { SwitchParameterId.SetPointYValue, nameof(SwitchPoint_Y) },
            { SwitchParameterId.ResetPointXValue, nameof(ResetPoint_X) },
            { SwitchParameterId.ResetPointYValue, nameof(ResetPoint_Y) },
            { SwitchParameterId.Hysteresis, nameof(Hysteresis) },
            { SwitchParameterId.DelaySetPoint, nameof(SwitchTime_dS) },
            { SwitchParameterId.DelayResetPoint, nameof(SwitchTime_dR) },
            { SwitchParameterId.MinimumPulseWidth, nameof(SwitchTime_minP) }
        };

        /// <summary>
        /// Gets the raw value by the concrete parameter type. An unknown type gives null, and
        /// ApplySwitchCommands then skips the command.
        /// </summary>
        private static object? ExtractValueFromCommand(ISwitchParameterValue command) => command switch
        {
            SwitchLogicParameter logicParam => logicParam.Logic,
            SwitchModeParameter modeParam => modeParam.Mode,
            SwitchHardwareTypeParameter hwTypeParam => hwTypeParam.HardwareType,
            NumericSwitchParameter numericParam => numericParam.Value,
            _ => null
        };

        /// <summary>
        /// Builds at most one command per mapped property, so at most eleven. A property is left
        /// out only when it can't be read or its factory throws.
        /// </summary>
        public List<ISwitchParameterValue> GenerateSwitchCommands()
        {
            var commands = new List<ISwitchParameterValue>();

            foreach (var (propertyName, (parameterId, createCommand)) in PropertyToCommandMapping)
            {
                try
                {
                    var propertyValue = GetPropertyValue(propertyName);
                    if (propertyValue != null && !IsDefaultValue(propertyValue))
                    {
                        // The factory call is inside the try, so a failed cast or factory error
                        // skips only this property.
                        var command = createCommand(propertyValue);
                        commands.Add(command);
                    }
                }
                catch (Exception)
                {
                }
            }

            return commands;
        }

        /// <summary>
        /// Applies commands in list order, so if two commands carry the same parameter id, the
        /// later one wins. A null or empty list returns at once and raises nothing.
        /// </summary>
        public void ApplySwitchCommands(List<ISwitchParameterValue> commands)
        {
            if (commands == null || commands.Count == 0) return;

            foreach (var command in commands)
            {
                try
                {
                    // Parameter ids with no matching property are skipped quietly.
                    if (!ParameterIdToPropertyName.TryGetValue(command.ParameterId, out var propertyName))
                        continue;

                    var value = ExtractValueFromCommand(command);
                    if (value != null)
                    {
                        // The bool result is ignored, so a value that can't be converted leaves
                        // the property unchanged with no sign of the failure.
                        SetPropertyValue(propertyName, value);
                    }
                }
                catch (Exception)
                {
                    // Skip problematic commands
                }
            }

            // IsEnabled is raised once at the end. This covers any change to the mode that came in
            // through the reflected writes.
            RaisePropertiesChanged(nameof(IsEnabled));
        }
    }
}
