// Stand-in for the native engine (see standin.h): page pictures. No renderer: a page's
// picture is blank, but its size, channels, encoding and every buffer are computed for real.
#include "standin.h"

namespace standin {

static std::vector<Picture> memPictures;

void freePictures() { memPictures.clear(); }
void freePanel() {}

} // namespace standin

using namespace standin;
