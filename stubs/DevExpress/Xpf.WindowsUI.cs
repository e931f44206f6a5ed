// Stand-in for the DevExpress WPF suite (not DevExpress code): hamburger menu parts on plain WPF buttons,
// separators and check boxes (templates in Themes/Generic.xaml).
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.WindowsUI
{
    public interface IHamburgerMenuItem
    {
    }

    public enum HamburgerMenuItemPlacement
    {
        Top,
        Bottom
    }

    // A click runs Command and, when NavigationTargetTypeName is set, navigates to that view through the
    // INavigationService of the DataContext's view model, else of ServiceContainer.Default.
    public class HamburgerMenuNavigationButton : Button, IHamburgerMenuItem
    {
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(HamburgerMenuNavigationButton));

        public static readonly DependencyProperty RightContentProperty =
            DependencyProperty.Register(nameof(RightContent), typeof(object), typeof(HamburgerMenuNavigationButton));

        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register(nameof(Placement), typeof(HamburgerMenuItemPlacement), typeof(HamburgerMenuNavigationButton));

        static HamburgerMenuNavigationButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HamburgerMenuNavigationButton), new FrameworkPropertyMetadata(typeof(HamburgerMenuNavigationButton)));
        }

        public ImageSource Glyph { get => (ImageSource)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public object RightContent { get => GetValue(RightContentProperty); set => SetValue(RightContentProperty, value); }
        public HamburgerMenuItemPlacement Placement { get => (HamburgerMenuItemPlacement)GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
        public string NavigationTargetTypeName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (!string.IsNullOrEmpty(NavigationTargetTypeName))
            {
                var navigationService = (DataContext as ISupportServices)?.ServiceContainer.GetService<INavigationService>()
                    ?? ServiceContainer.Default.GetService<INavigationService>();
                navigationService?.Navigate(NavigationTargetTypeName);
            }
        }
    }

    public class HamburgerMenuItemSeparator : Separator, IHamburgerMenuItem
    {
    }

    public class HamburgerMenuBottomBarCheckBox : CheckBox
    {
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(HamburgerMenuBottomBarCheckBox));

        public ImageSource Glyph { get => (ImageSource)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
    }

    // A menu column left of Content: the ItemsSource items at the top, those with Placement Bottom below them,
    // then the BottomBarItemsSource items. The items are elements (buttons, separators, check boxes).
    public class HamburgerMenu : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IList), typeof(HamburgerMenu),
            new PropertyMetadata(null, (d, e) => ((HamburgerMenu)d).UpdateParts()));

        public static readonly DependencyProperty BottomBarItemsSourceProperty =
            DependencyProperty.Register(nameof(BottomBarItemsSource), typeof(IEnumerable), typeof(HamburgerMenu));

        static HamburgerMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HamburgerMenu), new FrameworkPropertyMetadata(typeof(HamburgerMenu)));
        }

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public IEnumerable BottomBarItemsSource { get => (IEnumerable)GetValue(BottomBarItemsSourceProperty); set => SetValue(BottomBarItemsSourceProperty, value); }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateParts();
        }

        private void UpdateParts()
        {
            static bool AtBottom(object item) => item is HamburgerMenuNavigationButton { Placement: HamburgerMenuItemPlacement.Bottom };
            if (GetTemplateChild("PART_TopItems") is ItemsControl top && GetTemplateChild("PART_BottomItems") is ItemsControl bottom)
            {
                top.ItemsSource = ItemsSource == null ? null : new ListCollectionView(ItemsSource) { Filter = item => !AtBottom(item) };
                bottom.ItemsSource = ItemsSource == null ? null : new ListCollectionView(ItemsSource) { Filter = AtBottom };
            }
        }
    }
}

namespace DevExpress.Xpf.WindowsUI.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }
}
