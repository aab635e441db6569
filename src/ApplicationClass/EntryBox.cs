using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// Box for one PDF entry in the literature panel
    /// </summary>
    public class EntryBox : GroupBox
    {
        public EntryBox(ProjectPDFEntry pdfEntry)
        {
            this.PdfEntry = pdfEntry;
            Initialize();
            AddChildren();
            Deselect();
        }

        public EventHandler OnSelection;            // select box when it is clicked
        public EventHandler OnDeletion;             // delete entry when the delete button is clicked


        StackPanel header = new StackPanel();       // file name, canvas marker and delete button
        Rectangle canvasMarker = new Rectangle();   // shows that the entry has an icon on the canvas
        Button deleteButton = new Button();
        StackPanel fields = new StackPanel();       // text boxes with their captions
        TextBox titleBox = new TextBox();
        TextBox authorsBox = new TextBox();
        TextBox yearBox = new TextBox();
        bool dragReady;                             // left button went down on the box itself
        Point dragStart;

        // brushes
        LinearGradientBrush boxBrush1 = new LinearGradientBrush();
        LinearGradientBrush boxBrush2 = new LinearGradientBrush();


        #region getters and setters

        public ProjectPDFEntry PdfEntry { get; private set; }

        public string Title { get { return PdfEntry.Title; } }

        public string Authors { get { return PdfEntry.Authors; } }

        public int? Year { get { return PdfEntry.PublishingYear; } }

        public DateTime CreationDate { get { return PdfEntry.CreationDate; } }

        #endregion


        #region events

        /// <summary>
        /// Select on click, and get ready to drag the entry onto the canvas
        /// </summary>
        private void box_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnSelection != null)
                OnSelection.Invoke(this, null);
            Select(null, null);

            dragReady = true;
            dragStart = e.GetPosition(this);
        }


        /// <summary>
        /// Start dragging the entry once the mouse has moved far enough
        /// </summary>
        private void box_MouseMove(object sender, MouseEventArgs e)
        {
            Vector distance = e.GetPosition(this) - dragStart;
            if (dragReady && e.LeftButton == MouseButtonState.Pressed
                && (Math.Abs(distance.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(distance.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                dragReady = false;
                DragDrop.DoDragDrop(this, new DataObject("Entry", PdfEntry), DragDropEffects.Link);
            }
        }


        private void box_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragReady = false;
        }


        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnDeletion != null)
                OnDeletion.Invoke(this, null);
        }


        private void titleBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            PdfEntry.ChangeTitle(titleBox.Text);
        }


        private void authorsBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            PdfEntry.ChangeAuthors(authorsBox.Text);
        }


        /// <summary>
        /// Save a whole number as the year, anything else as no year
        /// </summary>
        private void yearBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int year;
            if (int.TryParse(yearBox.Text, out year))
                PdfEntry.ChangePublishingYear(year);
            else
                PdfEntry.ChangePublishingYear(null);
        }


        /// <summary>
        /// Show whether the entry has an icon on the canvas
        /// </summary>
        private void pdfEntry_HasCanvasIcon_Changed(object sender, EventArgs e)
        {
            canvasMarker.Visibility = PdfEntry.HasCanvasIcon ? Visibility.Visible : Visibility.Hidden;
        }

        #endregion


        /// <summary>
        /// Invert colors manually when selected
        /// </summary>
        public void Select(object sender, EventArgs e)
        {
            Foreground = Brushes.WhiteSmoke;
            Background = boxBrush2;
        }


        /// <summary>
        /// Remove highlight manually
        /// </summary>
        public void Deselect()
        {
            Foreground = Brushes.DarkSlateGray;
            Background = boxBrush1;
        }


        /// <summary>
        /// Create header (marker, file name, delete button) and the text boxes with their captions
        /// </summary>
        private void AddChildren()
        {
            // create marker like the canvas icon
            canvasMarker.Width = 10;
            canvasMarker.Height = 10;
            canvasMarker.Margin = new Thickness(0, 0, 4, 0);
            canvasMarker.ToolTip = "Has an icon on the canvas";
            canvasMarker.Fill = boxBrush2;
            pdfEntry_HasCanvasIcon_Changed(null, null);

            deleteButton.Content = "x";
            deleteButton.FontSize = 9;
            deleteButton.Width = 16;
            deleteButton.Height = 16;
            deleteButton.Padding = new Thickness(0);
            deleteButton.Margin = new Thickness(4, 0, 0, 0);
            deleteButton.ToolTip = "Delete the entry and its PDF file";

            header.Orientation = Orientation.Horizontal;
            header.Children.Add(canvasMarker);
            header.Children.Add(new TextBlock { Text = PdfEntry.FileName, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });
            header.Children.Add(deleteButton);
            Header = header;

            AddField("Title", titleBox, PdfEntry.Title);
            AddField("Authors", authorsBox, PdfEntry.Authors);
            AddField("Year", yearBox, PdfEntry.PublishingYear.ToString());
            Content = fields;
            Margin = new Thickness(3);
        }


        /// <summary>
        /// Add a caption and its text box, showing the saved value
        /// </summary>
        private void AddField(string caption, TextBox textBox, string text)
        {
            fields.Children.Add(new TextBlock { Text = caption, FontSize = 10, Margin = new Thickness(0, 2, 0, 0) });
            textBox.Text = text;
            fields.Children.Add(textBox);
        }


        /// <summary>
        /// Initialize brushes and events on components
        /// </summary>
        private void Initialize()
        {
            GradientStopCollection myGradientStopCollection1 = new GradientStopCollection();
            myGradientStopCollection1.Add(new GradientStop(Colors.WhiteSmoke, 0.0));
            myGradientStopCollection1.Add(new GradientStop(Colors.Honeydew, 0.8));
            boxBrush1.GradientStops = myGradientStopCollection1;

            GradientStopCollection myGradientStopCollection2 = new GradientStopCollection();
            myGradientStopCollection2.Add(new GradientStop(Colors.OrangeRed, 0.0));
            myGradientStopCollection2.Add(new GradientStop(Colors.DarkRed, 0.8));
            boxBrush2.GradientStops = myGradientStopCollection2;

            MouseLeftButtonDown += new MouseButtonEventHandler(box_MouseLeftButtonDown);
            MouseMove += new MouseEventHandler(box_MouseMove);
            MouseLeftButtonUp += new MouseButtonEventHandler(box_MouseLeftButtonUp);
            deleteButton.Click += new RoutedEventHandler(deleteButton_Click);
            titleBox.TextChanged += new TextChangedEventHandler(titleBox_TextChanged);
            authorsBox.TextChanged += new TextChangedEventHandler(authorsBox_TextChanged);
            yearBox.TextChanged += new TextChangedEventHandler(yearBox_TextChanged);
            PdfEntry.HasCanvasIcon_Changed += new EventHandler(pdfEntry_HasCanvasIcon_Changed);
        }
    }
}
