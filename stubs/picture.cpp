// Stand-in for the native engine (see standin.h): page pictures. No renderer: a page's
// picture is blank (white, or clear where transparency is on), but its size, channels,
// encoding and every buffer are computed for real; an image watermark is painted on it.
#include "standin.h"
#include <qpdf/QPDFPageDocumentHelper.hh>
#include <qpdf/QUtil.hh>
#include <cmath>
#include <cstdlib>
#include <cstring>

namespace standin {

static std::vector<Picture> memPictures;
static Picture panel;
static bool panelMade = false;
typedef void (*PagePictCreatedCB)(int index, int pageNumber, int error);
static PagePictCreatedCB pagePictCreatedCB = nullptr;
static std::string pictData;

struct ImageWatermark { std::string path; int x, y, z; float xs, ys, alpha; };
struct TextWatermark { std::string text, font, color; int x, y, z; float size, alpha; bool fill; };
static std::vector<ImageWatermark> imageWatermarks;
static std::vector<TextWatermark> textWatermarks;

void freePictures() { memPictures.clear(); }

void freePanel()
{
    panel = Picture();
    panelMade = false;
}

void clearPictureState()
{
    freePictures();
    freePanel();
    pagePictCreatedCB = nullptr;
    imageWatermarks.clear();
    textWatermarks.clear();
}

// the page's size in points: the crop box (or the box chosen), user unit, rotation
static int pageSize(QPDFPageObjectHelper& p, double& pw, double& ph, bool& turned)
{
    int box = 21;
    for (int b = PICTURE_USE_MEDIABOX; b <= PICTURE_USE_ARTBOX; ++b) {
        if (setting(b, 0)) box = b;
    }
    QPDFObjectHandle rect = box == 20 ? p.getMediaBox() : box == 22 ? p.getBleedBox()
        : box == 23 ? p.getTrimBox() : box == 24 ? p.getArtBox() : p.getCropBox();
    if (!rect.isRectangle()) return PDF_PARSE_ERROR;
    auto r = rect.getArrayAsRectangle();
    QPDFObjectHandle unit = p.getObjectHandle().getKey("/UserUnit");
    double u = unit.isNumber() ? unit.getNumericValue() : 1.0;
    pw = std::fabs(r.urx - r.llx) * u;
    ph = std::fabs(r.ury - r.lly) * u;
    turned = (pageRotation(p) + setting(ROTATE_PAGE_IMAGE, 0)) % 180 != 0;
    if (turned) std::swap(pw, ph);
    return 0;
}

// the picture's size in pixels, as the settings give it
static int pictureSize(QPDFPageObjectHelper& p, int dpi, int& w, int& h)
{
    double pw, ph;
    bool turned;
    if (int rc = pageSize(p, pw, ph, turned)) return rc;
    double xdpi = dpi > 0 ? dpi : setting(RESOLUTION_XDPI, setting(RESOLUTION_DPI, 72));
    double ydpi = dpi > 0 ? dpi : setting(RESOLUTION_YDPI, setting(RESOLUTION_DPI, 72));
    double fw = pw * xdpi / 72, fh = ph * ydpi / 72;
    int sx = setting(PICTURE_XSIZE, 0), sy = setting(PICTURE_YSIZE, 0);
    switch (setting(PICTURE_SIZE_UNIT, 0)) {
    case 1: fw = sx ? fw * sx / 100 : fw; fh = sy ? fh * sy / 100 : fh; break;
    case 2: fw = sx ? sx * xdpi : fw; fh = sy ? sy * ydpi : fh; break;
    case 3: fw = sx ? sx * xdpi / 25.4 : fw; fh = sy ? sy * ydpi / 25.4 : fh; break;
    }
    int px = setting(PIXEL_SIZE_X, 0), py = setting(PIXEL_SIZE_Y, 0);
    if (px > 0 && py > 0) { fw = px; fh = py; }
    else if (px > 0) { fh = fh * px / fw; fw = px; }
    else if (py > 0) { fw = fw * py / fh; fh = py; }
    int longest = setting(CANVAS_XY, 0);
    if (longest > 0) {
        double k = longest / std::max(fw, fh);
        fw *= k;
        fh *= k;
    }
    w = setting(CANVAS_X, 0) > 0 ? setting(CANVAS_X, 0) : std::max(1, (int)std::lround(fw));
    h = setting(CANVAS_Y, 0) > 0 ? setting(CANVAS_Y, 0) : std::max(1, (int)std::lround(fh));
    return 0;
}

static void blend(Picture& dst, int x, int y, const unsigned char rgba[4], float alpha)
{
    if (x < 0 || y < 0 || x >= dst.width || y >= dst.height) return;
    unsigned char* d = &dst.pixels[((size_t)y * dst.width + x) * dst.channels];
    float a = alpha * rgba[3] / 255.0f;
    int colours = dst.channels - (dst.alpha ? 1 : 0);
    unsigned char gray = (unsigned char)((rgba[0] * 299 + rgba[1] * 587 + rgba[2] * 114) / 1000);
    for (int c = 0; c < colours; ++c) {
        unsigned char s = dst.cmyk ? (c < 3 ? 255 - rgba[c] : 0) : colours == 1 ? gray : rgba[c];
        if (dst.bitonal) s = s >= 128 ? 255 : 0;
        d[c] = (unsigned char)std::lround(s * a + d[c] * (1 - a));
    }
    if (dst.alpha) d[colours] = (unsigned char)std::lround(255 * a + d[colours] * (1 - a));
}

// the picture of a page: blank, at its size, in the colour mode set, with the image watermarks
static int makePicture(int pageNum, int dpi, bool alphaFormat, Picture& pic)
{
    QPDFPageObjectHelper* p = page(pageNum);
    if (!p) return INVALID_PAGE_NUMBER;
    if (dpi < 0 || dpi > 9600) return INVALID_RESOLUTION;
    if (int rc = pictureSize(*p, dpi, pic.width, pic.height)) return rc;
    pic.page = pageNum;
    pic.cmyk = setting(PICTURE_CMYK, 0) != 0;
    pic.bitonal = setting(PICTURE_BW, 0) || setting(PICTURE_FAXG3, 0) || setting(PICTURE_FAXG4, 0);
    bool gray = pic.bitonal || setting(PICTURE_GRAY, 0) || setting(PICTURE_DITHER, 0);
    pic.alpha = alphaFormat && !pic.cmyk && !pic.bitonal && setting(TRANSPARENT_PICT, 0);
    pic.channels = (pic.cmyk ? 4 : gray ? 1 : 3) + (pic.alpha ? 1 : 0);
    pic.pixels.assign((size_t)pic.width * pic.height * pic.channels, pic.cmyk ? 0 : 255);
    if (pic.alpha) {
        for (size_t i = pic.channels - 1; i < pic.pixels.size(); i += pic.channels) pic.pixels[i] = 0;
    }
    for (auto& wm : imageWatermarks) {
        Picture img;
        if (!decodeRgba(wm.path, img)) continue;
        int sw = (int)std::lround(img.width * wm.xs), sh = (int)std::lround(img.height * wm.ys);
        for (int y = 0; y < sh; ++y) {
            for (int x = 0; x < sw; ++x) {
                size_t i = (size_t)(y * img.height / sh) * img.width + x * img.width / sw;
                blend(pic, wm.x + x, wm.y + y, &img.pixels[i * 4], wm.alpha);
            }
        }
    }
    return 0;
}

static void pagePictCreated(int index, int pageNumber, int error, bool severalPages)
{
    bool enabled = severalPages ? setting(PAGE_PICT_CREATED_ENABLE_CALLBACK, 1) != 0
                                : setting(ONE_PAGE_CREATED_CALLBACK_ENABLE, 0) == 1;
    if (pagePictCreatedCB && enabled) {
        pagePictCreatedCB(index, pageNumber, error);
    }
}

// the pictures of the pages listed, each heard by the callback
static int makePictures(const std::vector<int>& pages, int dpi, bool alphaFormat, std::vector<Picture>& out)
{
    if (!doc) return FILE_NOT_OPENED;
    if (pages.empty()) return INVALID_ARG_VALUE;
    for (int n : pages) {
        if (!page(n)) return INVALID_PAGE_NUMBER;
    }
    for (size_t i = 0; i < pages.size(); ++i) {
        Picture pic;
        int rc = makePicture(pages[i], dpi, alphaFormat, pic);
        pagePictCreated((int)i, pages[i], rc, pages.size() > 1);
        if (rc) return rc;
        out.push_back(std::move(pic));
    }
    return 0;
}

static std::vector<int> range(int first, int last)
{
    std::vector<int> r;
    for (int n = first; n <= last; ++n) r.push_back(n);
    return r;
}

// "1,3-5" style
static std::vector<int> pageList(const std::string& list)
{
    std::vector<int> r;
    size_t at = 0;
    while (at < list.size()) {
        size_t end = list.find(',', at);
        std::string item = list.substr(at, end == std::string::npos ? std::string::npos : end - at);
        size_t dash = item.find('-');
        int first = std::atoi(item.c_str());
        int last = dash == std::string::npos ? first : std::atoi(item.c_str() + dash + 1);
        if (first < 1 || last < first) return {};
        auto part = range(first, last);
        r.insert(r.end(), part.begin(), part.end());
        at = end == std::string::npos ? list.size() : end + 1;
    }
    return r;
}

// the pages' pictures encoded (several pages only into TIFF)
static int encodePages(const std::vector<int>& pages, int dpi, int quality, Kind kind, std::string& bytes)
{
    if (kind == UNKNOWN) return INVALID_PICTURE_TYPE;
    if (quality < 0 || quality > 100) return INVALID_QUALITY;
    std::vector<Picture> pics;
    if (int rc = makePictures(pages, dpi, kind == PNG, pics)) return rc;
    return encode(pics, kind, quality, bytes);
}

static int writePictures(const std::vector<int>& pages, int dpi, int quality, const std::string& path, bool tiffOnly)
{
    Kind kind = kindOf(path);
    if (tiffOnly && kind != TIFF) return INVALID_PICTURE_TYPE;
    std::string bytes;
    if (int rc = encodePages(pages, dpi, quality, kind, bytes)) return rc;
    return writeFile(path, bytes);
}

} // namespace standin

