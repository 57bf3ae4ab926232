// Stand-in for the native engine (see standin.h): the primitive interface of PdfImagerLP.dll.
// A caller gets an interface handle from PrmOpenInterfaceA (behind the licence); object
// handles belong to their interface and go with it. PDF work is handed on to qpdf.
#include "standin.h"
#include <qpdf/Buffer.hh>
#include <qpdf/QPDFExc.hh>
#include <qpdf/QPDFPageDocumentHelper.hh>
#include <qpdf/QPDFWriter.hh>
#include <qpdf/QPDFXRefEntry.hh>
#include <cstdio>
#include <cstdlib>
#include <deque>
#include <mutex>
#include <set>
#include <stdexcept>

using namespace standin;

namespace {

struct Held {
    mutable QPDFObjectHandle oh;
    bool reference;   // reached as an indirect reference: shown as "N G R" unless resolved
};

struct XrefEntry { int number; int generation; int type; long long offset; };

struct Interface {
    QPDF pdf;
    std::string bytes, text, str;
    std::deque<Held> held;
    std::set<const Held*> handles;
    std::vector<XrefEntry> xref;
};

// the handles are numbers never given twice, so that a late second close finds nothing; never
// destroyed, like the open document: at exit, qpdf's own statics may be gone before an interface
std::map<uintptr_t, std::unique_ptr<Interface>>& interfaces
    = *new std::map<uintptr_t, std::unique_ptr<Interface>>();
uintptr_t lastHandle = 0;
std::mutex interfacesLock;

Interface* find(void* h)
{
    std::lock_guard<std::mutex> lock(interfacesLock);
    auto i = interfaces.find((uintptr_t)h);
    return i == interfaces.end() ? nullptr : i->second.get();
}

struct Handle { const Held* obj; };

Handle hold(Interface* I, QPDFObjectHandle oh, bool reference = false)
{
    if (!oh.isInitialized() || oh.isNull()) return { nullptr };
    I->held.push_back({ oh, reference });
    I->handles.insert(&I->held.back());
    return { &I->held.back() };
}

const Held* held(Interface* I, Handle h) { return I && I->handles.count(h.obj) ? h.obj : nullptr; }

std::string indent(int depth) { return std::string(depth * 2, ' '); }

// the object's PDF text; pretty: a key a line, indented
std::string text(QPDFObjectHandle o, bool pretty, int depth = 0)
{
    if (o.isIndirect() && depth > 0) return o.unparse();
    if (o.isStream()) return text(o.getDict(), pretty, depth);
    if (pretty && o.isDictionary()) {
        std::string s = "<<\n";
        for (auto& k : o.getKeys()) {
            s += indent(depth + 1) + k + " " + text(o.getKey(k), true, depth + 1) + "\n";
        }
        return s + indent(depth) + ">>";
    }
    if (pretty && o.isArray()) {
        std::string s = "[";
        for (auto& i : o.getArrayAsVector()) s += " " + text(i, true, depth + 1);
        return s + " ]";
    }
    return depth == 0 && o.isIndirect() ? o.unparseResolved() : o.unparse();
}

// a stream whose filters qpdf does not all decode: its stored bytes, through each filter in
// turn up to the first that qpdf can't decode
std::string partlyDecoded(QPDFObjectHandle o)
{
    auto raw = o.getRawStreamData();
    std::string data((const char*)raw->getBuffer(), raw->getSize());
    QPDFObjectHandle filters = o.getDict().getKey("/Filter"), parms = o.getDict().getKey("/DecodeParms");
    QPDF scratch;
    scratch.emptyPDF();
    for (int i = 0; filters.isArray() && i < filters.getArrayNItems(); ++i) {
        QPDFObjectHandle one = QPDFObjectHandle::newStream(&scratch);
        // copied as text: the scratch stream takes no objects of the document's
        QPDFObjectHandle parm
            = QPDFObjectHandle::parse(parms.isArray() ? parms.getArrayItem(i).unparseResolved() : "null");
        one.replaceStreamData(data, QPDFObjectHandle::parse(filters.getArrayItem(i).unparse()), parm);
        try {
            auto b = one.getStreamData(qpdf_dl_specialized);
            data.assign((const char*)b->getBuffer(), b->getSize());
        } catch (std::exception&) {
            break;
        }
    }
    return data;
}

// the decoded data, as far as it decodes; ascii: bytes that are not printable shown as '.'
std::string streamData(QPDFObjectHandle o, bool ascii)
{
    std::string data;
    try {
        auto b = o.getStreamData(qpdf_dl_specialized);
        data.assign((const char*)b->getBuffer(), b->getSize());
    } catch (std::exception&) {
        data = partlyDecoded(o);
    }
    if (ascii) {
        for (auto& c : data) {
            if ((c < 0x20 || c > 0x7e) && c != '\n' && c != '\r' && c != '\t') c = '.';
        }
    }
    return data;
}

std::string streamText(QPDFObjectHandle o, bool ascii) { return "\nstream\n" + streamData(o, ascii) + "\nendstream"; }

// what the caller reads: the length (>= 1) and the text, kept until the next call
int give(Interface* I, const std::string& t, char** data)
{
    I->text = t;
    *data = &I->text[0];
    return (int)I->text.size();
}

int show(const std::string& t)
{
    std::fwrite(t.data(), 1, t.size(), stdout);
    std::fputc('\n', stdout);
    std::fflush(stdout);
    return (int)t.size();
}

long long startxref(Interface* I)
{
    size_t at = I->bytes.rfind("startxref");
    return at == std::string::npos ? -1 : std::atoll(I->bytes.c_str() + at + 9);
}

bool isXrefTable(Interface* I)
{
    long long at = startxref(I);
    return at >= 0 && I->bytes.compare(at, 4, "xref") == 0;
}

// the rows of a cross-reference stream; a free entry's offset is the next free object number
void streamRows(QPDFObjectHandle x, std::map<int, XrefEntry>& entries)
{
    QPDFObjectHandle d = x.getDict(), w = d.getKey("/W"), index = d.getKey("/Index");
    int w0 = w.getArrayItem(0).getIntValueAsInt(), w1 = w.getArrayItem(1).getIntValueAsInt();
    int w2 = w.getArrayItem(2).getIntValueAsInt();
    std::vector<long long> ranges = { 0, d.getKey("/Size").getIntValue() };
    if (index.isArray()) {
        ranges.clear();
        for (auto& i : index.aitems()) ranges.push_back(i.getIntValue());
    }
    auto data = x.getStreamData();
    const unsigned char* at = data->getBuffer();
    const unsigned char* end = at + data->getSize();
    auto field = [&](int width, long long absent) {
        long long v = width ? 0 : absent;
        for (int i = 0; i < width; ++i) v = v << 8 | *at++;
        return v;
    };
    for (size_t r = 0; r + 1 < ranges.size(); r += 2) {
        for (long long i = 0; i < ranges[r + 1] && at + w0 + w1 + w2 <= end; ++i) {
            int number = (int)(ranges[r] + i);
            int type = (int)field(w0, 1);
            long long f2 = field(w1, 0), f3 = field(w2, 0);
            entries.insert({ number, { number, type == 2 ? 0 : (int)f3, type, f2 } });
        }
    }
}

// the file's own cross-reference, free entries too: each section from startxref on through
// /Prev, where the newer section's entry for an object wins
std::vector<XrefEntry> fileXref(Interface* I)
{
    std::map<int, XrefEntry> entries;
    std::set<long long> seen;
    try {
        for (long long at = startxref(I); at >= 0 && at < (long long)I->bytes.size() && seen.insert(at).second;) {
            const char* p = I->bytes.c_str() + at;
            char* end;
            QPDFObjectHandle trailer;
            if (I->bytes.compare(at, 4, "xref") == 0) {
                for (p += 4;;) {
                    long first = std::strtol(p, &end, 10);
                    if (end == p) break;
                    long count = std::strtol(end, &end, 10);
                    for (long i = 0; i < count; ++i) {
                        long long offset = std::strtoll(end, &end, 10);
                        int generation = (int)std::strtol(end, &end, 10);
                        while (*end == ' ') ++end;
                        if (*end != 'n' && *end != 'f') throw std::runtime_error("damaged cross-reference table");
                        int number = (int)(first + i), type = *end++ == 'n';
                        entries.insert({ number, { number, generation, type, offset } });
                    }
                    p = end;
                }
                size_t t = I->bytes.find("trailer", at), s = I->bytes.find("startxref", t);
                trailer = QPDFObjectHandle::parse(&I->pdf, I->bytes.substr(t + 7, s - t - 7));
            } else {
                int number = (int)std::strtol(p, &end, 10);
                QPDFObjectHandle x = I->pdf.getObjectByID(number, (int)std::strtol(end, nullptr, 10));
                if (!x.isStream()) break;
                streamRows(x, entries);
                trailer = x.getDict();
            }
            QPDFObjectHandle prev = trailer.getKey("/Prev");
            at = prev.isInteger() ? prev.getIntValue() : -1;
        }
    } catch (std::exception&) {
        entries.clear();
    }
    std::vector<XrefEntry> xref;
    for (auto& e : entries) xref.push_back(e.second);
    return xref;
}

QPDFObjectHandle indirect(Interface* I, unsigned number)
{
    for (auto& e : I->xref) {
        if (e.number == (int)number && e.type != 0) return I->pdf.getObjectByID(number, e.generation);
    }
    return QPDFObjectHandle();
}

std::string indirectText(Interface* I, unsigned number, bool pretty, bool stream, bool ascii)
{
    QPDFObjectHandle o = indirect(I, number);
    if (!o.isInitialized() || o.isNull()) return "";
    std::string t = std::to_string(number) + " " + std::to_string(o.getGeneration()) + " obj\n" + text(o, pretty);
    if (stream && o.isStream()) t += streamText(o, ascii);
    return t + "\nendobj";
}

std::string xrefText(Interface* I)
{
    std::string t = isXrefTable(I) ? "xref\n" : "xref stream\n";
    for (auto& e : I->xref) {
        t += std::to_string(e.number) + " " + std::to_string(e.generation) + " " + "fno"[e.type] + " "
            + std::to_string(e.offset) + "\n";
    }
    return t;
}

QPDFObjectHandle documentObject(Interface* I, int which)
{
    QPDFObjectHandle trailer = I->pdf.getTrailer();
    return which == 0 ? trailer : which == 1 ? I->pdf.getRoot()
        : which == 2 ? trailer.getKey("/Info") : I->pdf.getRoot().getKey("/Pages");
}

std::string documentText(Interface* I, int which, bool pretty)
{
    QPDFObjectHandle o = documentObject(I, which);
    return o.isNull() ? "" : text(o, pretty);
}

int stringOf(Interface* I, const std::string& t, char** data)
{
    *data = nullptr;
    if (!I) return INVALID_ARG_VALUE;
    if (t.empty()) return NO_DATA;
    return give(I, t, data);
}

QPDFObjectHandle dictionaryOf(const Held* h)
{
    if (!h) return QPDFObjectHandle();
    return h->oh.isStream() ? h->oh.getDict() : h->oh.isDictionary() ? h->oh : QPDFObjectHandle();
}

} // namespace

