// Stand-in for the native engine (see standin.h): licence, error style, settings and
// library information, colour profiles, font settings, init data and watermark arguments.
#include "standin.h"
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <dirent.h>
#include <fstream>
#include <iconv.h>
#include <sstream>
#include <sys/stat.h>
#include <unistd.h>

namespace standin {

bool initialized = false;
static int errorStyle = 1;
std::map<int, int> settings;
static std::map<std::string, std::string> fontSettings;
static std::vector<std::string> fontFolders;
static std::string profiles[3];   // RGB, CMYK, Gray
static bool useCms = false;

int setting(int c, int fallback)
{
    auto i = settings.find(c);
    return i == settings.end() ? fallback : i->second;
}

int code(int mlp)
{
    if (errorStyle != 0 || mlp >= 0 || mlp == -2 || mlp == -4) {
        return mlp;
    }
    return (int)(0x80000000u | (unsigned)(-mlp));
}

std::string utf8(const char16_t* s)
{
    std::string r;
    for (; s && *s; ++s) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        }
        if (c < 0x80) {
            r += (char)c;
        } else if (c < 0x800) {
            r += (char)(0xC0 | c >> 6); r += (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            r += (char)(0xE0 | c >> 12); r += (char)(0x80 | (c >> 6 & 0x3F)); r += (char)(0x80 | (c & 0x3F));
        } else {
            r += (char)(0xF0 | c >> 18); r += (char)(0x80 | (c >> 12 & 0x3F));
            r += (char)(0x80 | (c >> 6 & 0x3F)); r += (char)(0x80 | (c & 0x3F));
        }
    }
    return r;
}

static std::string convert(const std::string& in, const char* to)
{
    iconv_t cd = iconv_open(to, "UTF-8");
    if (cd == (iconv_t)-1) {
        return "";
    }
    std::string out(in.size() * 4 + 4, '\0');
    char* ip = const_cast<char*>(in.data());
    char* op = &out[0];
    size_t il = in.size(), ol = out.size();
    iconv(cd, &ip, &il, &op, &ol);
    iconv_close(cd);
    out.resize(out.size() - ol);
    return out;
}

std::string toUtf16le(const std::string& s) { return convert(s, "UTF-16LE"); }

bool fileExists(const std::string& path)
{
    struct stat st;
    return stat(path.c_str(), &st) == 0 && S_ISREG(st.st_mode);
}

std::string readFile(const std::string& path, bool& ok)
{
    std::ifstream f(path, std::ios::binary);
    ok = (bool)f;
    std::ostringstream s;
    s << f.rdbuf();
    return s.str();
}

// the codes of PictureOpt
static bool isPictureOpt(int c)
{
    return (c >= 0 && c <= 38) || (c >= 43 && c <= 45) || c == 47 || (c >= 51 && c <= 58)
        || (c >= 60 && c <= 63) || (c >= 101 && c <= 105) || (c >= 301 && c <= 304)
        || (c >= 1001 && c <= 1008);
}

// records one choice of a group whose members exclude each other
static void choose(const std::vector<int>& group, int c)
{
    for (int g : group) {
        settings[g] = (g == c) ? 1 : 0;
    }
}

static const std::vector<int> colourModes = { PICTURE_RGB, PICTURE_GRAY, PICTURE_DITHER, PICTURE_BW,
                                              PICTURE_FAXG3, PICTURE_FAXG4, PICTURE_CMYK };
static const std::vector<int> compressions = { COMPRESS_NONE, COMPRESS_JPEG, COMPRESS_DEFLATE, COMPRESS_LZW };
static const std::vector<int> boxes = { 20, 21, 22, 23, 24 };

static bool inRange(int c, int v)
{
    switch (c) {
    case FILL_PATH_AA: return (v >= 0 && v <= 8) || v == 10;
    case TEXT_ANTIALIAS_LEVEL: return v >= 0 && v <= 8;
    case CID_0_GLYPH: return v >= 0 && v <= 2;
    case CANVAS_ORIGIN: return v >= 0 && v <= 8;
    case PICTURE_SIZE_UNIT: return v >= 1 && v <= 3;
    case ROTATE_PAGE_IMAGE: return v % 90 == 0;
    case LOGICAL_CPU_COUNT: return false;
    default: return v >= 0;
    }
}

