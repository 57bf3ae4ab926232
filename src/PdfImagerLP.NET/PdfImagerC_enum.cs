/*
 * Defines the fixed integer codes of the PDF imager, with no methods or shared state. PictureOpt
 * holds the keys for rendering and output options. LibraryOpt and DocumentOpt hold library-wide
 * and document keys. The small selector enums cover page boxes, canvas anchors, glyph handling,
 * callbacks, size units, TIFF compression, stamp and watermark layers. The error enum holds result
 * codes in several families. Members without an initializer take the previous value plus one, so
 * inserting or reordering such a member shifts every later value up to the next explicit
 * initializer.
 */
namespace TalvoDor.PdfImagerLP
{
    /// <summary>
    ///  オプションコード
    /// </summary>
    public enum PictureOpt
    {
        /// <summary>ピクチャ形式（カラー：３チャンネル）</summary>
        PICTURE_RGB = 0,
        /// <summary>ピクチャ形式（グレースケール　０：黒）</summary>
        PICTURE_GRAY,
        /// <summary>ピクチャ形式（グレースケール（ディザ高画質） ０：黒）</summary>
        PICTURE_DITHER,
        /// <summary>ピクチャ形式（bitmap（1bit） ０：黒）</summary>
        PICTURE_BW,
        /// <summary>ピクチャ形式（bitmap（1bit） TIFF G3。JPEG, LZW圧縮と併用不可）</summary>
        PICTURE_FAXG3,
        /// <summary>ピクチャ形式（bitmap（1bit） TIFF G4。JPEG, LZW圧縮と併用不可）</summary>
        PICTURE_FAXG4,
        /// <summary>TIFF圧縮形式（NONE）</summary>
        COMPRESS_NONE,
        /// <summary>TIFF圧縮形式（JPEG）</summary>
        COMPRESS_JPEG,
        /// <summary>TIFF圧縮形式（ZIP、デフレート）</summary>
        COMPRESS_DEFLATE,
        /// <summary>TIFF圧縮形式（LZW）</summary>
        COMPRESS_LZW,
        /// <summary>JPEG圧縮品質（1-5:0-100）</summary>
        JPEG_QUALITY,
        /// <summary>解像度（dpi 指定必須 作成ビット画像の解像度を指定する）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        RESOLUTION_DPI,
        /// <summary>解像度X（dpi 指定必須 作成ビット画像の解像度を指定する）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        RESOLUTION_XDPI,
        /// <summary>解像度Y（dpi 指定必須 作成ビット画像の解像度を指定する）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        RESOLUTION_YDPI,
        /// <summary>ビットマップサイズ指定 最大辺（0: 解像度DPI指定）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        CANVAS_XY,
        /// <summary>ビットマップサイズ指定 X（0: 解像度DPI指定）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        CANVAS_X,
        /// <summary>ビットマップサイズ指定 Y（0: 解像度DPI指定）</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        CANVAS_Y,
        /// <summary>ビットマップサイズ指定 X サイズ単位指定 数値型でセット　PICTURE_UNIT_PERCENTなら 解像度指定のパーセンテージ、PICTURE_UNIT_INCH DPI指定、PICTURE_UNIT_MM mm指定</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        PICTURE_XSIZE,
        /// <summary>ビットマップサイズ指定 Y サイズ単位指定 数値型でセット　PICTURE_UNIT_PERCENTなら 解像度指定のパーセンテージ、PICTURE_UNIT_INCH DPI指定、PICTURE_UNIT_MM mm指定</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        PICTURE_YSIZE,
        /// <summary>ビットマップサイズ指定単位 PICTURE_UNIT_PERCENT, PICTURE_UNIT_INCH, PICTURE_UNIT_MM</summary>
        /// *note PICTURE_USE_MEDIABOX, PICTURE_USE_CROPBOX, PICTURE_USE_BLEEDBOX, PICTURE_USE_TRIMBOX, PICTURE_USE_ARTBOXと同時設定しても意味がありません。
        PICTURE_SIZE_UNIT,

        /// <summary>解像度にメディアボックスを設定（EnableOption(true)->OCG_MEDIABOX）</summary>
        /// @note 他のボックスサイズから出力解像度を指定したい場合は追加で ResolutionBasisSize オプションを指定する
        /// @note 矛盾の解像度指定オプションおよびボックスサイズの組み合わせは許可なしでエラー
        PICTURE_USE_MEDIABOX,
        /// <summary>解像度にクロップボックスを設定（EnableOption(true)->OCG_CROPBOX）</summary>
        /// @note 他のボックスサイズから出力解像度を指定したい場合は追加で ResolutionBasisSize オプションを指定する
        /// @note 矛盾の解像度指定オプションおよびボックスサイズの組み合わせは許可なしでエラー
        PICTURE_USE_CROPBOX,
        /// <summary>解像度にブリードボックスを設定（EnableOption(true)->OCG_BLEEDBOX）</summary>
        /// @note 他のボックスサイズから出力解像度を指定したい場合は追加で ResolutionBasisSize オプションを指定する
        /// @note 矛盾の解像度指定オプションおよびボックスサイズの組み合わせは許可なしでエラー
        PICTURE_USE_BLEEDBOX,
        /// <summary>解像度にトリムボックスを設定（EnableOption(true)->OCG_TRIMBOX）</summary>
        /// @note 他のボックスサイズから出力解像度を指定したい場合は追加で ResolutionBasisSize オプションを指定する
        /// @note 矛盾の解像度指定オプションおよびボックスサイズの組み合わせは許可なしでエラー
        PICTURE_USE_TRIMBOX,
        /// <summary>解像度にアートワークボックスを設定（EnableOption(true)->OCG_ARTBOX）</summary>
        /// @note 他のボックスサイズから出力解像度を指定したい場合は追加で ResolutionBasisSize オプションを指定する
        /// @note 矛盾の解像度指定オプションおよびボックスサイズの組み合わせは許可なしでエラー
        PICTURE_USE_ARTBOX,

