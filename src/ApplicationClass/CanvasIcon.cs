using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

namespace PhaseIt
{
    /// <summary>
    /// Base for icons dragged on the concept canvas. A subclass must assign icon and hook its mouse
    /// handlers before dragging works. The position is kept twice, in iconPosition and in
    /// DataInstance.CanvasIconPosition, and the two are updated together.
    /// </summary>
    public abstract class CanvasIcon : Canvas
    {
        protected Canvas canvasConcept;                 // canvas from pageConcept
        protected PageConcept pageConcept;              // page concept
        protected System.Windows.Shapes.Shape icon;     // icon
        protected bool captured;                        // whether is 'dragged'
        protected bool moved;                           // whether has been moved => dragging
        protected Point iconPosition;                   // icon position
        protected Point oldPosition;                    // icon position
        protected Line endingConnector;                 // connector going from parent to icon
        protected List<Line> startingConnectors = new List<Line>();  // connectors coming out of icon to children

        public double NodeHeight = 100;     // default node height
        public double NodeWidth = 100;      // default node width
        public Point Delta = new Point();   // (used for dragging)

        public EventHandler OnCreateNewElement;     // create icons
        public EventHandler OnParentMove;           // move children with parents
        public EventHandler OnIsMoved;              // move parents with children

        DataInstance dataInstance;                  // data instance for the icon (used in PageConcept)


        /// <summary>
        /// Create canvas icon, pass in its data 'instance'
        /// </summary>
        /// <param name="dataInstance"></param>
        /// <param name="canvasConcept"></param>
        /// <param name="pageConcept"></param>
        public CanvasIcon(DataInstance dataInstance, Canvas canvasConcept, PageConcept pageConcept)
        {
            // DataInstance must be set first, because its CanvasIconPosition is read below. A null
            // instance throws there.
            this.DataInstance = dataInstance;               // uses setter to save position in project

            this.canvasConcept = canvasConcept;             // save references
            this.pageConcept = pageConcept;

            // Canvas.Left/Top are set only here. Later drags move the icon through
            // RenderTransform, so these attached values keep the construction-time position.
            iconPosition = this.DataInstance.CanvasIconPosition;     // add Canvas location
            SetTop(this, iconPosition.Y);
            SetLeft(this, iconPosition.X);
        }


        /// <summary>
        /// Get center of node
        /// Used to attach/start lines
        /// </summary>
        public virtual Point NodeCenter
        {
            get
            {
                // The Y offset is a fixed 25, the middle of a 50-unit top band, not NodeHeight /
                // 2. For example, position (100, 40) with width 150 gives a centre of (175, 65).
                return new Point(iconPosition.X + NodeWidth / 2, iconPosition.Y + 25);
            }
        }

        #region getters and setters

        public DataInstance DataInstance
        {
            get { return dataInstance; }
            protected set { dataInstance = value; }
        }


        public System.Windows.Shapes.Shape Icon
        {
            get { return icon; }
        }


        public Line EndingConnector
        {
            get { return endingConnector; }
        }

        #endregion


        /// <summary>
        /// Start dragging
        /// </summary>
        protected void icon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            captured = true;
            // Capturing keeps MouseMove and MouseUp arriving at the icon when a fast drag leaves
            // its bounds.
            icon.CaptureMouse();
            // Positions are measured in canvasConcept coordinates, so this icon's own
            // RenderTransform doesn't skew them.
            oldPosition = Mouse.GetPosition(canvasConcept);
            Cursor = Cursors.Hand;
            e.Handled = true;
        }