using namespace standin;

// ------------------------------------------------------------ sizes
static int pagePixels(int pageNum, int& w, int& h)
{
    w = h = 0;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(pageNum);
    if (!p) return code(INVALID_PAGE_NUMBER);
    return code(pictureSize(*p, 0, w, h));
}

EXPORT int MlpGetPicturePixel(int n, int* x, int* y) { return pagePixels(n, *x, *y); }

EXPORT int MlpGetPicturePixelX(int n)
{
    int w, h, rc = pagePixels(n, w, h);
    return rc < 0 ? rc : w;
}

EXPORT int MlpGetPicturePixelY(int n)
{
    int w, h, rc = pagePixels(n, w, h);
    return rc < 0 ? rc : h;
}

// ------------------------------------------------------------ picture files
EXPORT int MlpPageToPictW(int n, int dpi, int quality, const char16_t* path)
{
    GATE;
    return code(writePictures({ n }, dpi, quality, utf8(path), false));
}

EXPORT int MlpPageRangeToTiffW(int first, int last, int dpi, int quality, const char16_t* path)
{
    GATE;
    if (doc && (first < 1 || last < first)) return code(INVALID_PAGE_NUMBER);
    return code(writePictures(range(first, last), dpi, quality, utf8(path), true));
}

EXPORT int MlpMultiPageToTiffW(const char16_t* list, int dpi, const char16_t* path)
{
    GATE;
    std::vector<int> pages = pageList(utf8(list));
    if (doc && pages.empty()) return code(INVALID_ARG_VALUE);
    return code(writePictures(pages, dpi, 0, utf8(path), true));
}