int setPicture(int c, int v1, int v2)
{
    if (!isPictureOpt(c)) {
        return INVALID_ARG_VALUE;
    }
    for (int m : colourModes) {
        if (c == m) { choose(colourModes, c); return 0; }
    }
    if (c >= COMPRESS_NONE && c <= COMPRESS_LZW) { choose(compressions, c); return 0; }
    if (c >= PICTURE_USE_MEDIABOX && c <= PICTURE_USE_ARTBOX) { choose(boxes, c); return 0; }
    if (c == JPEG_QUALITY && (v1 < 1 || v1 > 100)) {
        return INVALID_QUALITY;
    }
    if (c >= RESOLUTION_DPI && c <= RESOLUTION_YDPI && (v1 < 1 || v1 > 9600)) {
        return INVALID_RESOLUTION;
    }
    if (c == RESOLUTION_DPI) {
        // a later resolution sets both directions
        settings.erase(RESOLUTION_XDPI);
        settings.erase(RESOLUTION_YDPI);
    }
    if (c == XY_PIXEL_SIZE_MEM) {
        if (v1 < 0 || v2 < 0) {
            return INVALID_ARG_VALUE;
        }
        settings[PIXEL_SIZE_X] = v1;
        settings[PIXEL_SIZE_Y] = v2;
        settings[c] = 1;
        return 0;
    }
    if (!inRange(c, v1)) {
        return INVALID_ARG_VALUE;
    }
    settings[c] = v1;
    return 0;
}

void closeAll()
{
    closeDocument();
    clearPictureState();
    settings.clear();
    incrementalUpdate = false;
}

} // namespace standin

using namespace standin;

EXPORT void StubLicensedForTest(int on)
{
    if (!on && initialized) {
        closeAll();
    }
    initialized = on != 0;
}

EXPORT int MlpInitializeA(const char* lic)
{
    if (initialized) {
        return code(-1);
    }
    return code(lic == nullptr || *lic == '\0' ? -31 : -4);
}

EXPORT int MlpLicenseIsValid() { return initialized ? 1 : 0; }

EXPORT int MlpUninitialize()
{
    GATE;
    closeAll();
    initialized = false;
    return 0;
}

static const char* licenceText()
{
    return initialized ? "Licensed (initialized)" : "Unlicensed: no valid licence key has been accepted";
}

EXPORT void MlpShowLicenseInfo() { std::printf("%s\n", licenceText()); std::fflush(stdout); }

EXPORT char* MlpGetLicenseInfoStr3A() { return strdup(licenceText()); }

EXPORT void MlpSetErrorStyle(int s) { errorStyle = s; }

EXPORT int MlpSetPicture(int cmd, int v1, int v2)
{
    GATE;
    return code(setPicture(cmd, v1, v2));
}

EXPORT int MlpGetLibraryInfo(int cmd, int* val)
{
    *val = 0;
    GATE;
    if (cmd == LOGICAL_CPU_COUNT) {
        *val = (int)sysconf(_SC_NPROCESSORS_ONLN);
        return 0;
    }
    if (!isPictureOpt(cmd)) {
        return code(INVALID_ARG_VALUE);
    }
    *val = setting(cmd, 0);
    return 0;
}

#define DEDICATED(name, c, v) EXPORT int name() { GATE; return code(setPicture(c, v, 0)); }
DEDICATED(MlpSetPictureRGB, PICTURE_RGB, 0)
DEDICATED(MlpSetPictureCMYK, PICTURE_CMYK, 0)
DEDICATED(MlpSetPictureGray, PICTURE_GRAY, 0)
DEDICATED(MlpSetPictureDither, PICTURE_DITHER, 0)
DEDICATED(MlpSetPictureBW, PICTURE_BW, 0)
DEDICATED(MlpSetPictureTransparent, TRANSPARENT_PICT, 1)
DEDICATED(MlpSetPictureUntransparent, TRANSPARENT_PICT, 0)
DEDICATED(MlpSetFillPathAAEnable, FILL_PATH_AA, 8)
DEDICATED(MlpSetFillPathAADisable, FILL_PATH_AA, 10)

