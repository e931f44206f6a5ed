/*
 * Gives the media menu control a set of dependency properties that a host sets through markup or
 * bindings. They cover the panel orientation, three button tooltips, three button commands and
 * whether the add-actual-values action is enabled. Because they are dependency properties, values
 * bound from a view model update the control when they change. The constructor only loads the
 * XAML-defined content, so defaults come entirely from the registered metadata.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.WindowsUI;

namespace ControlSoftware.Views.XCRX {
		public partial class UCMediaMenuItems : UserControl  {
/// <summary>
/// Defaults to Vertical, so the menu lays out top-to-bottom unless the host sets another
/// orientation.
/// </summary>
public static readonly DependencyProperty StackPanelOrientationProperty = 
						DependencyProperty.Register("StackPanelOrientation", typeof(Orientation), typeof(UCMediaMenuItems), 
										new PropertyMetadata(Orientation.Vertical));

				/// <summary>
				/// Each tooltip property defaults to an empty string rather than null, so an unset
				/// tooltip binds as blank text.
				/// </summary>
				public static readonly DependencyProperty BtnChartSettingsToolTipProperty = 
						DependencyProperty.Register("BtnChartSettingsToolTip", typeof(string), typeof(UCMediaMenuItems), 
										new PropertyMetadata(string.Empty));

				public static readonly DependencyProperty BtnAddActualValuesToolTipProperty = 
						DependencyProperty.Register("BtnAddActualValuesToolTip", typeof(string), typeof(UCMediaMenuItems), 
										new PropertyMetadata(string.Empty));

				public static readonly DependencyProperty BtnEditToolTipProperty =
						DependencyProperty.Register("BtnEditToolTip", typeof(string), typeof(UCMediaMenuItems),
										new PropertyMetadata(string.Empty));

				/// <summary>
				/// These CLR wrappers only forward to GetValue and SetValue. WPF bindings and
				/// styles set the dependency property directly and skip the wrapper, so any logic
				/// added here would not run for bound values.
				/// </summary>
				public Orientation StackPanelOrientation {
						get { return (Orientation)GetValue(StackPanelOrientationProperty); }
						set { SetValue(StackPanelOrientationProperty, value); }
				}

				public string BtnChartSettingsToolTip {
						get { return (string)GetValue(BtnChartSettingsToolTipProperty); }
						set { SetValue(BtnChartSettingsToolTipProperty, value); }
				}

				public string BtnAddActualValuesToolTip {
						get { return (string)GetValue(BtnAddActualValuesToolTipProperty); }
						set { SetValue(BtnAddActualValuesToolTipProperty, value); }
				}

				public string BtnEditToolTip {
						get { return (string)GetValue(BtnEditToolTipProperty); }
						set { SetValue(BtnEditToolTipProperty, value); }
				}

				/// <summary>
				/// Each command property defaults to null, so a button bound to it has no command
				/// attached until the host supplies one.
				/// </summary>
				public static readonly DependencyProperty ChartSettingsCommandProperty = 
						DependencyProperty.Register("ChartSettingsCommand", typeof(ICommand), typeof(UCMediaMenuItems), new PropertyMetadata(null));

				public static readonly DependencyProperty AddActualValuesCommandProperty = 
						DependencyProperty.Register("AddActualValuesCommand", typeof(ICommand), typeof(UCMediaMenuItems), new PropertyMetadata(null));

				public static readonly DependencyProperty EditBtnCommandProperty =
						DependencyProperty.Register("EditBtnCommand", typeof(ICommand), typeof(UCMediaMenuItems), new PropertyMetadata(null));

				public ICommand ChartSettingsCommand {
						get { return (ICommand)GetValue(ChartSettingsCommandProperty); }
						set { SetValue(ChartSettingsCommandProperty, value); }
				}

				public ICommand AddActualValuesCommand {
						get { return (ICommand)GetValue(AddActualValuesCommandProperty); }
						set { SetValue(AddActualValuesCommandProperty, value); }
				}

				public ICommand EditBtnCommand {
						get { return (ICommand)GetValue(EditBtnCommandProperty); }
						set { SetValue(EditBtnCommandProperty, value); }
				}

				/// <summary>
				/// Defaults to true, so the add-actual-values action stays enabled unless the host
				/// explicitly sets it to false.
				/// </summary>
				public static readonly DependencyProperty AddActualValuesEnabledProperty =
						DependencyProperty.Register("AddActualValuesEnabled", typeof(bool), typeof(UCMediaMenuItems),
						new PropertyMetadata(true));

				public bool AddActualValuesEnabled {
						get { return (bool)GetValue(AddActualValuesEnabledProperty); }
						set { SetValue(AddActualValuesEnabledProperty, value); }
				}
				public UCMediaMenuItems() {
						InitializeComponent();
				}
		}
}