EXPORT int MlpCreateAllToTiffW(const char16_t* path)
{
    GATE;
    return code(writePictures(range(1, doc ? (int)doc->pages.size() : 0), 0, 0, utf8(path), true));
}

// all pages stacked top to bottom in one picture
EXPORT int MlpCreateAllToPictW(const char16_t* fn)
{
    GATE;
    std::string path = utf8(fn);
    Kind kind = kindOf(path);
    if (kind == UNKNOWN) return code(INVALID_PICTURE_TYPE);
    std::vector<Picture> pics;
    if (int rc = makePictures(range(1, doc ? (int)doc->pages.size() : 0), 0, kind == PNG, pics)) return code(rc);
    Picture all = pics[0];
    for (auto& p : pics) all.width = std::max(all.width, p.width);
    all.height = 0;
    all.pixels.clear();
    for (auto& p : pics) {
        std::vector<unsigned char> blank(all.channels, all.cmyk ? 0 : 255);
        if (all.alpha) blank.back() = 0;
        for (int y = 0; y < p.height; ++y) {
            all.pixels.insert(all.pixels.end(), p.pixels.begin() + (size_t)y * p.width * p.channels,
                              p.pixels.begin() + (size_t)(y + 1) * p.width * p.channels);
            for (int x = p.width; x < all.width; ++x) all.pixels.insert(all.pixels.end(), blank.begin(), blank.end());
        }
        all.height += p.height;
    }
    std::string bytes;
    if (int rc = encode({ all }, kind, 0, bytes)) return code(rc);
    return code(writeFile(path, bytes));
}

