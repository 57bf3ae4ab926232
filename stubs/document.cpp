// Stand-in for the native engine (see standin.h): documents, handed on to qpdf: opening,
// information, form fields, page geometry, optional content, fonts and edits.
#include "standin.h"
#include <qpdf/Buffer.hh>
#include <qpdf/QPDFFormFieldObjectHelper.hh>
#include <qpdf/QPDFEmbeddedFileDocumentHelper.hh>
#include <qpdf/QPDFExc.hh>
#include <qpdf/QPDFPageDocumentHelper.hh>
#include <qpdf/QPDFWriter.hh>
#include <qpdf/QUtil.hh>
#include <algorithm>
#include <cctype>
#include <cmath>
#include <cstring>
#include <fstream>
#include <set>
#include <sstream>

namespace standin {

// never destroyed: at exit, qpdf's own statics (its crypto) may be gone before an open document
std::unique_ptr<Document>& doc = *new std::unique_ptr<Document>();
bool incrementalUpdate = false;
static std::vector<QPDFFormFieldObjectHelper> formFields;
static size_t nextField = 0;
static std::string fieldName, fieldValue, outBytes;
static std::vector<std::string> fontNames;

void closeDocument()
{
    doc.reset();
    formFields.clear();
}

QPDFPageObjectHelper* page(int n)
{
    if (!doc || n < 1 || n > (int)doc->pages.size()) {
        return nullptr;
    }
    return &doc->pages[n - 1];
}

static void refreshPages() { doc->pages = QPDFPageDocumentHelper(*doc->pdf).getAllPages(); }

static QPDFObjectHandle root() { return doc->pdf->getRoot(); }

} // namespace standin

using namespace standin;

// ------------------------------------------------------------ opening
// tries no password, then each one given; returns the page count or an error
static int openBytes(std::string bytes, const std::string& path, std::vector<const char*> passwords, int usage)
{
    if (doc) {
        return ALREADY_OPENED;
    }
    if (bytes.substr(0, 1024).find("%PDF-") == std::string::npos) {
        return FILE_IS_NOT_PDF;
    }
    auto d = std::make_unique<Document>();
    d->bytes = std::move(bytes);
    d->path = path;
    passwords.insert(passwords.begin(), "");
    int rc = PDF_PARSE_ERROR;
    for (size_t i = 0; i < passwords.size(); ++i) {
        if (passwords[i] == nullptr || (i > 0 && *passwords[i] == '\0')) {
            continue;
        }
        try {
            d->pdf = std::make_shared<QPDF>();
            d->pdf->setSuppressWarnings(true);
            d->pdf->processMemoryFile(path.empty() ? "memory" : path.c_str(), d->bytes.data(), d->bytes.size(),
                                      passwords[i]);
            d->userPasswordNeeded = i > 0;
            rc = 0;
            break;
        } catch (QPDFExc& e) {
            rc = e.getErrorCode() == qpdf_e_password ? BAD_PASSWORD : PDF_PARSE_ERROR;
        } catch (std::exception&) {
            rc = PDF_PARSE_ERROR;
        }
    }
    if (rc != 0) {
        return rc;
    }
    doc = std::move(d);
    try {
        refreshPages();
    } catch (std::exception&) {
        doc.reset();
        return PDF_PARSE_ERROR;
    }
    if (usage < 1) {
        return (int)doc->pages.size();
    }
    QPDF& q = *doc->pdf;
    return (!q.allowPrintLowRes() << 1) | (!q.allowModifyOther() << 2)
        | (!q.allowModifyAnnotation() << 3) | (!q.allowExtractAll() << 4) | (q.allowAccessibility() << 5)
        | (!q.allowModifyAssembly() << 6) | (!q.allowPrintHighRes() << 7);
}

static int openFile(const std::string& path, std::vector<const char*> passwords, int usage)
{
    if (doc) {
        return code(ALREADY_OPENED);
    }
    if (!fileExists(path)) {
        return code(FILE_NOT_EXISTS);
    }
    bool ok;
    std::string bytes = readFile(path, ok);
    return code(openBytes(bytes, path, passwords, usage));
}

