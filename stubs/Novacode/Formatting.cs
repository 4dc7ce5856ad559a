// Stand-in for the DocX library (namespace Novacode), which the NuGet registry here does not serve.
using System.Globalization;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// Character formatting for an inserted paragraph; what is left unset keeps the document's default.
    /// </summary>
    public class Formatting
    {
        /// <summary>
        /// font of the text
        /// </summary>
        public System.Drawing.FontFamily FontFamily { get; set; }

        /// <summary>
        /// font size in points
        /// </summary>
        public double? Size { get; set; }

        /// <summary>
        /// how far the text is raised above the baseline, in points
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// bold text
        /// </summary>
        public bool Bold { get; set; }

        /// <summary>
        /// Word measures size and position in half-points.
        /// </summary>
        internal W.RunProperties ToRunProperties()
        {
            W.RunProperties properties = new W.RunProperties();
            if (FontFamily != null)
            {
                properties.RunFonts = new W.RunFonts { Ascii = FontFamily.Name, HighAnsi = FontFamily.Name, ComplexScript = FontFamily.Name };
            }

            if (Bold)
            {
                properties.Bold = new W.Bold();
            }

            if (Position != 0)
            {
                properties.Position = new W.Position { Val = (Position * 2).ToString(CultureInfo.InvariantCulture) };
            }

            if (Size.HasValue)
            {
                properties.FontSize = new W.FontSize { Val = ((int)(Size.Value * 2)).ToString(CultureInfo.InvariantCulture) };
            }

            return properties;
        }
    }
}
