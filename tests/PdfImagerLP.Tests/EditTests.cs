/*
 * Edits documents and writes them out: image-only PDFs built from rendered pages, inserted and
 * removed pages, incremental and whole saves, the appearance of free text annotations and the
 * display title flag. Each test writes into its own temporary folder. Results are checked by
 * reopening the written file with Reopen, which leaves that file as the open document for the
 * calls that follow.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    public class EditTests : Licensed
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and its own
        /// copy of the sample.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;
        private readonly string sample = TestPdf.Write(TestPdf.Sample());

        private string Out(string name) { return Path.Combine(dir, name); }

        // the page count and each page's media box size of a written file: "2: 200x100 612x792"
        private string Reopen(string path)
        {
            // Any open document is closed first, since OpenDoc returns -5 while one is open. For
            // example, a two-page file with media boxes 0 0 200 100 and 0 0 612 792 gives "2:
            // 200x100 612x792".
            imager.CloseDoc();
            int count = imager.OpenDoc(path);
            return count + ":" + string.Concat(Enumerable.Range(1, count).Select(n =>
            {
                imager.GetPageBoundary(n, BoundaryBox.MEDIA_BOX, out _, out float l, out float b, out float r, out float t);
                return " " + (r - l) + "x" + (t - b);
            }));
        }

        [Fact]
        public void ImagePdfsHoldThePagePictures()
        {
            imager.OpenDoc(sample);
            // A single page written with 36 as second argument uses Flate-compressed pictures, yet
            // the page still reopens as 1400x1000.
            Assert.Equal(0, imager.CreatePDF(2, 36, 0, Out("one.pdf")));
            Assert.Contains("/FlateDecode", File.ReadAllText(Out("one.pdf"), Encoding.Latin1));
            // The whole-document call with these arguments stores the pictures with DCTDecode.
            Assert.Equal(0, imager.CreatePDFFile(72, 80, Out("all.pdf")));
            Assert.Contains("/DCTDecode", File.ReadAllText(Out("all.pdf"), Encoding.Latin1));
            // Pages are written in array order; with an extra leading argument of 1 only page 3,
            // the first in the array, ends up in the file.
            Assert.Equal(0, imager.CreatePDFArray(new[] { 3, 1 }, 0, 0, Out("array.pdf")));
            Assert.Equal(0, imager.CreatePDFArray(new[] { 3, 1, 2 }, 1, 0, 0, Out("array1.pdf")));
            // The first call creates append.pdf and the second adds page 1 after page 3.
            Assert.Equal(0, imager.AppendToPDF(3, 0, 0, Out("append.pdf")));
            Assert.Equal(0, imager.AppendToPDF(1, 0, 50, Out("append.pdf")));
            // An invalid page gives -13 and leaves no file behind.
            Assert.Equal(-13, imager.CreatePDF(4, 0, 0, Out("bad.pdf")));
            Assert.False(File.Exists(Out("bad.pdf")));

            Assert.Equal("1: 1400x1000", Reopen(Out("one.pdf")));
            Assert.Equal("3: 612x792 1400x1000 200x100", Reopen(Out("all.pdf")));
            Assert.Equal("2: 200x100 612x792", Reopen(Out("array.pdf")));
            Assert.Equal("1: 200x100", Reopen(Out("array1.pdf")));
            Assert.Equal("2: 200x100 612x792", Reopen(Out("append.pdf")));
            imager.CloseDoc();
        }

        [Fact]
        public void PagesAreInsertedRemovedAndSaved()
        {
            imager.OpenDoc(sample);
            // Trace: starting with pages A B C, inserting at 2 gives A N1 B C, inserting at 5 (one
            // past the end) appends N2, and removing 1 leaves N1 B C N2.
            Assert.Equal(0, imager.InsertPage(2, 300, 400, 90));
            Assert.Equal(0, imager.InsertPage(5, 100, 50, 0));
            Assert.Equal(0, imager.RemovePage(1));
            // With four pages, 6 is beyond count plus one and gives -13, and page 0 cannot be
            // removed.
            Assert.Equal(-13, imager.InsertPage(6, 100, 100, 0));
            Assert.Equal(-13, imager.RemovePage(0));
            Assert.Equal(0, imager.SavePDF(Out("edited.pdf")));
            Assert.Equal("4: 300x400 595x842 200x100 100x50", Reopen(Out("edited.pdf")));
            // The inserted page keeps its 90-degree rotation through the save.
            imager.GetPageRotation(1, out int rotate);
            Assert.Equal(90, rotate);
            imager.CloseDoc();
        }

        [Fact]
        public void IncrementalSaveAppendsARevision()
        {
            imager.OpenDoc(sample);
            // A freshly written file has one revision.
            Assert.Equal(1, imager.CountDocumentUpdates());
            Assert.Equal(0, imager.SetSetIncrementalUpdate(true));
            imager.InsertPage(4, 100, 100, 0);
            Assert.Equal(0, imager.SavePDF(Out("update.pdf")));
            byte[] original = File.ReadAllBytes(sample), saved = File.ReadAllBytes(Out("update.pdf"));
            // The saved file starts with every byte of the original, so the incremental save only
            // appended data.
            Assert.Equal(original, saved.Take(original.Length));
            Assert.StartsWith("4:", Reopen(Out("update.pdf")));
            // Reopening shows two revisions, and the title from the first revision is still read.
            Assert.Equal(2, imager.CountDocumentUpdates());
            Assert.Equal("Sample title", imager.GetTitle());

            // SaveLastPDF writes the four-page document as a file with a single revision.
            Assert.Equal(0, imager.SaveLastPDF(Out("last.pdf")));
            Assert.StartsWith("4:", Reopen(Out("last.pdf")));
            Assert.Equal(1, imager.CountDocumentUpdates());
            // With incremental update off, SavePDF writes the document whole, as one revision.
            imager.IncrementalUpdate = false;
            imager.SavePDF(Out("whole.pdf"));
            Reopen(Out("whole.pdf"));
            Assert.Equal(1, imager.CountDocumentUpdates());
            imager.CloseDoc();
            // a linearized file's first-page section is no revision
            imager.OpenDoc(TestPdf.Write(TestPdf.Linearized()));
            Assert.Equal(1, imager.CountDocumentUpdates());
            imager.CloseDoc();
        }

        [Fact]
        public void FreeTextAnnotationsTakeTheAppearance()
        {
            imager.OpenDoc(sample);
            // With no arguments the call returns 0, and a colour array of five values is refused
            // with -22.
            Assert.Equal(0, imager.AlternateAnnotFreeText());
            Assert.Equal(-22, imager.AlternateAnnotFreeText("Helv", 12, new double[5]));
            // the font is written as a name; with no colour given, the annotation's colour stays
            Assert.Equal(1, imager.AlternateAnnotFreeText("MS Gothic", 9.5));
            imager.SavePDF(Out("plain.pdf"));
            Assert.Contains("/DA (/MS#20Gothic 9.5 Tf 0 g)", File.ReadAllText(Out("plain.pdf"), Encoding.Latin1));
            // Three colour values are written as an rg operator, with 1.0 and 0.0 written as 1 and
            // 0.
            Assert.Equal(1, imager.AlternateAnnotFreeText("Helv", 12, new[] { 1.0, 0.5, 0.0 }));
            imager.SavePDF(Out("colour.pdf"));
            string text = File.ReadAllText(Out("colour.pdf"), Encoding.Latin1);
            Assert.Contains("/DA (/Helv 12 Tf 1 0.5 0 rg)", text);
            // The link annotation is written out unchanged next to the free text ones.
            Assert.Contains("/Subtype /Link", text);
            imager.CloseDoc();
        }

        [Fact]
        public void DisplayTitleFlagIsSetReadAndRemoved()
        {
            imager.OpenDoc(sample);
            // The sample asks for the document title to be shown in the title bar.
            Assert.Equal(0, imager.GetDisplayTitleFlag(out bool flag));
            Assert.True(flag);
            Assert.Equal(0, imager.SetDisplayTitleFlag(false));
            Assert.False(imager.DisplayTitleFlag);
            imager.SavePDF(Out("off.pdf"));
            // After DeleteTitleFlag the property reads true again, while off.pdf, saved before the
            // delete, still reads false once reopened.
            Assert.Equal(0, imager.DeleteTitleFlag());
            Assert.True(imager.DisplayTitleFlag);
            Reopen(Out("off.pdf"));
            Assert.False(imager.DisplayTitleFlag);
            // Setting the property is seen by GetDocumentInfo as DISPLAY_TITLEBAR_FLAG 1.
            imager.DisplayTitleFlag = true;
            imager.GetDocumentInfo(DocumentOpt.DISPLAY_TITLEBAR_FLAG, out int shown);
            Assert.Equal(1, shown);
            imager.CloseDoc();
            // With no document open the setter returns -9.
            Assert.Equal(-9, imager.SetDisplayTitleFlag(true));
        }
    }
}
