// Stand-in for the native engine (see standin.h): page pictures. No renderer: a page's
// picture is blank, but its size, channels, encoding and every buffer are computed for real.
#include "standin.h"
#include <cmath>

namespace standin {

static std::vector<Picture> memPictures;

void freePictures() { memPictures.clear(); }
void freePanel() {}

// the picture's size in pixels, as the settings give it
static int pictureSize(QPDFPageObjectHelper& p, int dpi, int& w, int& h)
{
    int box = PICTURE_USE_MEDIABOX;
    for (int b = PICTURE_USE_MEDIABOX; b <= PICTURE_USE_ARTBOX; ++b) {
        if (setting(b, 0)) box = b;
    }
    QPDFObjectHandle rect = box == PICTURE_USE_MEDIABOX ? p.getCropBox(false, true)
        : box == PICTURE_USE_MEDIABOX + 2 ? p.getBleedBox(false, true)
        : box == PICTURE_USE_MEDIABOX + 3 ? p.getTrimBox(false, true)
        : box == PICTURE_USE_ARTBOX ? p.getArtBox(false, true) : p.getMediaBox();
    if (box == PICTURE_USE_MEDIABOX && setting(PICTURE_USE_MEDIABOX, 0)) rect = p.getMediaBox();
    if (!rect.isRectangle()) return PDF_PARSE_ERROR;
    auto r = rect.getArrayAsRectangle();
    QPDFObjectHandle unit = p.getObjectHandle().getKey("/UserUnit");
    double u = unit.isNumber() ? unit.getNumericValue() : 1.0;
    double xdpi = dpi > 0 ? dpi : setting(RESOLUTION_XDPI, setting(RESOLUTION_DPI, 72));
    double ydpi = dpi > 0 ? dpi : setting(RESOLUTION_YDPI, setting(RESOLUTION_DPI, 72));
    double pw = std::fabs(r.urx - r.llx) * u, ph = std::fabs(r.ury - r.lly) * u;
    if ((pageRotation(p) + setting(ROTATE_PAGE_IMAGE, 0)) % 180 != 0) {
        std::swap(pw, ph);
        std::swap(xdpi, ydpi);
    }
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
    w = setting(CANVAS_X, 0) > 0 ? setting(CANVAS_X, 0) : std::max(1, (int)std::lround(fw));
    h = setting(CANVAS_Y, 0) > 0 ? setting(CANVAS_Y, 0) : std::max(1, (int)std::lround(fh));
    return 0;
}

static int pagePixels(int pageNum, int& w, int& h)
{
    w = h = 0;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(pageNum);
    if (!p) return code(INVALID_PAGE_NUMBER);
    return code(pictureSize(*p, 0, w, h));
}

} // namespace standin

using namespace standin;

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