EXPORT int MlpSetPictureResolution(int dpi) { GATE; return code(setPicture(RESOLUTION_DPI, dpi, 0)); }
EXPORT int MlpSetPictureQuality(int q) { GATE; return code(setPicture(JPEG_QUALITY, q, 0)); }
EXPORT int MlpSetPicturePixelX(int x) { GATE; return code(setPicture(PIXEL_SIZE_X, x, 0)); }
EXPORT int MlpSetPicturePixelY(int y) { GATE; return code(setPicture(PIXEL_SIZE_Y, y, 0)); }
EXPORT int MlpSetCanvasOrigin(int org) { GATE; return code(setPicture(CANVAS_ORIGIN, org, 0)); }
EXPORT int MlpSetCid0GlyphMode(int m) { GATE; return code(setPicture(CID_0_GLYPH, m, 0)); }
EXPORT int MlpSetMinimumLineWidth(float w)
{
    GATE;
    return code(w < 0 ? INVALID_ARG_VALUE : setPicture(STROKEPATH_MINIMUM_LINE_WIDTH, (int)w, 0));
}

EXPORT int MlpSetCanvasSize(int x, int y)
{
    GATE;
    if (x < 0 || y < 0) {
        return code(INVALID_ARG_VALUE);
    }
    settings[CANVAS_X] = x;
    settings[CANVAS_Y] = y;
    return 0;
}

EXPORT int MlpSetPictureSize(int x, int y, int unit)
{
    GATE;
    if (x < 0 || y < 0 || unit < 1 || unit > 3) {
        return code(INVALID_ARG_VALUE);
    }
    settings[PICTURE_XSIZE] = x;
    settings[PICTURE_YSIZE] = y;
    settings[PICTURE_SIZE_UNIT] = unit;
    return 0;
}

EXPORT int MlpSetTiffCompress(int mode)
{
    GATE;
    if (mode < 0 || mode > 3) {
        return code(INVALID_ARG_VALUE);
    }
    return code(setPicture(COMPRESS_NONE + mode, 0, 0));
}

EXPORT int MlpMemoryState(uint64_t* load, uint64_t* total, uint64_t* avail)
{
    *load = *total = *avail = 0;
    GATE;
    std::ifstream f("/proc/meminfo");
    std::string key;
    uint64_t kb;
    std::string unit;
    while (f >> key >> kb) {
        std::getline(f, unit);
        if (key == "MemTotal:") *total = kb * 1024;
        if (key == "MemAvailable:") *avail = kb * 1024;
    }
    if (*total == 0) {
        return code(NO_DATA);
    }
    *load = (*total - *avail) * 100 / *total;
    return 0;
}

// ------------------------------------------------------------ colour management
EXPORT int MlpUseCMS() { GATE; useCms = true; return 0; }
EXPORT int MlpUnuseCMS() { GATE; useCms = false; return 0; }

// kind: 0 RGB, 1 CMYK, 2 Gray, -1 any (by the profile's colour space)
static int setProfile(const std::string& path, int kind)
{
    if (!fileExists(path)) {
        return COLOR_PROFILE_NOT_FOUND;
    }
    bool ok;
    std::string data = readFile(path, ok);
    if (data.size() < 128 || data.compare(36, 4, "acsp") != 0) {
        return INVALID_COLOR_PROFILE;
    }
    static const char* spaces[] = { "RGB ", "CMYK", "GRAY" };
    int space = -1;
    for (int i = 0; i < 3; ++i) {
        if (data.compare(16, 4, spaces[i]) == 0) space = i;
    }
    if (space < 0 || (kind >= 0 && kind != space)) {
        return INVALID_COLOR_PROFILE;
    }
    profiles[space] = path;
    return 0;
}