        /// <summary>ピクセル寸法 X 指定 mm </summary>
        PIXEL_SIZE_X,
        /// <summary>ピクセル寸法 Y 指定 mm </summary>
        PIXEL_SIZE_Y,

        /// <summary>パス描画用 アンチエイリアスの有無を指定 TRUE : 指定する FALSE: 指定しない </summary>
        FILL_PATH_AA,

        /// <summary>フォント描画用 NotDEFグリフ(ISO32000 TrueTypeフォント 3.3.6 Symbolic Fonts) </summary>
        NOT_DEF_GLYPH,
        /// <summary>フォント描画用 CID=0グリフ </summary>
        CID_0_GLYPH = NOT_DEF_GLYPH,
        /// <summary>PDF Documentフォーマットで不正なページサイズにてページを読み込んだとき（0xFFFFの大きさなど）に、自動でページサイズを略fitなサイズに揃えるモードを指定します。</summary>
        TRUNCATE_PAGE_BBOX,
        ///ページクリップ時に内部で設定する最大値(0xFFFF) 
        PAGE_CLIP_VALUE,
        /// <summary>1カラー成分後のStroke変換幅 out.cc用 負値でオーバーライドするデフォルトPhyLib::StrokePath&lt;int&gt; 0 for allways 0.1pix default 0.6 pixel  1.6 pixel if there is even-odd joint and no intersect </summary>
        STROKEPATH_MINIMUM_LINE_WIDTH,
        /// <summary>1ビット白黒PNG、TIFFを作成の際のBW変換のしきい値を指定する 未指定またはTRUE_IFの場合デフォルト値</summary>
        THRESHOLD_BITONAL,
        /// <summary>1ビット白黒PNG、TIFFの作成の際のディザ変換のしきい値を指定する 未指定またはTRUE_IFの場合デフォルト値（128）　モノリシック　カレント値 128</summary>
        THRESHOLD_DITHER,

        /// <summary>
        /// 【不使用】PICTURE_CMYK
        /// </summary>
        PICTURE_CMYK = 36, /// ※<see cref="PICTURE_GRAY"/> でカラーマネージメント機能を使用すると黒はK単色に変換される
        /// <summary>アンチエイリアス設定欄で２番目のレベルに対して使用します</summary>
        /// @note グラフィックスのアンチエイリアス
        ANTIALIAS_LEVEL = 37,
        /// <summary> DATA_COMPRESS_LEVEL</summary>
        /// @note 画像データのFLATE圧縮レベルを-1-9で設定する
        DATA_COMPRESSION_LEVEL = 38,

        /// <summary>
        /// The explicit 43 restarts numbering after DATA_COMPRESSION_LEVEL = 38, so 39 to 42 have
        /// no name. The implicit members then take 44 for OCG_USAGE and 45 for TEXT_ANTIALIAS,
        /// until XY_PIXEL_SIZE_MEM sets 47.
        /// </summary>
        PICTURE_USE_MEDIA_CROP = 43,
        /// <summary>
        /// Takes 44 by implicit numbering. Adding a member between PICTURE_USE_MEDIA_CROP and here
        /// would move it and TEXT_ANTIALIAS up by one.
        /// </summary>
        OCG_USAGE,

        /// <summary>アンチエイリアス設定欄で一番目のレベルに対して使用します</summary>
        /// @note テキストのアンチエイリアス
        TEXT_ANTIALIAS,
        /// <summary>名称未設定 int サイズ指定時のメモリ省使用フラグ</summary>
        XY_PIXEL_SIZE_MEM = 47,

        /// <summary>ウォーターマークのテキストフィルオプション</summary>
        WATERMARK_TEXT_FILL = 51,

        /// <summary>ウォーターマークのテキストストロークオプション</summary>
        WATERMARK_TEXT_STROKE,
        /// <summary>Bitmapのフォーマット指定</summary>
        BITMAP_IMG_FORMAT,
        /// <summary>画像の描画時のＵＲ座標（画像の表示領域の４頂点の内、上右)を指定する</summary>
        /// @note 指定した場合、デフォルト設定の表示領域中心が上右点に全面的に上書きされる（部分的には上書きされない）
        /// @note 左上右下に広がって表示される座標の大きさを浮動小数点で表わすものと思って差し支えない（主にobjstring / objbuffer アクセサ用として広がり方を小さく拡大する為に使用する、画像よりも大きく返る可能性がある）
        CANVAS_ORIGIN,

        /// <summary>線幅０にパスをストロークする場合、線幅を０に設定したまま描画を行う</summary>
        /// @note AntiAlias処理により、擬似的に１ピクセルの線分が作成される
        /// @note FALSEにて呼ばれた場合AntiAlias処理が走らないので、真っ白（Transparent境界線）の場合、GammaCorrect処理により、真っ黒になる。
        USE_ZERO_LINE_WIDTH,
        /// <summary>アンチエイリアス設定欄で一番目のレベルに対して使用します</summary>
        /// @note グラフィクスのアンチエイリアス
        GRAPHIC_ANTIALIAS_LEVEL,
        /// <summary>アンチエイリアス設定欄で二番目のレベルに対して使用します</summary>
        /// @note テキストのアンチエイリアス
        TEXT_ANTIALIAS_LEVEL,
        /// <summary>BigTiffモードで保存、作成する int TRUEの場合BigTiff</summary>
        BIGTIFF_CREATION_FLAG,

