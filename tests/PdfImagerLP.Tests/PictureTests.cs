/*
 * Renders the sample's pages to files, encoded byte arrays, memory buffers and a panel, and checks
 * watermarks and page callbacks. The constructor opens the three-page sample for each test, and
 * Licensed.Dispose disposes the imager afterwards. Colour mode, resolution, transparency, TIFF
 * compression, watermarks and callbacks are settings held by the imager that stay in force for
 * later calls in the same test, so the order of the Set calls decides each result. At 72 dpi a
 * page gives one pixel per point times its user unit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    public class PictureTests : Licensed
    {
        /// <summary>
        /// Each test instance gets its own output folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public PictureTests()
        {
            // pages of 612 x 792, 1400 x 1000 (crop box, user unit 2, turned) and 200 x 100 pixels at 72 dpi
            imager.OpenDoc(TestPdf.Write(TestPdf.Sample()));
        }

        private string Out(string name) { return Path.Combine(dir, name); }

        // a 2 x 2 red picture
        private string RedPng()
        {
            string png = Out("red.png");
            // Four copies of 255,0,0 are flattened to 12 bytes, one 3-channel row-major 2 x 2
            // picture; each call overwrites red.png.
            imager.CreatePngFromPixels(Enumerable.Repeat(new byte[] { 255, 0, 0 }, 4).SelectMany(p => p).ToArray(), 2, 2, 3, png);
            return png;
        }

        [Fact]
        public void PageToPictWritesEachFormatAtItsSize()
        {
            // The default output is RGB, so the PNG has colour type 2 at the page's size.
            Assert.Equal(0, imager.CreatePict(1, Out("p1.png")));
            Assert.Equal((612, 792, 2), Images.Size(Out("p1.png")));
            // At 36 dpi, page 2's 1400 x 1000 halves to 700 x 500.
            Assert.Equal(0, imager.PageToPict(2, 36, 90, Out("p2.jpg")));
            Assert.Equal((700, 500, 3), Images.Size(Out("p2.jpg")));
            imager.SetPictureGray();
            // At 144 dpi, page 3's 200 x 100 doubles to 400 x 200; the resolution stays 144 for
            // the rest of this test.
            imager.SetPictureResolution(144);
            Assert.Equal(0, imager.PageToPict(3, 0, 0, Out("p3.bmp")));
            Assert.Equal((400, 200, 8), Images.Size(Out("p3.bmp")));
            imager.SetPictureBW();
            Assert.Equal(0, imager.PageToPict(3, 0, 0, Out("p3.tif")));
            Assert.Equal((400, 200, 1), Images.Size(Out("p3.tif")));
            // Transparency survives the switch back to RGB, so the PNG is RGBA (colour type 6).
            imager.SetPictureTransparent();
            imager.SetPictureRGB();
            imager.CreatePict(3, Out("clear.png"));
            Assert.Equal((400, 200, 6), Images.Size(Out("clear.png")));

            // The format comes from the extension, and .gif is refused with -23.
            Assert.Equal(-23, imager.CreatePict(1, Out("p1.gif")));
            Assert.Equal(-13, imager.CreatePict(4, Out("p4.png")));
            // A negative second argument gives -14 and a third argument above 100 gives -15.
            Assert.Equal(-14, imager.PageToPict(1, -1, 0, Out("p1.png")));
            Assert.Equal(-15, imager.PageToPict(1, 0, 101, Out("p1.jpg")));
            // A canvas 70000 pixels wide makes the render fail with -20.
            imager.SetCanvasSize(70000, 1);
            Assert.Equal(-20, imager.PageToPict(1, 0, 0, Out("wide.jpg")));
        }

        [Fact]
        public void ImageWatermarkIsPaintedUntilCleared()
        {
            // The 2 x 2 picture is scaled by 2 to 4 x 4 at (10, 20), covering x 10 to 13 and y 20
            // to 23, so (13, 23) is red and (14, 23) is white.
            imager.SetImageWatermark(RedPng(), 10, 20, 0, 2.0f, 2.0f, 1.0f);
            imager.CreatePictBufPage(3, out byte[] pixels, out int width, out _, out int n);
            // The buffer is packed with no row padding, so a pixel starts at (y * width + x) * n.
            int At(int x, int y) { return (y * width + x) * n; }
            Assert.Equal(new byte[] { 255, 0, 0 }, pixels.Skip(At(13, 23)).Take(3));
            Assert.Equal(new byte[] { 255, 255, 255 }, pixels.Skip(At(14, 23)).Take(3));
            imager.ClearWatermarkData();
            imager.SetImageWatermark(RedPng(), 0, 0, 1, 1.0f, 1.0f, 0.5f);
            imager.CreatePictBufPage(3, out pixels, out _, out _, out _);
            // At opacity 0.5 red over white gives 255, 0.5 * 255 = 127.5 rounded to 128, and 128.
            Assert.Equal(new byte[] { 255, 128, 128 }, pixels.Take(3));
            imager.ClearWatermarkData();
            // Once cleared, the blank page renders all white.
            imager.CreatePictBufPage(3, out pixels, out _, out _, out _);
            Assert.All(pixels, p => Assert.Equal(255, p));

            // a CMYK JPEG is painted in its RGB colours
            imager.SetImageWatermark(RedPng(), 0, 0, 0, 100.0f, 50.0f, 1.0f);
            imager.SetPictureCMYK();
            imager.PageToPict(3, 0, 0, Out("cmyk.jpg"));
            imager.ClearWatermarkData();
            imager.SetPictureRGB();
            Assert.Equal(0, imager.SetImageWatermark(Out("cmyk.jpg"), 0, 0, 0, 1.0f, 1.0f, 1.0f));
            imager.CreatePictBufPage(3, out pixels, out _, out _, out _);
            // A range is allowed because the JPEG is lossy and its colours pass through CMYK.
            Assert.True(pixels[0] > 250 && pixels[1] < 5 && pixels[2] < 5);
        }

        [Fact]
        public void PageToSvgHasThePageSize()
        {
            Assert.Equal(0, imager.PageToSvg(2, Out("p2.svg")));
            string svg = File.ReadAllText(Out("p2.svg"));
            // The SVG size in points is page 2's displayed size.
            Assert.Contains("width=\"1400pt\" height=\"1000pt\"", svg);
            Assert.Equal(-13, imager.PageToSvg(0, Out("p0.svg")));
        }

        [Fact]
        public void TiffCallsWriteOneImageAPage()
        {
            imager.SetTiffCompress(TiffCompressMode.TIFF_COMPRESS_LZW);
            Assert.Equal(0, imager.ConvertToTiff(Out("all.tif")));
            // Compression 5 is LZW and 8 is Deflate, as numbered by the TIFF standard; bits reads
            // the first sample value.
            Assert.Equal(new[] { (612, 792, 8, 5), (1400, 1000, 8, 5), (200, 100, 8, 5) }, Images.TiffPages(Out("all.tif")));
            imager.SetTiffCompress(TiffCompressMode.TIFF_COMPRESS_DEFLATE);
            Assert.Equal(0, imager.CreateAllToTiff(Out("all2.tif")));
            Assert.Equal(3, Images.TiffPages(Out("all2.tif")).Count(p => p.compression == 8));
            // The range is inclusive, so 2 to 3 gives two pages.
            Assert.Equal(0, imager.CreateTiffRange(2, 3, Out("range.tif")));
            Assert.Equal(new[] { 1400, 200 }, Images.TiffPages(Out("range.tif")).Select(p => p.width));
            Assert.Equal(0, imager.RangeToTiff(3, 3, 144, Out("range2.tif")));
            Assert.Equal((400, 200), Images.TiffPages(Out("range2.tif")).Select(p => (p.width, p.height)).Single());
            // Pages come in the order written, with ranges expanded: "3,1-2" gives 3, 1, 2.
            Assert.Equal(0, imager.CreateTiffMulti("3,1-2", Out("multi.tif")));
            Assert.Equal(new[] { 200, 612, 1400 }, Images.TiffPages(Out("multi.tif")).Select(p => p.width));
            Assert.Equal(0, imager.MultiPageToTiff("1,3", 36, Out("multi2.tif")));
            // At 36 dpi the widths halve: 612 to 306 and 200 to 100.
            Assert.Equal(new[] { 306, 100 }, Images.TiffPages(Out("multi2.tif")).Select(p => p.width));

            // A range running past the last page gives -13, an unreadable page list -22 and a
            // non-TIFF file name -23.
            Assert.Equal(-13, imager.CreateTiffRange(2, 4, Out("bad.tif")));
            Assert.Equal(-22, imager.CreateTiffMulti("x", Out("bad.tif")));
            Assert.Equal(-23, imager.CreateTiffMulti("1", Out("bad.png")));
        }

        [Fact]
        public void CreateAllToPictStacksThePages()
        {
            Assert.Equal(0, imager.CreateAllToPict(Out("all.bmp")));
            // The pages are stacked top to bottom: width is the widest page, 1400, and height is
            // 792 + 1000 + 100 = 1892.
            Assert.Equal((1400, 792 + 1000 + 100, 24), Images.Size(Out("all.bmp")));
        }

        [Fact]
        public void PictDataHoldsTheEncodedBytes()
        {
            // The format name is matched without regard to case, and the size comes back as ulong
            // or uint depending on the overload.
            Assert.Equal(0, imager.PageToPictData(3, 0, 0, "PNG", out ulong size, out byte[] png));
            Assert.Equal(("png", (ulong)png.Length), (Images.Format(png), size));
            Assert.Equal(0, imager.PageToPictData(3, 36, 50, "jpeg", out uint jsize, out byte[] jpeg));
            Assert.Equal(("jpeg", (uint)jpeg.Length), (Images.Format(jpeg), jsize));
            // Given a file path, the format follows its extension.
            Assert.Equal(0, imager.CreatePictData(3, Out("p3.tif"), out _, out byte[] tiff));
            Assert.Equal("tiff", Images.Format(tiff));
            Assert.Equal(0, imager.CreatePictData(3, "BMP", out _, out byte[] bmp));
            Assert.Equal(("bmp", 200), (Images.Format(bmp), BitConverter.ToInt32(bmp, 18)));
            // An unknown format gives -23 and a null array.
            Assert.Equal(-23, imager.PageToPictData(3, 0, 0, "gif", out size, out byte[] none));
            Assert.Null(none);
        }

        [Fact]
        public void MemoryPicturesByIndexAndPage()
        {
            Assert.Equal(0, imager.CreatePictBufPage(3, out byte[] pixels, out int w, out int h, out int n));
            // 200 x 100 pixels times 3 channels is 60000 bytes, all white on the blank page.
            Assert.Equal((200, 100, 3, 60000), (w, h, n, pixels.Length));
            Assert.All(pixels, p => Assert.Equal(255, p));

            Assert.Equal(0, imager.CreatePictBufPageRange(1, 3));
            // Stored pictures are indexed from 0, so index 1 holds page 2: 1400 * 1000 * 3 bytes.
            Assert.Equal(0, imager.GetPictFromMemIndex(1, out pixels, out w, out h, out n, out int page));
            Assert.Equal((1400, 1000, 3, 2, 1400 * 1000 * 3), (w, h, n, page, pixels.Length));
            Assert.Equal(0, imager.GetPictFromMemIndex(2, out pixels, out w, out _, out _));
            Assert.Equal(200, w);
            Assert.Equal(0, imager.GetPictFromMemPage(1, out pixels, out w, out h, out _));
            Assert.Equal((612, 792), (w, h));

            imager.SetPictureTransparent();
            // With a count of 2 only pages 3 and 1 are stored; each store replaces what was held,
            // so index 1 is now page 1 and index 2 fails.
            Assert.Equal(0, imager.CreatePictBufPageArray(new[] { 3, 1, 2 }, 2));
            Assert.Equal(0, imager.GetPictFromMem(out pixels, out w, out _, out n));
            // With transparency on, pictures have 4 channels and the blank page's first alpha byte
            // is 0.
            Assert.Equal((200, 4, 0), (w, n, pixels[3]));
            Assert.Equal(0, imager.GetPictFromMemIndex(1, out _, out w, out _, out _));
            Assert.Equal(612, w);
            Assert.NotEqual(0, imager.GetPictFromMemIndex(2, out _, out _, out _, out _));
            imager.SetPictureUntransparent();
            Assert.Equal(0, imager.CreatePictBufPageArray(new[] { 2 }));
            // Storing page 2 alone replaced the earlier set, so page 3 is no longer held and gives
            // -25.
            Assert.Equal(-25, imager.GetPictFromMemPage(3, out _, out _, out _, out _));

            Assert.Equal(0, imager.CreatePictMem(3));
            Assert.Equal(0, imager.CreatePictFromMemPage(3, Out("mem.png")));
            Assert.Equal((200, 100, 2), Images.Size(Out("mem.png")));
            // A page not held in memory gives -13 here, not -25.
            Assert.Equal(-13, imager.CreatePictFromMemPage(1, Out("mem1.png")));
            Assert.Equal(0, imager.FreePictMem());
            // Freeing twice, or reading after freeing, gives -24.
            Assert.Equal(-24, imager.FreePictMem());
            Assert.Equal(-24, imager.GetPictFromMem(out _, out _, out _, out _));
            Assert.Equal(-13, imager.CreatePictBufPageRange(3, 4));
        }

        [Fact]
        public void PictBufPageExGivesBgrRowsPadded()
        {
            imager.SetImageWatermark(RedPng(), 0, 0, 0, 1.0f, 1.0f, 1.0f);
            Assert.Equal(0, imager.CreatePictBufPageEx(3, 1, 16, out IntPtr pixels, out int w, out int h, out int stride, out int n));
            // Rows are padded to 16 bytes: 200 * 3 = 600 rounds up to 608.
            Assert.Equal((200, 100, 608, 3), (w, h, stride, n));
            var row = new byte[stride];
            // The buffer is native memory, so a row is copied out before FreePictBufEx releases
            // it.
            Marshal.Copy(pixels, row, 0, stride);
            imager.FreePictBufEx(pixels);
            // Bytes are B, G, R: pixel 1 is the red watermark as 0, 0, 255, and pixel 2 is white.
            Assert.Equal(new byte[] { 0, 0, 255, 255, 255, 255 }, row.Skip(3).Take(6));
        }

        [Fact]
        public void PngFromPixelsKeepsItsChannels()
        {
            // One channel gives a gray PNG (colour type 0), and four give RGBA (type 6).
            Assert.Equal(0, imager.CreatePngFromPixels(new byte[] { 0, 128 }, 2, 1, 1, Out("gray.png")));
            Assert.Equal((2, 1, 0), Images.Size(Out("gray.png")));
            Assert.Equal(0, imager.CreatePngFromPixelsAlpha(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 1, 2, 4, Out("rgba.png")));
            Assert.Equal((1, 2, 6), Images.Size(Out("rgba.png")));
            // The length matches 1 x 1 x 2, so it is the 2-channel layout that is refused with
            // -22.
            Assert.Equal(-22, imager.CreatePngFromPixels(new byte[] { 1, 2 }, 1, 1, 2, Out("bad.png")));
        }

        [Fact]
        public void PanelPaintsAndWrites()
        {
            // Panel calls fail with -24 until a panel exists, and CreatePanel fails with -24 while
            // one does.
            Assert.Equal(-24, imager.ClearPanel());
            Assert.Equal(-24, imager.PaintRectToPanel2(0, 0, 1, 1, 0, "#fff"));
            Assert.Equal(0, imager.CreatePanel(300, 200, PictureOpt.PICTURE_RGB));
            Assert.Equal(-24, imager.CreatePanel(10, 10, 0));
            Assert.Equal(0, imager.PaintRectToPanel(0, 0, 300, 200, 0, new byte[] { 0, 0, 255 }));
            imager.SetImageWatermark(RedPng(), 0, 0, 0, 1.0f, 1.0f, 1.0f);
            imager.CreatePictMem(3);
            // The memory picture of page 3, with its red 2 x 2 at the top left, is placed at (50,
            // 40), so (51, 41) is red and (60, 50) is white.
            Assert.Equal(0, imager.MemPictToPanel(50, 40, 1.0f));
            // A 10 x 10 part of the memory picture is placed at (0, 150) at half opacity over
            // blue: red gives 128, 0, 128 and white gives 128, 128, 255.
            Assert.Equal(0, imager.MemPictToPanelBBox(0, 150, 0.5, 0, 0, 10, 10));
            // The argument 2 draws a 2-pixel green border only, so (281, 181) is green and the
            // inside at (285, 185) stays blue.
            Assert.Equal(0, imager.PaintRectToPanel2(280, 180, 10, 10, 2, "#0f0"));
            Assert.Equal(0, imager.PanelToFile(Out("panel.bmp")));
            Assert.Equal((300, 200, 24), Images.Size(Out("panel.bmp")));
            Assert.Equal((0, 0, 255), Images.BmpPixel(Out("panel.bmp"), 10, 10));
            Assert.Equal((255, 0, 0), Images.BmpPixel(Out("panel.bmp"), 51, 41));
            Assert.Equal((255, 255, 255), Images.BmpPixel(Out("panel.bmp"), 60, 50));
            Assert.Equal((128, 0, 128), Images.BmpPixel(Out("panel.bmp"), 0, 150));
            Assert.Equal((128, 128, 255), Images.BmpPixel(Out("panel.bmp"), 5, 155));
            Assert.Equal((0, 255, 0), Images.BmpPixel(Out("panel.bmp"), 281, 181));
            Assert.Equal((0, 0, 255), Images.BmpPixel(Out("panel.bmp"), 285, 185));
            // A source part from x 150 with width 100 runs past the 200-pixel picture and gives
            // -22.
            Assert.Equal(-22, imager.MemPictToPanelBBox(0, 0, 1.0f, 150, 0, 100, 10));
            Assert.Equal(0, imager.ClearPanel());
            Assert.Equal(0, imager.PanelToFile(Out("clear.png")));
            Assert.Equal(0, imager.FreePanel());
            // Mode 1 makes a one-channel panel, written as a gray PNG.
            Assert.Equal(0, imager.CreatePanel(4, 4, 1));
            Assert.Equal(0, imager.PanelToFile(Out("gray.png")));
            Assert.Equal((4, 4, 0), Images.Size(Out("gray.png")));
            imager.FreePanel();
        }

        /// <summary>
        /// Receives page callbacks through its override once SetCallback(true) is called, with no
        /// delegate passed in.
        /// </summary>
        private class Listening : PdfImager
        {
            public readonly List<(int, int, int)> Heard = new List<(int, int, int)>();

            public Listening() : base("any key") { }

            public override void PagePictCreated(int index, int pageNumber, int error)
            {
                Heard.Add((index, pageNumber, error));
            }
        }

        /// <summary>
        /// NoInlining keeps the lambda inside this frame, so once it returns the caller holds no
        /// reference to the delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Register(List<int> heard)
        {
            imager.SetCallback((index, page, error) => heard.Add(page), false);
        }

        [Fact]
        public void CallbacksHearEachPage()
        {
            var heard = new List<int>();
            PagePictCreatedCB func = (index, page, error) => heard.Add(page);
            // The delegate hears page 2 from CreatePict, then 3 and 1 from the multi-page TIFF in
            // page-list order.
            Assert.Equal(0, imager.SetCallback(func, true));
            imager.CreatePict(2, Out("two.png"));
            imager.CreateTiffMulti("3,1", Out("multi.tif"));
            Assert.Equal(new[] { 2, 3, 1 }, heard);
            // With the option off nothing is heard, and after SetCallbackFunc clears the function,
            // turning the option back on still adds nothing.
            imager.SetPicture(PictureOpt.PAGE_PICT_CREATED_ENABLE_CALLBACK, 0);
            imager.CreateTiffMulti("3,1", Out("multi.tif"));
            Assert.Equal(0, imager.SetCallbackFunc(CallbackMode.PAGE_PICT_CREATED_CB, 0, null));
            imager.SetPicture(PictureOpt.PAGE_PICT_CREATED_ENABLE_CALLBACK, 1);
            imager.CreatePict(2, Out("two.png"));
            Assert.Equal(3, heard.Count);
            imager.SetPicture(PictureOpt.ONE_PAGE_CREATED_CALLBACK_ENABLE, false);

            // a delegate that the caller drops is still heard after a garbage collection
            var dropped = new List<int>();
            Register(dropped);
            // The collection runs after Register returns, so the pages reaching dropped show that
            // the imager itself keeps the delegate alive.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            imager.CreateTiffMulti("3,1", Out("multi.tif"));
            Assert.Equal(new[] { 3, 1 }, dropped);

            // a subclass hears through its PagePictCreated, whose delegate the garbage collector keeps
            var listening = new Listening();
            listening.SetCallback(true);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            listening.ConvertToTiff(Out("all.tif"));
            // The subclass hears index from 0, page number and error 0 for each page, and the
            // count stays 3 after CreatePict and after SetCallback(false).
            Assert.Equal(new[] { (0, 1, 0), (1, 2, 0), (2, 3, 0) }, listening.Heard);
            listening.CreatePict(1, Out("one.png"));
            Assert.Equal(3, listening.Heard.Count);
            listening.SetCallback(false);
            listening.CreatePictBufPageRange(1, 2);
            Assert.Equal(3, listening.Heard.Count);
            listening.Dispose();
        }
    }
}
