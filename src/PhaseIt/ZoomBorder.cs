using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PhaseIt
{
	/// <summary>
	/// Border that zooms its child with the mouse wheel and pans it while the empty child is dragged
	/// </summary>
	public class ZoomBorder : Border
	{
		#region MEMBERS

		private ScaleTransform scale = new ScaleTransform();
		private TranslateTransform translate = new TranslateTransform();
		private Point panStart;					// mouse position in the border when panning starts
		private Point panOrigin;				// translation of the child when panning starts

		#endregion MEMBERS


		#region CONSTRUCTOR

		public ZoomBorder()
		{
			// bubbling events only: nodes, icons and ghosts handle their own clicks first
			this.MouseWheel += new MouseWheelEventHandler(this.ZoomBorder_MouseWheel);
			this.MouseLeftButtonDown += new MouseButtonEventHandler(this.ZoomBorder_MouseLeftButtonDown);
			this.MouseMove += new MouseEventHandler(this.ZoomBorder_MouseMove);
			this.MouseLeftButtonUp += new MouseButtonEventHandler(this.ZoomBorder_MouseLeftButtonUp);
		}

		#endregion CONSTRUCTOR


		/// <summary>
		/// Back to scale 1 and no translation: the child, centred by its alignment, shows its centre
		/// </summary>
		public void Reset()
		{
			TransformGroup transformGroup = new TransformGroup();
			transformGroup.Children.Add(this.scale);
			transformGroup.Children.Add(this.translate);
			this.Child.RenderTransform = transformGroup;

			this.scale.ScaleX = 1;
			this.scale.ScaleY = 1;
			this.translate.X = 0;
			this.translate.Y = 0;
		}


		#region EVENT HANDLERS

		/// <summary>
		/// Zoom in or out about the mouse pointer
		/// </summary>
		private void ZoomBorder_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			double zoom = e.Delta > 0 ? 1.1 : 1 / 1.1;
			Point pointer = e.GetPosition(this.Child);	// in the child's own coordinates

			// keep the point under the mouse where it is
			this.translate.X += pointer.X * this.scale.ScaleX * (1 - zoom);
			this.translate.Y += pointer.Y * this.scale.ScaleY * (1 - zoom);
			this.scale.ScaleX *= zoom;
			this.scale.ScaleY *= zoom;
			e.Handled = true;
		}

		/// <summary>
		/// Start panning where no node, icon or ghost took the click
		/// </summary>
		private void ZoomBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.panStart = e.GetPosition(this);
			this.panOrigin = new Point(this.translate.X, this.translate.Y);
			this.CaptureMouse();
		}

		/// <summary>
		/// Move the child along with the mouse while panning
		/// </summary>
		private void ZoomBorder_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.IsMouseCaptured)
			{
				Point point = e.GetPosition(this);
				this.translate.X = this.panOrigin.X + point.X - this.panStart.X;
				this.translate.Y = this.panOrigin.Y + point.Y - this.panStart.Y;
			}
		}

		/// <summary>
		/// Stop panning
		/// </summary>
		private void ZoomBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.ReleaseMouseCapture();
		}

		#endregion EVENT HANDLERS
	}
}