        /// <summary>ピクチャ回転</summary>
        ROTATE_PAGE_IMAGE = 60,

        /// <summary>J番目のK成分に集合平均アルゴリズムを使用する J番目の1以上K未満の非zero自然数で\no指定される</summary>
        /// @note K=0　未指定の場合TRUEに初期化される
        AREA_AVERAGE_FOR_IMG,

        /// <summary>\brief ページ描画時、クリップ範囲がビットマップ外に設定された場合、クリップを加算処理の代わりに減算を行う（形状のUnion演算代わりに交差演算を行う）</summary>
        CLIP_BBOX_UNION,

        /// <summary>\brief  背景を透過にする（WEBP  ビットマップ出力のみ有効）</summary>
        TRANSPARENT_PICT,

        /// <summary>
        /// Starts a block at 101, so the next four members take 102 to 105. Names and values match
        /// LibraryOpt one for one, so a cast through int maps between them, e.g.
        /// (LibraryOpt)(int)PictureOpt.THREAD_SPLIT_PAGE_COUNT gives
        /// LibraryOpt.THREAD_SPLIT_PAGE_COUNT (103).
        /// </summary>
        LOGICAL_CPU_COUNT = 101,
        THREAD_SPLIT_PAGE,
        THREAD_SPLIT_PAGE_COUNT,
        THREAD_EACH_PAGE,
        THREAD_EACH_PAGE_COUNT,

        /// <summary>
        /// Starts a block at 301, so PDF_RESOLUTION_X, PDF_RESOLUTION_Y and PDF_IMAGE_FORMAT take
        /// 302, 303 and 304.
        /// </summary>
        PDF_RESOLUTION = 301,
        PDF_RESOLUTION_X,
        PDF_RESOLUTION_Y,
        PDF_IMAGE_FORMAT,

        /// <summary>
        /// Starts the callback switches at 1001, so the following seven members take 1002 through
        /// 1008 in the order written.
        /// </summary>
        STROKEPATH_ENABLE_CALLBACK = 1001,
        TILE_IMAGE_ENABLE_CALLBACK,
        TILE_MASK_IMG_ENABLE_CALLBACK,
        TILING_ENABLE_CALLBACK,
        TILING_IGNORE_PROCESS,
        SUPPRESS_ALPHA_CHANNEL_ON_CB,
        /// <summary>
        /// Takes 1007, six places after STROKEPATH_ENABLE_CALLBACK. That offset equals the value of
        /// CallbackMode.PAGE_PICT_CREATED_CB.
        /// </summary>
        PAGE_PICT_CREATED_ENABLE_CALLBACK,
        ONE_PAGE_CREATED_CALLBACK_ENABLE,
    }

    /// <summary>
    /// Holds only the 101 to 105 block, repeated from PictureOpt with the same names and values. As
    /// a separate type, its values need an explicit cast to be used where a PictureOpt is expected.
    /// </summary>
    public enum LibraryOpt
    {
        LOGICAL_CPU_COUNT = 101,
        THREAD_SPLIT_PAGE,
        THREAD_SPLIT_PAGE_COUNT,
        THREAD_EACH_PAGE,
        THREAD_EACH_PAGE_COUNT,
    }

    public enum DocumentOpt
    {
        /// <summary>
        /// Every member has an explicit value, and the list has gaps such as 1204, 1206 and 1208 to
        /// 1210. Casting one of those integers still yields a DocumentOpt, but Enum.IsDefined
        /// returns false for it and ToString gives the bare number.
        /// </summary>
        PDF_VERSION = 1201,
        ENCRYPTED_KEY_LENGTH = 1202,
        HAS_FORM = 1203,
        HAS_COMMENT = 1205,
        HAS_EMBEDDED_FILE = 1207,
        FILE_NAME = 1211,
        DISPLAY_TITLEBAR_FLAG = 1214,
        HIDE_TOOLBAR_FLAG = 1215,
        HIDE_MENUBAR_FLAG = 1216,
        ACCESS_REQUIRE_PASSWORD_FLAG = 1217,
        LOCAL_PATH = 1218,
    }

    /// <summary>
    /// Values 0 to 4 follow the same order as PictureOpt.PICTURE_USE_MEDIABOX through
    /// PICTURE_USE_ARTBOX (20 to 24), so the two differ by a constant 20. For example, BLEED_BOX
    /// (2) lines up with PICTURE_USE_BLEEDBOX (22).
    /// </summary>
    public enum BoundaryBox
    {
        /// <summary>
        /// Zero is the default of the type, so an uninitialized BoundaryBox field reads as
        /// MEDIA_BOX.
        /// </summary>
        MEDIA_BOX = 0,
        CROP_BOX,
        BLEED_BOX,
        TRIM_BOX,
        ART_BOX,
    }

    /// <summary>
    /// The nine anchors run row by row: top, center, bottom, each from left to right. Each value
    /// equals row times three plus column, e.g. BOTTOM_CENTER is 2 * 3 + 1 = 7. Reordering them
    /// would break that arithmetic.
    /// </summary>
    public enum CanvasOrigin
    {
        TOP_LEFT = 0,
        TOP_CENTER,
        TOP_RIGHT,
        CENTER_LEFT,
        /// <summary>
        /// Value 4, the middle cell of the three-by-three grid.
        /// </summary>
        CENTER,
        CENTER_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT,
    }

    /// <summary>
    /// Values 0 to 2. CID0_GLYPH_DRAW is the default, being zero.
    /// </summary>
    public enum Cid0GlyphMode
    {
        CID0_GLYPH_DRAW = 0,
        CID0_GLYPH_NOT_DRAW,
        CID0_GLYPH_NOTDEF,
    }