EXPORT int MlpPageToSvgW(int n, const char16_t* path)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(n);
    if (!p) return code(INVALID_PAGE_NUMBER);
    double w, h;
    bool turned;
    if (int rc = pageSize(*p, w, h, turned)) return code(rc);
    std::string ws = QUtil::double_to_string(w), hs = QUtil::double_to_string(h);
    std::string svg = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"" + ws
        + "pt\" height=\"" + hs + "pt\" viewBox=\"0 0 " + ws + " " + hs + "\">\n<rect width=\"" + ws + "\" height=\"" + hs
        + "\" fill=\"" + (setting(TRANSPARENT_PICT, 0) ? "none" : "white") + "\"/>\n</svg>\n";
    pagePictCreated(0, n, 0, false);
    return code(writeFile(utf8(path), svg));
}

EXPORT int MlpPageToPictDataA(int n, int dpi, int quality, const char* format, uint64_t* size, const char** data)
{
    *size = 0;
    *data = nullptr;
    GATE;
    if (int rc = encodePages({ n }, dpi, quality, kindOf(format ? format : ""), pictData)) return code(rc);
    *size = pictData.size();
    *data = pictData.data();
    return 0;
}

// ------------------------------------------------------------ pictures in memory
static int makeMemPictures(const std::vector<int>& pages)
{
    std::vector<Picture> pics;
    int rc = makePictures(pages, 0, true, pics);
    if (rc == 0) memPictures = std::move(pics);
    return rc;
}

EXPORT int MlpCreatePictBufPageRange(int first, int last)
{
    GATE;
    if (doc && (first < 1 || last < first)) return code(INVALID_PAGE_NUMBER);
    return code(makeMemPictures(range(first, last)));
}

EXPORT int MlpCreatePictBufPageArray(const int* pages, int len)
{
    GATE;
    if (pages == nullptr || len <= 0) return code(INVALID_ARG_VALUE);
    return code(makeMemPictures(std::vector<int>(pages, pages + len)));
}

EXPORT int MlpGetPictFromMem(const unsigned char** pixels, int* w, int* h, int* n)
{
    *pixels = nullptr;
    *w = *h = *n = 0;
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    Picture& p = memPictures[0];
    *pixels = p.pixels.data();
    *w = p.width;
    *h = p.height;
    *n = p.channels;
    return 0;
}

static Picture* memPictureOfIndex(int index)
{
    return index >= 0 && index < (int)memPictures.size() ? &memPictures[index] : nullptr;
}

static Picture* memPictureOfPage(int pageNum)
{
    for (auto& p : memPictures) {
        if (p.page == pageNum) return &p;
    }
    return nullptr;
}

