/*
 * Shows a draggable mask window, centred horizontally, whose context menu sets the whole window's
 * opacity and checks the matching entry; hiding it raises WindowHidden.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SubMask.Views
{
    public partial class MaskWindow : Window
    {
        public event EventHandler WindowHidden;
        private List<MenuItem> _opacityMenuItems;

        public MaskWindow()
        {
            InitializeComponent();
            InitWindow();
            InitializeOpacityMenu();

            IsVisibleChanged += (s, e) =>
            {
                if (!IsVisible)
                    WindowHidden?.Invoke(this, EventArgs.Empty);
            };
        }

        private void InitWindow()
        {
            // 初始位置：水平居中
            var screen = SystemParameters.WorkArea;
            Left = (screen.Width - Width) / 2;
            Top = 450;
        }

        private void OnDragMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Checks the state of the button that raised the event, whereas the other windows
            // check the left button.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        private void InitializeOpacityMenu()
        {
            var grid = (Content as Border)?.Child as Grid;
            if (grid?.ContextMenu == null)
                return;
            // Only headers starting with the opacity prefix are collected, and the handlers offer
            // no 0% level here.
            _opacityMenuItems = [];
            foreach (var item in grid.ContextMenu.Items)
            {
                if (item is MenuItem menuItem)
                {
                    if (menuItem.Header.ToString()?.StartsWith("背景不透明度") == true)
                        _opacityMenuItems.Add(menuItem);
                }
            }
            // Only ticks the 100% entry; Opacity itself is not changed here.
            UpdateOpacityCheck(1.0);
        }

        private void OnOpacity100(object sender, RoutedEventArgs e) => SetOpacity(1.0);

        private void OnOpacity50(object sender, RoutedEventArgs e) => SetOpacity(0.5);

        private void OnOpacity20(object sender, RoutedEventArgs e) => SetOpacity(0.2);

        private void OnOpacity10(object sender, RoutedEventArgs e) => SetOpacity(0.1);

        private void SetOpacity(double opacity)
        {
            // Sets Window.Opacity, so the content fades together with the background, unlike
            // AnnotationWindow, which changes only its background alpha.
            Opacity = opacity;
            UpdateOpacityCheck(opacity);
        }

        private void UpdateOpacityCheck(double opacity)
        {
            if (_opacityMenuItems == null)
                return;
            var opacityLabels = new Dictionary<double, string>
            {
                { 1.0, "背景不透明度（100%）" },
                { 0.5, "背景不透明度（50%）" },
                { 0.2, "背景不透明度（20%）" },
                { 0.1, "背景不透明度（10%）" },
            };
            // Keys are doubles compared exactly; this works because SetOpacity only receives the
            // same literals, and any other value unchecks every item.
            var checkedLabel = opacityLabels.ContainsKey(opacity) ? opacityLabels[opacity] : null;
            foreach (var menuItem in _opacityMenuItems)
            {
                menuItem.IsChecked = menuItem.Header.ToString() == checkedLabel;
            }
        }

        private void OnClose(object sender, RoutedEventArgs e) => Hide();
    }
}