    /// <summary>
    /// Its only member is 6, so default(CallbackMode) is 0, which names no member here.
    /// </summary>
    public enum CallbackMode
    {
        PAGE_PICT_CREATED_CB = 6,
    }

    /// <summary>
    /// Numbering starts at 1, so default(PictureUnit) is 0 and matches no member. A zero read from
    /// an uninitialized field has no unit name.
    /// </summary>
    public enum PictureUnit
    {
        /// <summary>単位：par 1pixel=1par</summary>
        PICTURE_UNIT_PERCENT = 1,
        /// <summary>単位：inch</summary>
        PICTURE_UNIT_INCH,
        /// <summary>単位：mm</summary>
        PICTURE_UNIT_MM,

        /// <summary>
        /// Each MLP_ name repeats the value of the member above with the same suffix (1, 2, 3).
        /// Enum.ToString on such a value may return either name, and a switch cannot list both
        /// names as separate case labels.
        /// </summary>
        MLP_PICTURE_UNIT_PERCENT = 1,
        MLP_PICTURE_UNIT_INCH,
        MLP_PICTURE_UNIT_MM,
    }

    /// <summary>
    /// スタンプレイヤーの形式を表現します。
    /// </summary>
    public enum StampLayer
    {
        /// <summary>
        /// 注釈
        /// </summary>
        StampLayerAnnotation = 0,
        /// <summary>
        /// フォアグランド
        /// </summary>
        StampLayerForeground,
        /// <summary>
        /// バックグランド
        /// </summary>
        StampLayerBackground,
        /// <summary>
        /// 不明
        /// </summary>
        StampLayerUnknown,
    }
    /// <summary>
    /// TIFF 保存設定
    /// </summary>
    public enum TiffCompressMode
    {
        /// <summary>圧縮なし</summary>
        TIFF_COMPRESS_NONE = 0,
        /// <summary>JPEG圧縮</summary>
        TIFF_COMPRESS_JPEG = 1,
        /// <summary>デフレート: ZIP</summary>
        TIFF_COMPRESS_DEFLATE = 2,
        /// <summary>LZW圧縮</summary>
        TIFF_COMPRESS_LZW = 3,

        /// <summary>
        /// These aliases repeat 0 to 3 of the TIFF_COMPRESS_ members, with the same ToString and
        /// switch limits as other duplicate values. The order NONE, JPEG, DEFLATE, LZW matches
        /// PictureOpt.COMPRESS_NONE through COMPRESS_LZW (6 to 9), a constant offset of 6.
        /// </summary>
        MLP_TIFF_COMPRESS_NONE = 0,
        MLP_TIFF_COMPRESS_JPEG = 1,
        MLP_TIFF_COMPRESS_DEFLATE = 2,
        MLP_TIFF_COMPRESS_LZW = 3,
    }

    /// <summary>ウォーターマークレイヤーのコード</summary>
    public enum WatermarkLayer
    {
        /// <summary>レイヤーには何も描かない</summary>
        WML_NO_PAINT = 0,
        /// <summary>ページより手前にウォーターマークを描画する</summary>
        WML_FOREGROUND = 1,
        /// <summary>ページより後ろにウォーターマークを描画する</summary>
        WML_BACKGROUND = 2,
    }

    /// <summary>
    /// Holds several code families in one type. STC, EXN, STM, SIG and two MLP names are written as
    /// hexadecimal with the high bit set, so they are negative ints. The other MLP codes are small
    /// negative decimals. Many names share a value, so ToString on a result may print an alias from
    /// another family.
    /// </summary>
    public enum error
    {
        /// <summary>
        /// Shares zero with MLP_NO_ERROR, which is also the default of the type, so an unset error
        /// variable compares equal to success.
        /// </summary>
        STC_NO_ERROR = 0x00000000,

        /// <summary>
        /// A literal above int.MaxValue needs unchecked to fit the int base type. The result is
        /// -2147483647, not -1, so it never equals MLP_ALREADY_INITIALIZED.
        /// </summary>
        STC_ALREADY_INITIALIZED = unchecked((int)0x80000001),

        STC_NOT_INITIALIZED = -2,

        /// <summary>
        /// Shares 0x80000003 with STC_INIT_DATA_LOAD_ERROR on the next line. Both names describe
        /// the same result value and cannot appear as separate case labels.
        /// </summary>
        STC_INIT_FILE_OPEN_ERROR = unchecked((int)0x80000003),
        STC_INIT_DATA_LOAD_ERROR = unchecked((int)0x80000003),

        STC_LICENSE_ERROR = -4,

        STC_ALREADY_OPENED = unchecked((int)0x80000005),

        STC_FILE_OPEN_ERROR = unchecked((int)0x80000006),

        /// <summary>
        /// STC_FILE_IS_NOT_PDF and STC_UNRECOGNIZED_FILE are one value under two names.
        /// </summary>
        STC_FILE_IS_NOT_PDF = unchecked((int)0x80000007),
        STC_UNRECOGNIZED_FILE = unchecked((int)0x80000007),

        STC_FILE_NOT_DECRYPTED = unchecked((int)0x80000008),

        STC_FILE_NOT_OPENED = unchecked((int)0x80000009),

        /// <summary>
        /// STC_OPEN_ERROR and STC_FILE_COULDNT_CREATE share 0x8000000a. Below the high bit this is
        /// 10, the magnitude of MLP_OPEN_ERROR (-10), the pattern most hexadecimal STC codes follow
        /// against their MLP counterparts.
        /// </summary>
        STC_OPEN_ERROR = unchecked((int)0x8000000a),
        STC_FILE_COULDNT_CREATE = unchecked((int)0x8000000a),

