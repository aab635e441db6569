using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// Hierarchy node: an ellipse over a one-line name box in a 150 x 100 area. The ellipse shrinks
    /// with depth.
    /// </summary>
    public class CategoryNode : CanvasIcon
    {
        TextBox textBox = new TextBox();        
        private int treeLevel;                  // depth in hierarchy (1st, 2nd etc)


        /// <summary>
        /// Create a hierarchy 'node'
        /// </summary>
        /// <param name="category">This node's assigned Category data instance</param>
        /// <param name="canvasConcept">Canvas used for drag events</param>
        /// <param name="pageConcept">PageConcept that handles this icon</param>
        /// <param name="endingConnector">Line connecting to parent node</param>
        /// <param name="treeLevel">Depth in hierarchy (1st, 2nd, 3rd etc)</param>
        public CategoryNode(Category category, Canvas canvasConcept, PageConcept pageConcept, Line endingConnector, int treeLevel)
            : base(category, canvasConcept, pageConcept)
        {
            // Assigned before AdjustConnectors below, so an existing line snaps to this node's
            // centre. Null means there is no parent line.
            this.endingConnector = endingConnector;
            icon = new Ellipse();
            this.treeLevel = treeLevel;
            // The size must be set before Initialize and AddChildren, which lay out from it.
            NodeHeight = 100;
            NodeWidth = 150;
            Initialize();
            AddChildren();
            AdjustConnectors();
        }


        /// <summary>
        /// Update category's name, when text is changed in node
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            Category category = this.DataInstance as Category;
            // DataInstance must be a Category, or the cast gives null and this throws.
            category.Name = box.Text;
        }


        /// <summary>
        /// Delete node on right-click
        /// </summary>
        private void icon_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Level-0 nodes cannot be deleted this way.
            if (treeLevel>0)
                pageConcept.DeleteCategory(this);
           e.Handled = true;
        }


        /// <summary>
        /// When a link to an entry is added, update the category with the entry and the entry with the category
        /// Assign parentCategory to newly linked entry icons
        /// </summary>
        /// <param name="link">GhostLink towards a node</param>
        public void AddLinkToEntry(GhostLink link)
        {
            // Only links dropped within 25 units of this node's centre on both axes are attached.
            if (IsOverIcon(link.NodeCenter))
            {
                // The link's icon must hold a ProjectPDFEntry.
                ProjectPDFEntry pdfEntry = link.CanvasIcon.DataInstance as ProjectPDFEntry;
                Category category = this.DataInstance as Category;

                // don't allow multiple categories for an entry
                if (pdfEntry.ParentCategory == null)
                {
                    // add new link
                    category.AddLinkToEntry(pdfEntry);
                    // An entry that already has a parent category is left unchanged, with no
                    // message.
                    pdfEntry.ParentCategory = category;
                }

            }
        }


        /// <summary>
        /// Add children nodes: ellipse and label
        /// </summary>
        private void AddChildren()
        {
            // For example, level 2 gives 0.8 and a 40 x 40 ellipse.
            double increment = GetScaleCoefficient(treeLevel);

            // create ellipse
            icon.Width = 50 * increment;
            icon.Height = 50 * increment;
            // The ellipse is centred in the top 50-unit band. At level 2 that puts its top at 5
            // and its left at 75 - 20 = 55, centre (75, 25), which matches NodeCenter.
            SetTop(icon, (50 - icon.Height) / 2);
            SetLeft(icon, (NodeWidth / 2) - (icon.Width / 2));

            // add gradient
            LinearGradientBrush gradientBrush = new LinearGradientBrush();
            GradientStopCollection myGradientStopCollection = new GradientStopCollection();
            myGradientStopCollection.Add(new GradientStop(Colors.DarkSlateGray, 0.0));
            myGradientStopCollection.Add(new GradientStop(Colors.Black, 0.8));
            gradientBrush.GradientStops = myGradientStopCollection;
            icon.Fill = gradientBrush;

            // offset text box position
            SetTop(textBox, (27 * increment) + 25);
            SetLeft(textBox, 0);
            textBox.Width = NodeWidth;
            textBox.MaxLength = 20;
            textBox.Background = Brushes.DarkSlateGray;
            textBox.BorderBrush = null;
            textBox.MaxLines = 1;
            textBox.FontSize = 12;
            textBox.FontWeight = FontWeights.SemiBold;
            textBox.Foreground = Brushes.White;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            // Z 4 keeps the node above phantom lines (Z 0) and below phantoms (Z 5).
            SetZIndex(this, 4);

            Children.Add(icon);
            Children.Add(textBox);
        }


        /// <summary>
        /// Add style, add events to icon and textbox
        /// </summary>
        private void Initialize()
        {
            Height = NodeHeight;
            Width = NodeWidth;
            // Anything outside the 150 x 100 area is cut off.
            ClipToBounds = true;

            Category category = this.DataInstance as Category;
            textBox.Text = category.Name;
            // Subscribed after the initial text is set, so construction doesn't write the name
            // back.
            textBox.TextChanged += new TextChangedEventHandler(textBox_TextChanged);

            icon.MouseLeftButtonDown += new MouseButtonEventHandler(icon_MouseLeftButtonDown);
            icon.MouseMove += new MouseEventHandler(icon_MouseMove);
            icon.MouseLeftButtonUp += new MouseButtonEventHandler(icon_MouseLeftButtonUp);
            icon.MouseRightButtonUp += new MouseButtonEventHandler(icon_MouseRightButtonUp);
        }


        /// <summary>
        /// Return scale coefficient for lower nodes
        /// </summary>
        /// <returns></returns>
        private double GetScaleCoefficient(int treeLevel)
        {
            // Levels 0 to 3 map to 1, 0.9, 0.8 and 0.7; level 4 and deeper map to 0.6. Negative
            // levels count as 0.
            if (treeLevel <= 0)
                return 1;
            if (treeLevel <= 1)
                return .9;
            if (treeLevel <= 2)
                return .8;
            if (treeLevel <= 3)
                return .7;
            else
                return .6;
        }


        /// <summary>
        /// Check if point is over the canvas icon
        /// Used for ghost node connection check
        /// </summary>
        /// <returns></returns>
        private bool IsOverIcon(Point point)
        {
            // This is a 50 x 50 square around the centre, the size of a level-0 ellipse.
            if (Math.Abs(point.X - NodeCenter.X) <= 25 && Math.Abs(point.Y - NodeCenter.Y) <= 25)
                return true;
            return false;
        }

    }
}
