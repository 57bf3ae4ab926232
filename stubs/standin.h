// Stand-in for the native PDF engine that PdfImagerLP.NET wraps (PdfStructure.dll and
// PdfImagerLP.dll). The maker's engine cannot be had; this small replacement is written from
// the callers in src/ and their doc comments. It hands PDF work on to qpdf and is no renderer:
// page pictures are blank (white, or clear with transparency) but exactly sized and encoded.
// The licence check stays in force: no key is ever accepted. Only test code puts a copy of
// the stand-in into the initialized state, through StubLicensedForTest.
#pragma once
#include <qpdf/QPDF.hh>
#include <qpdf/QPDFObjectHandle.hh>
#include <qpdf/QPDFPageObjectHelper.hh>
#include <cstdint>
#include <map>
#include <memory>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

namespace standin {

enum {
    NOT_INITIALIZED = -2, ALREADY_OPENED = -5, FILE_IS_NOT_PDF = -7, BAD_PASSWORD = -8,
    FILE_NOT_OPENED = -9, FILE_COULDNT_CREATE = -10, PDF_PARSE_ERROR = -11,
    INVALID_PAGE_NUMBER = -13, INVALID_RESOLUTION = -14, INVALID_QUALITY = -15,
    MEMORY_ERROR = -20, INVALID_ARG_VALUE = -22, INVALID_PICTURE_TYPE = -23, INVALID_CMD = -24,
    NO_DATA = -25, COLOR_PROFILE_NOT_FOUND = -36, INVALID_COLOR_PROFILE = -38,
    FILE_NOT_EXISTS = -63,
};

// PictureOpt codes that the stand-in reads
enum {
    PICTURE_RGB = 0, PICTURE_GRAY, PICTURE_DITHER, PICTURE_BW, PICTURE_FAXG3, PICTURE_FAXG4,
    COMPRESS_NONE, COMPRESS_JPEG, COMPRESS_DEFLATE, COMPRESS_LZW, JPEG_QUALITY,
    RESOLUTION_DPI, RESOLUTION_XDPI, RESOLUTION_YDPI, CANVAS_XY, CANVAS_X, CANVAS_Y,
    PICTURE_XSIZE, PICTURE_YSIZE, PICTURE_SIZE_UNIT, PICTURE_USE_MEDIABOX,
    PICTURE_USE_ARTBOX = 24, PIXEL_SIZE_X, PIXEL_SIZE_Y, FILL_PATH_AA, CID_0_GLYPH,
    STROKEPATH_MINIMUM_LINE_WIDTH = 31, PICTURE_CMYK = 36, XY_PIXEL_SIZE_MEM = 47,
    CANVAS_ORIGIN = 54, TEXT_ANTIALIAS_LEVEL = 57, BIGTIFF_CREATION_FLAG = 58,
    ROTATE_PAGE_IMAGE = 60, TRANSPARENT_PICT = 63, LOGICAL_CPU_COUNT = 101,
    PAGE_PICT_CREATED_ENABLE_CALLBACK = 1007, ONE_PAGE_CREATED_CALLBACK_ENABLE = 1008,
};

extern bool initialized;

// the open document
struct Document {
    std::shared_ptr<QPDF> pdf;
    std::string path;              // empty for a memory or new document
    std::string bytes;             // the original file's bytes (empty for a new document)
    bool userPasswordNeeded = false;
    std::vector<QPDFPageObjectHelper> pages;
};
extern std::unique_ptr<Document>& doc;
extern bool incrementalUpdate;

// settings table, keyed by PictureOpt code
extern std::map<int, int> settings;
int setting(int code, int fallback);

// an error code in the error style set by MlpSetErrorStyle
int code(int mlp);
std::string utf8(const char16_t* s);
std::string toUtf16le(const std::string& utf8);
void closeDocument();
int writePdf(QPDF& pdf, const std::string& path);
void freePictures();
void freePanel();
// frees the pictures and the panel, and forgets the callback and the watermarks
void clearPictureState();
bool fileExists(const std::string& path);
std::string readFile(const std::string& path, bool& ok);

// page n (from 1) or null
QPDFPageObjectHelper* page(int n);

// pictures
struct Picture {
    int width = 0, height = 0, channels = 0, page = 0;
    bool alpha = false, cmyk = false, bitonal = false;
    std::vector<unsigned char> pixels;   // rows top down, no padding
};
int pageRotation(QPDFPageObjectHelper& p);

// encoding (encode.cpp): kinds of picture file
enum Kind { PNG, JPEG, TIFF, BMP, UNKNOWN };
Kind kindOf(const std::string& pathOrFormat);
void rgbaAt(const Picture& p, size_t pixel, unsigned char rgba[4]);
int encode(const std::vector<Picture>& pages, Kind kind, int quality, std::string& out);
int writeFile(const std::string& path, const std::string& bytes);
// decodes a PNG or JPEG file into RGBA pixels
bool decodeRgba(const std::string& path, Picture& out);

} // namespace standin

#define GATE if (!standin::initialized) return standin::NOT_INITIALIZED