        STC_PDF_PARSE_ERROR = unchecked((int)0x8000000b),

        STC_PDF_HAS_NOT_PAGE = unchecked((int)0x8000000c),

        STC_INVALID_PAGE_NUMBER = unchecked((int)0x8000000d),

        STC_INVALID_RESOLUTION = unchecked((int)0x8000000e),

        STC_INVALID_QUALITY = unchecked((int)0x8000000f),

        STC_NO_OUTPUT_FILE = unchecked((int)0x80000010),

        STC_TOO_LARGE_PIXEL = unchecked((int)0x80000011),

        STC_DRAW_ERROR = unchecked((int)0x80000012),

        STC_MEMORY_ERROR = unchecked((int)0x80000014),

        STC_INVALID_ARG_VALUE = unchecked((int)0x80000016),

        STC_INVALID_PICT_TYPE = unchecked((int)0x80000017),

        STC_INVALID_CMD = unchecked((int)0x80000018),

        STC_NO_DATA = unchecked((int)0x80000019),

        STC_FAIL_TO_GET_PAGE = unchecked((int)0x8000001B),

        STC_INVALID_DATA = unchecked((int)0x8000001E),

        STC_NO_LICENSE_KEY = unchecked((int)0x8000001F),

        STC_UNUSABLE_LICENSE = unchecked((int)0x80000020),

        STC_EXPIRED_LICENSE = unchecked((int)0x80000021),

        STC_ILLEGAL_OS_LICENSE = unchecked((int)0x80000022),

        STC_OUT_OF_BOUND = unchecked((int)0x80000023),

        /// <summary>
        /// Profile lookup and load failures share one value, so a caller cannot tell them apart by
        /// the code.
        /// </summary>
        STC_COLOR_PROFILE_NOT_FOUND = unchecked((int)0x80000024),
        STC_COLOR_PROFILE_LOAD_ERROR = unchecked((int)0x80000024),

        STC_INVALID_VER_COLOR_PROFILE = unchecked((int)0x80000025),

        STC_INVALID_COLOR_PROFILE = unchecked((int)0x80000026),

        STC_FAIL_TO_COUNT_PAGES = unchecked((int)0x80000027),

        STC_INVALID_PDF_VERSION = unchecked((int)0x80000028),

        STC_FONT_NOT_FOUND = unchecked((int)0x80000029),
        STC_ALT_FONT_NOT_FOUND = unchecked((int)0x8000002A),
        STC_FONT_FILE_NOT_OPENED = unchecked((int)0x8000002B),
        STC_FONT_NOT_LOADED = unchecked((int)0x8000002C),

        STC_GLYPH_NOT_FOUND = unchecked((int)0x80000033),

        STC_UNAVAILABLE_CMD = unchecked((int)0x8000003d),

        STC_CMS_CANT_BE_UNUSED = unchecked((int)0x8000003e),

        STC_FILE_NOT_EXISTS = unchecked((int)0x8000003f),

        STC_EXN_IS_RUNNING = unchecked((int)0x80000040),

        STC_FAIL_TO_CREATE_PICT = unchecked((int)0x80000041),

        /// <summary>
        /// This value and the two below (0x42 to 0x44 below the high bit) have no MLP member of
        /// matching magnitude; the MLP family stops at -65 before -501.
        /// </summary>
        STC_HAS_NOT_ENOUGH_MEMORY = unchecked((int)0x80000042),

        STC_OTHER_IFS_ARE_RUNNING = unchecked((int)0x80000043),

        STC_FILE_ALREADY_EXISTS = unchecked((int)0x80000044),

        /// <summary>
        /// Sits far from its neighbours: 0x1f5 below the high bit is 501, matching
        /// MLP_DLL_NOT_FOUND = -501.
        /// </summary>
        STC_DLL_NOT_FOUND = unchecked((int)0x800001f5),

        STC_XMP_INVALID_NS_URI = unchecked((int)0x8000004b),
        STC_XMP_PROPERTY_NOT_EXIST = unchecked((int)0x8000004c),
        STC_XMP_NOT_SIMPLE_PROPERTY = unchecked((int)0x80000051),
        STC_XMP_NOT_ARRAY_PROPERTY = unchecked((int)0x80000052),
        STC_XMP_ARRAY_HAS_NO_ITEM = unchecked((int)0x80000053),
        STC_XMP_TOO_BIG_ARRAY_INDEX = unchecked((int)0x80000054),
        STC_XMP_INVALID_ARRAY_INDEX = unchecked((int)0x80000055),
        STC_XMP_NOT_STRUCT_PROPERTY = unchecked((int)0x80000056),
        STC_XMP_FEILD_NOT_EXITS = unchecked((int)0x80000057),
        STC_XMP_ARRAY_IS_ALTERNATE = unchecked((int)0x80000058),
        STC_XMP_ARRAY_NOT_ALTERNATE = unchecked((int)0x80000059),
        STC_XMP_COULDNT_DELETE_ITEM = unchecked((int)0x8000005a),
        STC_XMP_ERROR = unchecked((int)0x8000005b),
        /// <summary>
        /// Placed out of order, it reuses 0x8000004c from STC_XMP_PROPERTY_NOT_EXIST, so the two
        /// names are the same value.
        /// </summary>
        STC_XMP_NO_PROP_VALUE = unchecked((int)0x8000004c),
        STC_XMP_INVALID_DATE = unchecked((int)0x80000071),

