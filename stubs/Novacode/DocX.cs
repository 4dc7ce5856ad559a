// Stand-in for the DocX library (namespace Novacode), which the NuGet registry here does not serve.
// It keeps only the members WorkflowPreview calls and hands the real work on to DocumentFormat.OpenXml.
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// A Word document built in memory and written to its path by Save.
    /// </summary>
    public class DocX
    {
        private readonly string path;
        private readonly MemoryStream stream = new MemoryStream();
        private readonly WordprocessingDocument package;
        private readonly W.Body body = new W.Body();

        private DocX(string path)
        {
            this.path = path;
            package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);
            package.AddMainDocumentPart().Document = new W.Document(body);
        }

        /// <summary>
        /// Starts an empty document that Save writes to path.
        /// </summary>
        public static DocX Create(string path)
        {
            return new DocX(path);
        }

        /// <summary>
        /// Appends a paragraph holding text, in the given formatting if any. Tracked insertions
        /// are not marked: the program always passes false for trackChanges.
        /// </summary>
        public Paragraph InsertParagraph(string text, bool trackChanges = false, Formatting formatting = null)
        {
            W.Run run = new W.Run(new W.Text(text) { Space = SpaceProcessingModeValues.Preserve });
            if (formatting != null)
            {
                run.PrependChild(formatting.ToRunProperties());
            }

            return new Paragraph(body.AppendChild(new W.Paragraph(run)));
        }

        /// <summary>
        /// Ends the current section; what follows starts a new section on a new page.
        /// </summary>
        public void InsertSectionPageBreak()
        {
            W.SectionProperties section = new W.SectionProperties(new W.SectionType { Val = W.SectionMarkValues.NextPage });
            body.AppendChild(new W.Paragraph(new W.ParagraphProperties(section)));
        }

        /// <summary>
        /// Embeds the image file in the document, ready for CreatePicture.
        /// </summary>
        public Image AddImage(string filename)
        {
            using (System.Drawing.Image picture = System.Drawing.Image.FromFile(filename))
            {
                string contentType = ImageCodecInfo.GetImageDecoders().First(codec => codec.FormatID == picture.RawFormat.Guid).MimeType;
                ImagePart part = package.MainDocumentPart.AddImagePart(contentType);
                using (FileStream data = File.OpenRead(filename))
                {
                    part.FeedData(data);
                }

                return new Image(package.MainDocumentPart.GetIdOfPart(part), Path.GetFileName(filename), picture.Width, picture.Height);
            }
        }

        /// <summary>
        /// Writes the document to the path given to Create.
        /// </summary>
        public void Save()
        {
            package.Dispose();
            File.WriteAllBytes(path, stream.ToArray());
        }
    }
}
