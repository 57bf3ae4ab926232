/*
 * Wraps a native PDF rasterizing library through P/Invoke, and exposes it as instance methods that
 * mostly forward their arguments and return the native integer codes unchanged. The constructors
 * load and initialize the library. If the first call fails, they add an architecture-specific
 * subfolder to the DLL search path and retry. Dispose or the finalizer uninitializes it. The
 * native side holds the document, picture settings, rendered bitmaps and panel, so calls depend on
 * order: a document is opened before page queries, and CreatePictBuf* fills a native buffer that
 * GetPictFromMem* reads back. Pointer-and-length results are copied into managed arrays or
 * marshalled into structures.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Reflection;

namespace TalvoDor.PdfImagerLP
{
    /// <summary>
    /// The instance holds only a disposed flag and the last registered callback delegate; every
    /// other piece of state lives in the native library. Because the extern methods are static,
    /// several instances would share one native state.
    /// </summary>
    public class PdfImager : IDisposable
    {
        /// <summary>
        /// Message text for the DllNotFoundException that both constructors throw when the retry
        /// after AddUnmanagedDllDir still fails. It is a get-only static property with an
        /// initializer, so it is evaluated once per type.
        /// </summary>
        static private string CouldNotLoad { get; }
            = "ネイティブDLLをロードできません";
        /// <summary>
        /// Message for the plain Exception that the licensed constructor throws when the retried
        /// initialization returns a negative value.
        /// </summary>
        static private string InvalidLic { get; }
            = "ライセンスが不正です";
        /// <summary>
        /// Message for the InvalidOperationException that InitializeWException throws when the
        /// native initializer returns -2.
        /// </summary>
        static private string NotInitialized { get; }
            = "初期化されていません";

        //-----------------------------------------------------初期化と終了
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseIsImagerA(String lic);

        /// <summary>
        /// The license query imports take the license as a String with no CharSet. They therefore
        /// use the default ANSI marshalling, and characters outside the system code page would not
        /// survive the conversion.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseIsStamperA(String lic);

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseIsTrialA(String lic);

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseIsExpiredA(String lic);

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseIsForServerA(String lic);

        /// <summary>
        /// The explicit I4 return attributes on these imports only restate the default 32-bit int
        /// marshalling; they do not change behaviour.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpInitializeA(string lic);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpAddLicenseA(string lic);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpLicenseIsValid();

        /// <summary>
        /// Called by Uninitialize, Dispose(true) and the finalizer. Each of these paths can reach
        /// it, but the _disposed flag guards only the Dispose path.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpUninitialize();

        [DllImport("PdfStructure.dll")]
        protected static extern void MlpShowLicenseInfo();

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpLicenseInfoStrA(StringBuilder licenseStr, int len);

        /// <summary>
        /// An LPStr string return makes the marshaller build a managed string from the returned
        /// ANSI pointer. The marshaller then frees that pointer with CoTaskMemFree, so the native
        /// side must allocate it compatibly.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        protected static extern string MlpGetLicenseInfoA();

        /// <summary>
        /// Blittable byte arrays are pinned for the call. [In][Out] makes the intent that native
        /// code fills the caller's buffer explicit.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetLicenseInfoStr2A([In][Out] byte[] licStr, int len);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.LPStr)]
        protected static extern string MlpGetLicenseInfoStr3A();

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpGetLicenseError();

        /// <summary>
        /// A bool return with no MarshalAs is read as a 4-byte Win32 BOOL, where any nonzero value
        /// becomes true.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern bool MlpGetRestrictedInformationFlagCSP();

        /// <summary>
        /// The constructors pass 1 here after initializing, and InitializeWException passes 0
        /// before initializing. A later call overrides the earlier style.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern void MlpSetErrorStyle(int s);


        /// <summary>
        /// The W-suffixed imports declare CharSet.Unicode, so their strings go out as UTF-16.
        /// Imports without a CharSet send ANSI strings, even where the same parameter is a file
        /// path.
        /// </summary>
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpLoadInitFileW(String fileName);

        /// <summary>
        /// dataLen travels separately from the string. LoadInitData(string) supplies the character
        /// count plus one.
        /// </summary>
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpLoadInitDataW(String xmlData, int dataLen);


        //-----------------------------------------------------外字
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpUserFontFolderW(String userFolder);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        protected static extern string MlpGetFontPathCsp(String fontName, out int index);

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpCreateFontsList();

        /// <summary>
        /// CharSet.Unicode has no effect on this signature because it has no string parameter; the
        /// font list comes back only as an untyped pointer.
        /// </summary>
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpGetFontsList(out IntPtr data);



        //-----------------------------------------------------ファイルのオープンとクローズ
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpOpenDoc0W(String fileName, String ownPwd, String usrPwd);

        /// <summary>
        /// Backs OpenDoc(fileName, password). The password may be null, which is marshalled as a
        /// null pointer.
        /// </summary>
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpOpenDocW(String fileName, String pswd);


        /// <summary>
        /// The wrapper always passes IntPtr.Zero for the last pointer argument.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpOpenNewDoc(
            float w,
            float h,
            int r,
            IntPtr f
        );

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpOpenDocLegacyW(String fileName, String opass, String upass);

        /// <summary>
        /// The A-suffixed memory-open imports take the PDF bytes as a pinned array plus an explicit
        /// length, so len can describe less than the whole array.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpOpenMemDoc0A(byte[] data, uint len, String ownPwd, String usrPwd);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpOpenMemDocA(byte[] data, uint len, String pswd);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpOpenDocUsageW(String fileName, String pswd, int usage);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpOpenMemDocUsage(byte[] data, uint len, String pswd, int usage);

        /// <summary>
        /// Its nonzero result is turned into an exception by CloseDoc, unlike most imports here,
        /// whose codes are returned as they are.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpCloseDoc();

        //-----------------------------------------------------情報の取得
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetErrorStyle(int s);

        /// <summary>
        /// Shared by GetLibraryInfo, the thread-related properties, LogicalCPUCount and
        /// CreateBigTiffFlag. Most of those property getters ignore its return code.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetLibraryInfo(int cmd, out int val);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetMinimumLineWidth(out float w);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetTiffCompress();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictureXResolution();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictureYResolution();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictureQuality();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetFillPathAALevel();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetCid0GlyphMode();

        /// <summary>
        /// Reports load, total and available memory as three unsigned 64-bit values. MemoryState
        /// forwards these without interpreting them.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpMemoryState(out UInt64 load, out UInt64 total, out UInt64 avail);

        /// <summary>
        /// Three overloads share this entry point and differ only in the type written to the
        /// output. The public wrappers choose the int form for options accepted by CanReturnInt and
        /// the IntPtr form for options accepted by CanReturnChar.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpGetDocumentInfo(int cmd, out int val);

        /// <summary>
        /// For pointer-valued options, the int return serves as the byte count that
        /// GetDocumentInfo(DocumentOpt, out byte[]) copies from the pointer.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpGetDocumentInfo(int cmd, out IntPtr val);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpGetTitle(out IntPtr val);

        /// <summary>
        /// This is the only import with an explicit Cdecl calling convention. It also passes a
        /// StringBuilder as an LPStr buffer, and no wrapper method in this class calls it.
        /// </summary>
        [DllImport("PdfStructure.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpGetDocumentInfo(int opt,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder d);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpPageCount();

        /// <summary>
        /// The return value doubles as the byte count of the metadata block that the out pointer
        /// addresses.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int MlpGetMetadata(out IntPtr meta);

        /// <summary>
        /// The argument is a caller-allocated block that the native side fills.
        /// InteractiveFormFirstData sizes that block with Marshal.SizeOf(FormData_i).
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern void MlpInteractiveFormFirstDataCsp([In][Out] IntPtr data);

        [DllImport("PdfStructure.dll")]
        protected static extern void MlpInteractiveFormNextDataCsp([In][Out] IntPtr data);

        //-----------------------------------------------------設定
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicture(int cmd);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicture(int cmd, int val);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicture(int cmd, int val1, int val2);

        /// <summary>
        /// The SetPicture wrappers never call the double overload. Fractional values are either
        /// routed to MlpSetMinimumLineWidth or truncated to int first.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicture(int cmd, double val);

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpSetPictureTransparent();

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpSetPictureUntransparent();

        [DllImport("PdfStructure.dll")]
        protected static extern int MlpSetCanvasOrigin(int org);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureRGB();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureCMYK();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureGray();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureDither();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureBW();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpUseCMS();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpUnuseCMS();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetUseCMS();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetColorProfileA(String fn);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpSetRGBProfileW(String fileName);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpSetCMYKProfileW(String fileName);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpSetGrayProfileW(String fileName);
        /// <summary>
        /// The profile-name getters read into a fixed 200-byte buffer and decode the returned
        /// length as Shift-JIS.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetRGBProfileNameCsp([In][Out] byte[] buf, int len);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetCMYKProfileNameCsp([In][Out] byte[] buf, int len);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetGrayProfileNameCsp([In][Out] byte[] buf, int len);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureResolution(int dpi);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureXResolution(int dpi);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureYResolution(int dpi);

        /// <summary>
        /// Fills width and height in pixels for a page. GetPicturePixelX and GetPicturePixelY
        /// return each value separately as the int result.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPicturePixel(int pageNum,
                                                        out int x,
                                                        out int y);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPicturePixelX(int pageNum);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPicturePixelY(int pageNum);

        /// <summary>
        /// The first output is named useUnit in the wrapper, and the remaining four outputs are the
        /// left, bottom, right and top coordinates.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPageBoundary(int pageNum,
                                          int kind,
                                          out float uu,
                                          out float l,
                                          out float b,
                                          out float r,
                                          out float t);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPageRawBoundary(int pageNum,
                                          int kind,
                                          out float uu,
                                          out float l,
                                          out float b,
                                          out float r,
                                          out float t);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPageRotation(int pageNum,
                                                        out int r);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetOcgCount();

        /// <summary>
        /// Returns a pointer to a contiguous native array whose element count GetOcgData takes from
        /// MlpGetOcgCount.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetOcgData(out IntPtr ptr);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetOcgUsage(out IntPtr ptr);

        /// <summary>
        /// Receives a block that SetOcgState allocates and frees around the call. The native side
        /// therefore must not keep the pointer.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetOcgState(IntPtr ptr);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetImageWatermark(String fn,
                                          int xp,
                                          int yp,
                                          int zp,
                                          float xs,
                                          float ys,
                                          float a);

        /// <summary>
        /// The text, font and color strings have no CharSet, so they are marshalled as ANSI even
        /// though the watermark text may be non-ASCII.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetFillTextWatermark(String text,
                                             string fn,
                                             int xp,
                                             int yp,
                                             int zp,
                                             float fs,
                                             String c,
                                             float a);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetStrokeTextWatermark(String text,
                                           String fn,
                                           int xp,
                                           int yp,
                                           int zp,
                                           float fs,
                                           String c,
                                           float a);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpClearWatermarkData();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicturePixelX(int x);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPicturePixelY(int y);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetCanvasSize(int x, int y);

        /// <summary>
        /// unit is an int code; the PictureUnit overload of SetPictureSize casts its enum to this
        /// value.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureSize(int x, int y, int unit);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetTiffCompress(int mode);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetPictureQuality(int q);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetFillPathAADisable();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetFillPathAAEnable();


        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetCid0GlyphMode(int m);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetMinimumLineWidth(float w);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetDefaultFont(String s);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetAlternateFont(
                    String org,
                    String alt,
                    int aw
                );

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetAlternateFont2(
                    String org,
                    String alt,
                    String w,
                    String s,
                    int aw,
                    int rp
                );

        //-----------------------------------------------------変換
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPageToPictW(int pageNum, int dpi, int quality, String outFilePath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPageRangeToTiffW(int startNum, int lastNum, int dpi, int quality, String outputFilePath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpMultiPageToTiffW(String pageList, int dpi, String outputFilePath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreateAllToTiffW(String outputFilePath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreateAllToPictW(String outputFilePath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpCreatePictW(int pageNum, String outFilePath);

        /// <summary>
        /// Unlike the W-suffixed file outputs, this import returns the encoded image through a size
        /// and pointer pair. PageToPictData copies those bytes into a managed array.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPageToPictDataA(int pageNum, int dpi, int quality, String outFormat, out UInt64 size, out IntPtr datap);

        /// <summary>
        /// The wrapper does not call this per-page import. CreatePictBufPage renders through
        /// MlpCreatePictBufPageRange with the same first and last page, then reads the result back
        /// with MlpGetPictFromMem.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePictBufPage(int pageNumber, out IntPtr pixels, out int width, out int height, out int n_of_colors);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePictBufPageRange(int firstPageNumber, int lastPageNumber);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePictBufPageArray(int[] pageArray, int length);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        protected static extern int MlpPageToSvgW(int pageNum, String outFilePath);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMem(out IntPtr pixels, out int width, out int height, out int n_of_colors);

        /// <summary>
        /// Two overloads share this entry point. The second passes the page-number argument as a
        /// raw IntPtr instead of an out int.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMemIndex(int index, out IntPtr pixels, out int width, out int height, out int n_of_colors, out int pageNumber);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMemIndex(int index, out IntPtr pixels, out int width, out int height, out int n_of_colors, IntPtr pageNumber);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMemPage(int pageNum, out IntPtr pixels, out int width, out int height, out int n_of_colors);

        /// <summary>
        /// Besides width, height and colors, this extended form reports a stride, so rows may be
        /// padded beyond width times colors. Its pixel pointer is handed to the caller as is.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern int MlpGetPictFromMemEx(uint cs_flag, uint boundary, out IntPtr pixels, out int width, out int height, out int stride, out int n_of_colors);

        [DllImport("PdfStructure.dll")]
        protected static extern void MlpFreePictBufMemEx(IntPtr pixels);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpFreePictMem();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePanel(int w, int h, int c);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpClearPanel();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpMemPictToPanel(int xp, int yp, float a);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpMemPictToPanelBBox(int xp, int yp, float a,
                                       int bx, int by, int bw, int bh);

        /// <summary>
        /// The color array is passed as a pinned byte pointer. PaintRectToPanel always builds a
        /// 3-byte array before the call.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPaintRectToPanel(int x, int y, int w, int h,
                                    int lw, byte[] color);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPaintRectToPanel_2A(int x, int y, int w, int h,
                                       int lw, String color);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPanelToFile(String fn);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpFreePanel();

        /// <summary>
        /// The CreatePDF family turns rendered pages back into PDF, with dpi and JPEG quality
        /// controlling how each page is rasterized first.
        /// </summary>
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePDFW(int pageNum,
                                 int dpi,
                                 int quality,
                                 String outPath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePDFFileW(int dpi,
                                 int quality,
                                 String outPath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePDFArrayW(
                                int[] pageAry,
                                int aryLen,
                                int dpi,
                                int quality,
                                String outPath
                            );

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpAppendToPDFW(int pageNum,
                                    int dpi,
                                    int quality,
                                    String outPath);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSavePDFW(String outPath);

        //-----------------------------------------------------ページ挿入・削除
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpInsertPage(int at, float w, float h, int rotate);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpRemovePage(int pageNum);


        //-----------------------------------------------------差分更新
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCountDocumentVersionW(String fileName);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpConvertToLastVersionW(String originalFileName, String lastVersionFileName);


        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCountDocumentUpdates();

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSaveLastPDFW(String fileName);


        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetIncrementalUpdate(int flag);

        /// <summary>
        /// numOfColors tells the native side how many floats in colorValues are meaningful. The
        /// no-argument wrapper passes -1 with a 4-element zeroed array.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpAlternateAnnotFreeText(String fontName,
                                           float fontSize,
                                           int numOfColors,
                                           float[] colorValues);


        //-----------------------------------------------------追加文書プロパティ
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetDisplayTitleFlag(Boolean flag);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetDisplayTitleFlag(out Boolean flag);


        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpDeleteDisplayTitleFlag();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetFontListCS(out IntPtr fl);

        //-----------------------------------------------------印影
        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetStampFileW(String xml);

        /// <summary>
        /// The XML goes out as an ANSI string with an explicit UInt32 length, so the length is
        /// counted independently of the managed string.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetStampDataA(String xml, UInt32 len);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPaintStamp();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpResetStamp();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPaintStampNameA(String name);

        [DllImport("PdfStructure.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpPaintStampFileW(String xml);

        //-----------------------------------------------------進捗表示
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpSetCallbackFunc(int mode, int opt, MulticastDelegate fnc);


        //-----------------------------------------------------ファイルヘッダ
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictSizeFromMemIndex(int index, out UInt64 size);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictSizeFromMemPage(int pageNum, out UInt64 size);

        /// <summary>
        /// The WithSize variants write into a managed buffer that the caller allocates using the
        /// size from MlpGetPictSizeFromMemIndex or MlpGetPictSizeFromMemPage.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMemIndexWithSize(int index, byte[] pixels, UInt64 size, out int w, out int h, out int n, out int pageNum);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpGetPictFromMemPageWithSize(int pageNum, byte[] pixels, UInt64 size, out int w, out int h, out int n);

        /// <summary>
        /// Called only on the paths where allocating the managed pixel buffer fails, right after
        /// the size query.
        /// </summary>
        [DllImport("PdfStructure.dll")]
        protected static extern void MlpUnlock();

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePngFromPixels(byte[] pixels, int width, int height, int nOfColors, String outputFilePath);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePngFromPixelsAlpha(byte[] pixels, int width, int height, int nOfColors, String outputFilePath);

        [DllImport("PdfStructure.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        protected static extern int MlpCreatePictFromMemPage(int pageNumber, String outputFilePath);

        /// <summary>
        /// 読み込みDLL格納フォルダの追加
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        protected static extern int AddDllDirectory(String newDir);
        /// <summary>
        /// This flag is passed to SetDefaultDllDirectories. Under it, LoadLibrary searches the
        /// application folder, System32 and any folders added with AddDllDirectory.
        /// </summary>
        protected const UInt32 LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        protected static extern bool SetDefaultDllDirectories(uint dirFlags);

        /// <summary>
        /// Registering the code pages provider makes Encoding.GetEncoding("shift_jis") resolvable
        /// on .NET Core and later, where only a few encodings are built in. The profile-name
        /// getters depend on this.
        /// </summary>
        static PdfImager()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// The first native call is what loads the DLL. A load failure surfaces as an exception,
        /// which is caught here to widen the search path and try again.
        /// </summary>
        public PdfImager()
        {
            try
            {
                // An empty license string is passed, and its return code is never examined, so
                // construction succeeds even when the license is not accepted.
                MlpInitializeA("");
            }
            catch (Exception)
            {
                // If the architecture subfolder is missing, this returns without changes, and the
                // retry then fails the same way and becomes a DllNotFoundException.
                AddUnmanagedDllDir();
                try
                {
                    MlpInitializeA("");
                }
                catch (Exception)
                {
                    throw (new DllNotFoundException(CouldNotLoad));
                }
            }
            // The error style is set only after initialization succeeds. Setting it earlier would
            // be the first native call and would bypass the DLL search retry.
            this._disposed = false;

            MlpSetErrorStyle(1);
        }

        /// <summary>
        /// Behaves like the parameterless constructor but passes the given license to the native
        /// initializer.
        /// </summary>
        public PdfImager(String license)
        {
            try
            {
                // On this first attempt the return value is discarded. A load failure jumps to the
                // catch block instead.
                MlpInitializeA(license);
            }
            catch (Exception)
            {
                AddUnmanagedDllDir();

                int x = 0;
                try
                {
                    x = MlpInitializeA(license);
                }
                catch (Exception)
                {
                    throw (new DllNotFoundException(CouldNotLoad));
                }
                // Only a retried initialization is checked. For example, a license that yields -3
                // after the retry throws Exception(InvalidLic), while 0 or the positive trial code
                // 1 continues.
                if (x < 0)
                {
                    throw (new Exception(InvalidLic));
                }
            }
            this._disposed = false;

            MlpSetErrorStyle(1);
        }

        /// <summary>
        /// The finalizer uninitializes unconditionally and swallows any exception, because an
        /// exception escaping a finalizer would end the process. Dispose(false) then only marks the
        /// instance as disposed.
        /// </summary>
        ~PdfImager()
        {
            try
            {
                MlpUninitialize();
            }
            catch (Exception) { }
            this.Dispose(false);
        }

        //-----------------------------------------------------初期化
        /// <summary>初期化と認証</summary>
        /// <param name="license">ライセンス文字列</param>
        /// <returns>ライセンスがTrialだったら1を返す。
        /// すでに初期化済みだったら-1を返す。
        /// ライセンスが不正だったら-3を返す。
        /// ライセンスの読み込みに失敗したら-4。
        /// ライセンスが期限切れだったら-5。
        /// ライセンスがImagerでなかったら-6。
        /// 起動プロセス数が不一致だったら-7。
        /// 起動プロセス数が超過したら-8。
        /// サーバー制限例外では-9。
        /// その他のエラーだったら-2。</returns>
        public int Initialize(String license)
        {
            // The raw code is returned without raising anything, which allows a second Initialize
            // on an already constructed instance.
            return MlpInitializeA(license);
        }

        /// <summary>初期化と認証(例外処理対応)</summary>
        /// <param name="license">ライセンス文字列</param>
        public void InitializeWException(String license)
        {
            // The error style is switched to 0 before initializing, so this overrides the 1 that
            // the constructor set for all later calls.
            MlpSetErrorStyle(0);

            int rv = MlpInitializeA(license);
            // 0 means success. -2 becomes InvalidOperationException. Every other value falls to
            // ArgumentException, including -4 through the shared label and also positive values
            // such as the trial result 1.
            switch (rv)
            {
                case 0:
                    break;
                case -2:
                    throw (new InvalidOperationException(NotInitialized));
                case -4:
                default:
                    throw (new ArgumentException("ライセンスキーが不正です"));
            }
        }

        /// <summary>ライセンスの有無を確認する。</summary>
        /// <returns>ライセンスが認証されていたらTrueを返す。</returns>
        public Boolean LicenseIsValid()
        {
            // Any nonzero native result counts as valid, so for example both 1 and -1 return true.
            return MlpLicenseIsValid() != 0;
        }

        /// <summary>ファイルをクローズして終了する。</summary>
        public void Uninitialize()
        {
            // A nonzero code is reported in hexadecimal. For example, -1 formats as FFFFFFFF in
            // the exception message.
            Int32 rv = MlpUninitialize();
            if (rv != 0)
            {
                throw (new InvalidOperationException("無効なメソッドです。 (" + rv.ToString("X") + ")"));
            }
        }

        /// <summary>ライセンス情報の表示</summary>
        public void ShowLicenseInfo()
        {
            MlpShowLicenseInfo();
        }

        /// <summary>ライセンス情報を返す文字列を取得</summary>
        /// <returns>ライセンス情報を返す文字列を返す。</returns>
        public string GetLicenseInfo()
        {
            return MlpGetLicenseInfoStr3A();
        }

        /// <summary>1ページの処理終了後にライブラリから自動的に
        /// 呼ばれるコールバック。</summary>
        /// <param name="index">ページ数</param>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="error">エラー番号</param>
        virtual public void PagePictCreated(
            int index,
            int pageNumber,
            int error
        ) { }

        //-----------------------------------------------------ファイルの初期化(外字、ユーザーフォルダ登録など)

        /// <summary>外字情報取得、ユーザーフォルダ登録などの初期化を行う</summary>
        /// <param name="initFileName">初期化ファイル名、つぎの順序で登録されます。<br/>
        /// 外字→埋め込みフォント→ユーザーフォルダ自動検索</param>
        /// <returns>0以上 : 成功し調査で見つかったフォント数、-2 : ファイル無し、-3 : ファイルサイズ異常</returns>
        public int LoadInitFile(String initFileName)
        {
            return MlpLoadInitFileW(initFileName);
        }

        /// <summary>外字やフォントなど初期化データを直接セットする</summary>
        /// <param name="xmlData">データ文字列</param>
        /// <param name="dataLen">データ長</param>
        /// <returns>0 : 成功、-2 : データ無し、-3 : データサイズ異常</returns>
        public int LoadInitData(String xmlData, int dataLen)
        {
            return MlpLoadInitDataW(xmlData, dataLen);
        }

        /// <summary>外字やフォントなど初期化データを直接セットする</summary>
        /// <param name="xmlData">データ文字列</param>
        /// <returns>0 : 成功、-2 : データ無し、-3 : データサイズ異常</returns>
        public int LoadInitData(string xmlData)
        {
            // The length is the UTF-16 character count plus one, so "abc" passes 4. A null string
            // throws NullReferenceException at xmlData.Length before any native call.
            return MlpLoadInitDataW(xmlData, xmlData.Length + 1);
        }
        //-----------------------------------------------------ファイルのオープンとクローズ

        /// <summary>ファイルのオープン</summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="password">パスワード</param>
        /// <returns>0以上 : ページ数。
        /// -1 : ファイル名なし、 
        /// -2 : ファイルが見つからない、 
        /// -3 : PDFファイルではない、
        /// -4 : 初期化されていない、 
        /// -5 : ファイルが開けない、
        /// -6 : ファイル読み込み失敗、 
        /// -7 : ファイルが破壊されている、
        /// -8 : パスワードが入力されていない、 
        /// -9 : 復号禁止
        /// -10 : 印刷禁止、
        /// -11 : 印刷、復号禁止、 
        /// -12 : 追加禁止、
        /// -13 : 追加、復号禁止、 
        /// -14 : 追加、印刷禁止、
        /// -15 : 追加、印刷、復号禁止。</returns>
        public int OpenDoc(String fileName, String password = null)
        {
            // Returns the page count on success or one of the negative codes listed above. The
            // result is not converted to an exception.
            return MlpOpenDocW(fileName, password);
        }

        /// <summary>ファイルのオープン。(所有者用パスワードと利用者用のパスワード)</summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="ownerPassword">所有者用パスワード</param>
        /// <param name="userPassword">利用者用パスワード</param>
        /// <returns>0以上 : ページ数。
        /// -1 : ファイル名なし、 
        /// -2 : ファイルが見つからない、 
        /// -3 : PDFファイルではない、
        /// -4 : 初期化されていない、 
        /// -5 : ファイルが開けない、
        /// -6 : ファイル読み込み失敗、 
        /// -7 : ファイルが破壊されている、
        /// -8 : パスワードが入力されていない、 
        /// -9 : 復号禁止
        /// -10 : 印刷禁止、
        /// -11 : 印刷、復号禁止、 
        /// -12 : 追加禁止、
        /// -13 : 追加、復号禁止、 
        /// -14 : 追加、印刷禁止、
        /// -15 : 追加、印刷、復号禁止。</returns>
        /// 
        public int OpenDoc(String fileName, String ownerPassword, String userPassword)
        {
            return MlpOpenDocLegacyW(fileName, ownerPassword, userPassword);
        }

        /// <summary>ファイルのオープン。文書制限情報を取得したいときに使用します。</summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="password">パスワード</param>
        /// <param name="usage">文書制限情報を保存する場合は1以上。制限情報の取得は不要
        /// なら0</param>
        /// <returns>ページ数。0以上の場合は戻り値として制限情報が保存されています。<br />
        /// ビット　意味<br />
        /// 0 閲覧禁止<br />
        /// 1 印刷禁止<br />
        /// 2 文書変更禁止<br />
        ///  3 コメント・フォーム変更禁止<br />
        /// 4 選択・復号禁止<br />
        /// 5 アクセシビリティを有効にする<br />
        /// 6 貼付禁止<br /> 
        /// 7 高画質印刷禁止<br />
        /// -1 : ファイル名なし、 
        /// -2 : ファイルが見つからない、 
        /// -3 : PDFファイルではない、
        /// -4 : 初期化されていない、 
        /// -5 : ファイルが開けない、
        /// -6 : ファイル読み込み失敗、 
        /// -7 : ファイルが破壊されている、
        /// -8 : パスワードが入力されていない、 
        ///</returns>
        public int OpenDocUsage(String fileName, String password, int usage)
        {
            return MlpOpenDocUsageW(fileName, password, usage);
        }

        /// <summary>新規文書のオープン</summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="rotate">回転（90度刻み）</param>
        /// <returns></returns>
        public int OpenNewDoc(float width, float height, int rotate) // Imagerのみ
        {
            // Only the page size and rotation are configurable here; the trailing pointer is fixed
            // at IntPtr.Zero.
            return MlpOpenNewDoc(width, height, rotate, IntPtr.Zero);
        }

        /// <summary>
        /// len is passed through unchecked, so it must not exceed data.Length, or the native side
        /// reads past the pinned array.
        /// </summary>
        public int OpenMemDoc(byte[] data, uint len, string password = null)
        {
            return MlpOpenMemDocA(data, len, password);
        }

        /// <summary>ファイルのオープン。(所有者用パスワードと利用者用のパスワード)</summary>
        /// <param name="data">配列</param>
        /// <param name="len">配列長</param>
        /// <param name="ownerPassword">所有者用パスワード</param>
        /// <param name="userPassword">利用者用パスワード</param>
        /// <returns></returns>
        public int OpenMemDoc(byte[] data, uint len, string ownerPassword, string userPassword)
        {
            return MlpOpenMemDoc0A(data, len, ownerPassword, userPassword);
        }

        /// <summary>ファイルのオープン。(利用制限つき)</summary>
        /// <param name="data">配列</param>
        /// <param name="len">配列長</param>
        /// <param name="password">パスワード</param>
        /// <param name="usage">利用制限を保存する場合は1以上。</param>
        /// <returns></returns>
        public int OpenMemDocUsage(byte[] data, uint len, string password, int usage)
        {
            return MlpOpenMemDocUsage(data, len, password, usage);
        }

        /// <summary>ファイルをクローズする</summary>
        public void CloseDoc()
        {
            // Uses the same hexadecimal InvalidOperationException pattern as Uninitialize, so a
            // failed close always throws rather than returning a code.
            Int32 rv = MlpCloseDoc();
            if (rv != 0)
            {
                throw (new InvalidOperationException("無効なメソッドです。 (" + rv.ToString("X") + ")"));
            }
        }

        //-----------------------------------------------------情報の取得

        private bool CanReturnInt(Int32 opt)
        {
            // Lists the options whose result is an integer. GetDocumentInfo(int or DocumentOpt,
            // out int) rejects every other option before calling native code.
            switch (opt)
            {
                case (int)DocumentOpt.PDF_VERSION:
                case (int)DocumentOpt.ENCRYPTED_KEY_LENGTH:
                case (int)DocumentOpt.HAS_FORM:
                case (int)DocumentOpt.HAS_COMMENT:
                case (int)DocumentOpt.HAS_EMBEDDED_FILE:
                case (int)DocumentOpt.DISPLAY_TITLEBAR_FLAG:
                case (int)DocumentOpt.HIDE_TOOLBAR_FLAG:
                case (int)DocumentOpt.HIDE_MENUBAR_FLAG:
                case (int)DocumentOpt.ACCESS_REQUIRE_PASSWORD_FLAG:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only these two options produce byte strings. Every other option makes
        /// GetDocumentInfo(DocumentOpt, out byte[]) return STC_INVALID_ARG_VALUE with val left
        /// null.
        /// </summary>
        private bool CanReturnChar(Int32 opt)
        {
            switch (opt)
            {
                case (int)DocumentOpt.FILE_NAME:
                case (int)DocumentOpt.LOCAL_PATH:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>ライブラリの情報を取得</summary>
        /// <param name="opt">取得情報</param>
        /// <param name="val">取得情報が返される</param>
        /// <returns>取得成功は0、失敗はエラー番号</returns>
        public int GetLibraryInfo(int opt, out int val)
        {
            // The int overload accepts any command number. The LibraryOpt overload below is the
            // same call with an enum cast.
            return MlpGetLibraryInfo(opt, out val);
        }

        /// <summary>ライブラリの情報を取得</summary>
        /// <param name="opt">取得情報</param>
        /// <param name="val">取得情報が返される</param>
        /// <returns>取得成功は0、失敗はエラー番号</returns>
        public int GetLibraryInfo(LibraryOpt opt, out int val)
        {
            return MlpGetLibraryInfo((int)opt, out val);
        }

        /// <summary>文書情報の取得</summary>
        /// <param name="opt">LibraryOpt</param>
        /// <param name="val">出力</param>
        /// <returns>成功なら0
        /// メソッドの使い方が不正ならACRO_E_INVALID_METHOD</returns>
        public int GetDocumentInfo(int opt, out int val)
        {
            if (!this.CanReturnInt(opt))
            {
                // val is set to 0 so the out parameter is assigned on the early-return path, where
                // the native side is never consulted.
                val = 0;
                return (int)error.STC_INVALID_ARG_VALUE;
            }

            return MlpGetDocumentInfo(opt, out val);
        }

        /// <summary>文書情報の取得</summary>
        /// <param name="opt">LibraryOpt</param>
        /// <param name="val">出力</param>
        /// <returns>成功なら0
        /// メソッドの使い方が不正ならACRO_E_INVALID_METHOD</returns>
        public int GetDocumentInfo(DocumentOpt opt, out int val)
        {
            if (!this.CanReturnInt((int)opt))
            {
                val = 0;
                return (int)error.STC_INVALID_ARG_VALUE;
            }

            return MlpGetDocumentInfo((int)opt, out val);
        }

        /// <summary>文書情報の取得</summary>
        /// <param name="opt">LibraryOpt</param>
        /// <param name="val">出力</param>
        /// <returns>文字列情報のバイト数
        /// メソッドの使い方が不正等ならエラー番号 </returns>
        public int GetDocumentInfo(DocumentOpt opt, out byte[] val)
        {
            val = null;

            if (!this.CanReturnChar((int)opt))
            {
                return (int)error.STC_INVALID_ARG_VALUE;
            }

            IntPtr v = IntPtr.Zero;
            var rval = MlpGetDocumentInfo((int)opt, out v);
            // A result of 2 or less is returned as is, with val still null. For a result of 10, a
            // 10-byte array is copied from the native pointer.
            if (rval <= 2)
            {
                return rval;
            }

            val = new byte[rval];
            Marshal.Copy(v, val, 0, rval);

            return rval;
        }

        /// <summary>文書タイトル文字列の取得</summary>
        /// <param name="val">戻り値のバイト配列</param>
        /// <returns>戻り値の文書タイトル文字列</returns>
        public string GetTitle(out byte[] val)
        {
            // Starts as a two-byte zeroed array, so a caller of this overload receives that array,
            // not null, together with "" when the title is short or missing.
            val = new byte[2];
            IntPtr v = IntPtr.Zero;
            var rval = MlpGetTitle(out v);
            if (rval <= 2)
            {
                return "";
            }

            val = new byte[rval];
            Marshal.Copy(v, val, 0, rval);

            // The copied bytes are decoded as UTF-16 little-endian. A 6-byte result therefore
            // yields a three-character string.
            return Encoding.Unicode.GetString(val);
        }

        /// <summary>文書タイトル文字列の取得</summary>
        /// <returns>戻り値の文書タイトル文字列</returns>
        public string GetTitle()
        {
            byte[] val;
            return GetTitle(out val);
        }

        /// <summary>文書タイトル文字列の取得</summary>
        /// <returns>戻り値の文書タイトル文字列</returns>
        public string DocumentTitle
        {
            get
            {
                // Repeats GetTitle's logic without exposing the raw bytes, and also returns "" for
                // native results of 2 or less.
                byte[] val = null;
                IntPtr v = IntPtr.Zero;
                var rval = MlpGetTitle(out v);
                if (rval <= 2)
                {
                    return "";
                }

                val = new byte[rval];
                Marshal.Copy(v, val, 0, rval);

                return Encoding.Unicode.GetString(val);
            }
        }

        /// <summary>
        /// Returns the native page count, which depends on the currently open document.
        /// </summary>
        public int GetPageCount()
        {
            return MlpPageCount();
        }

        public int DocumentPageCount
        {
            get
            {
                return MlpPageCount();
            }
        }


        /// <summary>文書情報メタデータを取得する</summary>
        /// <param name="metadata">文書情報メタデータ<br />
        /// PDFファイルに付加情報(メタデータ:Metadata)が無いとき,処理が失敗 し値はnullとなる</param>
        /// <returns>成功なら0以上、失敗なら負の値(エラー番号)</returns>
        public int GetMetadata(out byte[] metadata)
        {
            metadata = null;
            IntPtr meta = IntPtr.Zero;
            var rval = MlpGetMetadata(out meta);
            // Zero and negative results both leave metadata null. The return value tells them
            // apart: a negative value is an error code, and zero means no bytes.
            if (rval <= 0)
            {
                return rval;
            }

            metadata = new byte[rval];
            Marshal.Copy(meta, metadata, 0, rval);

            return rval;
        }

        /// <summary>文書情報メタデータを取得する</summary>
        /// <returns>文書情報メタデータ<br />
        /// PDFファイルに付加情報(メタデータ:Metadata)が無いとき,処理が失敗 し値はnullとなる</returns>
        public byte[] DocumentMetadata
        {
            get
            {
                // Unlike GetMetadata, this getter loses the error code: any result of 0 or less
                // becomes null.
                byte[] metadata = null;
                IntPtr meta = IntPtr.Zero;
                var rval = MlpGetMetadata(out meta);
                if (rval <= 0)
                {
                    return null;
                }

                metadata = new byte[rval];
                Marshal.Copy(meta, metadata, 0, rval);

                return metadata;
            }
        }

        /// <summary>対話式フォーム情報 FormData に対話式フォーム情報の先頭情報を読み込む</summary>
        /// <returns>要素に対話式フォーム情報の先頭情報を読み込んだ FormData</returns>
        public FormData InteractiveFormFirstData()
        {
            // An unmanaged block the size of FormData_i is allocated because the native call
            // writes into caller memory. The managed copy is taken before FreeHGlobal, so freeing
            // cannot invalidate the returned FormData.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FormData_i)));

            MlpInteractiveFormFirstDataCsp(p);
            FormData_i data = (FormData_i)Marshal.PtrToStructure(p, typeof(FormData_i));

            Marshal.FreeHGlobal(p);

            return new FormData(data);
        }

        /// <summary>対話式フォーム情報 FormData に次の対話式フォーム情報を読み込む</summary>
        /// <returns>要素に次の対話式フォーム情報を読み込んだ FormData</returns>
        public FormData InteractiveFormNextData()
        {
            // Uses the same allocate, fill, copy and free sequence as InteractiveFormFirstData.
            // The native side tracks the form iteration position between calls.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FormData_i)));

            MlpInteractiveFormNextDataCsp(p);
            FormData_i data = (FormData_i)Marshal.PtrToStructure(p, typeof(FormData_i));

            Marshal.FreeHGlobal(p);

            return new FormData(data);
        }

        //-----------------------------------------------------設定
        public int SetPicture(PictureOpt opt) // 複数可
        {
            // COMPRESS_JPEG is routed through the two-argument native overload with value 0. Every
            // other option uses the one-argument form.
            if (opt == PictureOpt.COMPRESS_JPEG)
            {
                return MlpSetPicture((int)opt, 0);
            }

            return MlpSetPicture((int)opt);
        }

        /// <summary>画像ファイル制限を行うための設定オプションの設定</summary>
        /// <param name="opt">オプションを指定する</param>
        /// <param name="val">設定値</param>
        /// <returns>オプションの設定が正常に完了したら0を戻す。負値の場合はエラー</returns>
        public int SetPicture(PictureOpt opt, int val)
        {
            // The minimum line width is diverted to its own setter, with the int widened to float.
            // For example, 2 becomes 2.0f.
            if (opt == PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH)
            {
                return MlpSetMinimumLineWidth(val);
            }
            return MlpSetPicture((int)opt, val);
        }

        /// <summary>画像ファイル制限を行うための設定オプションの設定</summary>
        /// <param name="opt">オプションを指定する</param>
        /// <param name="val">設定値</param>
        /// <returns>オプションの設定が正常に完了したら0を戻す。負値の場合はエラー</returns>
        public int SetPicture(int opt, int val)
        {
            // Same diversion as the enum overload, done by comparing the raw int against the
            // enum's value.
            if (opt == (int)PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH)
            {
                return MlpSetMinimumLineWidth(val);
            }
            return MlpSetPicture(opt, val);
        }

        public int SetPicture(PictureOpt opt, int val1, int val2)
        {
            // Only XY_PIXEL_SIZE_MEM accepts two values. Any other option returns MLP_INVALID_CMD
            // without calling native code.
            if (opt == PictureOpt.XY_PIXEL_SIZE_MEM)
            {
                return MlpSetPicture((int)opt, val1, val2);
            }
            return (int)error.MLP_INVALID_CMD;
        }

        public int SetPicture(PictureOpt opt, float val)
        {
            if (opt == PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH)
            {
                return MlpSetMinimumLineWidth(val);
            }
            // Values for other options are truncated toward zero. For example, 2.7f becomes 2 and
            // -1.5f becomes -1, so any fraction is lost.
            return MlpSetPicture((int)opt, (int)val);
        }

        public int SetPicture(PictureOpt opt, double val)
        {
            if (opt == PictureOpt.STROKEPATH_MINIMUM_LINE_WIDTH)
            {
                return MlpSetMinimumLineWidth((float)val);
            }
            // The double overload behaves like the float overload: it narrows to float for line
            // width and truncates to int otherwise.
            return MlpSetPicture((int)opt, (int)val);
        }

        //一括設定
        public int SetPicture(PictureOpt opt, Boolean b) // 1つずつだけ
        {
            // Only one option is set per call, with true sent as 1 and false as 0. The
            // ThreadSplitPage and ThreadEachPage setters use this overload.
            return MlpSetPicture((int)opt, (b ? 1 : 0));
        }


        //色空間の一括設定
        public int SetPictureRGB()
        {
            return MlpSetPictureRGB();
        }

        public int SetPictureCMYK()
        {
            return MlpSetPictureCMYK();
        }

        public int SetPictureGray()
        {
            return MlpSetPictureGray();
        }

        public int SetPictureDither()
        {
            return MlpSetPictureDither();
        }

        public int SetPictureBW()
        {
            return MlpSetPictureBW();
        }

        /// <summary>透き通った背景にする</summary>
        /// <returns>成功の場合に 0 を戻す</returns>
        public int SetPictureTransparent(bool flag)
        {
            // Dispatches to one of the two native calls instead of passing the flag. The
            // parameterless overloads below call those same entry points directly.
            if (flag)
                return MlpSetPictureTransparent();
            else
                return MlpSetPictureUntransparent();
        }

        public int SetPictureTransparent() // 透明な背景にする
        {
            return MlpSetPictureTransparent();
        }

        public int SetPictureUntransparent() // 不透明な背景にする
        {
            return MlpSetPictureUntransparent();
        }

        public int UseCMS() // CMS機能を利用する
        {
            return MlpUseCMS();
        }

        public int UnuseCMS() // CMS機能を利用しない
        {
            return MlpUnuseCMS();
        }


        /// <summary>プロファイルを一つ定める</summary>
        /// <param name="profileName">対応用各プロファイル名</param>
        /// <returns>成功の場合に 0 を戻す。それ以外の負値はエラー</returns>
        public int SetColorProfile(string profileName)
        {
            return MlpSetColorProfileA(profileName);
        }

        public int SetRGBProfile(string profileName) // RGBのプロファイルを登録
        {
            return MlpSetRGBProfileW(profileName);
        }

        public int SetCMYKProfile(string profileName) // CMYKのプロファイルを登録
        {
            return MlpSetCMYKProfileW(profileName);
        }

        public int SetGrayProfile(string profileName) // Grayのプロファイルを登録
        {
            return MlpSetGrayProfileW(profileName);
        }

        /// <summary>登録しているRGBプロファイル名</summary>
        /// <returns>プロファイルが登録されている場合、プロファイル名。
        /// プロファイルが登録されていない場合、""。</returns>
        public string RGBProfileName
        {
            set
            {
                // The native return code is discarded, so a setter failure is not visible to the
                // caller.
                MlpSetRGBProfileW(value);
            }
            get
            {
                byte[] buf = new byte[200];
                // The returned size is used as the copy length, so it must not exceed the 200-byte
                // buffer. A size of 0 or a negative error code yields "".
                int size = MlpGetRGBProfileNameCsp(buf, 200);
                if (size < 1)
                {
                    return "";
                }
                byte[] buf2 = new byte[size];
                Array.Copy(buf, buf2, size);
                // UTF-8 にするとおかしくなる
                return Encoding.GetEncoding("shift_jis").GetString(buf2);
            }
        }

        /// <summary>登録しているCMYKプロファイル名</summary>
        /// <returns>プロファイルが登録されている場合、プロファイル名。
        /// プロファイルが登録されていない場合、""。</returns>
        public string CMYKProfileName
        {
            set
            {
                MlpSetCMYKProfileW(value);
            }
            get
            {
                // Same scheme as RGBProfileName: a fixed 200-byte buffer, an empty string for
                // sizes below 1, and Shift-JIS decoding.
                byte[] buf = new byte[200];
                int size = MlpGetCMYKProfileNameCsp(buf, 200);
                if (size < 1)
                {
                    return "";
                }
                byte[] buf2 = new byte[size];
                Array.Copy(buf, buf2, size);
                // UTF-8 にするとおかしくなる
                return Encoding.GetEncoding("shift_jis").GetString(buf2);
            }
        }

        /// <summary>登録しているGrayプロファイル名</summary>
        /// <returns>プロファイルが登録されている場合、プロファイル名。
        /// プロファイルが登録されていない場合、""。</returns>
        public string GrayProfileName
        {
            set
            {
                MlpSetGrayProfileW(value);
            }
            get
            {
                // Same scheme as the other profile getters. The bytes are decoded as Shift-JIS
                // regardless of the system code page.
                byte[] buf = new byte[200];
                int size = MlpGetGrayProfileNameCsp(buf, 200);
                if (size < 1)
                {
                    return "";
                }
                byte[] buf2 = new byte[size];
                Array.Copy(buf, buf2, size);
                return Encoding.GetEncoding("shift_jis").GetString(buf2);
            }
        }

        /// <summary>画像の画素密度</summary>
        /// <param name="dpi">DPI値</param>
        /// <returns>0 : 成功、負値はエラー</returns>
        public int SetPictureResolution(int dpi)
        {
            return MlpSetPictureResolution(dpi);
        }

        /// <summary>JPEG圧縮のレベル</summary>
        /// <param name="quality">設定値</param>
        /// <returns>0 : 成功、負値はエラー</returns>
        public int SetPictureQuality(int quality)
        {
            return MlpSetPictureQuality(quality);
        }

        /// <summary>実際に作成される画像の幅と高さを取得する</summary>
        /// <param name="pageNum">取得ページ番号</param>
        /// <param name="x">幅</param>
        /// <param name="y">高さ</param>
        /// <returns>0以上の場合は x の値が実画素数に変更される</returns>
        public int GetPicturePixel(int pageNum, out int x, out int y)
        {
            // Both outputs come from the native call. The return value tells whether they hold
            // real pixel counts.
            return MlpGetPicturePixel(pageNum, out x, out y);
        }

        /// <summary>実際に作成される画像の幅を返す</summary>
        /// <param name="pageNum">取得ページ番号</param>
        /// <returns>0以上の場合は画素数</returns>
        public int GetPicturePixelX(int pageNum)
        {
            return MlpGetPicturePixelX(pageNum);
        }

        /// <summary>実際に作成される画像の高さを返す</summary>
        /// <param name="pageNum">取得ページ番号</param>
        /// <returns>0以上の場合は画素数</returns>
        public int GetPicturePixelY(int pageNum)
        {
            return MlpGetPicturePixelY(pageNum);
        }

        /// <summary>ページの属性に指定されているページの大きさを取得する(ページ番号指定版)</summary>
        /// <param name="pageNum">ページ番号</param>
        /// <param name="kind">境界情報種別</param>
        /// <param name="useUnit">大きさの単位</param>
        /// <param name="left">左の座標</param>
        /// <param name="bottom">下の座標</param>
        /// <param name="right">右の座標</param>
        /// <param name="top">上の座標</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int GetPageBoundary(int pageNum, int kind, out float useUnit, out float left, out float bottom, out float right, out float top)
        {
            return MlpGetPageBoundary(pageNum, kind, out useUnit, out left, out bottom, out right, out top);
        }

        /// <summary>ページの属性に指定されているページの大きさを取得する(ページ番号指定版)</summary>
        /// <param name="pageNum">ページ番号</param>
        /// <param name="kind">境界情報種別</param>
        /// <param name="useUnit">大きさの単位</param>
        /// <param name="left">左の座標</param>
        /// <param name="bottom">下の座標</param>
        /// <param name="right">右の座標</param>
        /// <param name="top">上の座標</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int GetPageBoundary(int pageNum, BoundaryBox kind, out float useUnit, out float left, out float bottom, out float right, out float top)
        {
            // The BoundaryBox overload only casts the enum. Both overloads reach the same native
            // function.
            return MlpGetPageBoundary(pageNum, (int)kind, out useUnit, out left, out bottom, out right, out top);
        }

        /// <summary>ファイルに記録されているページの大きさを取得する</summary>
        /// <param name="pageNum">ページ番号</param>
        /// <param name="kind">境界情報種別</param>
        /// <param name="useUnit">大きさの単位</param>
        /// <param name="left">左の座標</param>
        /// <param name="bottom">下の座標</param>
        /// <param name="right">右の座標</param>
        /// <param name="top">上の座標</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int GetPageRawBoundary(int pageNum, int kind, out float useUnit, out float left, out float bottom, out float right, out float top)
        {
            return MlpGetPageRawBoundary(pageNum, kind, out useUnit, out left, out bottom, out right, out top);
        }

        /// <summary>ファイルに記録されているページの大きさを取得する</summary>
        /// <param name="pageNum">ページ番号</param>
        /// <param name="kind">境界情報種別</param>
        /// <param name="useUnit">大きさの単位</param>
        /// <param name="left">左の座標</param>
        /// <param name="bottom">下の座標</param>
        /// <param name="right">右の座標</param>
        /// <param name="top">上の座標</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int GetPageRawBoundary(int pageNum, BoundaryBox kind, out float useUnit, out float left, out float bottom, out float right, out float top)
        {
            return MlpGetPageRawBoundary(pageNum, (int)kind, out useUnit, out left, out bottom, out right, out top);
        }

        /// <summary>ページの回転角度を取得する</summary>
        /// <param name="pageNum">ページ番号</param>
        /// <param name="rotate">時計回り方向の回転角度</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int GetPageRotation(int pageNum, out int rotate)
        {
            return MlpGetPageRotation(pageNum, out rotate);
        }

        /// <summary>OCG(Optional Contents Group)数を取得する</summary>
        /// <returns>OCGの数</returns>
        public int GetOcgCount()
        {
            return MlpGetOcgCount();
        }

        /// <summary>OCG情報を取得する</summary>
        /// <returns>OCG情報</returns>
        public OcgData[] GetOcgData()
        {
            // Only a count of exactly zero maps to null. Any other count sizes the result array
            // before the data pointer is fetched.
            int count = MlpGetOcgCount();
            if (count == 0)
            {
                return null;
            }

            OcgData[] datam = new OcgData[count];
            IntPtr dp = IntPtr.Zero;
            // A nonzero native result also returns null, so callers cannot tell failure apart from
            // a document without optional content groups.
            if (MlpGetOcgData(out dp) != 0)
            {
                return null;
            }

            IntPtr p = dp;
            for (int i = 0; i < count; ++i)
            {
                datam[i] = (OcgData)Marshal.PtrToStructure(p, typeof(OcgData));
                // Each element is read at the previous address plus Marshal.SizeOf of the
                // structure. For example, with a 12-byte struct the elements start at offsets 0,
                // 12 and 24, which assumes native packing matches the managed layout.
                p = IntPtr.Add(p, Marshal.SizeOf(datam[i]));
            }

            return datam;
        }

        /// <summary>OCG利用状況を取得する</summary>
        /// <returns>OCG利用状況</returns>
        public OcgUsage[] GetOcgUsage()
        {
            // Uses the same count-then-walk pattern as GetOcgData, stepping by the marshalled size
            // of OcgUsage.
            int count = MlpGetOcgCount();
            if (count == 0)
            {
                return null;
            }

            OcgUsage[] datam = new OcgUsage[count];
            IntPtr ptr = IntPtr.Zero;
            if (MlpGetOcgUsage(out ptr) != 0)
            {
                return null;
            }

            IntPtr a = ptr;
            for (int i = 0; i < count; ++i)
            {
                datam[i] = (OcgUsage)Marshal.PtrToStructure(a, typeof(OcgUsage));
                a = IntPtr.Add(a, Marshal.SizeOf(datam[i]));
            }

            return datam;
        }

        /// <summary>OCG状態を設定する</summary>
        /// <param name="data">OCG状態</param>
        /// <returns></returns>
        public int SetOcgState(OcgData[] data)
        {
            int count = data.Length;
            // One contiguous block holds all entries in order; it is sized as element size times
            // count. A null data argument throws at data.Length before any allocation.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(OcgData)) * count);
            if (ptr == IntPtr.Zero)
            {
                return (int)error.MLP_MEMORY_ERROR;
            }
            IntPtr pdata = ptr;
            for (int i = 0; i < count; ++i)
            {
                Marshal.StructureToPtr(data[i], pdata, true);
                pdata = IntPtr.Add(pdata, Marshal.SizeOf(data[i]));
            }
            int result = MlpSetOcgState(ptr);
            // The block is freed right after the native call returns, whatever the result code.
            Marshal.FreeHGlobal(ptr);
            return result;
        }

        /// <summary>画像を使用した透かし情報を設定する</summary>
        /// <param name="fileName">画像ファイル名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="x_scale">横方向の表示倍率</param>
        /// <param name="y_scale">縦方向の表示倍率</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetImageWatermark(String fileName, int x_position, int y_position, int z_position, float x_scale, float y_scale, float alpha)
        {
            return MlpSetImageWatermark(fileName, x_position, y_position, z_position, x_scale, y_scale, alpha);
        }

        /// <summary>画像を使用した透かし情報を設定する</summary>
        /// <param name="fileName">画像ファイル名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="x_scale">横方向の表示倍率</param>
        /// <param name="y_scale">縦方向の表示倍率</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetImageWatermark(String fileName, int x_position, int y_position, int z_position, double x_scale, double y_scale, double alpha)
        {
            // Narrows the double scales and alpha to float, then forwards to the same native call
            // as the float overload.
            return MlpSetImageWatermark(fileName, x_position, y_position, z_position,
                                        (float)x_scale, (float)y_scale, (float)alpha);
        }

        /// <summary>テキストによる透かし情報を設定する(塗りつぶし版)</summary>
        /// <param name="text"></param>
        /// <param name="fontName">表示文字のフォント名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="color">表示文字の'#RrGgBb'</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetFillTextWatermark(string text, String fontName, int x_position, int y_position, int z_position,
                                        float fontSize, string color, float alpha)
        {
            return MlpSetFillTextWatermark(text, fontName, x_position, y_position, z_position,
                                           fontSize, color, alpha);
        }

        /// <summary>テキストによる透かし情報を設定する(塗りつぶし版)</summary>
        /// <param name="text"></param>
        /// <param name="fontName">表示文字のフォント名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="color">表示文字の'#RrGgBb'</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetFillTextWatermark(string text, String fontName, int x_position, int y_position, int z_position,
                                        double fontSize, string color, double alpha)
        {
            // Only fontSize and alpha are narrowed. The text, font and color strings pass through
            // unchanged.
            return MlpSetFillTextWatermark(text, fontName, x_position, y_position, z_position,
                                           (float)fontSize, color, (float)alpha);
        }

        /// <summary>テキストによる透かし情報を設定する(線画版)</summary>
        /// <param name="text"></param>
        /// <param name="fontName">表示文字のフォント名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="color">表示文字の'#RrGgBb'</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetStrokeTextWatermark(string text, String fontName, int x_position, int y_position, int z_position,
                                          float fontSize, string color, float alpha)
        {
            return MlpSetStrokeTextWatermark(text, fontName, x_position, y_position, z_position,
                                             fontSize, color, alpha);
        }

        /// <summary>テキストによる透かし情報を設定する(線画版)</summary>
        /// <param name="text"></param>
        /// <param name="fontName">表示文字のフォント名</param>
        /// <param name="x_position">x軸上の表示位置</param>
        /// <param name="y_position">y軸上の表示位置</param>
        /// <param name="z_position">重ね順番 既存の内容の前面(0)か背面(1)か</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="color">表示文字の'#RrGgBb'</param>
        /// <param name="alpha">アルファ値 [0.0-1.0]で指定</param>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int SetStrokeTextWatermark(string text, String fontName, int x_position, int y_position, int z_position,
                                          double fontSize, string color, double alpha)
        {
            // The stroke variant mirrors the fill variant; only the native entry point differs.
            return MlpSetStrokeTextWatermark(text, fontName, x_position, y_position, z_position,
                                             (float)fontSize, color, (float)alpha);
        }

        /// <summary>設定した情報をクリアする</summary>
        /// <returns>成功した場合0を戻す。失敗した場合負値がエラーコード</returns>
        public int ClearWatermarkData()
        {
            return MlpClearWatermarkData();
        }

        /// <summary>画像ファイル作成予定サイズ(幅)を設定する</summary>
        /// <param name="x">幅</param>
        /// <returns></returns>
        public int SetPicturePixelX(int x)
        {
            return MlpSetPicturePixelX(x);
        }

        /// <summary>画像ファイル作成予定サイズ(高さ)を設定する</summary>
        /// <param name="y">高さ</param>
        /// <returns></returns>
        public int SetPicturePixelY(int y)
        {
            return MlpSetPicturePixelY(y);
        }

        /// <summary>キャンバスの大きさを設定する</summary>
        /// <param name="x">幅</param>
        /// <param name="y">高さ</param>
        /// <returns></returns>
        public int SetCanvasSize(int x, int y)
        {
            return MlpSetCanvasSize(x, y);
        }

        /// <summary>キャンバスの原点を指定する</summary>
        /// <param name="org">原点位置</param>
        /// <returns></returns>
        public int SetCanvasOrigin(int org)
        {
            return MlpSetCanvasOrigin(org);
        }

        /// <summary>キャンバスの原点を指定する</summary>
        /// <param name="org">原点位置</param>
        /// <returns></returns>
        public int SetCanvasOrigin(CanvasOrigin org)
        {
            // The enum overload casts to int and is otherwise identical to SetCanvasOrigin(int).
            return MlpSetCanvasOrigin((int)org);
        }

        /// <summary>イメージサイズを指定する</summary>
        /// <param name="x">幅</param>
        /// <param name="y">高さ</param>
        /// <param name="unit">単　　位</param>
        /// <returns></returns>
        public int SetPictureSize(int x, int y, int unit)
        {
            return MlpSetPictureSize(x, y, unit);
        }

        /// <summary>イメージサイズを指定する</summary>
        /// <param name="x">幅</param>
        /// <param name="y">高さ</param>
        /// <param name="unit">単　　位</param>
        /// <returns></returns>
        public int SetPictureSize(int x, int y, PictureUnit unit)
        {
            // The enum overload casts PictureUnit to the int unit code.
            return MlpSetPictureSize(x, y, (int)unit);
        }

        /// <summary>TIFFの圧縮モードを指定する</summary>
        /// <param name="mode">圧縮のモード</param>
        /// <returns></returns>
        public int SetTiffCompress(int mode) // TIFFの圧縮
        {
            return MlpSetTiffCompress(mode);
        }

        /// <summary>TIFFの圧縮モードを指定する</summary>
        /// <param name="mode">圧縮のモード</param>
        /// <returns></returns>
        public int SetTiffCompress(TiffCompressMode mode) // TIFFの圧縮
        {
            // The enum overload casts TiffCompressMode to the int mode code.
            return MlpSetTiffCompress((int)mode);
        }

        /// <summary> パス描画であっても、アンチエイリアスを適用しないモードにする。
        /// 本モードはデフォルト値であり、設定しなくても同じ動作になる</summary>
        /// <returns></returns>
        public int SetFillPathAADisable()
        {
            return MlpSetFillPathAADisable();
        }

        /// <summary>パスを塗りつぶす場合にアンチエイリアスを適用するモードにする<br />
        /// アンチエイリアスの量は SetFillPathAALevel関数の設定値に従います</summary>
        /// <returns></returns>
        public int SetFillPathAAEnable()
        {
            return MlpSetFillPathAAEnable();
        }

        /// <summary>ラスタライズ時、font.datのcid0ファイルから描画できた場合のモードを指定する</summary>
        /// <param name="mode">frt_mode_en</param>
        /// <returns></returns>
        public int SetCid0GlyphMode(int mode)
        {
            return MlpSetCid0GlyphMode(mode);
        }

        /// <summary>ラスタライズ時、font.datのcid0ファイルから描画できた場合のモードを指定する</summary>
        /// <param name="mode">Cid0GlyphMode</param>
        /// <returns></returns>
        public int SetCid0GlyphMode(Cid0GlyphMode mode)
        {
            return MlpSetCid0GlyphMode((int)mode);
        }

        /// <summary>標準フォントを設定する</summary>
        /// <param name="fontName">フォント名</param>
        /// <returns></returns>
        public int SetDefaultFont(String fontName)
        {
            return MlpSetDefaultFont(fontName);
        }

        /// <summary>代替フォント名を設定する</summary>
        /// <param name="originalFontName">文書中のフォント名</param>
        /// <param name="alternateFontName">利用するシステム中のフォント名</param>
        /// <param name="always">常に代替する場合は0以外</param>
        /// <returns></returns>
        public int SetAlternateFont(String originalFontName, String alternateFontName, int always)
        {
            return MlpSetAlternateFont(originalFontName, alternateFontName, always);
        }

        /// <summary>代替フォント名を設定する</summary>
        /// <param name="originalFontName">文書中のフォント名</param>
        /// <param name="alternateFontName">利用するシステム中のフォント名</param>
        /// <param name="fontWeight">代替条件となるフォントの太さ</param>
        /// <param name="fontStyle">代替条件となるフォントスタイル</param>
        /// <param name="always">ワイルドカードを利用する場合には0以外</param>
        /// <param name="replace">代替候補の優先順位</param>
        /// <returns></returns>
        public int SetAlternateFont2(String originalFontName, String alternateFontName,
                        String fontWeight, string fontStyle, int always, int replace)
        {
            return MlpSetAlternateFont2(originalFontName, alternateFontName, fontWeight, fontStyle, always, replace);
        }

        //-----------------------------------------------------変換

        /// <summary>指定したページの分のTIFFを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="outputFilePath">画像ファイル</param>
        /// <returns>成功なら0</returns>
        public int CreatePict(int pageNumber, String outputFilePath)
        {
            // CreatePict is PageToPict with dpi and quality both fixed at 0.
            return MlpPageToPictW(pageNumber, 0, 0, outputFilePath);
        }

        /// <summary>指定したページの分のTIFFを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="quality">JPEG品質</param>
        /// <param name="outputFilePath">画像ファイル</param>
        /// <returns>成功なら0</returns>
        public int PageToPict(int pageNumber, int dpi, int quality, String outputFilePath)
        {
            return MlpPageToPictW(pageNumber, dpi, quality, outputFilePath);
        }

        /// <summary>指定したページの分のSVGを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="outputFilePath">SVGファイル</param>
        /// <returns>成功なら0</returns>
        public int PageToSvg(int pageNumber, String outputFilePath) // SVGに変換
        {
            return MlpPageToSvgW(pageNumber, outputFilePath);
        }

        /// <summary>ファイルすべてを1つのTIFFにする</summary>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns></returns>
        public int ConvertToTiff(String outputFilePath)
        {
            // Calls the same native function as CreateAllToTiff; the two methods are
            // interchangeable.
            return MlpCreateAllToTiffW(outputFilePath);
        }

        /// <summary>指定したページの分のTIFFを作成する</summary>
        /// <param name="startPageNumber">ページ番号</param>
        /// <param name="endPageNumber">ページ番号</param>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreateTiffRange(
            int startPageNumber,
            int endPageNumber,
            String outputFilePath
        ) // Imagerのみ
        {
            // CreateTiffRange is RangeToTiff with dpi fixed at 0, and both pass quality 0.
            return MlpPageRangeToTiffW(startPageNumber, endPageNumber, 0, 0, outputFilePath);
        }

        /// <summary>指定したページ番号リストで作成されたすべてのページの分のTIFFを作成する</summary>
        /// <param name="pageList">ページリスト</param>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreateTiffMulti(String pageList, String outputFilePath) // Imagerのみ
        {
            // CreateTiffMulti is MultiPageToTiff with dpi fixed at 0. The page list string is
            // passed unparsed.
            return MlpMultiPageToTiffW(pageList, 0, outputFilePath);
        }

        /// <summary>指定したページからページの分のすべてのページの分のTIFFを作成する</summary>
        /// <param name="startPageNumber">ページ番号</param>
        /// <param name="endPageNumber">ページ番号</param>
        /// <param name="dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int RangeToTiff(int startPageNumber, int endPageNumber, int dpi, String outputFilePath)
        {
            return MlpPageRangeToTiffW(startPageNumber, endPageNumber, dpi, 0, outputFilePath);
        }

        /// <summary>指定したページ番号リストで作成されたすべてのページの分のTIFFを作成する</summary>
        /// <param name="pageList">ページリスト</param>
        /// <param name="dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int MultiPageToTiff(String pageList, int dpi, String outputFilePath)
        {
            return MlpMultiPageToTiffW(pageList, dpi, outputFilePath);
        }

        /// <summary>文書に含まれるすべてのページのPDFを一つのTIFFにする。</summary>
        /// <param name="outputFilePath">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreateAllToTiff(String outputFilePath)
        {
            return MlpCreateAllToTiffW(outputFilePath);
        }

        /// <summary>文書に含まれるすべてのページのPDFを一つのBMPにする。</summary>
        /// <param name="outputFilePath">BMPファイル</param>
        /// <returns>成功なら0</returns>
        public int CreateAllToPict(String outputFilePath)
        {
            return MlpCreateAllToPictW(outputFilePath);
        }

        /// <summary>PDFから指定したフォーマットの画像(PNG,JPEG,TIFF)データを作成します</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="quality">JPEG品質</param>
        /// <param name="outputFormat">出力フォーマット</param>
        /// <param name="size">データのバイト数</param>
        /// <param name="data">データ</param>
        /// <returns>成功なら0</returns>
        public int PageToPictData(
            int pageNumber,
            int dpi,
            int quality,
            String outputFormat,
            out ulong size,
            out byte[] data
        ) // データで取得
        {
            data = null;
            IntPtr pixels;

            // The native size is written straight into the out parameter, so callers see it even
            // when rc is nonzero and data stays null.
            Int32 rc = MlpPageToPictDataA(pageNumber, dpi, quality, outputFormat, out size, out pixels);
            if (rc != 0) { return rc; }
            // A success code with a null pointer is reported as a memory error, not copied.
            if (pixels == System.IntPtr.Zero) { return (int)error.MLP_MEMORY_ERROR; }
            try
            {
                // Allocation failure, such as an out-of-memory error for a very large size, is
                // turned into MLP_MEMORY_ERROR instead of propagating.
                data = new byte[size];
            }
            catch
            {
                return (int)error.MLP_MEMORY_ERROR;
            }

            // The copy length is the size cast to int. A ulong size above Int32.MaxValue would
            // therefore not copy correctly even if allocation succeeded.
            Marshal.Copy(pixels, data, 0, (int)size);

            return rc;
        }


        /// <summary>PDFから指定したフォーマットの画像(PNG,JPEG,TIFF)データを作成します</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="quality">JPEG品質</param>
        /// <param name="outputFormat">出力フォーマット</param>
        /// <param name="size">データのバイト数</param>
        /// <param name="data">データ</param>
        /// <returns>成功なら0</returns>
        public int PageToPictData(
            int pageNumber,
            int dpi,
            int quality,
            String outputFormat,
            out uint size,
            out byte[] data
        ) // データで取得
        {
            data = null;
            IntPtr pixels;
            UInt64 s;
            Int32 rc = MlpPageToPictDataA(pageNumber, dpi, quality, outputFormat, out s, out pixels);
            // The 64-bit size is truncated to uint before the result is checked. A large value,
            // for example 3,000,000,000, becomes negative when later cast to int, and the
            // resulting allocation exception is caught as a memory error.
            size = (uint)s;
            if (rc != 0) { return rc; }
            if (pixels == System.IntPtr.Zero) { return (int)error.MLP_MEMORY_ERROR; }
            try
            {
                data = new byte[(int)size];
            }
            catch
            {
                return (int)error.MLP_MEMORY_ERROR;
            }

            Marshal.Copy(pixels, data, 0, (int)size);

            return rc;
        }

        /// <summary>PDFから指定したフォーマットの画像(PNG,JPEG,TIFF)データを作成します</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="outputFilePath">出力フォーマット</param>
        /// <param name="size">データのバイト数</param>
        /// <param name="data">データ</param>
        /// <returns>成功なら0</returns>
        public int CreatePictData(
            int pageNumber,
            String outputFilePath,
            out ulong size,
            out byte[] data
        ) // データで取得
        {
            // The second argument is forwarded as the outputFormat of PageToPictData despite its
            // name, with dpi and quality both fixed at 0.
            return PageToPictData(pageNumber, 0, 0, outputFilePath, out size, out data);
        }

        /// <summary>1ページ分のビットマップを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="pixels">ピクセルデータ</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="nOfColors">色数</param>
        /// <returns>成功の場合に 0 を戻す。 それ以外の値はエラーコード</returns>
        public int CreatePictBufPage(
            int pageNumber,
            out byte[] pixels,
            out int width,
            out int height,
            out int nOfColors
        ) // 画像作成バージョン2
        {
            int rc;

            pixels = null;
            // All outputs are assigned before any native call, so an early return still leaves
            // pixels null and the dimensions at 0.
            width = height = nOfColors = 0;

            // A single page is rendered as the range from the page to itself. GetPictFromMem then
            // reads that rendering from the native buffer.
            rc = MlpCreatePictBufPageRange(pageNumber, pageNumber);
            if (rc != 0) { return rc; }

            rc = GetPictFromMem(out pixels, out width, out height, out nOfColors);

            return rc;
        }

        /// <summary>指定したページの分のビットマップを作成する</summary>
        /// <param name="firstPageNumber"></param>
        /// <param name="lastPageNumber"></param>
        /// <returns>成功なら0</returns>
        public int CreatePictBufPageRange(
            int firstPageNumber,
            int lastPageNumber
        ) // 画像作成バージョン2 // Imagerのみ
        {
            return MlpCreatePictBufPageRange(firstPageNumber, lastPageNumber);
        }

        /// <summary>指定したページの分のビットマップを作成する</summary>
        /// <param name="pageArray"></param>
        /// <returns>成功なら0</returns>
        public int CreatePictBufPageArray(int[] pageArray)
        {
            return MlpCreatePictBufPageArray(pageArray, pageArray.Length);
        }

        /// <summary>指定したページの分のビットマップを作成する</summary>
        /// <param name="pageArray"></param>
        /// <param name="length"></param>
        /// <returns>成功なら0</returns>
        public int CreatePictBufPageArray(int[] pageArray, int length)
        {
            // A length larger than the array is clamped. For example, [1, 3, 5] with length 10
            // sends 3. A smaller length, including 0 or a negative one, is passed on unchanged.
            if (pageArray.Length < length)
            {
                return MlpCreatePictBufPageArray(pageArray, pageArray.Length);
            }

            return MlpCreatePictBufPageArray(pageArray, length);
        }

        /// <summary>指定したページのビットマップを作成する</summary>
        /// <param name="pageNumber"></param>
        /// <param name="cs_flag"></param>
        /// <param name="boundary"></param>
        /// <param name="pixels"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="stride"></param>
        /// <param name="nOfColors"></param>
        /// <returns></returns>
        public int CreatePictBufPageEx(int pageNumber, uint cs_flag, uint boundary, out IntPtr pixels, out int width, out int height, out int stride, out int nOfColors)
        {
            pixels = IntPtr.Zero;
            width = height = stride = nOfColors = 0;

            // Renders the page into the native buffer exactly as CreatePictBufPage does, but reads
            // it back with the extended call that also reports stride.
            int rc = MlpCreatePictBufPageRange(pageNumber, pageNumber);
            if (rc != 0)
            {
                return rc;
            }

            // No managed copy is made. The caller receives the native pointer and must use stride,
            // not width times colors, to step between rows.
            rc = GetPictFromMemEx(cs_flag, boundary, out pixels, out width, out height, out stride, out nOfColors);

            return rc;
        }

        private int GetPictFromMemEx(uint cs_flag, uint boundary, out IntPtr pixels, out int width, out int height, out int stride, out int nOfColors)
        {
            IntPtr pdata;

            int anReturn = 0;
            pixels = IntPtr.Zero;
            // stride is not preset here because the native call writes it before any check.
            width = height = nOfColors = 0;

            anReturn = MlpGetPictFromMemEx(cs_flag, boundary, out pdata, out width, out height, out stride, out nOfColors);

            if (anReturn != 0)
            {
                return anReturn;
            }

            // A success code with a null pointer is reported as MLP_MEMORY_ERROR, with pixels left
            // as IntPtr.Zero.
            if (pdata == IntPtr.Zero)
            {
                return (int)error.MLP_MEMORY_ERROR;
            }

            pixels = pdata;

            return anReturn;
        }

        /// <summary>指定したページのビットマップを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <returns>成功なら0</returns>
        public int CreatePictMem(
            int pageNumber
        ) // 画像作成バージョン2
        {
            // Equivalent to the first step of CreatePictBufPage. The bitmap stays in native memory
            // until a GetPictFromMem* call reads it.
            return MlpCreatePictBufPageRange(pageNumber, pageNumber);
        }

        /// <summary>ビットマップメモリを開放する</summary>
        public void FreePictBufEx(IntPtr pixels)
        {
            // Passes the pointer straight to the native release function. The wrapper does not
            // track which pointers it handed out.
            MlpFreePictBufMemEx(pixels);
        }

        /// <summary>ラスタライズされたビットマップを取得する</summary>
        /// <param name="pixels">ビットマップ</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="nOfColors">色数</param>
        /// <returns>成功なら0。以下ページ作成エラー。
        /// ACRO_E_FILE_NOT_SPECIFIED If a file has not been created. 
        /// ACRO_E_PAGE_NOT_SPECIFIED If the page is not specified. 
        /// ACRO_E_BAD_PARAMETER If the parameter is incorrect. 
        /// 以下ページ変換エラー。
        /// ACRO_E_MEMORY_ALLOCATE  If execution of the processing is discontinued as a result of a memory shortage (memory allocation error occurred). 
        /// ACRO_E_MEMORY_INADEQUATE If execution of the processing is discontinued as a result of a memory shortage (memory shortage due to document complexity).
        /// ACRO_E_BAD_OPERATOR If an invalid operator is used in content handling. 
        /// ACRO_E_ACCESS_DENY If a file exists in an unconvertible format or when the specification (document restrictions) by an administrator prohibits the use of this function. 
        /// ACRO_E_BAD_SHADING If an invalid shading operator is used in content handling. 
        /// ACRO_E_BAD_MESH If an invalid mesh is used in content handling. 
        /// ACRO_E_BAD_FUNCTION If an invalid function strema is used in content handling. 
        /// ACRO_E_IDIOM If the API is used in an incorrect order specified in PdfImagerLP. 
        /// ACRO_E_OPEN_FILE If file write failure occurs when the folder specified by the environment variables TMP and TEMP does not exist or write is prohibited. 
        /// ACRO_E_PREPROCESS If pre-processing cannot be performed successfully when executing the Shading/Mesh drawing or Watermark. /// </returns>
        public int GetPictFromMem(
            out byte[] pixels,
            out int width,
            out int height,
            out int nOfColors
        ) // 画像作成バージョン2
        {
            IntPtr pdata;

            int anReturn = 0;
            pixels = null;
            width = height = nOfColors = 0;

            anReturn = MlpGetPictFromMem(out pdata, out width, out height, out nOfColors);

            if (anReturn != 0)
            {
                return anReturn;
            }

            if (pdata == IntPtr.Zero)
            {
                return (int)error.MLP_MEMORY_ERROR;
            }

            // The copy length assumes tightly packed rows. For example, 100 × 50 pixels with 3
            // colors gives 15,000 bytes, and padding per row would not be counted.
            Int32 len = width * height * nOfColors;
            try
            {
                pixels = new byte[len];
            }
            catch
            {
                return (int)error.MLP_MEMORY_ERROR;
            }

            // The managed array is a copy, so it remains valid after FreePictMem releases the
            // native rendering memory.
            Marshal.Copy(pdata, pixels, 0, len);

            return anReturn;
        }

        /// <summary>配列指定で変換したときの1ページ分のビットマップを取得する</summary>
        /// <param name="index"></param>
        /// <param name="pixels">色数</param>
        /// <param name="width">配列指定で変換したときの幅</param>
        /// <param name="height">配列指定で変換したときの高さ</param>
        /// <param name="nOfColors"></param>
        /// <param name="pageNumber">ページ</param>
        /// <returns>成功なら0</returns>
        public int GetPictFromMemIndex(int index, out byte[] pixels, out int width, out int height, out int nOfColors, out int pageNumber)
        {
            UInt64 datasize;
            // The size query's return code is ignored. Its size output alone decides the buffer
            // length, and the native fill call then reports success or failure.
            MlpGetPictSizeFromMemIndex(index, out datasize);

            pageNumber = nOfColors = height = width = 0;

            try
            {
                pixels = new byte[datasize];
            }
            catch
            {
                pixels = null;
                // MlpUnlock is called only when the managed allocation fails, before the memory
                // error is returned.
                MlpUnlock();
                return (int)error.MLP_MEMORY_ERROR;
            }

            // The native call fills the caller-sized buffer in place and sets the dimensions and
            // the page the indexed image came from.
            return MlpGetPictFromMemIndexWithSize(index, pixels, datasize, out width, out height, out nOfColors, out pageNumber);
        }


        /// <summary>1ページ分のビットマップを取得する(インデックス指定)</summary>
        /// <param name="index"></param>
        /// <param name="pixels">色数</param>
        /// <param name="width">配列指定で変換したときの幅</param>
        /// <param name="height">配列指定で変換したときの高さ</param>
        /// <param name="nOfColors"></param>
        /// <returns></returns>
        public int GetPictFromMemIndex(Int32 index, out byte[] pixels, out int width, out int height, out int nOfColors)
        {
            UInt64 datasize;
            MlpGetPictSizeFromMemIndex(index, out datasize);

            nOfColors = height = width = 0;

            try
            {
                pixels = new byte[datasize];
            }
            catch
            {
                pixels = null;
                MlpUnlock();
                return (int)error.MLP_MEMORY_ERROR;
            }

            int tmp;
            // The page-number output is received into a local variable and discarded. Otherwise
            // this behaves like the six-argument overload.
            return MlpGetPictFromMemIndexWithSize(index, pixels, datasize, out width, out height, out nOfColors, out tmp);
        }

        /// <summary>1ページ分のビットマップを取得する(ページ指定)</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="pixels">色数</param>
        /// <param name="width">配列指定で変換したときの幅</param>
        /// <param name="height">配列指定で変換したときの高さ</param>
        /// <param name="nOfColors"></param>
        /// <returns></returns>
        public int GetPictFromMemPage(int pageNumber, out byte[] pixels, out int width, out int height, out int nOfColors)
        {
            UInt64 datasize;
            // Looks up the buffer size by page number instead of by index. Allocation and the
            // unlock-on-failure path match the index versions.
            MlpGetPictSizeFromMemPage(pageNumber, out datasize);

            nOfColors = height = width = 0;

            try
            {
                pixels = new byte[datasize];
            }
            catch
            {
                pixels = null;
                MlpUnlock();
                return (int)error.MLP_MEMORY_ERROR;
            }

            return MlpGetPictFromMemPageWithSize(pageNumber, pixels, datasize, out width, out height, out nOfColors);
        }

        /// <summary>ビットマップを作成する際に一時的に使用されたメモリを開放する</summary>
        /// <returns>成功なら0
        /// ACRO_E_IDIOM メソッドの使用順序が間違っている場 合 </returns>
        public int FreePictMem()
        {
            return MlpFreePictMem();
        }

        /// <summary>パレット作成メソッドの使用の際に一時的にメモリを確保</summary>
        /// <param name="width">パレットの幅</param>
        /// <param name="height">パレットの高さ</param>
        /// <param name="colorspace">カラースペース
        /// caRGB ビットマップ24ビットカラー
        /// caGray ビットマップ256階調グレースケール</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM 他のメソッドが利用中メモリ確保失敗の場合</returns>
        public int CreatePanel(int width, int height, int colorspace)
        {
            return MlpCreatePanel(width, height, colorspace);
        }

        /// <summary>パレット作成メソッドの使用の際に一時的にメモリを確保</summary>
        /// <param name="width">パレットの幅</param>
        /// <param name="height">パレットの高さ</param>
        /// <param name="opt">イメージパレットのカラースペース</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM 他のメソッドが利用中メモリ確保失敗の場合</returns>
        public int CreatePanel(int width, int height, PictureOpt opt)
        {
            int colorspace = 0;
            // PICTURE_GRAY maps to colorspace 1, and every other option, including ones unrelated
            // to color, maps to 0.
            if (opt == PictureOpt.PICTURE_GRAY) { colorspace = 1; }

            return MlpCreatePanel(width, height, colorspace);
        }

        /// <summary>パレットクリアメソッドを利用してパレットを初期化する。</summary>
        /// <returns>成功なら0。ACRO_E_IDIOM パレット未確保の場合 </returns>
        public int ClearPanel()
        {
            return MlpClearPanel();
        }

        /// <summary>パレットにビットマップを貼り付ける</summary>
        /// <param name="xPos">貼り付け座標(横方向)</param>
        /// <param name="yPos">貼り付け座標(縦方向)</param>
        /// <param name="alpha">貼り付けイメージに掛けるアルファ値(0.0-1.0)</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int MemPictToPanel(int xPos, int yPos, float alpha)
        {
            // The float overload forwards alpha unchanged; the double overload below narrows it to
            // float.
            return MlpMemPictToPanel(xPos, yPos, alpha);
        }

        /// <summary>パレットにビットマップを貼り付ける</summary>
        /// <param name="xPos">貼り付け座標(横方向)</param>
        /// <param name="yPos">貼り付け座標(縦方向)</param>
        /// <param name="alpha">貼り付けイメージに掛けるアルファ値(0.0-1.0)</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int MemPictToPanel(int xPos, int yPos, double alpha)
        {
            return MlpMemPictToPanel(xPos, yPos, (float)alpha);
        }

        /// <summary>パレットにビットマップを貼り付ける(ビットマップの一部分を貼り付ける)</summary>
        /// <param name="xPos">貼付先の左端位置の座標Pix</param>
        /// <param name="yPos">貼付先の下端位置の座標Line</param>
        /// <param name="alpha">アルファ値</param>
        /// <param name="bboxX">貼付イメージの左端位置の座標. Pix</param>
        /// <param name="bboxY">貼付イメージの下逢位置の座標.Line</param>
        /// <param name="bboxWidth">貼付イメージの幅バイト数</param>
        /// <param name="bboxHeight">貼付イメージの高さ.Lines</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int MemPictToPanelBBox(
            int xPos,
            int yPos,
            float alpha,
            int bboxX,
            int bboxY,
            int bboxWidth,
            int bboxHeight
        )
        {
            // The bounding box selects which part of the in-memory bitmap is pasted at the given
            // panel position.
            return MlpMemPictToPanelBBox(xPos, yPos, alpha, bboxX, bboxY, bboxWidth, bboxHeight);
        }

        /// <summary>パレットにビットマップを貼り付ける(ビットマップの一部分を貼り付ける)</summary>
        /// <param name="xPos">貼付先の左端位置の座標Pix</param>
        /// <param name="yPos">貼付先の下端位置の座標Line</param>
        /// <param name="alpha">アルファ値</param>
        /// <param name="bboxX">貼付イメージの左端位置の座標. Pix</param>
        /// <param name="bboxY">貼付イメージの下逢位置の座標.Line</param>
        /// <param name="bboxWidth">貼付イメージの幅バイト数</param>
        /// <param name="bboxHeight">貼付イメージの高さ.Lines</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int MemPictToPanelBBox(
            int xPos,
            int yPos,
            double alpha,
            int bboxX,
            int bboxY,
            int bboxWidth,
            int bboxHeight
        )
        {
            return MlpMemPictToPanelBBox(xPos, yPos, (float)alpha, bboxX, bboxY, bboxWidth, bboxHeight);
        }

        /// <summary>パレットに矩形を貼り付ける</summary>
        /// <param name="xPos">貼付先の左端位置の座標Pix</param>
        /// <param name="yPos">貼付先の下端位置の座標Line</param>
        /// <param name="width">貼付イメージの幅バイト数</param>
        /// <param name="height">貼付イメージの高さLines</param>
        /// <param name="lineWidth">ダミーで固定値(-1)が入ります</param>
        /// <param name="color">RGBの値。RGBの順に３ビットに着色対象を表します。0-7</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int PaintRectToPanel(
            int xPos,
            int yPos,
            int width,
            int height,
            int lineWidth,
            byte[] color
        )
        {
            // The native side always receives exactly three bytes. Missing entries stay 0, so [5]
            // becomes [5, 0, 0], and bytes past the third are ignored.
            byte[] cl = new byte[3];

            switch (color.Length)
            {
                case 1:
                    cl[0] = color[0];
                    break;
                case 2:
                    cl[0] = color[0];
                    cl[1] = color[1];
                    break;
                case 3:
                // An empty array also reaches this branch, where reading color[0] throws
                // IndexOutOfRangeException before any native call.
                default:
                    cl[0] = color[0];
                    cl[1] = color[1];
                    cl[2] = color[2];
                    break;
            }

            return MlpPaintRectToPanel(xPos, yPos, width, height, lineWidth, cl);
        }

        /// <summary>パレットに矩形を貼り付ける</summary>
        /// <param name="xPos">貼付先の左端位置の座標Pix</param>
        /// <param name="yPos">貼付先の下端位置の座標Line</param>
        /// <param name="width">貼付イメージの幅バイト数</param>
        /// <param name="height">貼付イメージの高さLines</param>
        /// <param name="lineWidth">ダミーで固定値(-1)が入ります</param>
        /// <param name="color">#rrggbb, #rgb</param>
        /// <returns>成功なら0。以下取得エラー。ACRO_E_IDIOM パレット未確保、その他のメソッド利用中場合 ACRO_E_BAD_PARAMETER 指定画像不正</returns>
        public int PaintRectToPanel2(
            int xPos,
            int yPos,
            int width,
            int height,
            int lineWidth,
            String color
        )
        {
            // The color travels as an ANSI string such as "#rrggbb" or "#rgb", and the native side
            // parses it.
            return MlpPaintRectToPanel_2A(xPos, yPos, width, height, lineWidth, color);
        }

        /// <summary>パレットをファイルで取得する</summary>
        /// <param name="fileName">TIFFファイル</param>
        /// <returns>成功なら0</returns>
        public int PanelToFile(
            String fileName
        )
        {
            // The panel is written by the native side to the given path. The wrapper does not
            // check whether the path exists.
            return MlpPanelToFile(fileName);
        }

        /// <summary>パレット解放メソッボパレットを解放する</summary>
        /// <returns>成功なら0</returns>
        public int FreePanel()
        {
            return MlpFreePanel();
        }

        /// <summary>指定したページのPDFを作成する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="img_dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="img_quality">画像に変換するときのJPEG品質</param>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreatePDF(
            int pageNumber,
            int img_dpi,
            int img_quality,
            String outFilePath
        ) // Imagerのみ
        {
            return MlpCreatePDFW(pageNumber, img_dpi, img_quality, outFilePath);
        }

        /// <summary>ファイルをPDFにする</summary>
        /// <param name="img_dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="img_quality">JPEG品質</param>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreatePDFFile(
            int img_dpi,
            int img_quality,
            String outFilePath
        ) // Imagerのみ
        {
            return MlpCreatePDFFileW(img_dpi, img_quality, outFilePath);
        }

        /// <summary>指定したインデックスリストで作成されたすべてのページのPDFを作成する</summary>
        /// <param name="pageArray">ページ番号配列</param>
        /// <param name="img_dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="img_quality">JPEG品質</param>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreatePDFArray(
            int[] pageArray,
            int img_dpi,
            int img_quality,
            String outFilePath
        )
        {
            // The whole array length is always sent. The overload below allows a shorter prefix.
            return MlpCreatePDFArrayW(pageArray, pageArray.Length, img_dpi, img_quality, outFilePath);
        }

        /// <summary>指定したインデックスリストで作成されたすべてのページで作成するときの配列の長さ</summary>
        /// <param name="pageArray">ページ番号配列</param>
        /// <param name="arrayLength">配列の長さ</param>
        /// <param name="img_dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="img_quality">JPEG品質</param>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int CreatePDFArray(
            int[] pageArray,
            int arrayLength,
            int img_dpi,
            int img_quality,
            String outFilePath
        )
        {
            // Out-of-range lengths fall back to the full array. For example, with four pages, 0 or
            // 9 sends 4, while 2 sends only the first two pages.
            if (arrayLength <= 0 || arrayLength > pageArray.Length)
            {
                arrayLength = pageArray.Length;
            }

            return MlpCreatePDFArrayW(pageArray, arrayLength, img_dpi, img_quality, outFilePath);
        }

        /// <summary>指定したページのPDFを作成して追加する</summary>
        /// <param name="pageNumber">ページ番号</param>
        /// <param name="img_dpi">画像に変換するときの素画像密度指定</param>
        /// <param name="img_quality">JPEG品質</param>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int AppendToPDF(
            int pageNumber,
            int img_dpi,
            int img_quality,
            String outFilePath
        )
        {
            // Appends a rendered page to the given output file; SavePDF writes a PDF to a path.
            return MlpAppendToPDFW(pageNumber, img_dpi, img_quality, outFilePath);
        }

        /// <summary>PDFを保存する</summary>
        /// <param name="outFilePath">PDFファイル</param>
        /// <returns>成功なら0</returns>
        public int SavePDF(
            String outFilePath
        )
        {
            return MlpSavePDFW(outFilePath);
        }

        //-----------------------------------------------------ページ挿入・削除

        /// <summary>新規ページの挿入</summary>
        /// <param name="at">挿入する先のページ番号</param>
        /// <param name="width">用紙サイズの横幅</param>
        /// <param name="height">用紙サイズの縦幅</param>
        /// <param name="rotate">回転（90度刻み）</param>
        /// <returns>0:成功、負値:エラー</returns>
        public int InsertPage(
            int at,
            float width,
            float height,
            int rotate
        )
        {
            // The page size is given as floats, and rotation is an int passed through without
            // validation.
            return MlpInsertPage(at, width, height, rotate);
        }

        /// <summary>ページを削除する</summary>
        /// <param name="pageNumber">削除するページ番号</param>
        /// <returns>0:成功、負値:エラー</returns>
        public int RemovePage(
            int pageNumber
        )
        {
            return MlpRemovePage(pageNumber);
        }

        //-----------------------------------------------------差分更新

        /// <summary>ファイル中の異なるバージョンの総数取得関数</summary>
        /// <returns></returns>
        public int CountDocumentUpdates()
        {
            return MlpCountDocumentUpdates();
        }

        /// <summary>異なるバージョンを統合し、最新のバージョンへ変換する関数</summary>
        /// <param name="fileName">最新のファイル名</param>
        /// <returns></returns>
        public int SaveLastPDF(string fileName)
        {
            return MlpSaveLastPDFW(fileName);
        }

        public int SetSetIncrementalUpdate(bool flag)
        {
            // The name repeats "Set", but the method only converts the flag to 1 or 0 and forwards
            // the native return code.
            return MlpSetIncrementalUpdate(flag ? 1 : 0);
        }

        /// <summary>
        /// This property is write-only and discards the native return code, so failures go
        /// unnoticed. Use SetSetIncrementalUpdate to see them.
        /// </summary>
        public bool IncrementalUpdate
        {
            set
            {
                MlpSetIncrementalUpdate(value ? 1 : 0);
            }
        }

        /// <summary>テキストアノテーションの形式を変換するかどうかのタイプと
        /// 既存のアノテーションをレンダリング情報へ変換する関数</summary>
        /// <param name="fontName">フォントの名前</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="colorValue">色</param>
        /// <returns>0はテキストアノテーションの形式を
        /// レンダリング情報へ変換しない
        /// 1はテキストアノテーションの形式を
        /// レンダリング情報へ再定義する</returns>
        public int AlternateAnnotFreeText(string fontName, double fontSize,
                                          double[] colorValue)
        {
            // More than four color components return MLP_INVALID_ARG_VALUE without a native call.
            // A null array throws NullReferenceException at colorValue.Length.
            if (colorValue.Length < 0 || colorValue.Length > 4)
            {
                return (int)error.MLP_INVALID_ARG_VALUE;
            }

            // Each double is narrowed to float in a new array. The component count sent to native
            // code is the original array length.
            float[] colorValues = new float[colorValue.Length];
            for (int i = 0; i < colorValue.Length; i++)
            {
                colorValues[i] = (float)colorValue[i];
            }

            return MlpAlternateAnnotFreeText(fontName, (float)fontSize, colorValue.Length, colorValues);
        }

        public int AlternateAnnotFreeText(string fontName, double fontSize)
        {
            // An empty float array with count 0 sends no color components while still naming a
            // font and size.
            float[] colorValues = new float[0];
            return MlpAlternateAnnotFreeText(fontName, (float)fontSize, 0, colorValues);
        }

        public int AlternateAnnotFreeText()
        {
            float[] colorValues = new float[4];
            // Sends an empty font name, size -1.0f and count -1 with a zero-filled 4-element
            // array.
            return MlpAlternateAnnotFreeText("", -1.0f, -1, colorValues);
        }


        //-----------------------------------------------------追加文書プロパティ

        /// <summary>ファイル表題をウィンドウに表示するかを設定する</summary>
        /// <param name="flag">false : 表示しない、true : 表示する
        /// 初期値：true</param>
        /// <returns></returns>
        public int SetDisplayTitleFlag(Boolean flag)
        {
            return MlpSetDisplayTitleFlag(flag);
        }

        /// <summary>ファイル表題をウィンドウに表示するかの設定を取得する</summary>
        /// <param name="flag">false : 表示しない、true : 表示する
        /// 初期値：true</param>
        /// <returns></returns>
        public int GetDisplayTitleFlag(out Boolean flag)
        {
            return MlpGetDisplayTitleFlag(out flag);
        }

        public bool DisplayTitleFlag
        {
            set
            {
                // Like IncrementalUpdate, the setter discards the native return code.
                MlpSetDisplayTitleFlag(value);
            }
            get
            {
                Boolean b = false;
                // The getter ignores the return code and returns whatever value the native call
                // wrote to the out parameter.
                MlpGetDisplayTitleFlag(out b);

                return b;
            }
        }

        /// <summary>ファイル表題をウィンドウに表示するかの設定を削除する（無効にする)</summary>
        /// <returns></returns>
        public int DeleteTitleFlag()
        {
            return MlpDeleteDisplayTitleFlag();
        }

        public FontList[] GetFontList()
        {
            FontList[] fls;
            IntPtr pfont = IntPtr.Zero;

            // The native result is used directly as the array length. Each FontList_i is then read
            // at successive addresses, and its name pointer is converted as an ANSI string.
            int c = MlpGetFontListCS(out pfont);
            fls = new FontList[c];

            for (int i = 0; i < c; i++)
            {
                FontList_i data = (FontList_i)Marshal.PtrToStructure(pfont, typeof(FontList_i));
                fls[i] = new FontList(data.embedFlg,
                                      data.type,
                                      Marshal.PtrToStringAnsi((IntPtr)data.u8Name));

                // The next record starts Marshal.SizeOf(FontList_i) bytes later, so the managed
                // struct layout must match the native record size.
                pfont = IntPtr.Add(pfont, Marshal.SizeOf(data));
            }

            return fls;
        }

        /// <summary>論理CPU数を取得</summary>
        /// <returns></returns>
        public int LogicalCPUCount // 論理CPU数を取得
        {
            get
            {
                Int32 count;
                // The return code is ignored. If the query fails, the property returns whatever
                // the native call left in count.
                GetLibraryInfo(LibraryOpt.LOGICAL_CPU_COUNT, out count);
                return count;
            }
        }

        /// <summary>THREAD_SPLIT_PAGE_COUNT 設定値用</summary>
        /// <returns></returns>
        public bool ThreadSplitPage
        {
            get
            {
                Int32 cnt;
                GetLibraryInfo(LibraryOpt.THREAD_SPLIT_PAGE, out cnt);
                // Any nonzero value reads as true. The setter sends 1 or 0 through
                // SetPicture(PictureOpt, Boolean).
                if (cnt == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                SetPicture(PictureOpt.THREAD_SPLIT_PAGE, value);
            }
        }

        public int ThreadSplitPageCount
        {
            get
            {
                Int32 cnt;
                GetLibraryInfo(LibraryOpt.THREAD_SPLIT_PAGE_COUNT, out cnt);
                return cnt;
            }
            set
            {
                // The count goes through SetPicture(PictureOpt, int), which forwards it unless the
                // option were the minimum line width.
                SetPicture(PictureOpt.THREAD_SPLIT_PAGE_COUNT, value);
            }
        }

        /// <summary>THREAD_EACH_PAGE_COUNT 設定値用</summary>
        /// <returns></returns>
        public bool ThreadEachPage
        {
            get
            {
                Int32 cnt;
                GetLibraryInfo(LibraryOpt.THREAD_EACH_PAGE, out cnt);
                if (cnt == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // Same pattern as ThreadSplitPage, but with the per-page thread options.
                SetPicture(PictureOpt.THREAD_EACH_PAGE, value);
            }
        }

        public int ThreadEachPageCount
        {
            get
            {
                Int32 cnt;
                GetLibraryInfo(LibraryOpt.THREAD_EACH_PAGE_COUNT, out cnt);
                return cnt;
            }
            set
            {
                SetPicture(PictureOpt.THREAD_EACH_PAGE_COUNT, value);
            }
        }

        public int MemoryState(out UInt64 load, out UInt64 total, out UInt64 avail)
        {
            return MlpMemoryState(out load, out total, out avail);
        }

        /// <summary>パスを塗りつぶす場合にアンチエイリアスを適用するモード</summary>
        public void EnableFillPathAA()
        {
            // Passes the level 8, the top of the range that SetFillPathAALevel accepts.
            SetPicture(PictureOpt.FILL_PATH_AA, 8);
        }

        /// <summary>パスを塗りつぶす場合にアンチエイリアスを適用しないモード</summary>
        public void DisableFillPathAA()
        {
            // Passes 10 directly through SetPicture. That value lies outside the 0 to 8 range, so
            // it cannot be reached through SetFillPathAALevel.
            SetPicture(PictureOpt.FILL_PATH_AA, 10);
        }

        public void SetFillPathAALevel(int level)
        {
            // Levels outside 0 to 8 are dropped silently: no native call is made and nothing is
            // returned. For example, 9 changes nothing.
            if (level >= 0 && level <= 8)
            {
                SetPicture(PictureOpt.FILL_PATH_AA, level);
            }
        }

        public void SetTextAALevel(int level)
        {
            // Uses the same 0 to 8 range filter as SetFillPathAALevel, but for the text
            // anti-aliasing option.
            if (level >= 0 && level <= 8)
            {
                SetPicture(PictureOpt.TEXT_ANTIALIAS_LEVEL, level);
            }
        }


        /// <summary>希望する項目のコールバック関数を登録 1</summary>
        /// <param name="mode">登録する項目</param>
        /// <param name="opt">ページ番号として使用する値 0 から PAGE_PICT_CREATED までの値で指定してください。指定しない場合は 0 を設定してください。</param>
        /// <param name="fnc">コールバック関数。登録を解除する場合は nullptr</param>
        /// <returns>常に 0 を戻す。</returns>
        public int SetCallbackFunc(
            CallbackMode mode,
            int opt,
            MulticastDelegate fnc
        )
        {
            // Only the most recent delegate is referenced, so registering for a second mode drops
            // the managed reference to the delegate registered for the first.
            _callbackFunc = fnc;
            return MlpSetCallbackFunc((int)mode, opt, fnc);
        }

        /// <summary>希望する項目のコールバック関数を登録 2</summary>
        /// <param name="func">コールバック関数。登録を解除する場合は nullptr</param>
        /// <param name="onOnePage">１ページの変換のとき、冗長ですが複数ある場合に PAGE_PICT_CREATED と TIFF_PICT_ONE_PAGE を呼び出す場合に 0 以外、呼び出さない場合に 0。</param>
        /// <returns>SetCallbackFunc の戻り値</returns>
        public int SetCallback(
            PagePictCreatedCB func,
            bool onOnePage
        )
        {
            // If registration fails, its code is returned and the one-page callback option is left
            // unchanged.
            int anReturn = SetCallbackFunc(CallbackMode.PAGE_PICT_CREATED_CB, 0, func);
            if (anReturn != 0)
            {
                return anReturn;
            }

            anReturn = SetPicture(PictureOpt.ONE_PAGE_CREATED_CALLBACK_ENABLE, onOnePage ? 1 : 0);
            return anReturn;
        }


        /// <summary>PagePictCreated を呼び出すコールバックを登録する</summary>
        /// <param name="enableFlag">コールバックを有効にする場合は true</param>
        /// <returns>常に 0 を戻す。</returns>
        public int SetCallback(
            bool enableFlag
        )
        {
            // A new delegate bound to the virtual PagePictCreated is registered, so subclasses
            // receive progress by overriding that method. The result codes of both calls are
            // ignored, and 0 is always returned.
            SetCallbackFunc(CallbackMode.PAGE_PICT_CREATED_CB, 0, new PagePictCreatedCB(PagePictCreated));

            SetPicture(PictureOpt.PAGE_PICT_CREATED_ENABLE_CALLBACK, enableFlag ? 1 : 0);

            return 0;
        }

        public int CreatePngFromPixels(byte[] pixels, int width, int height, int nOfColors, String outputFilePath)
        {
            // The pixel array is passed pinned. Its length must cover width × height × nOfColors
            // bytes, because only the dimensions are sent.
            return MlpCreatePngFromPixels(pixels, width, height, nOfColors, outputFilePath);
        }

        public int CreatePngFromPixelsAlpha(byte[] pixels, int width, int height, int nOfColors, String outputFilePath)
        {
            return MlpCreatePngFromPixelsAlpha(pixels, width, height, nOfColors, outputFilePath);
        }

        public int CreatePictFromMemPage(
            int pageNumber,
            string outputFilePath
        )
        {
            return MlpCreatePictFromMemPage(pageNumber, outputFilePath);
        }

        // BigTIFF作成フラグをライブラリ設定値 58 で直接設定・取得する
        public int CreateBigTiffFlag
        {
            get
            {
                Int32 flag = 0;
                // The PictureOpt value is used as the library-info command, so reading and writing
                // the flag use the same number. The return code is ignored, and 0 is returned if
                // the native call writes nothing.
                MlpGetLibraryInfo((int)PictureOpt.BIGTIFF_CREATION_FLAG, out flag);
                return flag;
            }
            set
            {
                MlpSetPicture((int)PictureOpt.BIGTIFF_CREATION_FLAG, value);
            }
        }

        protected static void AddUnmanagedDllDir()
        {
            // The search starts from the managed assembly's own folder, not the process working
            // directory.
            var self = Assembly.GetExecutingAssembly().Location;
            string dllPath;
            // An 8-byte pointer size means a 64-bit process, which uses the x64 subfolder; any
            // other size uses win32.
            if (System.IntPtr.Size == 8)
            {
                dllPath = Path.Combine(Path.GetDirectoryName(self), Path.Combine("x64", "PdfStructure.dll"));
            }
            else
            {
                dllPath = Path.Combine(Path.GetDirectoryName(self), Path.Combine("win32", "PdfStructure.dll"));
            }

            if (!File.Exists(dllPath))
            {
                // DLLがフォルダを外した場所に置かれているパターン
                return;
            }

            // Setting the default search to LOAD_LIBRARY_SEARCH_DEFAULT_DIRS first makes
            // LoadLibrary consult the folder added next. The setting applies to the whole process,
            // not just this library.
            SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);
            AddDllDirectory(Path.GetDirectoryName(dllPath));
        }

        #region IDisposable Support
        /// <summary>
        /// Set by Dispose(bool). It ensures MlpUninitialize runs at most once through Dispose,
        /// though the finalizer calls it separately.
        /// </summary>
        private bool _disposed = false;
        // ネイティブ側が保持するコールバックを GC に回収させない
        private MulticastDelegate _callbackFunc;

        public void Dispose()
        {
            // Dispose(true) uninitializes the library, and SuppressFinalize then keeps the
            // finalizer from uninitializing it a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose returns here, so MlpUninitialize is not called again through this
            // path.
            if (_disposed)
                return;

            if (disposing)
            {
                // The native library is uninitialized only on the explicit Dispose path. The
                // finalizer makes its own call before passing false.
                MlpUninitialize();
            }

            _disposed = true;
        }
        #endregion
    }
}