static int openMemory(const unsigned char* data, unsigned len, std::vector<const char*> passwords, int usage)
{
    if (data == nullptr) {
        return code(INVALID_ARG_VALUE);
    }
    return code(openBytes(std::string((const char*)data, len), "", passwords, usage));
}

EXPORT int MlpOpenDocW(const char16_t* fn, const char16_t* pw)
{
    GATE;
    std::string p = utf8(pw);
    return openFile(utf8(fn), { p.c_str() }, 0);
}

EXPORT int MlpOpenDocLegacyW(const char16_t* fn, const char16_t* opw, const char16_t* upw)
{
    GATE;
    std::string o = utf8(opw), u = utf8(upw);
    return openFile(utf8(fn), { o.c_str(), u.c_str() }, 0);
}

EXPORT int MlpOpenDocUsageW(const char16_t* fn, const char16_t* pw, int usage)
{
    GATE;
    std::string p = utf8(pw);
    return openFile(utf8(fn), { p.c_str() }, usage);
}

EXPORT int MlpOpenMemDocA(const unsigned char* data, unsigned len, const char* pw)
{
    GATE;
    return openMemory(data, len, { pw }, 0);
}

EXPORT int MlpOpenMemDoc0A(const unsigned char* data, unsigned len, const char* opw, const char* upw)
{
    GATE;
    return openMemory(data, len, { opw, upw }, 0);
}

EXPORT int MlpOpenMemDocUsage(const unsigned char* data, unsigned len, const char* pw, int usage)
{
    GATE;
    return openMemory(data, len, { pw }, usage);
}

static QPDFObjectHandle newPage(QPDF& pdf, float w, float h, int rotate)
{
    QPDFObjectHandle p = QPDFObjectHandle::parse(
        "<< /Type /Page /Resources << >> /MediaBox [0 0 " + std::to_string(w) + " " + std::to_string(h)
        + "] /Rotate " + std::to_string(rotate) + " >>");
    p.replaceKey("/Contents", QPDFObjectHandle::newStream(&pdf, ""));
    return pdf.makeIndirectObject(p);
}

EXPORT int MlpOpenNewDoc(float w, float h, int r, void*)
{
    GATE;
    if (doc) return code(ALREADY_OPENED);
    if (w <= 0 || h <= 0 || r % 90 != 0) return code(INVALID_ARG_VALUE);
    doc = std::make_unique<Document>();
    doc->pdf = std::make_shared<QPDF>();
    doc->pdf->setSuppressWarnings(true);
    doc->pdf->emptyPDF();
    QPDFPageDocumentHelper(*doc->pdf).addPage(newPage(*doc->pdf, w, h, r), false);
    refreshPages();
    return 1;
}

EXPORT int MlpCloseDoc()
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    closeDocument();
    return 0;
}

EXPORT int MlpPageCount()
{
    GATE;
    return doc ? (int)doc->pages.size() : code(FILE_NOT_OPENED);
}

// ------------------------------------------------------------ information
static QPDFObjectHandle viewerPreferences() { return root().getKey("/ViewerPreferences"); }

static int viewerFlag(const char* key, bool absent)
{
    QPDFObjectHandle v = viewerPreferences().getKey(key);
    return v.isBool() ? v.getBoolValue() : absent;
}

static bool hasComment()
{
    for (auto& p : doc->pages) {
        for (auto& a : p.getAnnotations()) {
            std::string s = a.getSubtype();
            if (s != "/Widget" && s != "/Link") return true;
        }
    }
    return false;
}