// missing: the code when there is no such picture
static int pictureSizeOf(Picture* p, int missing, uint64_t* size)
{
    *size = 0;
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    if (!p) return code(missing);
    *size = p->pixels.size();
    return 0;
}

static int copyPicture(Picture* p, int missing, unsigned char* pixels, uint64_t size, int* w, int* h, int* n, int* pageNum)
{
    *w = *h = *n = 0;
    if (pageNum) *pageNum = 0;
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    if (!p) return code(missing);
    if (pixels == nullptr || size < p->pixels.size()) return code(INVALID_ARG_VALUE);
    std::memcpy(pixels, p->pixels.data(), p->pixels.size());
    *w = p->width;
    *h = p->height;
    *n = p->channels;
    if (pageNum) *pageNum = p->page;
    return 0;
}

EXPORT int MlpGetPictSizeFromMemIndex(int index, uint64_t* size)
{
    return pictureSizeOf(memPictureOfIndex(index), INVALID_ARG_VALUE, size);
}

EXPORT int MlpGetPictSizeFromMemPage(int n, uint64_t* size) { return pictureSizeOf(memPictureOfPage(n), NO_DATA, size); }

EXPORT int MlpGetPictFromMemIndexWithSize(int index, unsigned char* pixels, uint64_t size, int* w, int* h, int* n, int* pageNum)
{
    return copyPicture(memPictureOfIndex(index), INVALID_ARG_VALUE, pixels, size, w, h, n, pageNum);
}

EXPORT int MlpGetPictFromMemPageWithSize(int pageNum, unsigned char* pixels, uint64_t size, int* w, int* h, int* n)
{
    return copyPicture(memPictureOfPage(pageNum), NO_DATA, pixels, size, w, h, n, nullptr);
}

EXPORT void MlpUnlock() {}

// the first memory picture, BGR(A) when cs_flag != 0, rows padded to boundary bytes
EXPORT int MlpGetPictFromMemEx(unsigned csFlag, unsigned boundary, unsigned char** pixels, int* w, int* h, int* stride, int* n)
{
    *pixels = nullptr;
    *w = *h = *stride = *n = 0;
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    Picture& p = memPictures[0];
    unsigned b = boundary ? boundary : 1;
    int rowBytes = p.width * p.channels;
    int s = (int)((rowBytes + b - 1) / b * b);
    unsigned char* out = (unsigned char*)std::calloc((size_t)s * p.height, 1);
    if (!out) return code(MEMORY_ERROR);
    for (int y = 0; y < p.height; ++y) {
        unsigned char* row = out + (size_t)y * s;
        std::memcpy(row, &p.pixels[(size_t)y * rowBytes], rowBytes);
        if (csFlag && !p.cmyk && p.channels >= 3) {
            for (int x = 0; x < p.width; ++x) std::swap(row[x * p.channels], row[x * p.channels + 2]);
        }
    }
    *pixels = out;
    *w = p.width;
    *h = p.height;
    *stride = s;
    *n = p.channels;
    return 0;
}

EXPORT void MlpFreePictBufMemEx(unsigned char* pixels) { std::free(pixels); }

EXPORT int MlpFreePictMem()
{
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    freePictures();
    return 0;
}

EXPORT int MlpCreatePictFromMemPage(int n, const char* path)
{
    GATE;
    if (memPictures.empty()) return code(INVALID_CMD);
    Picture* p = memPictureOfPage(n);
    if (!p) return code(INVALID_PAGE_NUMBER);
    Kind kind = kindOf(path ? path : "");
    if (kind == UNKNOWN) return code(INVALID_PICTURE_TYPE);
    Picture pic = *p;
    if (pic.alpha && kind != PNG && kind != TIFF) {
        pic.channels -= 1;
        pic.alpha = false;
        pic.pixels.clear();
        for (size_t i = 0; i < p->pixels.size(); ++i) {
            if ((i + 1) % p->channels != 0) pic.pixels.push_back(p->pixels[i]);
        }
    }
    std::string bytes;
    if (int rc = encode({ pic }, kind, 0, bytes)) return code(rc);
    return code(writeFile(path, bytes));
}

