/*
 * Holds the bindable state of a PWM chart: its label, legend title, message, data points and
 * X-axis title. Each property raises change notifications through the DevExpress view model base,
 * and both constructors set the X-axis title from a localized resource.
 */
using System.Collections.ObjectModel;
using ControlSoftware.Models.LCPB;
using ControlSoftware.Properties;
using DevExpress.Mvvm;

namespace ControlSoftware.ViewModels.LCPB;

public class LCPBPwmViewModel : ViewModelBase
{
	public string ChartLabel
	{
		get { return GetProperty(() => ChartLabel); }
		set { SetProperty(() => ChartLabel, value); }
	}

	public ObservableCollection<PwmDataPointModel> Data
	{
		get { return GetProperty(() => Data); }
		set { SetProperty(() => Data, value); }
	}

	public string LegendTitle
	{
		get { return GetProperty(() => LegendTitle); }
		set { SetProperty(() => LegendTitle, value); }
	}

	public string Message
	{
		get { return GetProperty(() => Message); }
		set { SetProperty(() => Message, value); }
	}

	private object xAxisTitle;
	public LCPBPwmViewModel()
	{
		XAxisTitle = I18N.UcPwmViewXAxisTitle;
	}

	/// <summary>
	/// Chains to the parameterless constructor, so the localized X-axis title is set before the
	/// label, legend and message.
	/// </summary>
	public LCPBPwmViewModel(string chartLabel, string legendTitle, string message) : this()
	{
		ChartLabel = chartLabel;
		LegendTitle = legendTitle;
		Message = message;
	}

	public object XAxisTitle
	{
		get => xAxisTitle;
		set => SetValue(ref xAxisTitle, value);
	}
}