EXPORT int MlpSetColorProfileA(const char* fn) { GATE; return code(setProfile(fn ? fn : "", -1)); }
EXPORT int MlpSetRGBProfileW(const char16_t* fn) { GATE; return code(setProfile(utf8(fn), 0)); }
EXPORT int MlpSetCMYKProfileW(const char16_t* fn) { GATE; return code(setProfile(utf8(fn), 1)); }
EXPORT int MlpSetGrayProfileW(const char16_t* fn) { GATE; return code(setProfile(utf8(fn), 2)); }

static int profileName(int kind, char* buf, int len)
{
    std::string sjis = convert(profiles[kind], "SHIFT_JIS");
    int n = (int)std::min<size_t>(sjis.size(), len > 0 ? len : 0);
    std::memcpy(buf, sjis.data(), n);
    return n;
}

EXPORT int MlpGetRGBProfileNameCsp(char* buf, int len) { GATE; return profileName(0, buf, len); }
EXPORT int MlpGetCMYKProfileNameCsp(char* buf, int len) { GATE; return profileName(1, buf, len); }
EXPORT int MlpGetGrayProfileNameCsp(char* buf, int len) { GATE; return profileName(2, buf, len); }

// ------------------------------------------------------------ fonts and init data
static bool hasText(const char* s) { return s != nullptr && *s != '\0'; }

EXPORT int MlpSetDefaultFont(const char* name)
{
    GATE;
    if (!hasText(name)) return code(INVALID_ARG_VALUE);
    fontSettings["default"] = name;
    return 0;
}

EXPORT int MlpSetAlternateFont(const char* org, const char* alt, int always)
{
    GATE;
    if (!hasText(org) || !hasText(alt)) return code(INVALID_ARG_VALUE);
    fontSettings[org] = std::string(alt) + (always ? " (always)" : "");
    return 0;
}

EXPORT int MlpSetAlternateFont2(const char* org, const char* alt, const char* weight, const char* style,
                                int always, int replace)
{
    GATE;
    if (!hasText(org) || !hasText(alt)) return code(INVALID_ARG_VALUE);
    fontSettings[org] = std::string(alt) + " " + (weight ? weight : "") + " " + (style ? style : "")
        + (always ? " (always)" : "") + (replace ? " (replace)" : "");
    return 0;
}

// the stand-in's init data: <folder>PATH</folder> elements name font folders
static int loadInit(const std::string& xml)
{
    fontFolders.clear();
    int fonts = 0;
    for (size_t at = 0; (at = xml.find("<folder>", at)) != std::string::npos;) {
        at += 8;
        size_t end = xml.find("</folder>", at);
        if (end == std::string::npos) break;
        std::string folder = xml.substr(at, end - at);
        fontFolders.push_back(folder);
        if (DIR* d = opendir(folder.c_str())) {
            while (dirent* e = readdir(d)) {
                std::string n = e->d_name;
                for (auto& ch : n) ch = (char)tolower(ch);
                if (n.size() > 4 && (n.compare(n.size() - 4, 4, ".ttf") == 0 || n.compare(n.size() - 4, 4, ".ttc") == 0
                                     || n.compare(n.size() - 4, 4, ".otf") == 0)) {
                    ++fonts;
                }
            }
            closedir(d);
        }
    }
    return fonts;
}

EXPORT int MlpLoadInitFileW(const char16_t* fileName)
{
    GATE;
    bool ok;
    std::string xml = readFile(utf8(fileName), ok);
    if (!ok) return code(-2);
    if (xml.empty()) return code(-3);
    return loadInit(xml);
}

EXPORT int MlpLoadInitDataW(const char16_t* xml, int len)
{
    GATE;
    if (xml == nullptr || *xml == 0) return code(-2);
    if (len <= 0) return code(-3);
    loadInit(utf8(xml));
    return 0;
}