        /// <summary>
        /// While dragging, move icon until it's released
        /// </summary>
        protected void icon_MouseMove(object sender, MouseEventArgs e)
        {
            if (captured)
            {
                Point point = Mouse.GetPosition(canvasConcept);

                // The offset builds up step by step: the old offset plus the pointer step since
                // the last event. An offset of 10 and a pointer going from 200 to 215 gives an
                // offset of 25.
                TranslateTransform translate = new TranslateTransform(
                    RenderTransform.Value.OffsetX + (point.X - oldPosition.X),
                    RenderTransform.Value.OffsetY + (point.Y - oldPosition.Y));
                RenderTransform = translate;

                // save icon position
                DataInstance.CanvasIconPosition = new Point(
                    iconPosition.X + (point.X - oldPosition.X),
                    iconPosition.Y + (point.Y - oldPosition.Y));
                iconPosition = DataInstance.CanvasIconPosition;

                // set delta to moving distance
                Delta.X = point.X - oldPosition.X;
                // Delta holds only this event's step, not the whole drag, so OnParentMove handlers
                // must apply it on every event.
                Delta.Y = point.Y - oldPosition.Y;
                // invoke event so children move with it as well
                if (OnParentMove != null)
                    OnParentMove.Invoke(this, null);

                // Set after Delta is computed, so the next event measures only its own step.
                oldPosition = point;
                AdjustConnectors();
                // A press that saw any movement will not create a new element on release.
                moved = true;
            }
        }


        /// <summary>
        /// Used to move parents with children
        /// </summary>
        public void icon_MoveChild(object sender, EventArgs e)
        {
            // convert sender to CanvasIcon
            CanvasIcon childIcon = sender as CanvasIcon;

            // sender must be a CanvasIcon; any other sender throws on childIcon.Delta.
            TranslateTransform translate = new TranslateTransform(
                    RenderTransform.Value.OffsetX + (childIcon.Delta.X),
                    RenderTransform.Value.OffsetY + (childIcon.Delta.Y));
            RenderTransform = translate;

            // save icon position
            DataInstance.CanvasIconPosition = new Point(
                iconPosition.X + (childIcon.Delta.X),
                iconPosition.Y + (childIcon.Delta.Y));
            // move Delta if parent restricts movement past 0
            Delta.X = DataInstance.CanvasIconPosition.X - iconPosition.X;
            // Delta is taken from the stored position against the old iconPosition. This must stay
            // before iconPosition is updated, or Delta becomes zero.
            Delta.Y = DataInstance.CanvasIconPosition.Y - iconPosition.Y;

            // Raised before iconPosition is updated, so handlers reading NodeCenter still see the
            // old position.
            if (OnIsMoved != null)
                OnIsMoved.Invoke(this, null);

            iconPosition = DataInstance.CanvasIconPosition;
            AdjustConnectors();
        }


        /// <summary>
        /// End of dragging / create new element
        /// </summary>
        protected virtual void icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // if icon was not moved at the end of drag, create new element next to previous
            if (!moved & captured)
            {
                // A press and release with no movement counts as a click and asks for a new
                // element.
                if (OnCreateNewElement != null)
                    OnCreateNewElement.Invoke(this, null);
            }
            // The flags are reset on every release, so the next press starts clean.
            moved = false;
            captured = false;
            icon.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;
            e.Handled = true;
        }


        /// <summary>
        /// Adjust connector lines (coming from/going to parent node)
        /// </summary>
        public void AdjustConnectors()
        {
            // This icon's centre is the end point of its parent's line and the start point of
            // every child line.
            if (endingConnector != null)
            {
                endingConnector.X2 = NodeCenter.X;
                endingConnector.Y2 = NodeCenter.Y;
            }
            if (startingConnectors.Count > 0)
            {
                foreach (Line connector in startingConnectors)
                {
                    connector.X1 = NodeCenter.X;
                    connector.Y1 = NodeCenter.Y;
                }
            }
        }


        /// <summary>
        /// Add connector to list of child lines 
        /// </summary>
        public void AddStartingConnector(Line connector)
        {
            // Duplicates are ignored, so each line is held and moved once.
            if (!startingConnectors.Contains(connector))
                startingConnectors.Add(connector);
        }


        /// <summary>
        /// Removes child
        /// </summary>
        public void RemoveStartingConnector(Line connector)
        {
            // Removing a line that isn't held does nothing.
            if (startingConnectors.Contains(connector))
                startingConnectors.Remove(connector);
        }
    }
}
