// Stand-in for the native engine (see standin.h): documents, handed on to qpdf.
#include "standin.h"
#include <qpdf/QPDFExc.hh>

namespace standin {

std::unique_ptr<Document> doc;

void closeDocument() { doc.reset(); }

QPDFPageObjectHelper* page(int n)
{
    if (!doc || n < 1 || n > (int)doc->pages.size()) {
        return nullptr;
    }
    return &doc->pages[n - 1];
}

} // namespace standin

using namespace standin;
