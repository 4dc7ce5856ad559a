// Stand-in for the DocX library (namespace Novacode), which the NuGet registry here does not serve.
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// An image embedded in a DocX document.
    /// </summary>
    public class Image
    {
        private readonly string relationshipId;
        private readonly string name;
        private readonly int width;
        private readonly int height;

        internal Image(string relationshipId, string name, int width, int height)
        {
            this.relationshipId = relationshipId;
            this.name = name;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A picture of the image at its own pixel size, for Paragraph.InsertPicture.
        /// </summary>
        public Picture CreatePicture()
        {
            return new Picture(relationshipId, name, width, height);
        }
    }

    /// <summary>
    /// An inline drawing of an embedded image.
    /// </summary>
    public class Picture
    {
        // English Metric Units per pixel at 96 pixels per inch.
        private const long EmusPerPixel = 9525;
        private static uint lastId;

        internal W.Drawing Drawing { get; private set; }

        internal Picture(string relationshipId, string name, int width, int height)
        {
            long cx = width * EmusPerPixel;
            long cy = height * EmusPerPixel;
            Drawing = new W.Drawing(
                new DW.Inline(
                    new DW.Extent { Cx = cx, Cy = cy },
                    new DW.DocProperties { Id = ++lastId, Name = name },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                    new A.Graphic(
                        new A.GraphicData(
                            new PIC.Picture(
                                new PIC.NonVisualPictureProperties(
                                    new PIC.NonVisualDrawingProperties { Id = 0U, Name = name },
                                    new PIC.NonVisualPictureDrawingProperties()),
                                new PIC.BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                                new PIC.ShapeProperties(
                                    new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                                    new A.PresetGeometry { Preset = A.ShapeTypeValues.Rectangle })))
                        { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })));
        }
    }
}
