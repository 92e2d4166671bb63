using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cascade
{
	namespace View
	{
		/// <summary>
		///The size of the center number bar is resized, dependent on the size of the graduation overlay.
		///</summary>
		public partial class FlowMeterControl : UserControl
		{
			public FlowMeterControl()
			{
				this.InitializeComponent();
			}

			private void Button_SizeChanged(object sender, SizeChangedEventArgs e)
			{
				Button button = (Button)sender;

				Thickness margin = new Thickness(0, 23 + button.ActualWidth + 1 + 1 + 1 + 7, 0, 25);
			}

			private void FlowBar_SizeChanged(object sender, SizeChangedEventArgs e)
			{
				FlowBar fb = (FlowBar)sender;

				// The bar recomputes its flow display on every size change so the filled part
				// keeps scaling to the new size.
				fb.SetFlowRectangleHeight();
			}

			private void graduationOverlay_SizeChanged(object sender, SizeChangedEventArgs e)
			{
				GraduatedPanel gp = (GraduatedPanel)sender;

				// Only the top label bar follows the overlay width, so its number labels line up
				// with the graduation marks drawn over the bar in the same row.
				flowNumberBar.Width = gp.ActualWidth;
			}

			private void flowNumberBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
			{
				FlowBoundsLabelBar fblb = (FlowBoundsLabelBar)sender;

				// Each click toggles the aid display, the midpoint label, on or off.
				fblb.ShowMiddle = !fblb.ShowMiddle;
				
			}

			private void FlowBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
			{
				// A click on the bar toggles the same aid on the number bar above it.
				flowNumberBar.ShowMiddle = !flowNumberBar.ShowMiddle;
			}

		}
	}
}