static int documentInt(int cmd)
{
    QPDF& q = *doc->pdf;
    switch (cmd) {
    case 1201: {
        std::string v = q.getPDFVersion();
        QPDFObjectHandle later = root().getKey("/Version");
        if (later.isName() && later.getName().substr(1) > v) v = later.getName().substr(1);
        return (v[0] - '0') * 10 + (v.size() > 2 ? v[2] - '0' : 0);
    }
    case 1202: {
        if (!q.isEncrypted()) return 0;
        QPDFObjectHandle len = q.getTrailer().getKey("/Encrypt").getKey("/Length");
        return len.isInteger() ? len.getIntValueAsInt() : 40;
    }
    case 1203: {
        QPDFObjectHandle f = root().getKey("/AcroForm").getKey("/Fields");
        return f.isArray() && f.getArrayNItems() > 0;
    }
    case 1205: return hasComment();
    case 1207: return QPDFEmbeddedFileDocumentHelper(q).hasEmbeddedFiles();
    case 1214: return viewerFlag("/DisplayDocTitle", true);
    case 1215: return viewerFlag("/HideToolbar", false);
    case 1216: return viewerFlag("/HideMenubar", false);
    case 1217: return doc->userPasswordNeeded;
    }
    return INVALID_ARG_VALUE;
}

// cmd takes an int, or a pointer to UTF-16LE bytes (FILE_NAME, LOCAL_PATH)
EXPORT int MlpGetDocumentInfo(int cmd, void* val)
{
    if (cmd == 1211 || cmd == 1218) {
        *(const char**)val = nullptr;
    } else {
        *(int*)val = 0;
    }
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    if (cmd == 1211 || cmd == 1218) {
        if (doc->path.empty()) return code(NO_DATA);
        std::string p = doc->path;
        if (cmd == 1211) p = p.substr(p.find_last_of('/') + 1);
        outBytes = toUtf16le(p);
        *(const char**)val = outBytes.data();
        return (int)outBytes.size();
    }
    int v = documentInt(cmd);
    if (v < 0) return code(v);
    *(int*)val = v;
    return 0;
}

EXPORT int MlpGetTitle(const char** val)
{
    *val = nullptr;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFObjectHandle t = doc->pdf->getTrailer().getKey("/Info").getKey("/Title");
    if (!t.isString()) return code(NO_DATA);
    outBytes = toUtf16le(t.getUTF8Value());
    *val = outBytes.data();
    return (int)outBytes.size();
}

EXPORT int MlpGetMetadata(const char** meta)
{
    *meta = nullptr;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFObjectHandle m = root().getKey("/Metadata");
    if (!m.isStream()) return code(NO_DATA);
    auto b = m.getStreamData();
    outBytes.assign((const char*)b->getBuffer(), b->getSize());
    *meta = outBytes.data();
    return (int)outBytes.size();
}

// ------------------------------------------------------------ form fields
struct FormData { int result; const char* name; const char* value; };

// a string, a name without its slash, or an array's values joined with a comma
static std::string valueText(QPDFObjectHandle v)
{
    if (v.isName()) return v.getName().substr(1);
    if (!v.isArray()) return v.isString() ? v.getUTF8Value() : "";
    std::string s;
    for (auto& i : v.aitems()) s += "," + valueText(i);
    return s.substr(std::min<size_t>(1, s.size()));
}

static void formData(FormData* data)
{
    if (!doc || nextField >= formFields.size()) {
        *data = { !initialized ? NOT_INITIALIZED : !doc ? code(FILE_NOT_OPENED) : code(NO_DATA), nullptr, nullptr };
        return;
    }
    fieldName = formFields[nextField].getFullyQualifiedName();
    fieldValue = valueText(formFields[nextField++].getValue());
    *data = { 0, fieldName.c_str(), fieldValue.c_str() };
}

// a terminal field has no kids that are fields
static void terminalFields(QPDFObjectHandle fields)
{
    for (auto& f : fields.isArray() ? fields.getArrayAsVector() : std::vector<QPDFObjectHandle>()) {
        QPDFObjectHandle kids = f.getKey("/Kids");
        bool parent = false;
        for (auto& k : kids.isArray() ? kids.getArrayAsVector() : std::vector<QPDFObjectHandle>()) {
            parent = parent || k.hasKey("/T");
        }
        if (parent) {
            terminalFields(kids);
        } else {
            formFields.push_back(QPDFFormFieldObjectHelper(f));
        }
    }
}

