// Stand-in for the DocX library (namespace Novacode), which the NuGet registry here does not serve.
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// Horizontal alignment of a paragraph.
    /// </summary>
    public enum Alignment
    {
        left,
        center
    }

    /// <summary>
    /// A paragraph of a DocX document.
    /// </summary>
    public class Paragraph
    {
        private readonly W.Paragraph element;
        private Alignment alignment;

        internal Paragraph(W.Paragraph element)
        {
            this.element = element;
        }

        /// <summary>
        /// The paragraph's alignment, written into its properties when set.
        /// </summary>
        public Alignment Alignment
        {
            get { return alignment; }
            set
            {
                alignment = value;
                W.ParagraphProperties properties = element.ParagraphProperties ?? element.PrependChild(new W.ParagraphProperties());
                properties.Justification = new W.Justification { Val = value == Alignment.center ? W.JustificationValues.Center : W.JustificationValues.Left };
            }
        }

        /// <summary>
        /// Inserts the picture at the character index, before the first run that starts there or
        /// later (runs are not split), or at the end.
        /// </summary>
        public void InsertPicture(Picture picture, int index)
        {
            W.Run run = new W.Run(picture.Drawing.CloneNode(true));
            int start = 0;
            foreach (W.Run existing in element.Elements<W.Run>())
            {
                if (start >= index)
                {
                    existing.InsertBeforeSelf(run);
                    return;
                }

                start += existing.InnerText.Length;
            }

            element.AppendChild(run);
        }
    }
}