EXPORT void* PrmOpenInterfaceA(const char* path, const char* password)
{
    if (!initialized || path == nullptr) return nullptr;
    auto I = std::make_unique<Interface>();
    bool ok;
    I->bytes = readFile(path, ok);
    if (!ok) return nullptr;
    try {
        I->pdf.setSuppressWarnings(true);
        I->pdf.processMemoryFile(path, I->bytes.data(), I->bytes.size(), password ? password : "");
        I->xref = fileXref(I.get());
        if (I->xref.empty()) {
            // the file's sections can't be read: the table that qpdf rebuilt
            I->xref.push_back({ 0, 65535, 0, 0 });
            for (auto& e : I->pdf.getXRefTable()) {
                bool inStream = e.second.getType() == 2;
                I->xref.push_back({ e.first.getObj(), e.first.getGen(), e.second.getType(),
                                    inStream ? e.second.getObjStreamNumber() : e.second.getOffset() });
            }
        }
    } catch (std::exception&) {
        return nullptr;
    }
    std::lock_guard<std::mutex> lock(interfacesLock);
    interfaces[++lastHandle] = std::move(I);
    return (void*)lastHandle;
}

// a second close, or 0, does nothing
EXPORT void PrmCloseInterface(void* h)
{
    std::lock_guard<std::mutex> lock(interfacesLock);
    interfaces.erase((uintptr_t)h);
}

