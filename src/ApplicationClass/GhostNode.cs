using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// Ellipse phantom that adds a child category under the node that triggered it.
    /// </summary>
    public class GhostNode : Phantom
    {
        /// <summary>
        /// Create new node phantom
        /// </summary>
        public GhostNode(Point position, Canvas canvasConcept, PageConcept pageConcept)
            : base(position, canvasConcept, pageConcept)
        {
            // create ellipse shape
            phantom = new Ellipse();
            Initialize();
        }


        #region events

        /// <summary>
        /// Check if object clicked on is a node, and update child categories
        /// </summary>
        protected override void phantom_MouseLeftButton(object sender, MouseButtonEventArgs e)
        {
            // if CanvasIcon is within icon, update category link
            if (active && canvasIcon != null)
            {
                // The triggering icon must hold a Category.
                Category category = canvasIcon.DataInstance as Category;
                // move icon to center of node, instead of top corner
                category.AddCategoryLink(new Category(new Point(NodeCenter.X - 75, NodeCenter.Y - 25)));

                if (OnCreateNewElement != null)
                    OnCreateNewElement.Invoke(this, null);
            }
            // Called after the event, so handlers run while the phantom is still active.
            base.phantom_MouseLeftButton(sender, e);
        }


        #endregion


        /// <summary>
        /// Initialize icon
        /// </summary>
        protected void Initialize()
        {
            active = false;
            phantom.Height = 20;
            phantom.Width = 20;
            phantom.Fill = Brushes.WhiteSmoke;
            phantom.Visibility = System.Windows.Visibility.Hidden;
            Canvas.SetLeft(phantom, position.X);
            Canvas.SetTop(phantom, position.Y);
            Canvas.SetZIndex(phantom, 5);
            phantom.Cursor = Cursors.Hand;
            canvasConcept.Children.Add(phantom);

            line.Visibility = Visibility.Hidden;
            line.StrokeThickness = 4;
            line.Stroke = Brushes.WhiteSmoke;
            Canvas.SetZIndex(line, 0);
            canvasConcept.Children.Add(line);

            canvasConcept.MouseMove += new MouseEventHandler(phantom_MouseMove);
            phantom.MouseRightButtonUp += new MouseButtonEventHandler(phantom_MouseRightButtonUp);
            phantom.MouseLeftButtonDown += new MouseButtonEventHandler(phantom_MouseLeftButton);
        }
    }
}
