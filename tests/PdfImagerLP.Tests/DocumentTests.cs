/*
 * Exercises the document side of PdfImager against a generated three-page sample, an encrypted
 * file in the test data folder and blank documents made by OpenNewDoc. It covers opening from a
 * path or from bytes, passwords, document info codes, form fields, page geometry, optional content
 * and the font list. Every test works on the imager inherited from Licensed and closes each
 * document it opened, because a second open without CloseDoc returns -5. Results come back as int
 * codes: a page count, a flag sum or 0 on success, and a negative value on failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    public class DocumentTests : Licensed
    {
        /// <summary>
        /// The tests expect this file to need a password, to open with "user" as user password or
        /// "owner" as owner password, and to report a 256-bit key.
        /// </summary>
        private static readonly string Encrypted = Path.Combine(AppContext.BaseDirectory, "data", "encrypted.pdf");

        [Fact]
        public void InitFileAndDataCountTheFontFilesOfTheirFolders()
        {
            // A fresh temporary folder makes the count depend only on the files written here.
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "a.ttf"), "");
            File.WriteAllText(Path.Combine(folder, "b.OTF"), "");
            File.WriteAllText(Path.Combine(folder, "c.txt"), "");
            string xml = "<init><folder>" + folder + "</folder></init>";
            string init = Path.Combine(folder, "init.xml");
            File.WriteAllText(init, xml);
            // Two files count: the extension test ignores case, so b.OTF counts, while c.txt and
            // init.xml do not.
            Assert.Equal(2, imager.LoadInitFile(init));
            // Loading the same XML as data returns 0 rather than the font count.
            Assert.Equal(0, imager.LoadInitData(xml));

            // A missing init file gives -2, and an empty one gives -3 because there is no XML to
            // read.
            Assert.Equal(-2, imager.LoadInitFile(Path.Combine(folder, "missing.xml")));
            File.WriteAllText(init, "");
            Assert.Equal(-3, imager.LoadInitFile(init));
        }

        [Fact]
        public void OpenDocCountsPagesAndCloses()
        {
            // The sample has three pages, so OpenDoc returns 3.
            string sample = TestPdf.Write(TestPdf.Sample());
            Assert.Equal(3, imager.OpenDoc(sample));
            // The first document is still open, so this call returns -5 and the CloseDoc that
            // follows is required before the next open.
            Assert.Equal(-5, imager.OpenDoc(sample));
            imager.CloseDoc();
            Assert.Equal(1, imager.OpenDoc(TestPdf.Write(TestPdf.Plain(100, 50)), null));
            imager.CloseDoc();
            // For the unencrypted sample only 32 is set: accessibility is allowed and neither
            // print bit is set.
            Assert.Equal(32, imager.OpenDocUsage(sample, null, 1));
            imager.CloseDoc();
        }

        [Fact]
        public void EncryptedFileOpensOnlyWithItsPassword()
        {
            // Without a password, or with a wrong one, the open fails with -8.
            Assert.Equal(-8, imager.OpenDoc(Encrypted));
            Assert.Equal(-8, imager.OpenDoc(Encrypted, "wrong"));
            // The user password alone opens the single page, and the info calls then report that a
            // password is required and that the key is 256 bits.
            Assert.Equal(1, imager.OpenDoc(Encrypted, "user"));
            imager.GetDocumentInfo(DocumentOpt.ACCESS_REQUIRE_PASSWORD_FLAG, out int needed);
            imager.GetDocumentInfo(DocumentOpt.ENCRYPTED_KEY_LENGTH, out int bits);
            Assert.Equal((1, 256), (needed, bits));
            imager.CloseDoc();
            // Owner and user password together also open the file.
            Assert.Equal(1, imager.OpenDoc(Encrypted, "owner", "user"));
            imager.CloseDoc();
            // print prohibited (bits 1 and 7), accessibility allowed (bit 5)
            Assert.Equal(2 | 32 | 128, imager.OpenDocUsage(Encrypted, "user", 1));
            imager.CloseDoc();
        }

        [Fact]
        public void OpenErrorsGiveTheirCodes()
        {
            // A missing path gives -63 and a file that is not a PDF gives -7.
            Assert.Equal(-63, imager.OpenDoc("/nonexistent/file.pdf"));
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not a pdf");
            Assert.Equal(-7, imager.OpenDoc(text));
            // After the failed open no document is held, so CloseDoc throws; its message holds
            // FFFFFFF7, which is -9 written as 32-bit hex, the same code GetPageCount returns
            // next.
            var ex = Assert.Throws<InvalidOperationException>(() => imager.CloseDoc());
            Assert.Contains("FFFFFFF7", ex.Message);
            Assert.Equal(-9, imager.GetPageCount());
        }

        [Fact]
        public void OpenMemDocReadsBytes()
        {
            byte[] sample = TestPdf.Sample();
            // The length is passed separately as a uint, here the whole array.
            Assert.Equal(3, imager.OpenMemDoc(sample, (uint)sample.Length));
            imager.CloseDoc();
            byte[] encrypted = File.ReadAllBytes(Encrypted);
            Assert.Equal(-8, imager.OpenMemDoc(encrypted, (uint)encrypted.Length));
            // From memory, the owner password with a null user password is enough to open the
            // file.
            Assert.Equal(1, imager.OpenMemDoc(encrypted, (uint)encrypted.Length, "owner", null));
            imager.CloseDoc();
            Assert.Equal(2 | 32 | 128, imager.OpenMemDocUsage(encrypted, (uint)encrypted.Length, "user", 1));
            // A document opened from bytes has no file name, so FILE_NAME returns -25.
            Assert.Equal(-25, imager.GetDocumentInfo(DocumentOpt.FILE_NAME, out byte[] none));
            imager.CloseDoc();
        }

        [Fact]
        public void OpenNewDocMakesOnePage()
        {
            // A new document always has one page, and its media box and rotation take the width,
            // height and angle given.
            Assert.Equal(1, imager.OpenNewDoc(300, 200, 90));
            imager.GetPageBoundary(1, BoundaryBox.MEDIA_BOX, out _, out _, out _, out float right, out float top);
            imager.GetPageRotation(1, out int rotate);
            Assert.Equal((300f, 200f, 90), (right, top, rotate));
            imager.CloseDoc();
        }

        [Fact]
        public void DocumentInfoIsReadFromTheDocument()
        {
            string sample = TestPdf.Write(TestPdf.Sample());
            imager.OpenDoc(sample);
            var codes = new[] { DocumentOpt.PDF_VERSION, DocumentOpt.ENCRYPTED_KEY_LENGTH, DocumentOpt.HAS_FORM,
                DocumentOpt.HAS_COMMENT, DocumentOpt.HAS_EMBEDDED_FILE, DocumentOpt.DISPLAY_TITLEBAR_FLAG,
                DocumentOpt.HIDE_TOOLBAR_FLAG, DocumentOpt.HIDE_MENUBAR_FLAG, DocumentOpt.ACCESS_REQUIRE_PASSWORD_FLAG };
            // Each code is read into an int in array order and compared against the expected value
            // for that position: version 20, no key, form, comment and embedded file present,
            // title bar shown, toolbar hidden, menu bar not hidden and no password.
            var values = codes.Select(c => { imager.GetDocumentInfo(c, out int v); return v; }).ToArray();
            Assert.Equal(new[] { 20, 0, 1, 1, 1, 1, 1, 0, 0 }, values);
            // A raw int code is accepted as well, and 1201 returns the same 20 as PDF_VERSION.
            Assert.Equal(0, imager.GetDocumentInfo(1201, out int version));
            Assert.Equal(20, version);

            imager.GetDocumentInfo(DocumentOpt.FILE_NAME, out byte[] name);
            imager.GetDocumentInfo(DocumentOpt.LOCAL_PATH, out byte[] path);
            // String values come back as UTF-16 bytes: FILE_NAME holds only the file name and
            // LOCAL_PATH holds the full path as opened.
            Assert.Equal(Path.GetFileName(sample), Encoding.Unicode.GetString(name));
            Assert.Equal(sample, Encoding.Unicode.GetString(path));
            // The method and the property give the same title, and the metadata bytes from
            // GetMetadata match the DocumentMetadata property.
            Assert.Equal("Sample title", imager.GetTitle());
            Assert.Equal("Sample title", imager.DocumentTitle);
            Assert.Equal(3, imager.DocumentPageCount);
            Assert.True(imager.GetMetadata(out byte[] metadata) > 0);
            Assert.Contains("xmpmeta", Encoding.UTF8.GetString(imager.DocumentMetadata));
            Assert.Equal(metadata, imager.DocumentMetadata);

            // a code of the wrong kind gives what the C# code returns
            Assert.Equal(-2147483626, imager.GetDocumentInfo(DocumentOpt.FILE_NAME, out int _));
            Assert.Equal(-2147483626, imager.GetDocumentInfo(DocumentOpt.PDF_VERSION, out byte[] _));
            imager.CloseDoc();

            // A new document has an empty title, null metadata, -25 from GetMetadata and 0 for
            // HAS_FORM.
            imager.OpenNewDoc(100, 100, 0);
            Assert.Equal("", imager.GetTitle());
            Assert.Null(imager.DocumentMetadata);
            Assert.Equal(-25, imager.GetMetadata(out _));
            imager.GetDocumentInfo(DocumentOpt.HAS_FORM, out int form);
            Assert.Equal(0, form);
            imager.CloseDoc();
        }

        [Fact]
        public void FormFieldsComeInOrderThenNoData()
        {
            imager.OpenDoc(TestPdf.Write(TestPdf.Sample()));
            // The first call starts the walk and each Next call gives the following field, in
            // document order.
            var first = imager.InteractiveFormFirstData();
            var second = imager.InteractiveFormNextData();
            var box = imager.InteractiveFormNextData();
            var list = imager.InteractiveFormNextData();
            var end = imager.InteractiveFormNextData();
            // Nested fields come back under dotted names, a check box gives its on value and a
            // list with several choices gives them comma-joined.
            Assert.Equal((0, "name", "Taro"), (first.Result, first.Name, first.Value));
            Assert.Equal((0, "address.city", "Kyoto"), (second.Result, second.Name, second.Value));
            Assert.Equal(("agree", "Yes", "pick", "a,b"), (box.Name, box.Value, list.Name, list.Value));
            // The call after the last field returns -25, and on a document without a form the
            // first call already returns -25.
            Assert.Equal(-25, end.Result);
            imager.CloseDoc();
            imager.OpenNewDoc(100, 100, 0);
            Assert.Equal(-25, imager.InteractiveFormFirstData().Result);
            imager.CloseDoc();
        }

        [Fact]
        public void PageGeometryAppliesInheritanceAndDefaults()
        {
            imager.OpenDoc(TestPdf.Write(TestPdf.Sample()));
            // Page 1 has no crop box, so the crop box is read as the media box 0 0 612 792 with
            // user unit 1.
            imager.GetPageBoundary(1, BoundaryBox.CROP_BOX, out float unit, out float l, out float b, out float r, out float t);
            Assert.Equal((1f, 0f, 0f, 612f, 792f), (unit, l, b, r, t));
            // reading the picture's size adds no crop box
            Assert.Equal(612, imager.GetPicturePixelX(1));
            // The raw call reports only boxes that are present, so the crop box gives -25 while
            // the media box is found.
            Assert.Equal(-25, imager.GetPageRawBoundary(1, BoundaryBox.CROP_BOX, out _, out _, out _, out _, out _));
            Assert.Equal(0, imager.GetPageRawBoundary(1, BoundaryBox.MEDIA_BOX, out _, out _, out _, out r, out _));
            Assert.Equal(612f, r);

            // Page 2 has user unit 2 and an art box of 10 20 510 720.
            imager.GetPageBoundary(2, BoundaryBox.ART_BOX, out unit, out l, out b, out r, out t);
            Assert.Equal((2f, 10f, 20f, 510f, 720f), (unit, l, b, r, t));
            // The box code may also be passed as an int.
            imager.GetPageBoundary(2, (int)BoundaryBox.TRIM_BOX, out _, out l, out _, out _, out _);
            Assert.Equal(20f, l);
            imager.GetPageRawBoundary(2, (int)BoundaryBox.TRIM_BOX, out _, out _, out _, out _, out t);
            Assert.Equal(700f, t);
            // Page 2 is turned by 90 degrees.
            imager.GetPageRotation(2, out int rotate);
            Assert.Equal(90, rotate);

            // 500 x 700 pt crop box, user unit 2, turned by 90 degrees, at 72 dpi
            Assert.Equal(0, imager.GetPicturePixel(2, out int x, out int y));
            Assert.Equal((1400, 1000), (x, y));
            Assert.Equal((200, 100), (imager.GetPicturePixelX(3), imager.GetPicturePixelY(3)));

            // Page 4 of three and page 0 are both out of range and give -13.
            Assert.Equal(-13, imager.GetPageBoundary(4, BoundaryBox.MEDIA_BOX, out _, out _, out _, out _, out _));
            Assert.Equal(-13, imager.GetPageRotation(0, out _));
            Assert.Equal(-13, imager.GetPicturePixelX(4));
            imager.CloseDoc();
        }

        [Fact]
        public void OptionalContentGroupsReadAndChange()
        {
            imager.OpenDoc(TestPdf.Write(TestPdf.Sample()));
            Assert.Equal(2, imager.GetOcgCount());
            OcgData[] data = imager.GetOcgData();
            // Layer A is on and Layer B is off.
            Assert.Equal(("Layer A", 1, "Layer B", 0), (data[0].name, data[0].state, data[1].name, data[1].state));
            OcgUsage[] usage = imager.GetOcgUsage();
            // Usage entries line up with the data entries by id; Layer B has -1 in all three usage
            // fields.
            Assert.Equal((data[0].id, 0, 1, -1), (usage[0].id, usage[0].view, usage[0].print, usage[0].export));
            Assert.Equal((-1, -1, -1), (usage[1].view, usage[1].print, usage[1].export));

            // SetOcgState takes the whole array back with its edited states, and the next
            // GetOcgData shows them.
            data[0].state = 0;
            data[1].state = 1;
            Assert.Equal(0, imager.SetOcgState(data));
            data = imager.GetOcgData();
            Assert.Equal((0, 1), (data[0].state, data[1].state));
            imager.CloseDoc();

            imager.OpenNewDoc(100, 100, 0);
            // With no groups the count is 0 and GetOcgData returns null rather than an empty
            // array.
            Assert.Equal(0, imager.GetOcgCount());
            Assert.Null(imager.GetOcgData());
            imager.CloseDoc();
        }

        [Fact]
        public void FontListHasEachFontOnce()
        {
            imager.OpenDoc(TestPdf.Write(TestPdf.Sample()));
            // Each font appears once with its type and embed flag, including a font that comes
            // from the form.
            var fonts = imager.GetFontList().Select(f => (f.Name, f.Type, f.EmbedFlg)).ToArray();
            Assert.Equal(new[] { ("Helvetica", 1, 0), ("Embedded", 2, 1), ("Composite", 3, 1), ("InForm", 1, 0) }, fonts);
            imager.CloseDoc();
            imager.OpenNewDoc(100, 100, 0);
            // A document without fonts gives an empty list, not null.
            Assert.Empty(imager.GetFontList());
            imager.CloseDoc();
        }
    }
}
