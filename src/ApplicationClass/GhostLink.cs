/*
 * Provides the plus-shaped phantom used to link an icon to a category node. Once activated, it
 * follows the mouse and draws a line back to the icon that triggered it. A left click raises
 * OnCreateNewElement and then hides it. A category node can then compare this link's NodeCenter
 * with its own centre to attach that icon's PDF entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

namespace PhaseIt
{
    public class GhostLink : Phantom
    {
        /// <summary>
        /// Assigned as the phantom shape, and given its points by CreatePolygon during Initialize.
        /// </summary>
        Polygon poly = new Polygon();


        /// <summary>
        /// Create new link phantom
        /// </summary>
        public GhostLink(Point position, Canvas canvasConcept, PageConcept pageConcept)
            : base(position, canvasConcept, pageConcept)
        {
            // Must be set before Initialize, which styles the phantom and adds it to the canvas.
            phantom = poly;
            Initialize();
        }


        #region events

        /// <summary>
        /// Pass click event to pageConcept
        /// </summary>
        protected override void phantom_MouseLeftButton(object sender, MouseButtonEventArgs e)
        {
            // The event is raised only for a link activated from an icon, so a click on an
            // inactive phantom just hides it again.
            if (active && canvasIcon != null)
            {
                if (OnCreateNewElement != null)
                OnCreateNewElement.Invoke(this, null);
            }
            // Runs after the event, so listeners still see the phantom as active.
            base.phantom_MouseLeftButton(sender, e);
        }

        #endregion

        /// <summary>
        /// Initialize phantom
        /// </summary>
        private void Initialize()
        {
            CreatePolygon();
            phantom.Height = 20;
            phantom.Width = 20;
            phantom.Fill = Brushes.WhiteSmoke;
            phantom.Visibility = System.Windows.Visibility.Hidden;
            Canvas.SetLeft(phantom, position.X);
            Canvas.SetTop(phantom, position.Y);
            Canvas.SetZIndex(phantom, 5);
            phantom.Cursor = Cursors.Hand;
            canvasConcept.Children.Add(phantom);

            // Hidden until phantom_CreatePhantom shows the line.
            line.Visibility = System.Windows.Visibility.Hidden;
            // The line is not hit-testable, so clicks along it reach the nodes beneath.
            line.IsHitTestVisible = false;
            line.StrokeThickness = 3;
            line.Stroke = Brushes.WhiteSmoke;
            Canvas.SetZIndex(line, 0);
            canvasConcept.Children.Add(line);

            // Hooked on the canvas rather than the phantom so it tracks the mouse anywhere, and
            // the base handler ignores moves while inactive.
            canvasConcept.MouseMove += new MouseEventHandler(phantom_MouseMove);
            phantom.MouseRightButtonUp += new MouseButtonEventHandler(phantom_MouseRightButtonUp);
            phantom.MouseLeftButtonDown += new MouseButtonEventHandler(phantom_MouseLeftButton);
        }


        /// <summary>
        /// Create arrow shape paths
        /// </summary>
        private void CreatePolygon()
        {
            // Twelve vertices trace a plus sign in a 20 by 20 box with arms 4 wide; for example,
            // the top arm spans x 8 to 12 from y 0 down to 8.
            Point point1 = new Point(0, 8);
            Point point2 = new Point(8, 8);
            Point point3 = new Point(8, 0);

            Point point4 = new Point(12, 0);
            Point point5 = new Point(12, 8);
            Point point6 = new Point(20, 8);

            Point point7 = new Point(20, 12);
            Point point8 = new Point(12, 12);
            Point point9 = new Point(12, 20);

            Point point10 = new Point(8, 20);
            Point point11 = new Point(8, 12);
            Point point12 = new Point(0, 12);

            PointCollection myPointCollection = new PointCollection();
            myPointCollection.Add(point1);
            myPointCollection.Add(point2);
            myPointCollection.Add(point3);
            myPointCollection.Add(point4);
            myPointCollection.Add(point5);
            myPointCollection.Add(point6);
            myPointCollection.Add(point7);
            myPointCollection.Add(point8);
            myPointCollection.Add(point9);
            myPointCollection.Add(point10);
            myPointCollection.Add(point11);
            myPointCollection.Add(point12);

            poly.Points = myPointCollection;
        }

    }
}