// n colour channels; the Alpha form takes the last one as alpha
static int pngFromPixels(const unsigned char* pixels, int w, int h, int n, const char* path, bool alpha)
{
    GATE;
    if (pixels == nullptr || w <= 0 || h <= 0 || path == nullptr) return code(INVALID_ARG_VALUE);
    if (alpha ? (n != 2 && n != 4) : (n != 1 && n != 3)) return code(INVALID_ARG_VALUE);
    Picture p;
    p.width = w;
    p.height = h;
    p.channels = n;
    p.alpha = alpha;
    p.pixels.assign(pixels, pixels + (size_t)w * h * n);
    std::string bytes;
    encode({ p }, PNG, 0, bytes);
    return code(writeFile(path, bytes));
}

EXPORT int MlpCreatePngFromPixels(const unsigned char* px, int w, int h, int n, const char* path)
{
    return pngFromPixels(px, w, h, n, path, false);
}

EXPORT int MlpCreatePngFromPixelsAlpha(const unsigned char* px, int w, int h, int n, const char* path)
{
    return pngFromPixels(px, w, h, n, path, true);
}

// ------------------------------------------------------------ panel
EXPORT int MlpCreatePanel(int w, int h, int colorspace)
{
    GATE;
    if (panelMade) return code(INVALID_CMD);
    if (w <= 0 || h <= 0 || colorspace < 0 || colorspace > 1) return code(INVALID_ARG_VALUE);
    panel.width = w;
    panel.height = h;
    panel.channels = colorspace == 1 ? 1 : 3;
    panel.pixels.assign((size_t)w * h * panel.channels, 255);
    panelMade = true;
    return 0;
}

EXPORT int MlpClearPanel()
{
    GATE;
    if (!panelMade) return code(INVALID_CMD);
    std::fill(panel.pixels.begin(), panel.pixels.end(), 255);
    return 0;
}

// the part (bx, by, bw, bh) of the first memory picture, blended with alpha at (x, y)
static int pictToPanel(int x, int y, float a, int bx, int by, int bw, int bh)
{
    GATE;
    if (!panelMade) return code(INVALID_CMD);
    if (memPictures.empty() || a < 0 || a > 1) return code(INVALID_ARG_VALUE);
    Picture& p = memPictures[0];
    if (bw < 0) { bx = 0; by = 0; bw = p.width; bh = p.height; }
    if (bx < 0 || by < 0 || bw <= 0 || bh <= 0 || bx + bw > p.width || by + bh > p.height) return code(INVALID_ARG_VALUE);
    for (int j = 0; j < bh; ++j) {
        for (int i = 0; i < bw; ++i) {
            unsigned char rgba[4];
            rgbaAt(p, (size_t)(by + j) * p.width + bx + i, rgba);
            blend(panel, x + i, y + j, rgba, a);
        }
    }
    return 0;
}

EXPORT int MlpMemPictToPanel(int x, int y, float a) { return pictToPanel(x, y, a, 0, 0, -1, -1); }

EXPORT int MlpMemPictToPanelBBox(int x, int y, float a, int bx, int by, int bw, int bh)
{
    return pictToPanel(x, y, a, bx, by, bw, bh);
}

// fills (lineWidth <= 0) or outlines the rectangle
static int paintRect(int x, int y, int w, int h, int lineWidth, const unsigned char rgb[3])
{
    GATE;
    if (!panelMade) return code(INVALID_CMD);
    if (w <= 0 || h <= 0) return code(INVALID_ARG_VALUE);
    unsigned char rgba[4] = { rgb[0], rgb[1], rgb[2], 255 };
    for (int j = 0; j < h; ++j) {
        for (int i = 0; i < w; ++i) {
            bool edge = i < lineWidth || j < lineWidth || i >= w - lineWidth || j >= h - lineWidth;
            if (lineWidth <= 0 || edge) blend(panel, x + i, y + j, rgba, 1.0f);
        }
    }
    return 0;
}

