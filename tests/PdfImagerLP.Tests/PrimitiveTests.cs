/*
 * Tests the native PDF object interface of PdfImagerLP through PrimitiveInterface. The sample PDF
 * comes from TestPdf and is written with either a classic cross-reference table or a
 * cross-reference stream. Tests open a handle with Open, then read, walk or edit objects, and
 * finish with CloseInterface. Show methods are checked against their String counterparts by
 * pointing the process's standard-output descriptor at a file with libc calls, so text written by
 * native code is caught too. The last test saves an edited document, reopens it, and checks how a
 * closed or unlicensed interface responds.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    /// <summary>
    /// SetLicensed is inherited from Licensed; once it is called with false, the native open
    /// returns IntPtr.Zero, as the last test checks.
    /// </summary>
    public class PrimitiveTests : Licensed
    {
        /// <summary>
        /// Opens the PDF at path and returns a native interface handle; the tests pass null as the
        /// password, and the result is IntPtr.Zero when opening fails.
        /// </summary>
        [DllImport("PdfImagerLP.dll")]
        private static extern IntPtr PrmOpenInterfaceA(string path, string password);

        /// <summary>
        /// POSIX descriptor calls used only by Captured to swap descriptor 1; they resolve only
        /// where a library named libc can be loaded.
        /// </summary>
        [DllImport("libc")]
        private static extern int open(string path, int flags, int mode);
        [DllImport("libc")]
        private static extern int dup(int fd);
        [DllImport("libc")]
        private static extern int dup2(int from, int to);
        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// The raw bytes are returned as well, so a test can compare the offsets the library
        /// reports with positions in the file it wrote.
        /// </summary>
        private PrimitiveInterface Open(bool xrefStream, out byte[] bytes)
        {
            bytes = TestPdf.Sample(xrefStream);
            IntPtr handle = PrmOpenInterfaceA(TestPdf.Write(bytes), null);
            // A failed open stops the test here instead of surfacing later as a zero handle passed
            // into every call.
            Assert.NotEqual(IntPtr.Zero, handle);
            return new PrimitiveInterface(handle);
        }

        // what the native side writes to standard output while the action runs
        private static string Captured(Action action)
        {
            // GetTempFileName creates the file, so the path exists before open returns a
            // descriptor for it.
            string path = Path.GetTempFileName();
            // saved is a duplicate of the current standard output, so it can be put back once the
            // action has run.
            int fd = open(path, 0x241, 0x1a4), saved = dup(1);
            // From here on, anything written to descriptor 1, including writes from native code,
            // goes to the temporary file.
            dup2(fd, 1);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps the test runner's own output working even if the
                // action throws; both spare descriptors are then closed, so repeated captures
                // leave none open.
                dup2(saved, 1);
                close(saved);
                close(fd);
            }
            // The file is read only after fd is closed and descriptor 1 restored.
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Checks that every Show call prints the same text its String counterpart returns, in call
        /// order, and that each output ends with one newline.
        /// </summary>
        [Fact]
        public void ShowPrintsTheText()
        {
            var prm = Open(false, out _);
            var page = prm.ObjectHandlePage(1);
            string shown = Captured(() =>
            {
                prm.ShowXref();
                prm.ShowTrailer();
                prm.ShowCatalog(true);
                prm.ShowDocumentInformation();
                prm.ShowPageTree(true);
                prm.ShowIndirectObject(9u);
                // A negative object number prints nothing at all, not even a newline, because the
                // expected text has no entry for it.
                prm.ShowIndirectObject(-9);
                // With the extra flags the object is printed in indented form with its stream; the
                // unsigned overload with no flags is printed unindented.
                prm.ShowIndirectObjectWithStream(9, true, true);
                prm.ShowIndirectObjectWithStream(9u);
                prm.ShowStream(9);
                prm.ShowStream(9u);
                prm.ShowObjectHandle(page, false, false, true);
            });
            // Rebuilds what ShowIndirectObjectWithStream prints by splicing the stream body,
            // between stream and endstream lines, in front of the closing endobj.
            string WithStream(bool pretty)
            {
                return prm.StringIndirectObject(9u, pretty).Replace("\nendobj", "\nstream\n" + prm.StringStream(9) + "\nendstream\nendobj");
            }
            // The join plus a trailing newline encodes the rule that each printing call adds
            // exactly one newline after its text.
            string expected = string.Join("\n", prm.StringXref(), prm.StringTrailer(), prm.StringCatalog(true),
                prm.StringDocumentInformation(), prm.StringPageTree(true), prm.StringIndirectObject(9u),
                WithStream(true), WithStream(false),
                prm.StringStream(9), prm.StringStream(9u), prm.StringObjectHandle(page, false, false, true)) + "\n";
            Assert.Equal(expected, shown);
            // every byte of a stream that holds a NUL
            Assert.Equal("AB\0CD tail\n", Captured(() => prm.ShowStream(26)));
            prm.CloseInterface();
        }

        [Fact]
        public void StringsGiveTheObjectsText()
        {
            var prm = Open(false, out _);
            Assert.Contains("/Root 1 0 R", prm.StringTrailer());
            // The true argument selects indented output, with one key per line indented two spaces
            // per nesting level, as the ViewerPreferences check shows.
            Assert.Contains("\n  /Root 1 0 R\n", prm.StringTrailer(true));
            // The out-parameter overloads return a value greater than zero on success and put the
            // text in the out string.
            Assert.True(prm.StringCatalog(false, out string catalog) > 0);
            Assert.Contains("/Type /Catalog", catalog);
            Assert.Contains("\n  /ViewerPreferences <<\n    /HideToolbar true\n  >>\n", prm.StringCatalog(true));
            prm.StringDocumentInformation(true, out string info);
            Assert.Contains("/Title (Sample title)", info);
            prm.StringPageTree(false, out string tree);
            Assert.Contains("/Count 3", tree);
            Assert.StartsWith("4 0 obj\n<< /CropBox [ 10 20 510 720 ]", prm.StringIndirectObject(4));
            Assert.True(prm.StringIndirectObject(9u, false, out string content) > 0);
            // Without the stream flag the object text stops at its dictionary; /Length 36 matches
            // the 36 characters of the Hello content returned next.
            Assert.Equal("9 0 obj\n<< /Length 36 >>\nendobj", content);
            Assert.Equal(36, prm.StringStream(9, out string stream));
            Assert.Equal("BT /F1 12 Tf 72 720 Td (Hello) Tj ET", stream);
            prm.StringStream(9u, out stream);
            Assert.Equal("BT /F1 12 Tf 72 720 Td (Hello) Tj ET", stream);

            // Contents is a reference, so by default it prints as 9 0 R. The three calls show the
            // second argument following the reference, the third adding the stream body, and the
            // fourth switching to indented form.
            var contents = prm.ObjectHandleDictionaryByString(prm.ObjectHandlePage(1), "Contents");
            Assert.Equal("9 0 R", prm.StringObjectHandle(contents));
            Assert.Equal("<< /Length 36 >>\nstream\nBT /F1 12 Tf 72 720 Td (Hello) Tj ET\nendstream",
                prm.StringObjectHandle(contents, true, true));
            Assert.True(prm.StringObjectHandle(contents, true, false, true, out string resolved) > 0);
            Assert.Equal("<<\n  /Length 36\n>>", resolved);

            // Object -1 returns -1 and the unknown number 999 returns -25, while the string
            // overloads give an empty string. Stream 0 returns -1, and object 4, which has no
            // stream, returns -25.
            Assert.Equal(-1, prm.StringIndirectObject(-1, false, out string none));
            Assert.Equal("", none + prm.StringIndirectObject(-1) + prm.StringIndirectObject(999));
            Assert.Equal(-25, prm.StringIndirectObject(999, false, out _));
            Assert.Equal(-1, prm.StringStream(0, out _));
            Assert.Equal(-25, prm.StringStream(4, out _));
            Assert.Equal("", prm.StringStream(4));
            prm.CloseInterface();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CrossReferenceComesFromTheFile(bool xrefStream)
        {
            var prm = Open(xrefStream, out byte[] bytes);
            // Latin1 maps each byte to one character, so string indexes below equal byte offsets
            // in the file.
            string text = Encoding.Latin1.GetString(bytes);
            // The offset is the line after the last startxref keyword; the 10 skips its nine
            // letters and the newline.
            int startxref = int.Parse(text.Substring(text.LastIndexOf("startxref") + 10).Split('\n')[0]);
            Assert.Equal(startxref, prm.GetXrefOffset());
            Assert.Equal(xrefStream ? 0 : 1, prm.IsXrefTable());
            // Only one of IsXrefTable and IsXrefStream reports 1. The stream form also gives
            // object 28 generation 0, and the table form gives 0, 0.
            Assert.Equal(xrefStream ? 1 : 0, prm.IsXrefStream(out int num, out int gen));
            Assert.Equal((xrefStream ? 28 : 0, 0), (num, gen));
            Assert.Equal(xrefStream ? 1 : 0, prm.IsXrefStream(out num));
            Assert.Equal(xrefStream ? 1 : 0, prm.IsXrefStream());
            Assert.True(prm.StringXref(out string xref) > 0);
            Assert.StartsWith(xrefStream ? "xref stream\n0 65535 f 0\n" : "xref\n0 65535 f 0\n", xref);

            PrmDocumentXref[] entries = xrefStream ? null : prm.XrefTable();
            // The out-parameter reader for the kind the file does not have returns -24; the entry
            // count is compared between the array-returning and out-parameter forms.
            Assert.Equal(xrefStream ? 0 : -24, prm.XrefStream(out PrmDocumentXref[] fromStream));
            Assert.Equal(xrefStream ? -24 : 0, prm.XrefTable(out PrmDocumentXref[] fromTable));
            entries = entries ?? fromStream;
            Assert.Equal(entries.Length, (fromTable ?? fromStream).Length);
            var nine = Array.Find(entries, e => e.Number == 9);
            // Object 9 is in use (type 1), and its offset is the first byte of 9 0 obj, one past
            // the newline found before it.
            Assert.Equal((0, 1, (long)text.IndexOf("\n9 0 obj") + 1), (nine.Generation, nine.Type, nine.Offset));
            // Entry 0 has generation 65535 and type 0, and object 27 is type 0 with generation 1
            // and offset 0.
            Assert.Equal((0, 65535, 0), (entries[0].Number, entries[0].Generation, entries[0].Type));
            var free = Array.Find(entries, e => e.Number == 27);
            Assert.Equal((27, 1, 0, 0L), (free.Number, free.Generation, free.Type, free.Offset));
            // The cross-reference stream form has object 28 too, so the highest number rises from
            // 27 to 28.
            Assert.Equal(xrefStream ? 28 : 27, prm.MaxObjectNumber());
            Assert.Equal((1, 0), (prm.IndirectObjectHasStream(9), prm.IndirectObjectHasStream(4u)));
            // IndirectObjectHasStream returns 1 or 0, -22 for a negative number and -25 for a
            // number the table does not hold.
            Assert.Equal((-22, -25), (prm.IndirectObjectHasStream(-1), prm.IndirectObjectHasStream(999)));
            prm.CloseInterface();
        }

        [Fact]
        public void HandlesWalkFromTheTrailerToThePages()
        {
            var prm = Open(true, out _);
            var trailer = prm.ObjectHandleTrailer();
            // Keys are found with or without the leading slash, as /Root here and Type below show,
            // and names are returned with the slash.
            var root = prm.ObjectHandleDictionaryByString(trailer, "/Root");
            Assert.Equal(0, prm.ObjectHandleReferenceToGeneration(root));
            var catalog = prm.ObjectHandleReferenceToObject(root);
            Assert.Equal("/Catalog", prm.ObjectHandleToName(prm.ObjectHandleDictionaryByString(catalog, "Type")));
            // Only a reference handle has a generation; the resolved catalog dictionary gives -22.
            Assert.Equal(-22, prm.ObjectHandleReferenceToGeneration(catalog));
            Assert.Equal(prm.StringObjectHandle(catalog), prm.StringObjectHandle(prm.ObjectHandleCatalog()));
            // Index 0 of ViewerPreferences is its single entry, HideToolbar true, as the indented
            // catalog text in the previous test shows.
            var hide = prm.ObjectHandleDictionaryValue(prm.ObjectHandleDictionaryByString(catalog, "ViewerPreferences"), 0);
            Assert.True(prm.ObjectHandleToBool(hide));

            var tree = prm.ObjectHandlePageTree();
            Assert.Equal(3, prm.ObjectHandleToInt(prm.ObjectHandleDictionaryByString(tree, "Count")));
            var kids = prm.ObjectHandleDictionaryByString(tree, "Kids");
            // ArrayLength and the general Length agree on arrays; Length also counts dictionary
            // entries and string characters below.
            Assert.Equal((3, 3), (prm.ObjectHandleArrayLength(kids), prm.ObjectHandleLength(kids)));
            var second = prm.ObjectHandleReferenceToObject(prm.ObjectHandleArrayValue(kids, 1));
            Assert.Equal(prm.StringObjectHandle(second), prm.StringObjectHandle(prm.ObjectHandlePage(2u)));

            var page = prm.ObjectHandlePage(2);
            // Page 2 has seven entries; key index 0 is CropBox and index 1 MediaBox, and signed
            // and unsigned indexes reach the same slots.
            Assert.Equal((7, 7), (prm.ObjectHandleDictionaryLength(page), prm.ObjectHandleLength(page)));
            var key = prm.ObjectHandleDictionaryKey(page, 1);
            Assert.Equal("/MediaBox", prm.ObjectHandleToName(key));
            Assert.Equal("/CropBox", prm.ObjectHandleToName(prm.ObjectHandleDictionaryKey(page, 0u)));
            var media = prm.ObjectHandleDictionaryByObject(page, key);
            Assert.Equal(595, prm.ObjectHandleToInt(prm.ObjectHandleArrayValue(media, 2u)));
            Assert.Equal(842f, prm.ObjectHandleToReal(prm.ObjectHandleArrayValue(prm.ObjectHandleDictionaryValue(page, 1), 3)));
            Assert.Equal(2f, prm.ObjectHandleToReal(prm.ObjectHandleDictionaryValue(page, 6u)));

            var title = prm.ObjectHandleDictionaryByString(prm.ObjectHandleDocumentInformation(), "Title");
            // ToStr returns the string text without parentheses, and Length counts its 12
            // characters, while StringObjectHandle keeps the parentheses, as (Taro) shows.
            Assert.Equal(("Sample title", 12), (prm.ObjectHandleToStr(title), prm.ObjectHandleLength(title)));
            Assert.Equal("/Type1", prm.ObjectHandleToName(prm.ObjectHandleDictionaryByString(prm.ObjectHandleIndirect(13), "Subtype")));
            Assert.Equal("(Taro)", prm.StringObjectHandle(prm.ObjectHandleDictionaryByString(prm.ObjectHandleIndirect(6u), "V")));

            // Negative indexes and a negative object number give null. For the handle returned for
            // a missing key, Length gives -22, String an empty string and ToStr null, and
            // ArrayLength on a dictionary gives -22.
            Assert.Null(prm.ObjectHandleIndirect(-1));
            Assert.Null(prm.ObjectHandleDictionaryKey(page, -1));
            Assert.Null(prm.ObjectHandleDictionaryValue(page, -1));
            Assert.Null(prm.ObjectHandleArrayValue(kids, -1));
            var missing = prm.ObjectHandleDictionaryByString(page, "Missing");
            Assert.Equal(-22, prm.ObjectHandleLength(missing));
            Assert.Equal("", prm.StringObjectHandle(missing));
            Assert.Null(prm.ObjectHandleToStr(missing));
            Assert.Equal(-22, prm.ObjectHandleArrayLength(page));
            prm.CloseInterface();
        }

        [Fact]
        public void StreamsAreReadAndReplaced()
        {
            var prm = Open(false, out _);
            var contents = prm.ObjectHandleDictionaryByString(prm.ObjectHandlePage(1), "Contents");
            // GetStream returns the decoded text, or returns the byte count and puts the data in
            // an out string or byte array.
            Assert.Equal("BT /F1 12 Tf 72 720 Td (Hello) Tj ET", prm.ObjectHandleGetStream(contents));
            Assert.Equal(36, prm.ObjectHandleGetStream(contents, out string text));
            Assert.Equal("BT /F1 12 Tf 72 720 Td (Hello) Tj ET", text);
            byte[] changed = Encoding.ASCII.GetBytes("BT /F1 24 Tf (Changed) Tj ET");
            // SetStream returns 0; its optional count keeps only that many leading bytes, so 5
            // leaves BT /F.
            Assert.Equal(0, prm.ObjectHandleSetStream(contents, changed));
            Assert.Equal(28, prm.ObjectHandleGetStream(contents, out byte[] bytes));
            Assert.Equal(changed, bytes);
            Assert.Equal(0, prm.ObjectHandleSetStream(contents, changed, 5));
            Assert.Equal("BT /F", prm.ObjectHandleGetStream(contents));
            // decoded as far as qpdf decodes: hexadecimal, but not DCT
            prm.ObjectHandleGetStream(prm.ObjectHandleIndirect(26), out bytes);
            Assert.Equal(Encoding.ASCII.GetBytes("AB\0CD tail"), bytes);

            var page = prm.ObjectHandlePage(1);
            // A page dictionary has no stream: the byte overload returns -22 with a null array,
            // the string overload an empty string, and SetStream returns -22.
            Assert.Equal(-22, prm.ObjectHandleGetStream(page, out bytes));
            Assert.Null(bytes);
            Assert.Equal("", prm.ObjectHandleGetStream(page));
            Assert.Equal(-22, prm.ObjectHandleSetStream(page, changed));
            prm.CloseInterface();
        }

        [Fact]
        public void DocumentIsSavedAndTheInterfaceClosedTwice()
        {
            var prm = Open(true, out _);
            var contents = prm.ObjectHandleDictionaryByString(prm.ObjectHandlePage(1), "Contents");
            prm.ObjectHandleSetStream(contents, Encoding.ASCII.GetBytes("q Q"));
            string saved = Path.GetTempFileName();
            // DocumentToFile returns 0 after writing the document with the q Q contents already
            // replaced.
            Assert.Equal(0, prm.DocumentToFile(saved));
            prm.CloseInterface();
            prm = null;
            // Dropping the wrapper and waiting for finalizers runs any finalizer on an interface
            // that CloseInterface already closed; the test only passes if that does not fail.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Reopening the saved file shows the replaced stream and the unchanged information
            // dictionary both survive the save.
            var again = new PrimitiveInterface(PrmOpenInterfaceA(saved, null));
            Assert.Equal("q Q", again.ObjectHandleGetStream(again.ObjectHandleDictionaryByString(again.ObjectHandlePage(1), "Contents")));
            Assert.Equal("Sample title", again.ObjectHandleToStr(again.ObjectHandleDictionaryByString(again.ObjectHandleDocumentInformation(), "Title")));
            again.CloseInterface();
            // On a closed interface, DocumentToFile returns -22 and StringTrailer an empty string.
            Assert.Equal(-22, again.DocumentToFile(saved));
            Assert.Equal("", again.StringTrailer());

            SetLicensed(false);
            Assert.Equal(IntPtr.Zero, PrmOpenInterfaceA(saved, null));
            // CloseInterface on a zero handle is expected to return without throwing.
            new PrimitiveInterface(IntPtr.Zero).CloseInterface();
        }
    }
}