EXPORT int PrmDocumentToFileA(void* h, const char* path)
{
    Interface* I = find(h);
    if (!I || path == nullptr) return INVALID_ARG_VALUE;
    try {
        QPDFWriter w(I->pdf, path);
        w.write();
        return 0;
    } catch (std::exception&) {
        return FILE_COULDNT_CREATE;
    }
}

// ------------------------------------------------------------ text
EXPORT int PrmStringXref(void* h, char** data) { Interface* I = find(h); return stringOf(I, I ? xrefText(I) : "", data); }
static int documentString(void* h, int which, int pretty, char** data)
{
    Interface* I = find(h);
    return stringOf(I, I ? documentText(I, which, pretty) : "", data);
}

EXPORT int PrmStringTrailer(void* h, int pretty, char** data) { return documentString(h, 0, pretty, data); }
EXPORT int PrmStringCatalog(void* h, int pretty, char** data) { return documentString(h, 1, pretty, data); }
EXPORT int PrmStringDocumentInformation(void* h, int pretty, char** data) { return documentString(h, 2, pretty, data); }
EXPORT int PrmStringPageTree(void* h, int pretty, char** data) { return documentString(h, 3, pretty, data); }
EXPORT int PrmStringIndirectObject(void* h, unsigned number, int pretty, char** data)
{
    Interface* I = find(h);
    return stringOf(I, I ? indirectText(I, number, pretty, false, false) : "", data);
}
EXPORT int PrmStringStream(void* h, unsigned number, char** data)
{
    Interface* I = find(h);
    QPDFObjectHandle o = I ? indirect(I, number) : QPDFObjectHandle();
    return stringOf(I, o.isInitialized() && o.isStream() ? streamData(o, false) : "", data);
}