EXPORT void MlpInteractiveFormFirstDataCsp(FormData* data)
{
    formFields.clear();
    nextField = 0;
    if (initialized && doc) {
        terminalFields(root().getKey("/AcroForm").getKey("/Fields"));
    }
    formData(data);
}

EXPORT void MlpInteractiveFormNextDataCsp(FormData* data) { formData(data); }

// ------------------------------------------------------------ page geometry
static const char* boxNames[] = { "/MediaBox", "/CropBox", "/BleedBox", "/TrimBox", "/ArtBox" };

static bool boxOf(QPDFObjectHandle box, float* l, float* b, float* r, float* t)
{
    if (!box.isRectangle()) return false;
    auto rc = box.getArrayAsRectangle();
    *l = (float)std::min(rc.llx, rc.urx); *r = (float)std::max(rc.llx, rc.urx);
    *b = (float)std::min(rc.lly, rc.ury); *t = (float)std::max(rc.lly, rc.ury);
    return true;
}

static int boundary(int pageNum, int kind, bool raw, float* uu, float* l, float* b, float* r, float* t)
{
    *uu = *l = *b = *r = *t = 0;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(pageNum);
    if (!p) return code(INVALID_PAGE_NUMBER);
    if (kind < 0 || kind > 4) return code(INVALID_ARG_VALUE);
    QPDFObjectHandle box;
    if (raw) {
        box = kind < 2 ? p->getAttribute(boxNames[kind], false) : p->getObjectHandle().getKey(boxNames[kind]);
    } else {
        box = kind == 0 ? p->getMediaBox() : kind == 1 ? p->getCropBox() : kind == 2 ? p->getBleedBox()
            : kind == 3 ? p->getTrimBox() : p->getArtBox();
        if (!box.isRectangle()) box = p->getCropBox();
    }
    if (!boxOf(box, l, b, r, t)) return code(NO_DATA);
    QPDFObjectHandle unit = p->getObjectHandle().getKey("/UserUnit");
    *uu = unit.isNumber() ? (float)unit.getNumericValue() : 1.0f;
    return 0;
}

EXPORT int MlpGetPageBoundary(int n, int kind, float* uu, float* l, float* b, float* r, float* t)
{
    return boundary(n, kind, false, uu, l, b, r, t);
}

EXPORT int MlpGetPageRawBoundary(int n, int kind, float* uu, float* l, float* b, float* r, float* t)
{
    return boundary(n, kind, true, uu, l, b, r, t);
}

int standin::pageRotation(QPDFPageObjectHelper& p)
{
    QPDFObjectHandle r = p.getAttribute("/Rotate", false);
    int v = r.isInteger() ? r.getIntValueAsInt() : 0;
    return ((v % 360) + 360) % 360;
}

EXPORT int MlpGetPageRotation(int n, int* rotate)
{
    *rotate = 0;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(n);
    if (!p) return code(INVALID_PAGE_NUMBER);
    *rotate = pageRotation(*p);
    return 0;
}

// ------------------------------------------------------------ optional content
struct OcgData { int id; int state; char name[256]; };
struct OcgUsage { int id; int view; int print; int exp; };
static std::vector<OcgData> ocgData;
static std::vector<OcgUsage> ocgUsage;

static std::vector<QPDFObjectHandle> ocgs()
{
    std::vector<QPDFObjectHandle> r;
    QPDFObjectHandle a = root().getKey("/OCProperties").getKey("/OCGs");
    if (a.isArray()) r = a.getArrayAsVector();
    return r;
}

static bool inArray(QPDFObjectHandle a, QPDFObjectHandle o)
{
    if (a.isArray()) {
        for (auto& i : a.aitems()) {
            if (i.getObjGen() == o.getObjGen()) return true;
        }
    }
    return false;
}

EXPORT int MlpGetOcgCount()
{
    GATE;
    return doc ? (int)ocgs().size() : code(FILE_NOT_OPENED);
}

