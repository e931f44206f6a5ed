/*
 * Presents two switch outputs of a sensor. It reads and writes their parameter sets through the
 * sensor interface, shows each switch's live state as a coloured indicator and records both states
 * as step curves in a scrolling ten-second chart window. Live items arrive through
 * UpdateActualMeasurementValue. That method colours the indicators only after at least one switch
 * sub-view-model has reported being enabled, and it feeds the chart only while the chart is
 * visible. Chart visibility follows the auto-request flag, so chart points build up only while
 * that flag is true. Losing the sensor connection clears the enabled, read and write flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using ControlSoftware.Models.Sensor;
using ControlSoftware.Models.XCRX;
using DevExpress.Mvvm;
using GALLANIX.Framework.Communication20.Protocol.ES2P;
using GALLANIX.Framework.Communication20.Protocol.ES2P.Models;

namespace ControlSoftware.ViewModels.XCRX;

public class XCRXSwitchesViewModel : ViewModelBase
{
    /// <summary>
    /// Each sub-view-model holds one switch's settings. The constructor subscribes to its
    /// SwitchEnabledChanged event so that UpdateActualMeasurementValue knows whether any switch is
    /// enabled.
    /// </summary>
    public XCRXSwitchViewModel XCRXSwitch1 { get; set; } = new XCRXSwitchViewModel();
    public XCRXSwitchViewModel XCRXSwitch2 { get; set; } = new XCRXSwitchViewModel();

    public bool IsEnabled
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    /// <summary>
    /// ReadCommand and WriteCommand check these flags when they run and do nothing while they are
    /// false. The connection-lost handler clears both.
    /// </summary>
    public bool IsReadEnabled
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    public bool IsWriteEnabled
    {
        get { return GetValue<bool>(); }
        set { SetValue(value); }
    }

    // Indicator colors for status LEDs
    public Brush XCRXSwitch1Status
    {
        get { return GetValue<Brush>(); }
        set { SetValue(value); }
    }

    public Brush XCRXSwitch2Status
    {
        get { return GetValue<Brush>(); }
        set { SetValue(value); }
    }

    // Commands
    public AsyncCommand ReadCommand { get; }
    public AsyncCommand WriteCommand { get; }

    // Fields
    private IXCRX_Base? _sensor;
    /// <summary>
    /// The last enabled state reported by each switch sub-view-model. Both start false, so the
    /// indicators stay transparent until a switch reports enabled.
    /// </summary>
    private bool switch1Enabled;
    private bool switch2Enabled;

    public bool IsAutoRequestSWStatusEnabled
    {
        get { return GetValue<bool>(); }
        set
        {
            // Setting the flag also shows or hides both status indicators and the chart together.
            // The chart's visibility decides whether UpdateActualMeasurementValue feeds new chart
            // points.
            SetValue(value);

            if (value)
            {
                XCRXSwitch1StatusVisibility = Visibility.Visible;
                XCRXSwitch2StatusVisibility = Visibility.Visible;
                IsChartVisible = Visibility.Visible;
            }
            else
            {
                XCRXSwitch1StatusVisibility = Visibility.Hidden;
                XCRXSwitch2StatusVisibility = Visibility.Hidden;
                IsChartVisible = Visibility.Hidden;
            }
        }
    }

    public Visibility XCRXSwitch1StatusVisibility
    {
        get { return GetValue<Visibility>(); }
        set { SetValue(value); }
    }
    
    public Visibility XCRXSwitch2StatusVisibility
    {
        get { return GetValue<Visibility>(); }
        set { SetValue(value); }
    }

    /// <summary>
    /// Step-curve points per switch, with values 0 or 1. VerarbeiteNeuesMessitem trims each
    /// collection when it grows past 20000 points.
    /// </summary>
    public ObservableCollection<ChartDatenPunkt> Switch1Data { get; set; }
    public ObservableCollection<ChartDatenPunkt> Switch2Data { get; set; }
    /// <summary>
    /// The visible time range of the chart. It is kept ten seconds wide (_sichtbaresFenster) and
    /// moved forward as later items arrive.
    /// </summary>
    public DateTime VisualMin { get => GetValue<DateTime>(); set => SetValue(value); }
    public DateTime VisualMax { get => GetValue<DateTime>(); set => SetValue(value); }

    private TimeSpan _sichtbaresFenster = TimeSpan.FromSeconds(10);

    // Für Chart-Punkte
    private int _letzterZustand1 = -1;
    /// <summary>
    /// Like _letzterZustand1, -1 means no state has been seen yet. The first processed item
    /// overwrites both values with its real states before any comparison is made.
    /// </summary>
    private int _letzterZustand2 = -1;
    /// <summary>
    /// Stays true until the first item is processed. That item sets the starting states and anchors
    /// the window at its own timestamp instead of the construction time.
    /// </summary>
    private bool _istErsterPunkt = true;

    public Visibility IsChartVisible
    {
        get { return GetValue<Visibility>(); }
        set { SetValue(value); }
    }

    public XCRXSwitchesViewModel()
    {
        // Initialize properties with default values
        IsEnabled = true;
        IsReadEnabled = true;
        IsWriteEnabled = true;
        // Assigning false through the setter already hides the indicators and the chart; the next
        // three lines set the same values directly.
        IsAutoRequestSWStatusEnabled = false;
        XCRXSwitch1StatusVisibility = Visibility.Hidden;
        XCRXSwitch2StatusVisibility = Visibility.Hidden;
        IsChartVisible = Visibility.Hidden;
        XCRXSwitch1Status = Brushes.Transparent;
        XCRXSwitch2Status = Brushes.Transparent;

        // The sender is ignored; the lambda passes the fixed switch number along with the new
        // enabled state.
        XCRXSwitch1.SwitchEnabledChanged += (sender, e) => OnSwitchEnabledChanged(1, e);
        XCRXSwitch2.SwitchEnabledChanged += (sender, e) => OnSwitchEnabledChanged(2, e);

        ReadCommand = new AsyncCommand(async () =>
        {
            if (_sensor is null)
                return;

            if (IsReadEnabled)
            {
                // Switch 1
                List<ISwitchParameterValue> switch1Commands = await _sensor.ReadSwitchParametersAsync(SwitchId.SW1) ?? [];
                XCRXSwitch1.ApplySwitchCommands(switch1Commands);
                
                // Switch 2
                List<ISwitchParameterValue> switch2Commands = await _sensor.ReadSwitchParametersAsync(SwitchId.SW2) ?? [];
                XCRXSwitch2.ApplySwitchCommands(switch2Commands);
                
                // Probe Diagnostic
                if (IsAutoRequestSWStatusEnabled)
                    await _sensor.AutoRequestSwitchStatusAsync(true);
            }
        });

        WriteCommand = new AsyncCommand(async () =>
        {
            if (_sensor is null)
                return;

            if (IsWriteEnabled)
            {
                // Switch 1
                List<ISwitchParameterValue> switch1Commands = XCRXSwitch1.GenerateSwitchCommands();
                await _sensor.WriteSwitchParametersAsync(SwitchId.SW1, switch1Commands);
                
                // Switch 2
                List<ISwitchParameterValue> switch2Commands = XCRXSwitch2.GenerateSwitchCommands();
                await _sensor.WriteSwitchParametersAsync(SwitchId.SW2, switch2Commands);
                
                // Probe Diagnostic
                if (IsAutoRequestSWStatusEnabled)
                    await _sensor.AutoRequestSwitchStatusAsync(true);
            }
        });
        
        Switch1Data = new ObservableCollection<ChartDatenPunkt>();
        Switch2Data = new ObservableCollection<ChartDatenPunkt>();
        
        // This starting window holds only until the first chart item replaces it with that item's
        // timestamp.
        VisualMin = DateTime.Now;
        VisualMax = DateTime.Now.Add(_sichtbaresFenster);
    }

    public XCRXSwitchesViewModel(IXCRX_Base sensor)
        : this()
    {
        _sensor = sensor;

        // Register event handler for when the connection to the sensor is lost
        _sensor.ConnectionLostEvent += () =>
        {
            IsEnabled = false;
            IsReadEnabled = false;
            IsWriteEnabled = false;
        };
    }
    
    /// <summary>
    /// Prozessiert einen neuen Datenwert
    /// </summary>
    /// <param name="item">der Messdatenwert vom Sensor</param>
    private void VerarbeiteNeuesMessitem(XCRXMeasurementItem item)
    {
        // Items without an output value are skipped and leave the edge state unchanged.
        if (item?.OutputValue is null)
            return;
        
        DateTime zeitstempel = item.TimeStamp;
        
        // Messwert (switch) in ein Integer umwandeln (1, oder 0)
        int schalter1Wert = item.OutputValue.Switch_1_State ? 1 : 0;
        int schalter2Wert = item.OutputValue.Switch_2_State ? 1 : 0;

        // Wenn das der erste Datenpunkt von der SensorBox ist... initialisieren wir anders.
        if (_istErsterPunkt)
        {
            // Letzte Zustände und Grenzen des sichtbaren Fensters festlegen
            _letzterZustand1 = schalter1Wert;
            _letzterZustand2 = schalter2Wert;

            VisualMin = zeitstempel;
            VisualMax = zeitstempel.Add(_sichtbaresFenster);

            _istErsterPunkt = false;
        }

        // Edge example: the last state is 0 and a new item at t = 5 s has state 1. This adds (5 s,
        // 0) and then (5 s, 1), so the chart draws a vertical step instead of a slanted line
        // between samples. _letzterZustand1 then becomes 1.
        if (_letzterZustand1 != schalter1Wert)
        {
            // Kante 1 => fügt Wert 1 hinzu: (0 -> 0), (0 -> 1) Fall
            Switch1Data.Add(new ChartDatenPunkt(zeitstempel, _letzterZustand1));

            // Kante 2 => hängt letzten Wert wieder an: (0 -> 1), (1 -> 1) Fall
            Switch1Data.Add(new ChartDatenPunkt(zeitstempel, schalter1Wert));

            _letzterZustand1 = schalter1Wert;
        }
        else
        {
            // Sonst normales Anfügen (keine Kante)
            Switch1Data.Add(new ChartDatenPunkt(zeitstempel, schalter1Wert));
        }

        // Same edge handling as for switch 1, using _letzterZustand2.
        if (_letzterZustand2 != schalter2Wert)
        {
            Switch2Data.Add(new ChartDatenPunkt(zeitstempel, _letzterZustand2));
            Switch2Data.Add(new ChartDatenPunkt(zeitstempel, schalter2Wert));
            _letzterZustand2 = schalter2Wert;
        }
        else
        {
            Switch2Data.Add(new ChartDatenPunkt(zeitstempel, schalter2Wert));
        }

        // Wenn der Zeitstempel über das sichtbare Fenster hinausgeht, wird das Fenster nachgeführt:
        if (zeitstempel > VisualMin.Add(_sichtbaresFenster))
        {
           VisualMax = zeitstempel;
           VisualMin = zeitstempel.Subtract(_sichtbaresFenster);
        }
        
        // Begrenze Datenmenge: Löscht den ältesten Punkt
        if (Switch1Data.Count > 20000)
        {
            Switch1Data.RemoveAt(0);
        }

        if (Switch2Data.Count > 20000)
        {
            Switch2Data.RemoveAt(0);
        }
        
        RaisePropertiesChanged(nameof(Switch1Data), nameof(Switch2Data), nameof(VisualMin), nameof(VisualMax));
    }
    
    /// <summary>
    /// Records the enabled state reported by switch 1 or 2; any other number is ignored.
    /// </summary>
    private void OnSwitchEnabledChanged(int switchNumber, bool enabled)
    {
        if (switchNumber == 1)
        {
            switch1Enabled = enabled;
        }

        if (switchNumber == 2)
        {
            switch2Enabled = enabled;
        }
    }
    
    internal void UpdateActualMeasurementValue(XCRXMeasurementItem? sensorMeasurementItem)
    {
        // When either switch is enabled, both indicators are coloured: green when the state is
        // true, red otherwise. A null item, or no enabled switch, resets them to transparent.
        // Chart points are added only while the chart is visible.
        if (sensorMeasurementItem is not null && (switch1Enabled || switch2Enabled))
        {
            XCRXSwitch1Status = sensorMeasurementItem.OutputValue.Switch_1_State ? Brushes.Green : Brushes.Red;
            XCRXSwitch2Status = sensorMeasurementItem.OutputValue.Switch_2_State ? Brushes.Green : Brushes.Red;
            
            // Prozessiere Datenpunkt 
            if (IsChartVisible == Visibility.Visible)
            {
                VerarbeiteNeuesMessitem(sensorMeasurementItem);
            }
        }
        else
        {
            XCRXSwitch1Status = Brushes.Transparent;
            XCRXSwitch2Status = Brushes.Transparent;
        }
    }
}