static int showString(int rc, char* data) { return rc > 0 ? show(std::string(data, rc)) : rc; }

EXPORT int PrmShowXref(void* h) { char* d; return showString(PrmStringXref(h, &d), d); }
EXPORT int PrmShowTrailer(void* h, int pretty) { char* d; return showString(PrmStringTrailer(h, pretty, &d), d); }
EXPORT int PrmShowCatalog(void* h, int pretty) { char* d; return showString(PrmStringCatalog(h, pretty, &d), d); }
EXPORT int PrmShowDocumentInformation(void* h, int pretty)
{
    char* d;
    return showString(PrmStringDocumentInformation(h, pretty, &d), d);
}
EXPORT int PrmShowPageTree(void* h, int pretty) { char* d; return showString(PrmStringPageTree(h, pretty, &d), d); }
EXPORT int PrmShowIndirectObject(void* h, unsigned number, int pretty)
{
    char* d;
    return showString(PrmStringIndirectObject(h, number, pretty, &d), d);
}
EXPORT int PrmShowIndirectObjectWithStream(void* h, unsigned number, int pretty, int ascii)
{
    Interface* I = find(h);
    char* d;
    return showString(stringOf(I, I ? indirectText(I, number, pretty, true, ascii) : "", &d), d);
}
EXPORT int PrmShowStream(void* h, unsigned number) { char* d; return showString(PrmStringStream(h, number, &d), d); }

// ------------------------------------------------------------ cross-reference
EXPORT int PrmGetXrefOffset(void* h)
{
    Interface* I = find(h);
    return I ? (int)startxref(I) : INVALID_ARG_VALUE;
}

EXPORT int PrmIsXrefTable(void* h)
{
    Interface* I = find(h);
    return I ? isXrefTable(I) : INVALID_ARG_VALUE;
}

EXPORT int PrmIsXrefStream(void* h, int* num, int* gen)
{
    *num = *gen = 0;
    Interface* I = find(h);
    if (!I) return INVALID_ARG_VALUE;
    long long at = startxref(I);
    if (at < 0 || isXrefTable(I)) return 0;
    char* end;
    *num = (int)std::strtol(I->bytes.c_str() + at, &end, 10);
    *gen = (int)std::strtol(end, nullptr, 10);
    return 1;
}

static int xrefEntries(void* h, bool table, XrefEntry** data)
{
    *data = nullptr;
    Interface* I = find(h);
    if (!I) return INVALID_ARG_VALUE;
    if (isXrefTable(I) != table) return INVALID_CMD;
    *data = I->xref.data();
    return (int)I->xref.size();
}