EXPORT int MlpGetOcgData(OcgData** out)
{
    *out = nullptr;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFObjectHandle d = root().getKey("/OCProperties").getKey("/D");
    bool baseOff = d.getKey("/BaseState").isNameAndEquals("/OFF");
    ocgData.clear();
    for (auto& o : ocgs()) {
        OcgData e = { o.getObjectID(), baseOff ? inArray(d.getKey("/ON"), o) : !inArray(d.getKey("/OFF"), o), {} };
        QPDFObjectHandle name = o.getKey("/Name");
        std::strncpy(e.name, name.isString() ? name.getUTF8Value().c_str() : "", 255);
        ocgData.push_back(e);
    }
    *out = ocgData.data();
    return 0;
}

static int usageState(QPDFObjectHandle usage, const char* kind, const char* key)
{
    QPDFObjectHandle s = usage.getKey(kind).getKey(key);
    return s.isName() ? (s.getName() == "/ON" ? 1 : 0) : -1;
}

EXPORT int MlpGetOcgUsage(OcgUsage** out)
{
    *out = nullptr;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    ocgUsage.clear();
    for (auto& o : ocgs()) {
        QPDFObjectHandle u = o.getKey("/Usage");
        ocgUsage.push_back({ o.getObjectID(), usageState(u, "/View", "/ViewState"),
                             usageState(u, "/Print", "/PrintState"), usageState(u, "/Export", "/ExportState") });
    }
    *out = ocgUsage.data();
    return 0;
}

// data holds one entry an OCG of the document, matched by id
EXPORT int MlpSetOcgState(const OcgData* data)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    auto all = ocgs();
    if (all.empty()) return code(NO_DATA);
    QPDFObjectHandle props = root().getKey("/OCProperties");
    QPDFObjectHandle d = props.getKey("/D");
    if (!d.isDictionary()) {
        d = QPDFObjectHandle::newDictionary();
        props.replaceKey("/D", d);
    }
    QPDFObjectHandle on = QPDFObjectHandle::newArray(), off = QPDFObjectHandle::newArray();
    for (size_t i = 0; i < all.size(); ++i) {
        for (auto& o : all) {
            if (o.getObjectID() == data[i].id) {
                (data[i].state ? on : off).appendItem(o);
            }
        }
    }
    d.replaceKey("/ON", on);
    d.replaceKey("/OFF", off);
    d.removeKey("/BaseState");
    return 0;
}

// ------------------------------------------------------------ fonts
struct FontList { int embedFlg; int type; const char* u8Name; };
static std::vector<FontList> fontList;

static bool embedded(QPDFObjectHandle font)
{
    QPDFObjectHandle fd = font.getKey("/FontDescriptor");
    return fd.hasKey("/FontFile") || fd.hasKey("/FontFile2") || fd.hasKey("/FontFile3");
}

// adds each font of a /Font dictionary that the list does not hold yet
static void addFonts(QPDFObjectHandle fonts, std::vector<std::pair<int, int>>& kinds)
{
    if (!fonts.isDictionary()) return;
    for (auto& item : fonts.ditems()) {
        QPDFObjectHandle f = item.second;
        std::string base = f.getKey("/BaseFont").isName() ? f.getKey("/BaseFont").getName().substr(1) : item.first.substr(1);
        if (std::find(fontNames.begin(), fontNames.end(), base) != fontNames.end()) continue;
        std::string s = f.getKey("/Subtype").isName() ? f.getKey("/Subtype").getName() : "";
        int type = (s == "/Type1" || s == "/MMType1") ? 1 : s == "/TrueType" ? 2 : s == "/Type0" ? 3 : s == "/Type3" ? 4 : 0;
        bool emb = type == 3 ? embedded(f.getKey("/DescendantFonts").getArrayItem(0)) : embedded(f);
        fontNames.push_back(base);
        kinds.push_back({ emb, type });
    }
}

