/*
 * Lets a host bind a matches media source to this control through a dependency property, then
 * loads its XAML-defined content on construction.
 */
using DevExpress.Xpf.WindowsUI;
using System.Windows;
using System.Windows.Controls;


namespace ControlSoftware.Views.XCRX {
		public partial class UcMatchesMediaItems : UserControl  {

				public object MatchesMediaSource {
						get { return GetValue(MatchesMediaSourceProperty); }
						set { SetValue(MatchesMediaSourceProperty, value); }
				}

				/// <summary>
				/// The property is typed as object with a null default, so any value can be bound
				/// and nothing here checks its type.
				/// </summary>
				public static readonly DependencyProperty MatchesMediaSourceProperty =
						DependencyProperty.Register("MatchesMediaSource", typeof(object), typeof(UcMatchesMediaItems), new PropertyMetadata(null));

				public UcMatchesMediaItems() {
						InitializeComponent();
				}
		}
}