EXPORT int PrmXrefTable(void* h, XrefEntry** data) { return xrefEntries(h, true, data); }
EXPORT int PrmXrefStream(void* h, XrefEntry** data) { return xrefEntries(h, false, data); }

EXPORT int PrmMaxObjectNumber(void* h)
{
    Interface* I = find(h);
    if (!I) return INVALID_ARG_VALUE;
    int max = 0;
    for (auto& e : I->xref) max = std::max(max, e.number);
    return max;
}

EXPORT int PrmIndirectObjectHasStream(void* h, unsigned number)
{
    Interface* I = find(h);
    if (!I) return INVALID_ARG_VALUE;
    QPDFObjectHandle o = indirect(I, number);
    if (!o.isInitialized() || o.isNull()) return NO_DATA;
    return o.isStream();
}

// ------------------------------------------------------------ object handles
EXPORT Handle PrmObjectHandleTrailer(void* h) { Interface* I = find(h); return I ? hold(I, documentObject(I, 0)) : Handle{}; }
EXPORT Handle PrmObjectHandleCatalog(void* h) { Interface* I = find(h); return I ? hold(I, documentObject(I, 1)) : Handle{}; }
EXPORT Handle PrmObjectHandleDocumentInformation(void* h)
{
    Interface* I = find(h);
    return I ? hold(I, documentObject(I, 2)) : Handle{};
}
EXPORT Handle PrmObjectHandlePageTree(void* h) { Interface* I = find(h); return I ? hold(I, documentObject(I, 3)) : Handle{}; }

EXPORT Handle PrmObjectHandlePage(void* h, int n)
{
    Interface* I = find(h);
    if (!I) return {};
    auto pages = QPDFPageDocumentHelper(I->pdf).getAllPages();
    return n >= 1 && n <= (int)pages.size() ? hold(I, pages[n - 1].getObjectHandle()) : Handle{};
}

EXPORT Handle PrmObjectHandleIndirect(void* h, unsigned number)
{
    Interface* I = find(h);
    return I ? hold(I, indirect(I, number)) : Handle{};
}

EXPORT int PrmObjectHandleLength(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    if (!o) return INVALID_ARG_VALUE;
    if (o->oh.isArray()) return o->oh.getArrayNItems();
    if (o->oh.isString()) return (int)o->oh.getStringValue().size();
    if (o->oh.isName()) return (int)o->oh.getName().size() - 1;
    QPDFObjectHandle d = dictionaryOf(o);
    return d.isInitialized() ? (int)d.getKeys().size() : INVALID_ARG_VALUE;
}

EXPORT int PrmObjectHandleDictionaryLength(void* h, Handle oh)
{
    QPDFObjectHandle d = dictionaryOf(held(find(h), oh));
    return d.isInitialized() ? (int)d.getKeys().size() : INVALID_ARG_VALUE;
}

static std::string keyAt(QPDFObjectHandle d, unsigned idx)
{
    auto keys = d.getKeys();
    if (idx >= keys.size()) return "";
    auto it = keys.begin();
    std::advance(it, idx);
    return *it;
}

EXPORT Handle PrmObjectHandleDictionaryKey(void* h, Handle doh, unsigned idx)
{
    Interface* I = find(h);
    QPDFObjectHandle d = dictionaryOf(held(I, doh));
    std::string key = d.isInitialized() ? keyAt(d, idx) : "";
    return key.empty() ? Handle{} : hold(I, QPDFObjectHandle::newName(key));
}

static Handle value(Interface* I, QPDFObjectHandle d, const std::string& key)
{
    if (!d.isInitialized() || key.empty()) return {};
    QPDFObjectHandle v = d.getKey(key[0] == '/' ? key : "/" + key);
    return hold(I, v, v.isIndirect());
}

EXPORT Handle PrmObjectHandleDictionaryValue(void* h, Handle doh, unsigned idx)
{
    Interface* I = find(h);
    QPDFObjectHandle d = dictionaryOf(held(I, doh));
    return d.isInitialized() ? value(I, d, keyAt(d, idx)) : Handle{};
}

