/* Stand-in for gdi32.dll's DeleteObject: under Mono an HBITMAP is a libgdiplus image. */
int GdipDisposeImage(void *image);

int DeleteObject(void *object) { return GdipDisposeImage(object) == 0; }
