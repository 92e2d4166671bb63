namespace Cascade.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Extension method to enable scrolling an items control to the centre of a chose item.
    /// </summary>
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The scroll to center of view.
        /// </summary>
        /// <param name="itemsControl">
        /// The items control.
        /// </param>
        /// <param name="item">
        /// The item.
        /// </param>
        public static void ScrollToCenterOfView(
            this ItemsControl itemsControl, object item)
        {
            // Scroll immediately if possible
            if (!itemsControl.TryScrollToCenterOfView(item))
            {
                
                // Otherwise wait until everything is loaded, then scroll
                if (itemsControl is ListBox)
                {
                    ((ListBox)itemsControl).ScrollIntoView(item);
                    
                }

                // Invoke blocks until the delegate has run at Background priority, after pending
                // layout and render work, so a container created by ScrollIntoView can be found.
                // The result of this second try is ignored.
                itemsControl.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => itemsControl.TryScrollToCenterOfView(item)));
            }
        }

        private static bool TryScrollToCenterOfView(
            this System.Windows.Controls.ItemsControl itemsControl, object item)
        {
            // Find the container
            var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;

            // No container yet, for example when virtualization has not generated one, so the
            // caller falls back to the retry.
            if (container == null)
            {
                return false;
            }

            // Find the scrollcontentpresenter and the iteminfo that can be used for the scrolling
            var scrollContentPresenter = default(ScrollContentPresenter);
            Visual panel2 = container;

            // Go upwards in the parent-child chain until you find the ScrollContentPresenter or reach the items control
            while (panel2 != null && panel2 != itemsControl)
            {
                scrollContentPresenter = panel2 as ScrollContentPresenter;

                if (scrollContentPresenter != null)
                {
                    break;
                }

                // A parent that is not a Visual ends the walk with no presenter found.
                panel2 = VisualTreeHelper.GetParent(panel2) as Visual;
            }

            if (scrollContentPresenter == null)
            {
                return false;
            }

            // With content scrolling the offsets belong to the panel's IScrollInfo, usually the
            // items panel inside the ItemsPresenter. Otherwise the presenter itself scrolls in
            // pixels.
            IScrollInfo iteminfo = scrollContentPresenter.CanContentScroll
                                ? (scrollContentPresenter.Content as IScrollInfo
                                   ?? GetFirstVisualChild(scrollContentPresenter.Content as ItemsPresenter) as IScrollInfo
                                   ?? scrollContentPresenter)
                                : scrollContentPresenter;

            // Calculate the coordinates
            var elemCenter = container.TransformToAncestor((Visual)iteminfo).Transform(new Point(container.RenderSize.Width / 2, container.RenderSize.Height / 2));
            // Adding the current offsets turns a point relative to the viewport into a position
            // within the whole extent.
            elemCenter.X += iteminfo.HorizontalOffset;
            elemCenter.Y += iteminfo.VerticalOffset;

            // Go trough the possible container types
            if ((iteminfo is StackPanel) || (iteminfo is VirtualizingStackPanel))
            {
                // Only reached under content scrolling, where stack panel offsets count items
                // rather than pixels, so the item index replaces the pixel position.
                var centerY = itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 0.5;
                var itemInfoStackOrientation = iteminfo is StackPanel
                                                   ? ((StackPanel)iteminfo).Orientation
                                                   : ((VirtualizingStackPanel)iteminfo).Orientation;

                if (itemInfoStackOrientation == Orientation.Vertical)
                {
                    elemCenter.Y = centerY;
                }
                else
                {
                    elemCenter.X = centerY;
                }
            }

            if (iteminfo.CanHorizontallyScroll)
            {
                iteminfo.SetHorizontalOffset(GetDoubleCenterOfViewPort(elemCenter.X, iteminfo.ViewportWidth, iteminfo.ExtentWidth));
            }

            if (iteminfo.CanVerticallyScroll)
            {
                iteminfo.SetVerticalOffset(GetDoubleCenterOfViewPort(elemCenter.Y, iteminfo.ViewportHeight, iteminfo.ExtentHeight));
            }

            return true;
        }

        /// <summary>
        /// Clamps the offset to the range 0 to extent minus viewport. With viewport 200 and extent
        /// 1000, a centre of 500 gives 400, a centre of 50 gives 0, and a centre of 950 gives 800.
        /// </summary>
        private static double GetDoubleCenterOfViewPort(double requestedCenterOfViewport, double viewPort, double extend) =>
            Math.Min(extend - viewPort, Math.Max(0, requestedCenterOfViewport - (viewPort / 2)));

        /// <summary>
        /// Gets the first visual child.
        /// </summary>
        /// <param name="current">
        /// The current object.
        /// </param>
        /// <returns>
        /// The <see cref="DependencyObject"/>.
        /// </returns>
        private static DependencyObject GetFirstVisualChild(Visual current)
        {
            if (current == null)
            {
                return null;
            }

            // For an ItemsPresenter, child 0 is the items panel.
            if (VisualTreeHelper.GetChildrenCount(current) == 0)
            {
                return null;
            }

            return VisualTreeHelper.GetChild(current, 0);
        }
    }
}