EXPORT Handle PrmObjectHandleDictionaryByString(void* h, Handle doh, const char* key)
{
    Interface* I = find(h);
    return value(I, dictionaryOf(held(I, doh)), key ? key : "");
}

EXPORT Handle PrmObjectHandleDictionaryByObject(void* h, Handle doh, Handle key)
{
    Interface* I = find(h);
    const Held* k = held(I, key);
    return k && k->oh.isName() ? value(I, dictionaryOf(held(I, doh)), k->oh.getName()) : Handle{};
}

EXPORT int PrmObjectHandleArrayLength(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    return o && o->oh.isArray() ? o->oh.getArrayNItems() : INVALID_ARG_VALUE;
}

EXPORT Handle PrmObjectHandleArrayValue(void* h, Handle oh, unsigned idx)
{
    Interface* I = find(h);
    const Held* o = held(I, oh);
    if (!o || !o->oh.isArray() || idx >= (unsigned)o->oh.getArrayNItems()) return {};
    QPDFObjectHandle v = o->oh.getArrayItem(idx);
    return hold(I, v, v.isIndirect());
}

EXPORT int PrmObjectHandleReferenceToGeneration(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    return o && o->reference ? o->oh.getGeneration() : INVALID_ARG_VALUE;
}

EXPORT Handle PrmObjectHandleReferenceToObject(void* h, Handle oh)
{
    Interface* I = find(h);
    const Held* o = held(I, oh);
    return o && o->reference ? hold(I, o->oh) : Handle{};
}

EXPORT int PrmObjectHandleToBool(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    return o && o->oh.isBool() ? o->oh.getBoolValue() : 0;
}

EXPORT int PrmObjectHandleToInt(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    return o && o->oh.isInteger() ? o->oh.getIntValueAsInt() : 0;
}

EXPORT float PrmObjectHandleToReal(void* h, Handle oh)
{
    const Held* o = held(find(h), oh);
    return o && o->oh.isNumber() ? (float)o->oh.getNumericValue() : 0.0f;
}

EXPORT const char* PrmObjectHandleToStr(void* h, Handle oh)
{
    Interface* I = find(h);
    const Held* o = held(I, oh);
    if (!o || !o->oh.isString()) return nullptr;
    I->str = o->oh.getUTF8Value();
    return I->str.c_str();
}

EXPORT const char* PrmObjectHandleToName(void* h, Handle oh)
{
    Interface* I = find(h);
    const Held* o = held(I, oh);
    if (!o || !o->oh.isName()) return nullptr;
    I->str = o->oh.getName();
    return I->str.c_str();
}

EXPORT int PrmStringObjectHandle(void* h, Handle oh, int resolve, int stream, int pretty, char** data)
{
    *data = nullptr;
    Interface* I = find(h);
    const Held* o = held(I, oh);
    if (!o) return INVALID_ARG_VALUE;
    std::string t = o->reference && !resolve ? o->oh.unparse() : text(o->oh, pretty);
    if (stream && (resolve || !o->reference) && o->oh.isStream()) t += streamText(o->oh, false);
    return give(I, t, data);
}

EXPORT int PrmShowObjectHandle(void* h, Handle oh, int resolve, int stream, int pretty)
{
    char* d;
    return showString(PrmStringObjectHandle(h, oh, resolve, stream, pretty, &d), d);
}

// ------------------------------------------------------------ streams
EXPORT int PrmObjectHandleGetStream(void* h, Handle oh, char** data)
{
    *data = nullptr;
    Interface* I = find(h);
    const Held* o = held(I, oh);
    if (!o || !o->oh.isStream()) return INVALID_ARG_VALUE;
    std::string bytes = streamData(o->oh, false);
    return bytes.empty() ? NO_DATA : give(I, bytes, data);
}

// the bytes are stored unfiltered
EXPORT int PrmObjectHandleSetStream(void* h, Handle oh, const char* data, unsigned len)
{
    const Held* o = held(find(h), oh);
    if (!o || !o->oh.isStream() || data == nullptr) return INVALID_ARG_VALUE;
    QPDFObjectHandle s = o->oh;
    s.replaceStreamData(std::string(data, len), QPDFObjectHandle::newNull(), QPDFObjectHandle::newNull());
    return 0;
}
