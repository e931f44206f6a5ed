using ControlSoftware.Models;
using DevExpress.Data.Mask;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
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