        /// <summary>
        /// The XMP metadata-field codes jump to 0x515 onward. Below the high bit these are 1301 to
        /// 1305 and 1313, the magnitudes of MLP_XMP_NO_TITLE through MLP_XMP_NO_RIGHTS.
        /// </summary>
        STC_XMP_NO_TITLE = unchecked((int)0x80000515),
        STC_XMP_NO_CREATOR = unchecked((int)0x80000516),
        STC_XMP_NO_DESCRIPTION = unchecked((int)0x80000517),
        STC_XMP_NO_SUBJECT = unchecked((int)0x80000518),
        STC_XMP_NO_KEYWORDS = unchecked((int)0x80000519),

        STC_XMP_NO_RIGHTS = unchecked((int)0x80000521),

        /// <summary>
        /// The EXN_ command codes here reuse STC values (0x18, 0x3d, 0x40). Only the 0x7d2 to 0x7d7
        /// codes below are distinct to that family.
        /// </summary>
        EXN_INVALID_CMD = unchecked((int)0x80000018),
        EXN_UNAVAILABLE_CMD = unchecked((int)0x8000003d),
        EXN_IS_RUNNING = unchecked((int)0x80000040),

        ///< init.txt に exn.language が未設定（ファイルの取得ができなかった）
        EXN_NOT_INITIALIZED = unchecked((int)0x800007d2),
        EXN_ALREADY_INITIALIZED = unchecked((int)0x800007d3),
        EXN_HAS_BEEN_STARTED = unchecked((int)0x800007d4),
        EXN_PAGE_NOT_OPENED = unchecked((int)0x800007d5),

        EXN_COULDNOT_EXTRACT = unchecked((int)0x800007d6),
        EXN_OBJECT_HAS_NO_ITEM = unchecked((int)0x800007d7),

        /// <summary>
        /// 0x80000018 is shared by STC_INVALID_CMD, EXN_INVALID_CMD, STM_INVALID_CMD and
        /// SIG_INVALID_CMD, so all four names compare equal.
        /// </summary>
        STM_INVALID_CMD = unchecked((int)0x80000018),

        STM_IS_NOT_BEGIN = unchecked((int)0x80000ba0),
        STM_IS_NOT_END = unchecked((int)0x80000ba1),

        STM_NO_STAMP_INFO = unchecked((int)0x80000bbc),
        STM_NO_STAMP_NAME = unchecked((int)0x80000bbd),

        STM_FONT_NOT_FOUND = unchecked((int)0x80000b81),
        /// <summary>
        /// MLP_CANNOT_SAVE is written in the hexadecimal style of the STC codes and shares this
        /// value with STC_CANNOT_SAVE, unlike the decimal MLP codes below.
        /// </summary>
        MLP_CANNOT_SAVE = unchecked((int)0x80000bbf),
        STC_CANNOT_SAVE = unchecked((int)0x80000bbf),

        /// <summary>
        /// Same value as STC_PDF_HAS_NOT_PAGE. SIG_INVALID_ARG_VALUE and SIG_INVALID_CMD below
        /// likewise equal their STC counterparts.
        /// </summary>
        SIG_DOCUMENT_HAS_NO_PAGE = unchecked((int)0x8000000c),

        SIG_INVALID_ARG_VALUE = unchecked((int)0x80000016),
        SIG_INVALID_CMD = unchecked((int)0x80000018),

        /// <summary>
        /// The SIG codes from here use 0xa0000000 upward. These also exceed int.MaxValue, so they
        /// are negative ints and need unchecked like the STC codes.
        /// </summary>
        SIG_FILE_IS_NEWLY_CREATED = unchecked((int)0xa0000021),
        SIG_DOCUMENT_ALREADY_MODIFIED = unchecked((int)0xa0000022),
        SIG_INVALID_SIGN_OBJECT = unchecked((int)0xa0000023),
        SIG_INVALID_SIGNATURE = unchecked((int)0xa0000024),
        SIG_INVALID_CERTIFICATE = unchecked((int)0xa0000025),
        SIG_COULDNT_SIGN = unchecked((int)0xa0000026),
        SIG_ENCRYPTED_DOCUMENT = unchecked((int)0xa0000031),

        SIG_SECURE_ERROR = unchecked((int)0xa0001000),
        SIG_SECURE_COULDNT_OPEN = unchecked((int)0xa0001001),
        SIG_SECURE_NOT_BEGIN = unchecked((int)0xa0001003),
        SIG_SECURE_NOT_SIGNED = unchecked((int)0xa0001004),
        SIG_SECURE_NOT_SAVED = unchecked((int)0xa0001005),
        SIG_SECURE_ALREADY_OPENED = unchecked((int)0xa0001010),
        SIG_SECURE_ALREADY_SAVED = unchecked((int)0xa0001011),
        SIG_SECURE_ALREADY_SIGNED = unchecked((int)0xa0001012),
        SIG_SECURE_VERSION_IS_CURRENT = unchecked((int)0xa0001021),
        SIG_SECURE_VERSION_IS_SIGNING = unchecked((int)0xa0001022),

        SIG_CERT_ERROR = unchecked((int)0xa0002000),
        SIG_CERT_NOT_SPECIFIED = unchecked((int)0xa0002001),
        SIG_CERT_STORE_COULDNT_OPEN = unchecked((int)0xa0002002),
        SIG_CERT_NOT_FOUND = unchecked((int)0xa0002003),
        SIG_CERT_INVALID_NAME = unchecked((int)0xa0002004),
        SIG_CERT_INVALID_TIME = unchecked((int)0xa0002006),
        SIG_CERT_IS_REVOKED = unchecked((int)0xa0002007),
        SIG_CERT_INVALID_USAGE = unchecked((int)0xa0002008),
        SIG_CERT_INVALID_SIGNATURE = unchecked((int)0xa0002009),
        SIG_CERT_ROOT_IS_NOT_TRUSTED = unchecked((int)0xa000200a),
        SIG_CERT_UNKNOWN_REVOCATION_STATUS = unchecked((int)0xa000200b),
        SIG_CERT_TRUST_CHAIN_IS_CYCLIC = unchecked((int)0xa000200c),
        SIG_CERT_INVALID_EXTENSION = unchecked((int)0xa000200d),
        SIG_CERT_IS_NOT_TRUSTED = unchecked((int)0xa000200e), ///< 信頼できない証明書
        SIG_CERT_INCOMPRETE_CHAIN = unchecked((int)0xa0002010), ///< 信頼チェーンが途切れている

