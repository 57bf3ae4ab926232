// Stand-in for the native engine (see standin.h): encoding of pictures into PNG (libpng),
// JPEG (libjpeg), TIFF (libtiff) and BMP, and decoding of PNG and JPEG watermark images.
#include "standin.h"
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <fstream>
#include <jpeglib.h>
#include <png.h>
#include <csetjmp>
#include <tiffio.h>
#include <unistd.h>

namespace standin {

Kind kindOf(const std::string& pathOrFormat)
{
    std::string e = pathOrFormat.substr(pathOrFormat.find_last_of('.') + 1);
    for (auto& c : e) c = (char)tolower(c);
    return e == "png" ? PNG : (e == "jpg" || e == "jpeg") ? JPEG : (e == "tif" || e == "tiff") ? TIFF
        : e == "bmp" ? BMP : UNKNOWN;
}

int writeFile(const std::string& path, const std::string& bytes)
{
    std::ofstream f(path, std::ios::binary);
    f.write(bytes.data(), bytes.size());
    return f ? 0 : FILE_COULDNT_CREATE;
}

void rgbaAt(const Picture& p, size_t i, unsigned char rgba[4])
{
    const unsigned char* s = &p.pixels[i * p.channels];
    if (p.cmyk) {
        for (int c = 0; c < 3; ++c) rgba[c] = (unsigned char)((255 - s[c]) * (255 - s[3]) / 255);
        rgba[3] = 255;
        return;
    }
    int colours = p.channels - (p.alpha ? 1 : 0);
    for (int c = 0; c < 3; ++c) rgba[c] = s[colours == 1 ? 0 : c];
    rgba[3] = p.alpha ? s[p.channels - 1] : 255;
}

static void appendToString(png_structp png, png_bytep data, png_size_t len)
{
    static_cast<std::string*>(png_get_io_ptr(png))->append((const char*)data, len);
}

static int encodePng(const Picture& p, std::string& out)
{
    png_structp png = png_create_write_struct(PNG_LIBPNG_VER_STRING, nullptr, nullptr, nullptr);
    png_infop info = png_create_info_struct(png);
    if (setjmp(png_jmpbuf(png))) {
        png_destroy_write_struct(&png, &info);
        return MEMORY_ERROR;
    }
    png_set_write_fn(png, &out, appendToString, nullptr);
    int colours = p.cmyk ? 3 : p.channels - (p.alpha ? 1 : 0);
    int type = colours == 1 ? (p.alpha ? PNG_COLOR_TYPE_GRAY_ALPHA : PNG_COLOR_TYPE_GRAY)
        : (p.alpha ? PNG_COLOR_TYPE_RGBA : PNG_COLOR_TYPE_RGB);
    int depth = p.bitonal ? 1 : 8;
    png_set_IHDR(png, info, p.width, p.height, depth, type, PNG_INTERLACE_NONE, PNG_COMPRESSION_TYPE_DEFAULT,
                 PNG_FILTER_TYPE_DEFAULT);
    png_write_info(png, info);
    int n = colours + (p.alpha ? 1 : 0);
    std::vector<unsigned char> row(p.width * n);
    for (int y = 0; y < p.height; ++y) {
        std::fill(row.begin(), row.end(), 0);
        for (int x = 0; x < p.width; ++x) {
            size_t i = (size_t)y * p.width + x;
            if (p.bitonal) {
                if (p.pixels[i] >= 128) row[x / 8] |= 0x80 >> (x % 8);
            } else if (p.cmyk) {
                unsigned char rgba[4];
                rgbaAt(p, i, rgba);
                std::memcpy(&row[x * 3], rgba, 3);
            } else {
                std::memcpy(&row[x * n], &p.pixels[i * n], n);
            }
        }
        png_write_row(png, row.data());
    }
    png_write_end(png, nullptr);
    png_destroy_write_struct(&png, &info);
    return 0;
}

// libjpeg's errors come back to the caller's setjmp instead of ending the process
struct JpegError {
    jpeg_error_mgr mgr;
    jmp_buf jump;
};

static void jpegFailed(j_common_ptr c) { longjmp(((JpegError*)c->err)->jump, 1); }

static int encodeJpeg(const Picture& p, int quality, std::string& out)
{
    jpeg_compress_struct c;
    JpegError err;
    c.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = jpegFailed;
    unsigned char* mem = nullptr;
    unsigned long size = 0;
    int colours = p.cmyk ? 4 : p.channels - (p.alpha ? 1 : 0);
    std::vector<unsigned char> row(p.width * colours);
    if (setjmp(err.jump)) {
        jpeg_destroy_compress(&c);
        std::free(mem);
        return MEMORY_ERROR;
    }
    jpeg_create_compress(&c);
    jpeg_mem_dest(&c, &mem, &size);
    c.image_width = p.width;
    c.image_height = p.height;
    c.input_components = colours;
    c.in_color_space = colours == 1 ? JCS_GRAYSCALE : colours == 4 ? JCS_CMYK : JCS_RGB;
    jpeg_set_defaults(&c);
    jpeg_set_quality(&c, quality > 0 ? quality : setting(JPEG_QUALITY, 75), TRUE);
    jpeg_start_compress(&c, TRUE);
    while (c.next_scanline < c.image_height) {
        for (int x = 0; x < p.width; ++x) {
            std::memcpy(&row[x * colours], &p.pixels[((size_t)c.next_scanline * p.width + x) * p.channels], colours);
        }
        if (p.cmyk) for (auto& v : row) v = 255 - v;   // stored inverted, as the Adobe marker says
        JSAMPROW r = row.data();
        jpeg_write_scanlines(&c, &r, 1);
    }
    jpeg_finish_compress(&c);
    jpeg_destroy_compress(&c);
    out.assign((const char*)mem, size);
    std::free(mem);
    return 0;
}

static int tiffCompression(const Picture& p)
{
    if (p.bitonal && setting(PICTURE_FAXG3, 0)) return COMPRESSION_CCITTFAX3;
    if (p.bitonal && setting(PICTURE_FAXG4, 0)) return COMPRESSION_CCITTFAX4;
    if (setting(COMPRESS_JPEG, 0)) return p.bitonal || p.alpha ? COMPRESSION_ADOBE_DEFLATE : COMPRESSION_JPEG;
    if (setting(COMPRESS_DEFLATE, 0)) return COMPRESSION_ADOBE_DEFLATE;
    if (setting(COMPRESS_LZW, 0)) return COMPRESSION_LZW;
    return COMPRESSION_NONE;
}

static int encodeTiff(const std::vector<Picture>& pages, int quality, std::string& out)
{
    char name[] = "/tmp/standin-XXXXXX";
    int fd = mkstemp(name);
    if (fd < 0) return FILE_COULDNT_CREATE;
    close(fd);
    ::TIFF* t = TIFFOpen(name, setting(BIGTIFF_CREATION_FLAG, 0) ? "w8" : "w");
    if (!t) return FILE_COULDNT_CREATE;
    for (auto& p : pages) {
        int compression = tiffCompression(p);
        TIFFSetField(t, TIFFTAG_IMAGEWIDTH, p.width);
        TIFFSetField(t, TIFFTAG_IMAGELENGTH, p.height);
        TIFFSetField(t, TIFFTAG_SAMPLESPERPIXEL, p.channels);
        TIFFSetField(t, TIFFTAG_BITSPERSAMPLE, p.bitonal ? 1 : 8);
        TIFFSetField(t, TIFFTAG_PLANARCONFIG, PLANARCONFIG_CONTIG);
        TIFFSetField(t, TIFFTAG_PHOTOMETRIC, p.cmyk ? PHOTOMETRIC_SEPARATED
                     : p.channels - (p.alpha ? 1 : 0) == 1 ? PHOTOMETRIC_MINISBLACK : PHOTOMETRIC_RGB);
        if (p.alpha) {
            uint16_t extra = EXTRASAMPLE_UNASSALPHA;
            TIFFSetField(t, TIFFTAG_EXTRASAMPLES, 1, &extra);
        }
        TIFFSetField(t, TIFFTAG_COMPRESSION, compression);
        if (compression == COMPRESSION_JPEG) {
            TIFFSetField(t, TIFFTAG_JPEGQUALITY, quality > 0 ? quality : setting(JPEG_QUALITY, 75));
        }
        TIFFSetField(t, TIFFTAG_ROWSPERSTRIP, p.height);
        if (pages.size() > 1) {
            TIFFSetField(t, TIFFTAG_SUBFILETYPE, FILETYPE_PAGE);
        }
        size_t rowBytes = p.bitonal ? (p.width + 7) / 8 : (size_t)p.width * p.channels;
        std::vector<unsigned char> row(rowBytes);
        for (int y = 0; y < p.height; ++y) {
            if (p.bitonal) {
                std::fill(row.begin(), row.end(), 0);
                for (int x = 0; x < p.width; ++x) {
                    if (p.pixels[(size_t)y * p.width + x] >= 128) row[x / 8] |= 0x80 >> (x % 8);
                }
            } else {
                std::memcpy(row.data(), &p.pixels[y * rowBytes], rowBytes);
            }
            TIFFWriteScanline(t, row.data(), y, 0);
        }
        TIFFWriteDirectory(t);
    }
    TIFFClose(t);
    bool ok;
    out = readFile(name, ok);
    unlink(name);
    return 0;
}

static void put(std::string& s, uint32_t v, int bytes)
{
    for (int i = 0; i < bytes; ++i) s += (char)(v >> (8 * i) & 0xFF);
}

static int encodeBmp(const Picture& p, std::string& out)
{
    int bits = p.bitonal ? 1 : (!p.cmyk && p.channels - (p.alpha ? 1 : 0) == 1) ? 8 : 24;
    int colours = bits == 24 ? 0 : 1 << bits;
    uint32_t stride = ((uint32_t)p.width * bits + 31) / 32 * 4;
    uint32_t offset = 14 + 40 + colours * 4;
    out = "BM";
    put(out, offset + stride * p.height, 4);
    put(out, 0, 4);
    put(out, offset, 4);
    put(out, 40, 4);
    put(out, p.width, 4);
    put(out, p.height, 4);
    put(out, 1, 2);
    put(out, bits, 2);
    put(out, 0, 4);
    put(out, stride * p.height, 4);
    put(out, 2835, 4);
    put(out, 2835, 4);
    put(out, colours, 4);
    put(out, 0, 4);
    for (int i = 0; i < colours; ++i) {
        uint32_t g = colours == 2 ? i * 255 : i;
        put(out, g | g << 8 | g << 16, 4);
    }
    for (int y = p.height - 1; y >= 0; --y) {
        std::string row(stride, '\0');
        for (int x = 0; x < p.width; ++x) {
            size_t i = (size_t)y * p.width + x;
            unsigned char rgba[4];
            rgbaAt(p, i, rgba);
            if (bits == 1) {
                if (rgba[0] >= 128) row[x / 8] = (char)(row[x / 8] | 0x80 >> (x % 8));
            } else if (bits == 8) {
                row[x] = (char)rgba[0];
            } else {
                row[x * 3] = (char)rgba[2];
                row[x * 3 + 1] = (char)rgba[1];
                row[x * 3 + 2] = (char)rgba[0];
            }
        }
        out += row;
    }
    return 0;
}

// one page, except TIFF, which takes several
int encode(const std::vector<Picture>& pages, Kind kind, int quality, std::string& out)
{
    switch (kind) {
    case PNG: return encodePng(pages[0], out);
    case JPEG: return encodeJpeg(pages[0], quality, out);
    case TIFF: return encodeTiff(pages, quality, out);
    case BMP: return encodeBmp(pages[0], out);
    default: return INVALID_PICTURE_TYPE;
    }
}

bool decodeRgba(const std::string& path, Picture& out)
{
    png_image image;
    std::memset(&image, 0, sizeof image);
    image.version = PNG_IMAGE_VERSION;
    out.channels = 4;
    out.alpha = true;
    if (png_image_begin_read_from_file(&image, path.c_str())) {
        image.format = PNG_FORMAT_RGBA;
        out.width = image.width;
        out.height = image.height;
        out.pixels.resize(PNG_IMAGE_SIZE(image));
        return png_image_finish_read(&image, nullptr, out.pixels.data(), 0, nullptr) != 0;
    }
    FILE* f = std::fopen(path.c_str(), "rb");
    if (!f) return false;
    unsigned char magic[2] = { 0, 0 };
    bool jpeg = std::fread(magic, 1, 2, f) == 2 && magic[0] == 0xFF && magic[1] == 0xD8;
    std::rewind(f);
    if (!jpeg) {
        std::fclose(f);
        return false;
    }
    jpeg_decompress_struct d;
    JpegError err;
    d.err = jpeg_std_error(&err.mgr);
    err.mgr.error_exit = jpegFailed;
    Picture read;   // RGB, or CMYK as ink values
    if (setjmp(err.jump)) {
        jpeg_destroy_decompress(&d);
        std::fclose(f);
        return false;
    }
    jpeg_create_decompress(&d);
    jpeg_stdio_src(&d, f);
    jpeg_read_header(&d, TRUE);
    read.cmyk = d.jpeg_color_space == JCS_CMYK || d.jpeg_color_space == JCS_YCCK;
    d.out_color_space = read.cmyk ? JCS_CMYK : JCS_RGB;
    jpeg_start_decompress(&d);
    out.width = read.width = d.output_width;
    out.height = read.height = d.output_height;
    read.channels = d.output_components;
    read.pixels.resize((size_t)read.width * read.height * read.channels);
    while (d.output_scanline < d.output_height) {
        JSAMPROW r = &read.pixels[(size_t)d.output_scanline * read.width * read.channels];
        jpeg_read_scanlines(&d, &r, 1);
    }
    if (read.cmyk && d.saw_Adobe_marker) for (auto& v : read.pixels) v = 255 - v;
    out.pixels.resize((size_t)out.width * out.height * 4);
    for (size_t i = 0; i < (size_t)out.width * out.height; ++i) rgbaAt(read, i, &out.pixels[i * 4]);
    jpeg_finish_decompress(&d);
    jpeg_destroy_decompress(&d);
    std::fclose(f);
    return true;
}

} // namespace standin
