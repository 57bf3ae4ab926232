/*
 * Tests the imager's rendering settings, reading back each value through GetLibraryInfo under its
 * PictureOpt code. Size settings are traced through GetPicturePixel on a generated page, and
 * out-of-range arguments are expected to return negative codes. Colour profiles, font names and
 * watermark arguments are checked for what they accept and reject. The imager field is inherited
 * from Licensed, and settings persist from call to call within a test, so each assertion depends
 * on the setters that ran before it in the same method.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    public class SettingsTests : Licensed
    {
        /// <summary>
        /// Asserting a 0 return means an unknown code fails here instead of yielding a value that
        /// was never set.
        /// </summary>
        private int Info(PictureOpt opt)
        {
            Assert.Equal(0, imager.GetLibraryInfo((int)opt, out int val));
            return val;
        }

        [Fact]
        public void EverySettingReadsBackUnderItsCode()
        {
            // Choosing a colour mode sets its own flag to 1 and clears the other modes, as GRAY
            // then RGB and later CMYK, DITHER, BW and RGB show.
            imager.SetPicture(PictureOpt.PICTURE_GRAY);
            Assert.Equal((1, 0), (Info(PictureOpt.PICTURE_GRAY), Info(PictureOpt.PICTURE_RGB)));
            imager.SetPicture(PictureOpt.COMPRESS_JPEG);
            imager.SetPicture(PictureOpt.JPEG_QUALITY, 55);
            // SetPicture accepts an enum or int code with int, float, double or bool values; float
            // 2.0 and double 3.0 read back as 2 and 3, and true as 1.
            imager.SetPicture((int)PictureOpt.THRESHOLD_BITONAL, 100);
            imager.SetPicture(PictureOpt.TEXT_ANTIALIAS, 2.0f);
            imager.SetPicture(PictureOpt.ANTIALIAS_LEVEL, 3.0);
            imager.SetPicture(PictureOpt.TRUNCATE_PAGE_BBOX, true);
            imager.SetPicture(PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH, 2);
            // XY_PIXEL_SIZE_MEM takes two values and stores them under PIXEL_SIZE_X and
            // PIXEL_SIZE_Y, 30 and 40.
            Assert.Equal(0, imager.SetPicture(PictureOpt.XY_PIXEL_SIZE_MEM, 30, 40));
            Assert.Equal(new[] { 1, 55, 100, 2, 3, 1, 2, 30, 40 }, new[] { Info(PictureOpt.COMPRESS_JPEG),
                Info(PictureOpt.JPEG_QUALITY), Info(PictureOpt.THRESHOLD_BITONAL), Info(PictureOpt.TEXT_ANTIALIAS),
                Info(PictureOpt.ANTIALIAS_LEVEL), Info(PictureOpt.TRUNCATE_PAGE_BBOX),
                Info(PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH), Info(PictureOpt.PIXEL_SIZE_X), Info(PictureOpt.PIXEL_SIZE_Y) });

            imager.SetPictureCMYK();
            Assert.Equal((1, 0), (Info(PictureOpt.PICTURE_CMYK), Info(PictureOpt.PICTURE_GRAY)));
            imager.SetPictureDither();
            Assert.Equal(1, Info(PictureOpt.PICTURE_DITHER));
            imager.SetPictureBW();
            Assert.Equal(1, Info(PictureOpt.PICTURE_BW));
            imager.SetPictureRGB();
            Assert.Equal((1, 0), (Info(PictureOpt.PICTURE_RGB), Info(PictureOpt.PICTURE_BW)));
            imager.SetPictureTransparent(true);
            Assert.Equal(1, Info(PictureOpt.TRANSPARENT_PICT));
            imager.SetPictureTransparent(false);
            Assert.Equal(0, Info(PictureOpt.TRANSPARENT_PICT));
            // With no argument, SetPictureTransparent turns transparency on.
            imager.SetPictureTransparent();
            Assert.Equal(1, Info(PictureOpt.TRANSPARENT_PICT));
            imager.SetPictureUntransparent();
            Assert.Equal(0, Info(PictureOpt.TRANSPARENT_PICT));

            // Named setters write the same codes: SetPictureQuality writes JPEG_QUALITY, CENTER
            // reads back as 4, the percent unit as 1, and LZW sets COMPRESS_LZW while clearing
            // COMPRESS_JPEG.
            imager.SetPictureResolution(150);
            imager.SetPictureQuality(80);
            imager.SetPicturePixelX(640);
            imager.SetPicturePixelY(480);
            imager.SetCanvasSize(800, 600);
            imager.SetCanvasOrigin(CanvasOrigin.CENTER);
            imager.SetPictureSize(50, 60, PictureUnit.PICTURE_UNIT_PERCENT);
            imager.SetTiffCompress(TiffCompressMode.TIFF_COMPRESS_LZW);
            imager.SetCid0GlyphMode(Cid0GlyphMode.CID0_GLYPH_NOTDEF);
            Assert.Equal(new[] { 150, 80, 640, 480, 800, 600, 4, 50, 60, 1, 1, 0, 2 }, new[] {
                Info(PictureOpt.RESOLUTION_DPI), Info(PictureOpt.JPEG_QUALITY), Info(PictureOpt.PIXEL_SIZE_X),
                Info(PictureOpt.PIXEL_SIZE_Y), Info(PictureOpt.CANVAS_X), Info(PictureOpt.CANVAS_Y),
                Info(PictureOpt.CANVAS_ORIGIN), Info(PictureOpt.PICTURE_XSIZE), Info(PictureOpt.PICTURE_YSIZE),
                Info(PictureOpt.PICTURE_SIZE_UNIT), Info(PictureOpt.COMPRESS_LZW), Info(PictureOpt.COMPRESS_JPEG),
                Info(PictureOpt.CID_0_GLYPH) });
            // The int overloads take raw values: origin 2 and unit 2 read back as 2, and TIFF mode
            // 2 sets COMPRESS_DEFLATE.
            imager.SetCanvasOrigin(2);
            imager.SetPictureSize(1, 2, 2);
            imager.SetTiffCompress(2);
            imager.SetCid0GlyphMode(1);
            Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { Info(PictureOpt.CANVAS_ORIGIN), Info(PictureOpt.PICTURE_SIZE_UNIT),
                Info(PictureOpt.COMPRESS_DEFLATE), Info(PictureOpt.CID_0_GLYPH) });

            // Fill-path antialiasing off reads 10 and on reads 8. After EnableFillPathAA, levels 4
            // then 9 leave 4 stored.
            imager.SetFillPathAADisable();
            Assert.Equal(10, Info(PictureOpt.FILL_PATH_AA));
            imager.SetFillPathAAEnable();
            Assert.Equal(8, Info(PictureOpt.FILL_PATH_AA));
            imager.DisableFillPathAA();
            Assert.Equal(10, Info(PictureOpt.FILL_PATH_AA));
            imager.EnableFillPathAA();
            imager.SetFillPathAALevel(4);
            imager.SetFillPathAALevel(9);
            imager.SetTextAALevel(6);
            Assert.Equal((4, 6), (Info(PictureOpt.FILL_PATH_AA), Info(PictureOpt.TEXT_ANTIALIAS_LEVEL)));

            imager.ThreadSplitPage = true;
            imager.ThreadSplitPageCount = 3;
            imager.ThreadEachPage = true;
            imager.ThreadEachPageCount = 2;
            // CreateBigTiffFlag can also be read under BIGTIFF_CREATION_FLAG, and
            // ThreadEachPageCount under LibraryOpt.THREAD_EACH_PAGE_COUNT.
            imager.CreateBigTiffFlag = 1;
            Assert.Equal((true, 3, true, 2, 1), (imager.ThreadSplitPage, imager.ThreadSplitPageCount,
                imager.ThreadEachPage, imager.ThreadEachPageCount, imager.CreateBigTiffFlag));
            Assert.Equal(1, Info(PictureOpt.BIGTIFF_CREATION_FLAG));
            imager.GetLibraryInfo(LibraryOpt.THREAD_EACH_PAGE_COUNT, out int each);
            Assert.Equal(2, each);
            imager.ThreadEachPage = false;
            Assert.False(imager.ThreadEachPage);

            Assert.Equal(Environment.ProcessorCount, imager.LogicalCPUCount);
            // MemoryState returns 0 and fills in a load no greater than 100 and available memory
            // no larger than the total.
            Assert.Equal(0, imager.MemoryState(out ulong load, out ulong total, out ulong avail));
            Assert.True(total > 0 && avail <= total && load <= 100);
        }

        [Fact]
        public void SizeSettingsChangeThePicture()
        {
            // The default resolution gives 144 by 72 pixels. Setting 144 dpi doubles that to 288
            // by 144, so the default behaves as 72 dpi.
            imager.OpenDoc(TestPdf.Write(TestPdf.Plain(144, 72)));
            imager.GetPicturePixel(1, out int x, out int y);
            Assert.Equal((144, 72), (x, y));
            imager.SetPictureResolution(144);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((288, 144), (x, y));
            // A 90-degree turn swaps the sides, giving 144 by 288.
            imager.SetPicture(PictureOpt.ROTATE_PAGE_IMAGE, 90);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((144, 288), (x, y));
            // an X resolution is the turned picture's width; a later resolution sets both directions
            imager.SetPicture(PictureOpt.RESOLUTION_XDPI, 72);
            Assert.Equal((72, 288), (imager.GetPicturePixelX(1), imager.GetPicturePixelY(1)));
            imager.SetPictureResolution(144);
            Assert.Equal(144, imager.GetPicturePixelX(1));
            imager.SetPicture(PictureOpt.ROTATE_PAGE_IMAGE, 0);
            // With the turn undone at 144 dpi, 50 by 25 percent of 288 by 144 gives 144 by 36; the
            // next step, one inch each way, gives 144 by 144.
            imager.SetPictureSize(50, 25, PictureUnit.PICTURE_UNIT_PERCENT);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((144, 36), (x, y));
            imager.SetPictureSize(1, 1, PictureUnit.PICTURE_UNIT_INCH);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((144, 144), (x, y));
            // A pixel width alone also scales the height of the square picture to 100; a later
            // pixel height changes only the height, to 30.
            imager.SetPicturePixelX(100);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((100, 100), (x, y));
            imager.SetPicturePixelY(30);
            imager.GetPicturePixel(1, out x, out y);
            Assert.Equal((100, 30), (x, y));
            // CANVAS_XY 50 turns 100 by 30 into 50 by 15, and SetCanvasSize then fixes both sides
            // at 400 by 300.
            imager.SetPicture(PictureOpt.CANVAS_XY, 50);
            Assert.Equal((50, 15), (imager.GetPicturePixelX(1), imager.GetPicturePixelY(1)));
            imager.SetCanvasSize(400, 300);
            Assert.Equal((400, 300), (imager.GetPicturePixelX(1), imager.GetPicturePixelY(1)));
            imager.CloseDoc();
        }

        [Fact]
        public void SettingsOutOfRangeGiveTheirCodes()
        {
            // Bad values are refused with codes. Resolution 0 gives -14, quality 101 gives -15,
            // and CANVAS_XY with two values gives -24. The other out-of-range arguments here give
            // -22, and an unknown GetLibraryInfo code leaves its out value 0.
            Assert.Equal(-14, imager.SetPictureResolution(0));
            Assert.Equal(-15, imager.SetPictureQuality(101));
            Assert.Equal(-22, imager.SetPicturePixelX(-1));
            Assert.Equal(-22, imager.SetCanvasOrigin(9));
            Assert.Equal(-22, imager.SetPictureSize(1, 1, 4));
            Assert.Equal(-22, imager.SetTiffCompress(4));
            Assert.Equal(-22, imager.SetCid0GlyphMode(3));
            Assert.Equal(-22, imager.SetPicture(PictureOpt.ROTATE_PAGE_IMAGE, 45));
            Assert.Equal(-22, imager.SetPicture(999, 1));
            Assert.Equal(-24, imager.SetPicture(PictureOpt.CANVAS_XY, 1, 2));
            Assert.Equal(-22, imager.GetLibraryInfo(999, out int none));
            Assert.Equal(0, none);
        }

        // a minimal ICC profile: its header
        private static string Profile(string space, string name)
        {
            // Only the colour-space field at offset 16 and the acsp signature at offset 36 are
            // filled in; the rest of the 128-byte header stays zero.
            var header = new byte[128];
            Encoding.ASCII.GetBytes(space).CopyTo(header, 16);
            Encoding.ASCII.GetBytes("acsp").CopyTo(header, 36);
            // A fresh temporary directory lets each profile keep its exact file name, including
            // the non-ASCII one.
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            File.WriteAllBytes(path, header);
            return path;
        }

        [Fact]
        public void ColourProfilesAreCheckedAndNamed()
        {
            // The CMS is switched on before the profiles are set and off at the end. Profile names
            // read back as the full paths given.
            Assert.Equal(0, imager.UseCMS());
            string rgb = Profile("RGB ", "sRGB プロファイル.icc");
            string cmyk = Profile("CMYK", "coated.icc");
            string gray = Profile("GRAY", "gray.icc");
            Assert.Equal(0, imager.SetRGBProfile(rgb));
            Assert.Equal(0, imager.SetCMYKProfile(cmyk));
            Assert.Equal(0, imager.SetGrayProfile(gray));
            Assert.Equal((rgb, cmyk, gray), (imager.RGBProfileName, imager.CMYKProfileName, imager.GrayProfileName));
            string other = Profile("RGB ", "other.icc");
            // SetColorProfile with an RGB header replaces the RGB name, and assigning
            // CMYKProfileName reads back too.
            Assert.Equal(0, imager.SetColorProfile(other));
            Assert.Equal(other, imager.RGBProfileName);
            imager.CMYKProfileName = Profile("CMYK", "second.icc");
            Assert.EndsWith("second.icc", imager.CMYKProfileName);
            Assert.Equal(0, imager.UnuseCMS());

            // A missing file gives -36. An RGB header set as the gray profile, or a text file
            // without the signature, gives -38, and the failed call leaves the RGB name as it was.
            Assert.Equal(-36, imager.SetRGBProfile("/nonexistent.icc"));
            Assert.Equal(-38, imager.SetGrayProfile(rgb));
            string text = Path.GetTempFileName();
            File.WriteAllText(text, new string('x', 200));
            Assert.Equal(-38, imager.SetColorProfile(text));
            Assert.Equal(other, imager.RGBProfileName);
        }

        [Fact]
        public void FontSettingsCheckTheirNames()
        {
            Assert.Equal(0, imager.SetDefaultFont("IPAGothic"));
            Assert.Equal(0, imager.SetAlternateFont("MS-Mincho", "IPAMincho", 1));
            Assert.Equal(0, imager.SetAlternateFont2("MS-Gothic", "IPAGothic", "Bold", "Italic", 0, 1));
            // An empty font name gives -22 in each argument position tried.
            Assert.Equal(-22, imager.SetDefaultFont(""));
            Assert.Equal(-22, imager.SetAlternateFont("MS-Mincho", "", 1));
            Assert.Equal(-22, imager.SetAlternateFont2("", "IPAGothic", "Bold", "Italic", 0, 1));
        }

        [Fact]
        public void WatermarkArgumentsAreChecked()
        {
            string png = Path.GetTempFileName() + ".png";
            // Three RGB bytes at 1 by 1 with 3 bytes per pixel make a single red PNG to use as the
            // watermark image.
            imager.CreatePngFromPixels(new byte[] { 255, 0, 0 }, 1, 1, 3, png);
            Assert.Equal(0, imager.SetImageWatermark(png, 1, 2, 0, 1.0f, 1.0f, 0.5f));
            // The watermark setters take float or double scale and opacity, and opacities 1.0 and
            // 0.0 are accepted.
            Assert.Equal(0, imager.SetImageWatermark(png, 1, 2, 1, 2.0, 2.0, 1.0));
            Assert.Equal(0, imager.SetFillTextWatermark("DRAFT", "Helvetica", 10, 10, 0, 24.0f, "#ff0000", 0.5f));
            Assert.Equal(0, imager.SetFillTextWatermark("DRAFT", "Helvetica", 10, 10, 1, 24.0, "#00ff00", 1.0));
            Assert.Equal(0, imager.SetStrokeTextWatermark("COPY", "Helvetica", 0, 0, 0, 12.0f, "#0000ff", 0.2f));
            Assert.Equal(0, imager.SetStrokeTextWatermark("COPY", "Helvetica", 0, 0, 0, 12.0, "#000000", 0.0));
            Assert.Equal(0, imager.ClearWatermarkData());

            // A missing image gives -63, and a JPEG cut off after its frame marker gives -23.
            // Image mode 2, opacity 1.5, the colour red, a negative opacity and stroke mode 3 each
            // give -22.
            Assert.Equal(-63, imager.SetImageWatermark("/nonexistent.png", 0, 0, 0, 1.0f, 1.0f, 1.0f));
            Assert.Equal(-22, imager.SetImageWatermark(png, 0, 0, 2, 1.0f, 1.0f, 1.0f));
            Assert.Equal(-22, imager.SetImageWatermark(png, 0, 0, 0, 1.0f, 1.0f, 1.5f));
            string damaged = Path.GetTempFileName();
            File.WriteAllBytes(damaged, new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0, 2, 0, 0 });
            Assert.Equal(-23, imager.SetImageWatermark(damaged, 0, 0, 0, 1.0f, 1.0f, 1.0f));
            Assert.Equal(-22, imager.SetFillTextWatermark("DRAFT", "Helvetica", 0, 0, 0, 12.0f, "red", 0.5f));
            Assert.Equal(-22, imager.SetFillTextWatermark("DRAFT", "Helvetica", 0, 0, 0, 12.0f, "#ff0000", -0.1f));
            Assert.Equal(-22, imager.SetStrokeTextWatermark("COPY", "Helvetica", 0, 0, 3, 12.0f, "#ff0000", 0.5f));
        }
    }
}