        SIG_SECT_NO_SIGNATURE_OBJECT = unchecked((int)0xa0003005),
        SIG_SECT_INVALID_BYTE_RANGE = unchecked((int)0xa0003006),
        SIG_SECT_INVALID_START_RANGE = unchecked((int)0xa0003007),
        SIG_SECT_NOT_ENOUGH_SIGNED_RANGE = unchecked((int)0xa0003008),
        SIG_SECT_COULDNT_CALCULATE_HASH = unchecked((int)0xa0003032),
        SIG_SECT_INVALID_HASH_LENGTH = unchecked((int)0xa0003034),
        SIG_SECT_INVALID_SIGN_HASH_VALUE = unchecked((int)0xa0003036),
        SIG_SECT_INVALID_TS_HASH_VALUE = unchecked((int)0xa0003037),
        SIG_SECT_MESSAGE_ERROR = unchecked((int)0xa0003040),
        SIG_SECT_COULDNT_GET_CERTIFICATE = unchecked((int)0xa0003042),
        SIG_SECT_MSG_IS_NOT_SIGNED_DATA = unchecked((int)0xa0003043),
        SIG_SECT_INVALID_SIGN_SIGNATURE = unchecked((int)0xa0003044),
        SIG_SECT_INVALID_TS_SIGNATURE = unchecked((int)0xa0003045),

        SIG_SECT_NO_REVOCATION_INFORMATION = unchecked((int)0xa0003061),

        /// <summary>
        /// The SIG_CERT_TRUST_ codes are separate values from the similarly named SIG_CERT_ codes
        /// above, e.g. SIG_CERT_TRUST_IS_REVOKED 0xa0000222 against SIG_CERT_IS_REVOKED 0xa0002007.
        /// Matching a result against one does not match the other.
        /// </summary>
        SIG_CERT_TRUST_IS_NOT_TIME_VALID = unchecked((int)0xa0000221),
        SIG_CERT_TRUST_IS_REVOKED = unchecked((int)0xa0000222),
        SIG_CERT_TRUST_IS_NOT_SIGNATURE_VALID = unchecked((int)0xa0000223),
        SIG_CERT_TRUST_IS_NOT_VALID_FOR_USAGE = unchecked((int)0xa0000224),
        SIG_CERT_TRUST_IS_UNTRUSTED_ROOT = unchecked((int)0xa0000225),
        SIG_CERT_TRUST_REVOCATION_STATUS_UNKNOWN = unchecked((int)0xa0000226),
        SIG_CERT_TRUST_IS_CYCLIC = unchecked((int)0xa0000227),
        SIG_CERT_TRUST_IS_PARTIAL_CHAIN = unchecked((int)0xa0000228),
        SIG_CERT_TRUST_CTL_IS_NOT_TIME_VALID = unchecked((int)0xa0000229),
        SIG_CERT_TRUST_CTL_IS_NOT_SIGNATURE_VALID = unchecked((int)0xa000022a),
        SIG_CERT_TRUST_CTL_IS_NOT_VALID_FOR_USAGE = unchecked((int)0xa000022b),
        SIG_CERT_TRUST_IS_OFFLINE_REVOCATION = unchecked((int)0xa000022c),

        SIG_CERT_STORE_ERROR = unchecked((int)0xa0000281),

        SIG_SIGNATURE_ERROR = unchecked((int)0xa0000300),
        SIG_SIGNATURE_NOT_SPECIFIED = unchecked((int)0xa0000302),

        SIG_TIMESTAMP_ERROR = unchecked((int)0xa0000400),
        SIG_TIMESTAMP_NOT_ATHENTICATED = unchecked((int)0xa0000401),
        SIG_TIMESTAMP_COLDNT_GET = unchecked((int)0xa0000402),
        SIG_TIMESTAMP_TOO_LERGE = unchecked((int)0xa0000403),
        SIG_TIMESTAMP_NOT_FOUND = unchecked((int)0xa0000404),
        SIG_TIMESTAMP_ACCESS_ERROR = unchecked((int)0xa0000480),
        SIG_TIMESTAMP_STATUS_ERROR = unchecked((int)0xa0000481),

        SIG_INVALID_TIMESTAMP = unchecked((int)0xa00004a0),
        SIG_TIMESTAMP_ALGORITHM_ERROR = unchecked((int)0xa00004a1),
        SIG_TIMESTAMP_HASH_ERROR = unchecked((int)0xa00004a2),

        /// <summary>
        /// Codes 0xa0000600 to 0xa0000603 are the last of the SIG family. They are followed by the
        /// decimal MLP family, which shares no values with any SIG code.
        /// </summary>
        SIG_VERIFY_ERROR = unchecked((int)0xa0000600),
        SIG_VERIFY_NOT_DONE = unchecked((int)0xa0000601),
        SIG_VERIFY_NOT_SIGNED = unchecked((int)0xa0000602),
        SIG_VERIFY_NO_CERTIFICATE = unchecked((int)0xa0000603),


