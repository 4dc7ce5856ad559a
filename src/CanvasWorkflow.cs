using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WorkflowPreview
{
    /// <summary>
    /// A Canvas that reports a desired size large enough to hold all of its positioned children,
    /// so that it can be placed inside a scrolling container.
    /// </summary>
    public class CanvasWorkflow : Canvas
    {
        /// <summary>
        /// Canvas normally reports a zero desired size, so a scrolling parent would never scroll;
        /// this sums each child's far edge instead.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desiredSize = new Size();

            foreach (UIElement child in this.Children)
            {
                // retrieve sizing of child
                double childX = Canvas.GetLeft(child);
                double childY = Canvas.GetTop(child);
                // A child with no Left or Top set is placed at 0 by Canvas, so NaN is treated as 0
                // here too.
                childX = double.IsNaN(childX) ? 0 : childX;
                childY = double.IsNaN(childY) ? 0 : childY;

                //get child desired size
                child.Measure(constraint);
                Size childSize = child.DesiredSize;

                // add to total desired size, if all values are valid
                if (!double.IsNaN(childSize.Width) && !double.IsNaN(childSize.Height))
                {
                    // the width and height is the left/top + the width or height
                    desiredSize.Width = Math.Max(desiredSize.Width, childX + childSize.Width);
                    // Only the farthest right and bottom edges count, e.g. a child at Left 100
                    // with width 50 needs width 150 even if others are smaller.
                    desiredSize.Height = Math.Max(desiredSize.Height, childY + childSize.Height);
                }
            }

            // pad some extra size
            desiredSize.Width += 10;
            // The 10 units of padding keep the last node off the scroll edge; an empty canvas
            // still reports 10 by 10.
            desiredSize.Height += 10;

            return desiredSize;
        }
    }
}