EXPORT int MlpGetFontListCS(FontList** out)
{
    *out = nullptr;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    fontNames.clear();
    std::vector<std::pair<int, int>> kinds;
    for (auto& p : doc->pages) {
        addFonts(p.getAttribute("/Resources", false).getKey("/Font"), kinds);
        // and the fonts of the form XObjects that the page uses
        p.forEachFormXObject(true, [&](QPDFObjectHandle& x, QPDFObjectHandle&, std::string const&) {
            addFonts(x.getDict().getKey("/Resources").getKey("/Font"), kinds);
        });
    }
    fontList.clear();
    for (size_t i = 0; i < fontNames.size(); ++i) {
        fontList.push_back({ kinds[i].first, kinds[i].second, fontNames[i].c_str() });
    }
    *out = fontList.data();
    return (int)fontList.size();
}

// ------------------------------------------------------------ edits and saving
EXPORT int MlpInsertPage(int at, float w, float h, int rotate)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    if (at < 1 || at > (int)doc->pages.size() + 1) return code(INVALID_PAGE_NUMBER);
    if (w <= 0 || h <= 0 || rotate % 90 != 0) return code(INVALID_ARG_VALUE);
    QPDFPageDocumentHelper helper(*doc->pdf);
    QPDFPageObjectHelper p(newPage(*doc->pdf, w, h, rotate));
    if (at > (int)doc->pages.size()) {
        helper.addPage(p, false);
    } else {
        helper.addPageAt(p, true, doc->pages[at - 1]);
    }
    refreshPages();
    return 0;
}

EXPORT int MlpRemovePage(int n)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFPageObjectHelper* p = page(n);
    if (!p) return code(INVALID_PAGE_NUMBER);
    QPDFPageDocumentHelper(*doc->pdf).removePage(*p);
    refreshPages();
    return 0;
}

// written in memory first, so that the file may be the one the document was read from
int standin::writePdf(QPDF& pdf, const std::string& path)
{
    try {
        QPDFWriter w(pdf);
        w.setOutputMemory();
        w.write();
        auto b = w.getBufferSharedPointer();
        return writeFile(path, std::string((const char*)b->getBuffer(), b->getSize()));
    } catch (std::exception&) {
        return FILE_COULDNT_CREATE;
    }
}

static int writeWhole(const std::string& path) { return writePdf(*doc->pdf, path); }

static std::string pad(long long v, int width)
{
    std::string s = std::to_string(v);
    return std::string(width > (int)s.size() ? width - s.size() : 0, '0') + s;
}

// the original bytes, then every object in an update section whose xref points back (/Prev)
static int writeIncremental(const std::string& path)
{
    QPDF& q = *doc->pdf;
    std::string out = doc->bytes;
    size_t sx = out.rfind("startxref");
    if (sx == std::string::npos || q.isEncrypted()) {
        return writeWhole(path);
    }
    long long prev = std::atoll(out.c_str() + sx + 9);
    if (out.back() != '\n') out += '\n';
    std::string xref = "xref\n0 1\n0000000000 65535 f \n";
    int size = 1;
    for (auto& o : q.getAllObjects()) {
        if (o.isStream() && (o.getDict().getKey("/Type").isNameAndEquals("/XRef")
                             || o.getDict().getKey("/Type").isNameAndEquals("/ObjStm"))) {
            continue;
        }
        QPDFObjGen og = o.getObjGen();
        size = std::max(size, og.getObj() + 1);
        xref += std::to_string(og.getObj()) + " 1\n" + pad((long long)out.size(), 10) + " " + pad(og.getGen(), 5) + " n \n";
        out += std::to_string(og.getObj()) + " " + std::to_string(og.getGen()) + " obj\n";
        if (o.isStream()) {
            auto raw = o.getRawStreamData();
            QPDFObjectHandle d = o.getDict().shallowCopy();
            d.replaceKey("/Length", QPDFObjectHandle::newInteger((long long)raw->getSize()));
            out += d.unparse() + "\nstream\n" + std::string((const char*)raw->getBuffer(), raw->getSize()) + "\nendstream\n";
        } else {
            out += o.unparseResolved() + "\n";
        }
        out += "endobj\n";
    }
    QPDFObjectHandle trailer = QPDFObjectHandle::newDictionary();
    trailer.replaceKey("/Size", QPDFObjectHandle::newInteger(size));
    for (const char* k : { "/Root", "/Info", "/ID" }) {
        if (q.getTrailer().hasKey(k)) trailer.replaceKey(k, q.getTrailer().getKey(k));
    }
    trailer.replaceKey("/Prev", QPDFObjectHandle::newInteger(prev));
    size_t at = out.size();
    out += xref + "trailer\n" + trailer.unparse() + "\nstartxref\n" + std::to_string(at) + "\n%%EOF\n";
    return writeFile(path, out);
}