        /// <summary>
        /// Begins the decimal family, whose values are small negatives. It shares zero with
        /// STC_NO_ERROR, the only value the STC and MLP families have in common.
        /// </summary>
        MLP_NO_ERROR = 0x00000000,

        /// <summary>
        /// Equals -1, whereas STC_ALREADY_INITIALIZED is -2147483647. A result must therefore be
        /// compared against the family it belongs to.
        /// </summary>
        MLP_ALREADY_INITIALIZED = -1,

        MLP_NOT_INITIALIZED = -2,

        /// <summary>
        /// MLP_INIT_FILE_OPEN_ERROR and MLP_INIT_DATA_LOAD_ERROR are both -3, the same pairing as
        /// their STC counterparts.
        /// </summary>
        MLP_INIT_FILE_OPEN_ERROR = -3,
        MLP_INIT_DATA_LOAD_ERROR = -3,

        MLP_LICENSE_ERROR = -4,

        MLP_ALREADY_OPENED = -5,

        MLP_FILE_OPEN_ERROR = -6,

        MLP_FILE_IS_NOT_PDF = -7,

        MLP_FILE_NOT_DECRYPTED = -8,

        MLP_FILE_NOT_OPENED = -9,

        MLP_OPEN_ERROR = -10,
        MLP_FILE_COULDNT_CREATE = -10,

        MLP_PDF_PARSE_ERROR = -11,

        MLP_PDF_HAS_NOT_PAGE = -12,

        MLP_INVALID_PAGE_NUMBER = -13,

        MLP_INVALID_RESOLUTION = -14,

        MLP_INVALID_QUALITY = -15,

        MLP_NO_OUTPUT_FILE = -16,

        MLP_TOO_LARGE_PIXEL = -17,

        MLP_DRAW_ERROR = -18,

        MLP_MEMORY_ERROR = -20,

        /// <summary>
        /// -21 has no STC member with 21 below the high bit.
        /// </summary>
        MLP_INVALID_CANVAS_SIZE = -21,

        MLP_INVALID_ARG_VALUE = -22,

        MLP_INVALID_PICTURE_TYPE = -23,

        MLP_INVALID_CMD = -24,

        MLP_NO_DATA = -25,

        MLP_FAIL_TO_GET_PAGE = -27,

        MLP_INVALID_DATA = -30,

        MLP_NO_LICENSE_KEY = -31,

        MLP_UNUSABLE_LICENSE = -32,

        MLP_EXPIRED_LICENSE = -33,

        /// <summary>
        /// MLP_ILLIGUL_OS_LICENSE and MLP_ILLEGAL_OS_LICENSE are both -34, so either name matches
        /// the same result.
        /// </summary>
        MLP_ILLIGUL_OS_LICENSE = -34,
        MLP_ILLEGAL_OS_LICENSE = -34,

        MLP_OUT_OF_BOUND = -35,

        MLP_COLOR_PROFILE_NOT_FOUND = -36,
        MLP_COLOR_PROFILE_LOAD_ERROR = -36,

        MLP_INVALID_VER_COLOR_PROFILE = -37,

        MLP_INVALID_COLOR_PROFILE = -38,

        MLP_FAIL_TO_COUNT_PAGES = -39,

        MLP_INVALID_PDF_VERSION = -40,

        MLP_FONT_NOT_FOUND = -41,

        MLP_ALT_FONT_NOT_FOUND = -42,

        MLP_FONT_FILE_NOT_OPENED = -43,

        MLP_FONT_NOT_LOADED = -44,

        MLP_GLYPH_NOT_FOUND = -51,

        MLP_UNAVAILABLE_CMD = -61,

        MLP_CMS_IS_UNUSED = -62,

        MLP_FILE_NOT_EXISTS = -63,

        MLP_EXN_IS_RUNNING = -64,

        MLP_FAIL_TO_CREATE_PICT = -65,

        /// <summary>
        /// Out of sequence at -501, after -65 and before -75.
        /// </summary>
        MLP_DLL_NOT_FOUND = -501,

        MLP_XMP_INVALID_NS_URI = -75,

        MLP_XMP_PROPERTY_NOT_EXIST = -76,

        MLP_XMP_NOT_SIMPLE_PROPERTY = -81,

        MLP_XMP_NOT_ARRAY_PROPERTY = -82,

        MLP_XMP_ARRAY_HAS_NO_ITEM = -83,

        MLP_XMP_TOO_BIG_ARRAY_INDEX = -84,

        MLP_XMP_INVALID_ARRAY_INDEX = -85,

        MLP_XMP_NOT_STRUCT_PROPERTY = -86,

        MLP_XMP_FEILD_NOT_EXITS = -87,

        MLP_XMP_ERROR = -91,

        /// <summary>
        /// Reuses -76 from MLP_XMP_PROPERTY_NOT_EXIST, the same aliasing as STC_XMP_NO_PROP_VALUE.
        /// </summary>
        MLP_XMP_NO_PROP_VALUE = -76,
        MLP_XMP_INVALID_DATE = -113,
        /// <summary>
        /// -1301 to -1305 are consecutive, then MLP_XMP_NO_RIGHTS jumps to -1313.
        /// </summary>
        MLP_XMP_NO_TITLE = -1301,
        MLP_XMP_NO_CREATOR = -1302,
        MLP_XMP_NO_DESCRIPTION = -1303,
        MLP_XMP_NO_SUBJECT = -1304,
        MLP_XMP_NO_KEYWORDS = -1305,

        /// <summary>
        /// -1313, the magnitude of STC_XMP_NO_RIGHTS below its high bit (0x521 is 1313).
        /// </summary>
        MLP_XMP_NO_RIGHTS = -1313,
    }
}