EXPORT int MlpPaintRectToPanel(int x, int y, int w, int h, int lineWidth, const unsigned char* color)
{
    return paintRect(x, y, w, h, lineWidth, color);
}

// '#rrggbb' or '#rgb'
static bool parseColour(const char* s, unsigned char rgb[3])
{
    std::string c = s ? s : "";
    if (c.size() != 4 && c.size() != 7) return false;
    if (c[0] != '#' || c.find_first_not_of("0123456789abcdefABCDEF", 1) != std::string::npos) return false;
    for (int i = 0; i < 3; ++i) {
        rgb[i] = c.size() == 7 ? (unsigned char)std::stoi(c.substr(1 + 2 * i, 2), nullptr, 16)
                               : (unsigned char)(std::stoi(c.substr(1 + i, 1), nullptr, 16) * 17);
    }
    return true;
}

EXPORT int MlpPaintRectToPanel_2A(int x, int y, int w, int h, int lineWidth, const char* color)
{
    unsigned char rgb[3];
    GATE;
    if (!parseColour(color, rgb)) return code(INVALID_ARG_VALUE);
    return paintRect(x, y, w, h, lineWidth, rgb);
}

EXPORT int MlpPanelToFile(const char* path)
{
    GATE;
    if (!panelMade) return code(INVALID_CMD);
    Kind kind = kindOf(path ? path : "");
    if (kind == UNKNOWN) return code(INVALID_PICTURE_TYPE);
    std::string bytes;
    if (int rc = encode({ panel }, kind, 0, bytes)) return code(rc);
    return code(writeFile(path, bytes));
}

EXPORT int MlpFreePanel()
{
    GATE;
    if (!panelMade) return code(INVALID_CMD);
    freePanel();
    return 0;
}

// ------------------------------------------------------------ image PDF
// appends to pdf one page a picture, each at its source page's size
static int imagePdf(const std::vector<int>& pages, int dpi, int quality, const std::string& path, bool append)
{
    if (quality < 0 || quality > 100) return INVALID_QUALITY;
    std::vector<Picture> pics;
    if (int rc = makePictures(pages, dpi, false, pics)) return rc;
    QPDF out;
    out.setSuppressWarnings(true);
    try {
        if (append && fileExists(path)) {
            out.processFile(path.c_str());
        } else {
            out.emptyPDF();
        }
        QPDFPageDocumentHelper helper(out);
        for (auto& pic : pics) {
            double w, h;
            bool turned;
            pageSize(*page(pic.page), w, h, turned);
            QPDFObjectHandle image = QPDFObjectHandle::newStream(&out);
            QPDFObjectHandle dict = image.getDict();
            int colours = pic.cmyk ? 4 : pic.channels;
            dict.replaceKey("/Type", QPDFObjectHandle::newName("/XObject"));
            dict.replaceKey("/Subtype", QPDFObjectHandle::newName("/Image"));
            dict.replaceKey("/Width", QPDFObjectHandle::newInteger(pic.width));
            dict.replaceKey("/Height", QPDFObjectHandle::newInteger(pic.height));
            dict.replaceKey("/BitsPerComponent", QPDFObjectHandle::newInteger(8));
            dict.replaceKey("/ColorSpace", QPDFObjectHandle::newName(
                colours == 4 ? "/DeviceCMYK" : colours == 1 ? "/DeviceGray" : "/DeviceRGB"));
            std::string data((const char*)pic.pixels.data(), pic.pixels.size());
            if (quality > 0) {
                pic.bitonal = false;
                encode({ pic }, JPEG, quality, data);
                image.replaceStreamData(data, QPDFObjectHandle::newName("/DCTDecode"), QPDFObjectHandle::newNull());
                if (colours == 4) dict.replaceKey("/Decode", QPDFObjectHandle::parse("[1 0 1 0 1 0 1 0]"));
            } else {
                image.replaceStreamData(data, QPDFObjectHandle::newNull(), QPDFObjectHandle::newNull());
            }
            std::string ws = QUtil::double_to_string(w), hs = QUtil::double_to_string(h);
            QPDFObjectHandle pg = QPDFObjectHandle::parse("<< /Type /Page /MediaBox [0 0 " + ws + " " + hs + "] >>");
            QPDFObjectHandle resources = QPDFObjectHandle::newDictionary();
            resources.replaceKey("/XObject", QPDFObjectHandle::newDictionary());
            resources.getKey("/XObject").replaceKey("/Im0", image);
            pg.replaceKey("/Resources", resources);
            pg.replaceKey("/Contents", QPDFObjectHandle::newStream(&out, "q " + ws + " 0 0 " + hs + " 0 0 cm /Im0 Do Q"));
            helper.addPage(QPDFPageObjectHelper(out.makeIndirectObject(pg)), false);
        }
        return writePdf(out, path);
    } catch (std::exception&) {
        return FILE_COULDNT_CREATE;
    }
}

