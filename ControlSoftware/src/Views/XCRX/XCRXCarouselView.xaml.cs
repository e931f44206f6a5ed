/*
 * Creates the carousel view; its constructor only loads the XAML-defined content, so any behavior
 * it has is defined outside this code-behind.
 */
using ControlSoftware.Models;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.WindowsUI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ControlSoftware.Views.XCRX {
		public partial class XCRXCarouselView : UserControl  {
				public XCRXCarouselView() {
						InitializeComponent();
				}
		}
}
