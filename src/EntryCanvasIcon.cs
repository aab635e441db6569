using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.IO;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// PDF entry icon: a page square with a "PDF" label on the left and a file-name tag on the
    /// right. The red square is the drag handle.
    /// </summary>
    public class EntryCanvasIcon : CanvasIcon
    {
        public EntryCanvasIcon (ProjectPDFEntry projectPdfEntry, Canvas canvasConcept, PageConcept pageConcept)
            : base(projectPdfEntry, canvasConcept, pageConcept)
        {
            // icon must exist before Initialize, which hooks the drag handlers to it.
            icon = new Rectangle();
            // 50 x 50 gives a NodeCenter offset of 12.5, the centre of the 25 x 25 page.
            NodeWidth = 50;
            NodeHeight = 50;
            Initialize();
            AddChildren();
        }

        public EventHandler OnSelection;            // select icon when file is clicked


        Label file = new Label();                   // creates the file 'tag'
        Rectangle page = new Rectangle();           // creates page view of the icon
        Label label = new Label();                  // creates the 'PDF' label on the page

        // brushes
        LinearGradientBrush fileBrush1 = new LinearGradientBrush();
        LinearGradientBrush fileBrush2 = new LinearGradientBrush();


        /// <summary>
        /// Center of node, to attach lines
        /// </summary>
        public override Point NodeCenter
        {
            get
            {
                // For example, position (100, 200) gives (112.5, 212.5).
                return new Point(iconPosition.X + NodeWidth / 4, iconPosition.Y + NodeHeight /4);
            }
        }


        #region events

        /// <summary>
        /// Delete icon and its link on right-click
        /// </summary>
        private void icon_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // delete the icon itself only if it has no connector to a category
            if (endingConnector == null)
                pageConcept.DeleteEntryIcon(this);

            pageConcept.DeleteEntryLink(this);
            e.Handled = true;
        }


        /// <summary>
        /// Select on click of file view; on double-left-click, open the PDF
        /// </summary>
        private void file_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnSelection != null)
                OnSelection.Invoke(this, null);
            Select(null, null);

            // The second press of a double-click arrives here after the first press has already
            // selected the icon.
            if (e.ClickCount == 2)
            {
                // The path is checked first; an existing file is opened through the shell with its
                // default application.
                if (File.Exists((DataInstance as ProjectPDFEntry).FilePath))
                    System.Diagnostics.Process.Start((DataInstance as ProjectPDFEntry).FilePath);
                else
                    System.Windows.MessageBox.Show("Unable to open PDF. Check that the file in your project's PDF folder has not been deleted or renamed.");
            }
            e.Handled = true;                                                   // prevent event from propagating to lower levels
        }


        #endregion


        /// <summary>
        /// Invert colors manually when selected
        /// </summary>
        public void Select(object sender, EventArgs e)
        {
            // Swaps to the same red gradient as the icon; Deselect restores fileBrush1.
            file.Foreground = Brushes.WhiteSmoke;
            file.Background = fileBrush2;
        }


        /// <summary>
        /// Create icon view: file to the right, and page to the left
        /// </summary>
        private void AddChildren()
        {
            // create page
            page.Width = 25;
            page.Height = 25;
            SetTop(page, 0);
            SetLeft(page, 0);
            page.Fill = Brushes.GhostWhite;

            // create item to imitate drop shadow
            icon.Width = 23;
            icon.Height = 23;
            SetTop(icon, 1);
            SetLeft(icon, 1);
            LinearGradientBrush gradientBrush = new LinearGradientBrush();
            GradientStopCollection myGradientStopCollection = new GradientStopCollection();
            myGradientStopCollection.Add(new GradientStop(Colors.OrangeRed, 0.0));
            myGradientStopCollection.Add(new GradientStop(Colors.DarkRed, 0.8));
            gradientBrush.GradientStops = myGradientStopCollection;
            icon.Fill = gradientBrush;

            // create label
            SetTop(label, 1);
            SetLeft(label, -3);
            label.Content = "PDF";
            label.FontSize = 10;
            label.FontFamily = new System.Windows.Media.FontFamily("Arial");
            label.Foreground = Brushes.GhostWhite;
            label.IsHitTestVisible = false; // prevent label from catching events meant for view

            // create file view
            SetTop(file, 0);
            // The tag starts right of the page. MaxWidth with clipping caps long names at 200
            // units.
            SetLeft(file, 25);
            file.FontSize = 10;
            file.FontWeight = FontWeights.Bold;
            file.FontFamily = new System.Windows.Media.FontFamily("Arial");
            file.VerticalContentAlignment = VerticalAlignment.Center;
            file.ClipToBounds = true;
            file.MaxWidth = 200;
            file.Height = 25;
            file.Foreground = Brushes.DarkSlateGray;
            file.Background = fileBrush1;
            // Same Z level as category nodes.
            SetZIndex(this, 4);

            // The order sets drawing order: page, red square, label, then file tag.
            Children.Add(page);
            Children.Add(icon);
            Children.Add(label);
            Children.Add(file);
        }


        /// <summary>
        /// Initialize icon and events on components
        /// </summary>
        private void Initialize()
        {
            ProjectPDFEntry entry = DataInstance as ProjectPDFEntry;
            // DataInstance must be a ProjectPDFEntry.
            file.Content = entry.FileName;

            icon.MouseLeftButtonDown += new MouseButtonEventHandler(icon_MouseLeftButtonDown);
            icon.MouseMove += new MouseEventHandler(icon_MouseMove);
            icon.MouseLeftButtonUp += new MouseButtonEventHandler(icon_MouseLeftButtonUp);
            icon.MouseRightButtonUp += new MouseButtonEventHandler(icon_MouseRightButtonUp);

            GradientStopCollection myGradientStopCollection1 = new GradientStopCollection();
            myGradientStopCollection1.Add(new GradientStop(Colors.WhiteSmoke, 0.0));
            myGradientStopCollection1.Add(new GradientStop(Colors.Honeydew, 0.8));
            fileBrush1.GradientStops = myGradientStopCollection1;

            GradientStopCollection myGradientStopCollection2 = new GradientStopCollection();
            myGradientStopCollection2.Add(new GradientStop(Colors.OrangeRed, 0.0));
            myGradientStopCollection2.Add(new GradientStop(Colors.DarkRed, 0.8));
            fileBrush2.GradientStops = myGradientStopCollection2;

            file.MouseLeftButtonDown += new MouseButtonEventHandler(file_MouseLeftButtonDown);
        }


        /// <summary>
        /// Add connector line to node
        /// </summary>
        /// <param name="connector"></param>
        public void SetEndingConnector(Line connector)
        {
            // This does not move the line; its end follows the icon from the next AdjustConnectors
            // call.
            endingConnector = connector;
        }


        /// <summary>
        /// Remove highlight manually
        /// </summary>
        public void Deselect()
        {
            file.Foreground = Brushes.DarkSlateGray;
            file.Background = fileBrush1;
        }
    }
}
