using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// Base for a placeholder shape that follows the pointer, joined by a line to the centre of the
    /// icon that triggered it. Subclasses assign phantom and add it and the line to the canvas.
    /// </summary>
    public abstract class Phantom
    {
        protected Line line = new Line();                       // line going towards the phantom, from a point of interest
        protected Point position;                               // position of phantom (based on icon that triggers it)
        protected Canvas canvasConcept;                         // canvas to add phantom to
        protected PageConcept pageConcept;                      // page concept for event handling
        protected Shape phantom;                                // phantom shape
        protected CanvasIcon canvasIcon;                        // icon that triggered phantom
        protected bool active = false;                          // active to prevent triggering event constantly
        public EventHandler OnCreateNewElement;                 // create new element on click


        /// <summary>
        /// Instantiate phantom
        /// </summary>
        /// <param name="position"></param>
        /// <param name="canvasConcept"></param>
        /// <param name="pageConcept"></param>
        public Phantom(Point position, Canvas canvasConcept, PageConcept pageConcept)
        {
            this.position = position;                           // position based on icon triggering phantom
            this.canvasConcept = canvasConcept;                 // references
            this.pageConcept = pageConcept;
        }


        /// <summary>
        /// Get center of node, to attach lines to
        /// </summary>
        public Point NodeCenter
        {
            get
            {
                // The +10 assumes a 20 x 20 shape.
                return new Point(position.X + 10, position.Y + 10);
            }
        }


        /// <summary>
        /// Check if a phantom is active on canvas
        /// </summary>
        public bool Active { get { return active; } }


        /// <summary>
        /// Get canvas icon that triggered phantom
        /// </summary>
        public CanvasIcon CanvasIcon { get { return canvasIcon; } }


        /// <summary>
        /// Activate phantom, and move over canvas icon that triggered it
        /// </summary>
        public void phantom_CreatePhantom(object sender, EventArgs e)
        {
            // Fits EventHandler, so it can be attached to an icon's event. sender must be a
            // CanvasIcon, or the line setup below throws.
            canvasIcon = sender as CanvasIcon;

            phantom.Visibility = System.Windows.Visibility.Visible;

            // move icon over the node
            Point point = Mouse.GetPosition(canvasConcept);
            // Subtracting 10 centres the 20 x 20 shape on the pointer.
            Point newPosition = new Point(point.X - 10, point.Y - 10);

            // Canvas.Left/Top keep the construction position, and the movement builds up in
            // RenderTransform. From position (100, 100) and offset 0, a pointer at (250, 130)
            // gives newPosition (240, 120) and offset (140, 20).
            TranslateTransform translate = new TranslateTransform(
                phantom.RenderTransform.Value.OffsetX + newPosition.X - position.X,
                phantom.RenderTransform.Value.OffsetY + newPosition.Y - position.Y);
            phantom.RenderTransform = translate;
            position = newPosition;

            line.Visibility = System.Windows.Visibility.Visible;
            line.X1 = canvasIcon.NodeCenter.X;
            line.Y1 = canvasIcon.NodeCenter.Y;
            line.X2 = NodeCenter.X;
            line.Y2 = NodeCenter.Y;

            // Set last, so canvas MouseMove is ignored until the shape and line are placed.
            active = true;
        }


        /// <summary>
        /// Move phantom along with mouse
        /// </summary>
        protected void phantom_MouseMove(object sender, MouseEventArgs e)
        {
            // The canvas raises this for every move, so inactive phantoms must ignore it.
            if (active)
            {
                Point point = Mouse.GetPosition(canvasConcept);
                Point newPosition = new Point(point.X - 10, point.Y - 10);

                TranslateTransform translate = new TranslateTransform(
                    phantom.RenderTransform.Value.OffsetX + newPosition.X - position.X,
                    phantom.RenderTransform.Value.OffsetY + newPosition.Y - position.Y);
                phantom.RenderTransform = translate;
                position = newPosition;

                line.X2 = NodeCenter.X;
                line.Y2 = NodeCenter.Y;
            }
        }


        /// <summary>
        /// Deactivate phantom when the mouse is right-clicked
        /// </summary>
        protected void phantom_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Cancels without creating anything.
            active = false;
            e.Handled = true;

            phantom.Visibility = System.Windows.Visibility.Hidden;
            line.Visibility = System.Windows.Visibility.Hidden;
        }


        /// <summary>
        /// Create new node on left-click
        /// </summary>
        protected virtual void phantom_MouseLeftButton(object sender, MouseButtonEventArgs e)
        {
            // Subclasses call this after raising their events, so hiding comes last.
            active = false;
            phantom.Visibility = System.Windows.Visibility.Hidden;

            line.Visibility = System.Windows.Visibility.Hidden;
            e.Handled = true;
        }

    }
}
