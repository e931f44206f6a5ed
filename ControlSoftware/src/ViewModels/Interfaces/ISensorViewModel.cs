/*
 * Common surface of a sensor view model: connection state, identity, metadata view model, loaded
 * and unloaded commands, save-button state, and the names of the view model and its view.
 * OutputTypeChanged carries a string and MeasurementStartedChanged a bool.
 */
using ControlSoftware.Helper;
using DevExpress.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ControlSoftware.ViewModels.Interfaces;

public interface ISensorViewModel
{
    bool BtnSaveEnabled { get; set; }
    Visibility DebugVisibility { get; }
    bool IsConnected { get; }
    DelegateCommand LoadedCommand { get; set; }
    DelegateCommand UnloadedCommand { get; set; }
    string Name { get; }
    UcSensorDataViewModel SensorMetaData { get; set; }
    int SensorNo { get; }
    Task CloseAsync();
    string ViewModelName { get; }
    string ViewName { get; }
    ConnectionLostHandler ConnectionLostHandler { get; set; }
    event EventHandler<string> OutputTypeChanged;
    event EventHandler<bool> MeasurementStartedChanged;
    bool IsMeasurementStarted { get; }
}
