/*
 * Builds small PDF files as byte arrays for tests and can save them to temporary files. Add and
 * AddStream store object bodies, and each body's place in the list becomes its object number.
 * Build then writes the bodies in that order, records where each one starts, and ends with either
 * a classic cross-reference table and trailer or a cross-reference stream object, then startxref.
 * Call Build only after every Add, because the "n 0 R" references inside the bodies depend on the
 * order the objects were added. Sample, Linearized and Plain each use one instance to assemble a
 * fixed document.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TalvoDor.PdfImagerLP.Tests
{
    // Writes the small PDFs that the tests need: objects numbered from 1 in the order added
    // (a null body leaves its number free), with a cross-reference table, or a cross-reference stream.
    public class TestPdf
    {
        /// <summary>
        /// Entry i holds the body of object i+1, and a null entry marks a free object number.
        /// </summary>
        private readonly List<string> objects = new List<string>();

        public int Add(string body)
        {
            objects.Add(body);
            // The new count is the number just assigned, so the third Add returns 3.
            return objects.Count;
        }

        public int AddStream(string dictionary, string data)
        {
            // /Length counts characters, which equals the byte count only because Build encodes as
            // Latin-1, one byte per character up to U+00FF.
            return Add("<< " + dictionary + " /Length " + data.Length + " >>\nstream\n" + data + "\nendstream");
        }

        public byte[] Build(int root, int info = 0, bool xrefStream = false)
        {
            var text = new StringBuilder("%PDF-1.7\n");
            var offsets = new List<int>();
            foreach (var body in objects)
            {
                // The builder's length is a character count that serves as a byte offset under
                // Latin-1, and -1 marks a free object.
                offsets.Add(body == null ? -1 : text.Length);
                if (body != null)
                {
                    // Right after the offset is added, offsets.Count is this object's 1-based
                    // number.
                    text.Append(offsets.Count).Append(" 0 obj\n").Append(body).Append("\nendobj\n");
                }
            }
            // /Size counts entry 0 and every object, plus the cross-reference stream object when
            // one is written; Sample's 27 objects give 28, or 29 with a stream.
            string trailer = "/Size " + (objects.Count + (xrefStream ? 2 : 1)) + " /Root " + root + " 0 R"
                + (info > 0 ? " /Info " + info + " 0 R" : "");
            // This is where the "xref" keyword or the stream object starts, and both startxref and
            // the stream's own row use it.
            int xref = text.Length;
            if (xrefStream)
            {
                // Each row is 7 bytes written as 14 hex digits to match /W [1 4 2]: a type byte, 4
                // bytes, then 2 bytes. Row 0 is type 0 (free) with generation ffff.
                var rows = new StringBuilder("0000000000ffff");
                foreach (int offset in offsets)
                {
                    // A free row is type 0 with generation 1, and an in-use row is type 1 with the
                    // offset and generation 0, so offset 9 gives "01000000090000".
                    rows.Append(offset < 0 ? "00000000000001" : "01" + offset.ToString("x8") + "0000");
                }
                // The last row describes the stream object itself, number objects.Count + 1, at
                // offset xref.
                rows.Append("01").Append(xref.ToString("x8")).Append("0000");
                string hex = rows.ToString();
                // The trailer keys go into the stream dictionary, and /Length adds 1 for the ">"
                // end marker that ASCIIHexDecode reads.
                text.Append(objects.Count + 1).Append(" 0 obj\n<< /Type /XRef ").Append(trailer)
                    .Append(" /W [1 4 2] /Filter /ASCIIHexDecode /Length ").Append(hex.Length + 1)
                    .Append(" >>\nstream\n").Append(hex).Append(">\nendstream\nendobj\n");
            }
            else
            {
                // Every classic entry is exactly 20 bytes: a 10-digit offset, a space, a 5-digit
                // generation, a space, f or n, a space and a newline.
                text.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
                foreach (int offset in offsets)
                {
                    text.Append(offset < 0 ? "0000000000 00001 f \n" : offset.ToString("D10") + " 00000 n \n");
                }
                text.Append("trailer\n<< ").Append(trailer).Append(" >>\n");
            }
            text.Append("startxref\n").Append(xref).Append("\n%%EOF\n");
            // Latin-1 keeps one byte per character, so the recorded offsets match the bytes
            // returned.
            return Encoding.Latin1.GetBytes(text.ToString());
        }

        public static string Write(byte[] pdf)
        {
            // The random name keeps parallel tests apart, and nothing here deletes the file.
            string path = Path.Combine(Path.GetTempPath(), "pdfimager-" + Path.GetRandomFileName() + ".pdf");
            File.WriteAllBytes(path, pdf);
            return path;
        }

        // Three pages: 612 x 792 (inherited), 595 x 842 with a crop box, /Rotate 90 and
        // /UserUnit 2, and 200 x 100 with a form XObject and an image that qpdf does not decode;
        // fonts, form fields, annotations, optional content, metadata, a title, a catalog
        // /Version later than the header, and a free object number (27).
        public static byte[] Sample(bool xrefStream = false)
        {
            var pdf = new TestPdf();
            // The object numbers referenced here, such as 6 0 R and 12 0 R, rely on the order of
            // the Add calls below.
            pdf.Add("<< /Type /Catalog /Version /2.0 /Pages 2 0 R /AcroForm << /Fields [6 0 R 7 0 R 23 0 R 24 0 R] >>"
                + " /OCProperties << /OCGs [10 0 R 11 0 R] /D << /OFF [11 0 R] >> >> /Metadata 12 0 R"
                + " /ViewerPreferences << /HideToolbar true >> /Names << /EmbeddedFiles << /Names [(a.txt) 20 0 R] >> >> >>");
            pdf.Add("<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 /MediaBox [0 0 612 792]"
                + " /Resources << /Font << /F1 13 0 R /F2 14 0 R >> >> >>");
            pdf.Add("<< /Type /Page /Parent 2 0 R /Contents 9 0 R /Annots [8 0 R 19 0 R 6 0 R] >>");
            pdf.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /CropBox [10 20 510 720]"
                + " /TrimBox [20 30 500 700] /Rotate 90 /UserUnit 2 >>");
            pdf.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /Font << /F3 16 0 R /F1 13 0 R >> /XObject << /X1 25 0 R /Im1 26 0 R >> >> >>");
            pdf.Add("<< /FT /Tx /T (name) /V (Taro) /Subtype /Widget /Rect [0 0 10 10] /P 3 0 R >>");
            pdf.Add("<< /FT /Tx /T (address) /Kids [18 0 R] >>");
            pdf.Add("<< /Type /Annot /Subtype /FreeText /Rect [0 0 100 20] /Contents (note) /DA (/Helv 10 Tf 0 g) >>");
            pdf.AddStream("", "BT /F1 12 Tf 72 720 Td (Hello) Tj ET");
            pdf.Add("<< /Type /OCG /Name (Layer A) /Usage << /Print << /PrintState /ON >> /View << /ViewState /OFF >> >> >>");
            pdf.Add("<< /Type /OCG /Name (Layer B) >>");
            pdf.AddStream("/Type /Metadata /Subtype /XML", "<x:xmpmeta xmlns:x='adobe:ns:meta/'/>");
            pdf.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            pdf.Add("<< /Type /Font /Subtype /TrueType /BaseFont /Embedded /FontDescriptor 15 0 R >>");
            pdf.Add("<< /Type /FontDescriptor /FontName /Embedded /FontFile2 17 0 R >>");
            pdf.Add("<< /Type /Font /Subtype /Type0 /BaseFont /Composite /Encoding /Identity-H /DescendantFonts [<< /Type /Font /Subtype /CIDFontType2 /BaseFont /Composite /FontDescriptor 15 0 R >>] >>");
            pdf.AddStream("", "font");
            pdf.Add("<< /FT /Tx /T (city) /V (Kyoto) /Parent 7 0 R >>");
            pdf.Add("<< /Type /Annot /Subtype /Link /Rect [0 0 10 10] >>");
            pdf.Add("<< /Type /Filespec /F (a.txt) /EF << /F 22 0 R >> >>");
            pdf.Add("<< /Title (Sample title) /Author (Tests) >>");
            pdf.AddStream("/Type /EmbeddedFile", "attached");
            pdf.Add("<< /FT /Btn /T (agree) /V /Yes >>");
            pdf.Add("<< /FT /Ch /T (pick) /Ff 2097152 /V [(a) (b)] >>");
            pdf.AddStream("/Type /XObject /Subtype /Form /BBox [0 0 10 10] /Resources << /Font << /F9"
                + " << /Type /Font /Subtype /Type1 /BaseFont /InForm >> >> >>", "BT /F9 9 Tf (In) Tj ET");
            pdf.AddStream("/Type /XObject /Subtype /Image /Width 10 /Height 1 /ColorSpace /DeviceGray"
                + " /BitsPerComponent 8 /Filter [/ASCIIHexDecode /DCTDecode]", "4142004344207461696C>");
            // This leaves object 27 free, so it gets a free entry in either cross-reference form.
            pdf.Add(null);
            // Object 1 is the catalog, and /Info points at object 21, the title dictionary.
            return pdf.Build(1, 21, xrefStream);
        }

        // One page, linearized: the linearization dictionary is the first object, and the
        // first-page section of the cross-reference follows it (in its body, which no reader parses).
        public static byte[] Linearized()
        {
            var pdf = new TestPdf();
            // Build adds its own "endobj" after this text, so object 1 contains two of them, while
            // the real table still holds true offsets.
            pdf.Add("<< /Linearized 1 /N 1 >>\nendobj\nxref\n0 0\ntrailer\n<< /Size 5 >>\nstartxref\n0\n%%EOF");
            pdf.Add("<< /Type /Catalog /Pages 3 0 R >>");
            pdf.Add("<< /Type /Pages /Kids [4 0 R] /Count 1 >>");
            pdf.Add("<< /Type /Page /Parent 3 0 R /MediaBox [0 0 100 100] >>");
            // The root is object 2 because object 1 holds the linearization dictionary.
            return pdf.Build(2);
        }

        // One page of the given size, nothing else.
        public static byte[] Plain(int width, int height)
        {
            var pdf = new TestPdf();
            pdf.Add("<< /Type /Catalog /Pages 2 0 R >>");
            pdf.Add("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
            // The integers are written into /MediaBox exactly as given.
            pdf.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " " + height + "] >>");
            return pdf.Build(1);
        }
    }
}