EXPORT int MlpCreatePDFW(int n, int dpi, int quality, const char16_t* path)
{
    GATE;
    return code(imagePdf({ n }, dpi, quality, utf8(path), false));
}

EXPORT int MlpCreatePDFFileW(int dpi, int quality, const char16_t* path)
{
    GATE;
    return code(imagePdf(range(1, doc ? (int)doc->pages.size() : 0), dpi, quality, utf8(path), false));
}

EXPORT int MlpCreatePDFArrayW(const int* pages, int len, int dpi, int quality, const char16_t* path)
{
    GATE;
    if (pages == nullptr || len <= 0) return code(INVALID_ARG_VALUE);
    return code(imagePdf(std::vector<int>(pages, pages + len), dpi, quality, utf8(path), false));
}

EXPORT int MlpAppendToPDFW(int n, int dpi, int quality, const char16_t* path)
{
    GATE;
    return code(imagePdf({ n }, dpi, quality, utf8(path), true));
}

// ------------------------------------------------------------ callbacks
// mode 6: PAGE_PICT_CREATED_CB
EXPORT int MlpSetCallbackFunc(int mode, int, PagePictCreatedCB fnc)
{
    GATE;
    if (mode == 6) pagePictCreatedCB = fnc;
    return 0;
}

// ------------------------------------------------------------ watermarks
static bool isColour(const char* s)
{
    unsigned char rgb[3];
    return s && std::strlen(s) == 7 && parseColour(s, rgb);
}

EXPORT int MlpSetImageWatermark(const char* fn, int x, int y, int z, float xs, float ys, float alpha)
{
    GATE;
    std::string path = fn ? fn : "";
    if (!fileExists(path)) return code(FILE_NOT_EXISTS);
    if ((z != 0 && z != 1) || alpha < 0 || alpha > 1 || xs <= 0 || ys <= 0) return code(INVALID_ARG_VALUE);
    Picture img;
    if (!decodeRgba(path, img)) return code(INVALID_PICTURE_TYPE);
    imageWatermarks.push_back({ path, x, y, z, xs, ys, alpha });
    return 0;
}

static int textWatermark(const char* text, const char* font, int x, int y, int z, float size, const char* color,
                         float alpha, bool fill)
{
    GATE;
    if (!text || !*text || !font || !*font || size <= 0 || !isColour(color) || (z != 0 && z != 1) || alpha < 0 || alpha > 1) {
        return code(INVALID_ARG_VALUE);
    }
    textWatermarks.push_back({ text, font, color, x, y, z, size, alpha, fill });
    return 0;
}

EXPORT int MlpSetFillTextWatermark(const char* text, const char* font, int x, int y, int z, float size,
                                   const char* color, float alpha)
{
    return textWatermark(text, font, x, y, z, size, color, alpha, true);
}

EXPORT int MlpSetStrokeTextWatermark(const char* text, const char* font, int x, int y, int z, float size,
                                     const char* color, float alpha)
{
    return textWatermark(text, font, x, y, z, size, color, alpha, false);
}

EXPORT int MlpClearWatermarkData()
{
    GATE;
    imageWatermarks.clear();
    textWatermarks.clear();
    return 0;
}