EXPORT int MlpSavePDFW(const char16_t* fn)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    std::string path = utf8(fn);
    return code(incrementalUpdate && !doc->bytes.empty() ? writeIncremental(path) : writeWhole(path));
}

EXPORT int MlpSaveLastPDFW(const char16_t* fn)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    return code(writeWhole(utf8(fn)));
}

EXPORT int MlpSetIncrementalUpdate(int flag)
{
    GATE;
    incrementalUpdate = flag != 0;
    return 0;
}

// the file's revisions: one a cross-reference section
EXPORT int MlpCountDocumentUpdates()
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    int n = 0;
    for (size_t at = 0; (at = doc->bytes.find("startxref", at)) != std::string::npos; at += 9) ++n;
    // a linearized file's first-page section (its first object holds /Linearized) is no revision
    size_t first = doc->bytes.find("endobj");
    return n - (n > 1 && first < 1024 && doc->bytes.substr(0, first).find("/Linearized") != std::string::npos);
}

// the colour operators of a /DA, each with its operands
static std::string daColour(const std::string& da)
{
    std::istringstream in(da);
    std::string token, operands, colour;
    while (in >> token) {
        if (!std::isalpha((unsigned char)token[0])) {
            operands += " " + token;
            continue;
        }
        if (token == "g" || token == "rg" || token == "k") colour += operands + " " + token;
        operands.clear();
    }
    return colour;
}

// sets the /DA of each FreeText annotation; with no colour given, its colour stays
EXPORT int MlpAlternateAnnotFreeText(const char* fontName, float fontSize, int n, const float* colors)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    if (n < 0 || fontSize < 0) return 0;
    if (n > 4 || n == 2 || fontName == nullptr || *fontName == '\0') return code(INVALID_ARG_VALUE);
    std::string da = QPDFObjectHandle::newName("/" + std::string(fontName)).unparse() + " "
        + QUtil::double_to_string(fontSize) + " Tf", colour;
    for (int i = 0; i < n; ++i) colour += " " + QUtil::double_to_string(colors[i]);
    colour += n == 1 ? " g" : n == 3 ? " rg" : n == 4 ? " k" : "";
    for (auto& p : doc->pages) {
        for (auto& a : p.getAnnotations("/FreeText")) {
            QPDFObjectHandle old = a.getObjectHandle().getKey("/DA");
            std::string kept = n == 0 && old.isString() ? daColour(old.getStringValue()) : colour;
            a.getObjectHandle().replaceKey("/DA", QPDFObjectHandle::newString(da + kept));
        }
    }
    return 1;
}

static QPDFObjectHandle ownViewerPreferences()
{
    QPDFObjectHandle v = viewerPreferences();
    if (!v.isDictionary()) {
        v = QPDFObjectHandle::newDictionary();
        root().replaceKey("/ViewerPreferences", v);
    }
    return v;
}

EXPORT int MlpSetDisplayTitleFlag(int flag)
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    ownViewerPreferences().replaceKey("/DisplayDocTitle", QPDFObjectHandle::newBool(flag != 0));
    return 0;
}

EXPORT int MlpGetDisplayTitleFlag(int* flag)
{
    *flag = 0;
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    *flag = viewerFlag("/DisplayDocTitle", true);
    return 0;
}

EXPORT int MlpDeleteDisplayTitleFlag()
{
    GATE;
    if (!doc) return code(FILE_NOT_OPENED);
    QPDFObjectHandle v = viewerPreferences();
    if (v.isDictionary()) v.removeKey("/DisplayDocTitle");
    return 0;
}
