using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WorkflowPreview
{
    /// <summary>
    /// Interaction logic for WorkflowNode.xaml
    /// </summary>
    public partial class WorkflowNode : UserControl
    {
        /// <summary>
        /// the lines from other nodes to this node
        /// </summary>
        public List<LineGeometry> EndLines
        {
            get;
            private set;
        }

        /// <summary>
        /// the lines from this node to other nodes
        /// </summary>
        public List<LineGeometry> StartLines
        {
            get;
            private set;
        }

        /// <summary>
        /// constructor to initialize the lists
        /// </summary>
        public WorkflowNode()
        {
            InitializeComponent();
            this.StartLines = new List<LineGeometry>();
            this.EndLines = new List<LineGeometry>();
        }

        /// <summary>
        /// Method for graphically linking this node to another node with a specific line. Also will add the line to the 
        /// StartLines of this node (adding connections outward) and to the EndLines of the target node (adding connections inward). Using the tail/head
        /// system allows the line to be drawn once and have both nodes have a copy of the line for connection graphing purposes that doesn't actually involve
        /// duplicating the line object.
        /// </summary>
        /// <param name="target">node to link to</param>
        /// <returns>LineGeometry connecting both nodes graphically</returns>
        public LineGeometry LinkTo(WorkflowNode target)
        {
            LineGeometry line = new LineGeometry();

            // add to both lists
            this.StartLines.Add(line);
            // The same LineGeometry instance goes in both lists, so moving either node can update
            // one shared line.
            target.EndLines.Add(line);

            // calculate the line graphically
            this.UpdateLayout();
            target.UpdateLayout();

            // Layout is forced first so ActualWidth and ActualHeight hold measured values; before
            // the first layout pass they are 0. The start sits a quarter across less 10, the end
            // 40 in from the target's right edge, both at mid height.
            line.StartPoint = new Point(Canvas.GetLeft(this) + (this.ActualWidth / 4) - 10, Canvas.GetTop(this) + (this.ActualHeight / 2));
            line.EndPoint = new Point(Canvas.GetLeft(target) + (target.ActualWidth) - 40, Canvas.GetTop(target) + (target.ActualHeight / 2));

            return line;
        }

        /// <summary>
        /// Unlike the other overload, this reuses a line supplied by the caller and joins the
        /// centres of both nodes; it always returns true.
        /// </summary>
        public bool LinkTo(WorkflowNode target, LineGeometry line)
        {
            // add to both lists
            this.StartLines.Add(line);
            target.EndLines.Add(line);

            // calculate the line graphically
            this.UpdateLayout();
            target.UpdateLayout();

            // Canvas.GetLeft and GetTop give NaN when a node has no position set, which would make
            // the points NaN.
            line.StartPoint = new Point(Canvas.GetLeft(this) + (this.ActualWidth / 2), Canvas.GetTop(this) + (this.ActualHeight / 2));
            line.EndPoint = new Point(Canvas.GetLeft(target) + (target.ActualWidth / 2), Canvas.GetTop(target) + (target.ActualHeight / 2));

            return true;         
        }

        #region public event

        /// <summary>
        /// MouseDown routed event of the node
        /// </summary>
        public event RoutedEventHandler NodeMouseDown
        {
            add { this.AddHandler(NodeMouseDownEvent, value); }
            remove { this.RemoveHandler(NodeMouseDownEvent, value); }
        }

        /// <summary>
        /// MouseEnter routed event of the node
        /// </summary>
        public event RoutedEventHandler NodeMouseEnter
        {
            add { this.AddHandler(NodeMouseEnterEvent, value); }
            remove { this.RemoveHandler(NodeMouseEnterEvent, value); }
        }

        /// <summary>
        /// MouseLeave routed event of the node
        /// </summary>
        public event RoutedEventHandler NodeMouseLeave
        {
            add { this.AddHandler(NodeMouseLeaveEvent, value); }
            remove { this.RemoveHandler(NodeMouseLeaveEvent, value); }
        }

        #endregion

        #region mouse event handlers

        /// <summary>
        /// on MouseDown, raise the NodeMouseDown event
        /// </summary>
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The raw mouse events are re-raised as the node's own bubbling events with this node
            // as source, so a parent can handle every node with one handler.
            this.RaiseEvent(new RoutedEventArgs(WorkflowNode.NodeMouseDownEvent, this));
        }

        /// <summary>
        /// on MouseEnter, raise the NodeMouseEnter event
        /// </summary>
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(WorkflowNode.NodeMouseEnterEvent, this));
        }

        /// <summary>
        /// on MouseLeave, raise the NodeMouseLeave event
        /// </summary>
        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(WorkflowNode.NodeMouseLeaveEvent, this));
        }

        #endregion
        /// <summary>
        /// mouse down event for Node object
        /// </summary>
        public static readonly RoutedEvent NodeMouseDownEvent = EventManager.RegisterRoutedEvent("NodeMouseDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WorkflowNode));

        /// <summary>
        /// mouse enter event for node object
        /// </summary>
        public static readonly RoutedEvent NodeMouseEnterEvent = EventManager.RegisterRoutedEvent("NodeMouseEnter", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WorkflowNode));

        /// <summary>
        /// mouse leave event for node object
        /// </summary>
        public static readonly RoutedEvent NodeMouseLeaveEvent = EventManager.RegisterRoutedEvent("NodeMouseLeave", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WorkflowNode));
    }
}
