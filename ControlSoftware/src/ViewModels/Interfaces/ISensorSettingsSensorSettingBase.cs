/*
 * Contract for a sensor settings page that tracks unsaved changes, can undo, save or reload them,
 * and raises change, save-finished and connection-lost events.
 */
using System;
using System.Threading.Tasks;

namespace ControlSoftware.ViewModels.Interfaces;

public interface ISensorSettingsSensorSettingBase
{
    bool HasChanges { get; }

    void UndoAll();
    Task SaveSettingsAsync();
    void ReloadData();

    event EventHandler HasChangesChanged;
    event EventHandler SaveSettingsFinished;
    event EventHandler ConnectionLost;
}
