/* Stand-in for the native barcode reader that ObbeRex.NativeMethods binds. It keeps the scan
 * options and reads a region of a libgdiplus image (what GetHbitmap hands under Mono) with zbar. */
#include <math.h>
#include <stdlib.h>
#include <zbar.h>

int GdipGetImageWidth(void *image, unsigned *width);
int GdipGetImageHeight(void *image, unsigned *height);
int GdipBitmapGetPixel(void *bitmap, int x, int y, unsigned *argb);

typedef struct {
	int without, cw45, ccw45, r90, custom, multiple, tryhard;
	double angle;
} reader;

reader *barcodereader_create(void)
{
	reader *r = calloc(1, sizeof *r);
	r->without = 1;
	return r;
}

void barcodereader_destroy(reader *r) { free(r); }

#define OPTION(name, field, type) \
	type barcodereader_get##name(reader *r) { return r->field; } \
	void barcodereader_set##name(reader *r, type v) { r->field = v; }
OPTION(ScanWithoutRotation, without, int)
OPTION(ScanWith45DegreeClockwiseRotation, cw45, int)
OPTION(ScanWith45DegreeCounterClockwiseRotation, ccw45, int)
OPTION(ScanWith90DegreeRotation, r90, int)
OPTION(ScanWithCustomRotation, custom, int)
OPTION(ScanMultiple, multiple, int)
OPTION(TryHard, tryhard, int)
OPTION(CustomRotation, angle, double)

/* No trial is granted by this stand-in. */
int barcodereader_getIs30DaysExpired(reader *r) { return 1; }

/* Scans the w x h grey view turned by deg degrees clockwise, on a white canvas that holds it all. */
static int scan(reader *r, const unsigned char *grey, int w, int h, double deg)
{
	double a = deg * M_PI / 180, c = cos(a), s = sin(a);
	int cw = (int)ceil(fabs(w * c) + fabs(h * s) - 1e-9), ch = (int)ceil(fabs(w * s) + fabs(h * c) - 1e-9);
	unsigned char *view = malloc((size_t)cw * ch);
	for (int v = 0; v < ch; v++)
		for (int u = 0; u < cw; u++) {
			double du = u + 0.5 - cw / 2.0, dv = v + 0.5 - ch / 2.0;
			int x = (int)floor(du * c + dv * s + w / 2.0), y = (int)floor(dv * c - du * s + h / 2.0);
			view[v * cw + u] = x >= 0 && x < w && y >= 0 && y < h ? grey[y * w + x] : 255;
		}
	zbar_image_scanner_t *scanner = zbar_image_scanner_create();
	zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_X_DENSITY, r->tryhard ? 1 : 4);
	zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_Y_DENSITY, r->tryhard ? 1 : 4);
	zbar_image_t *image = zbar_image_create();
	zbar_image_set_format(image, zbar_fourcc('Y', '8', '0', '0'));
	zbar_image_set_size(image, cw, ch);
	zbar_image_set_data(image, view, (unsigned long)cw * ch, NULL);
	int n = zbar_scan_image(scanner, image);
	zbar_image_destroy(image);
	zbar_image_scanner_destroy(scanner);
	free(view);
	return n > 0 ? n : 0;
}

int barcodereader_read(reader *r, void *hbitmap, int x, int y, int width, int height)
{
	unsigned iw, ih, argb;
	GdipGetImageWidth(hbitmap, &iw);
	GdipGetImageHeight(hbitmap, &ih);
	int x1 = x + width < (int)iw ? x + width : (int)iw, y1 = y + height < (int)ih ? y + height : (int)ih;
	x = x > 0 ? x : 0;
	y = y > 0 ? y : 0;
	if (x >= x1 || y >= y1)
		return 0;
	int w = x1 - x, h = y1 - y, n = 0;
	unsigned char *grey = malloc((size_t)w * h);
	for (int j = 0; j < h; j++)
		for (int i = 0; i < w; i++) {
			GdipBitmapGetPixel(hbitmap, x + i, y + j, &argb);
			grey[j * w + i] = (((argb >> 16) & 255) * 299 + ((argb >> 8) & 255) * 587 + (argb & 255) * 114) / 1000;
		}
	int use[] = { r->without, r->r90, r->cw45, r->ccw45, r->custom };
	double deg[] = { 0, 90, 45, -45, r->angle };
	for (int k = 0; k < 5 && n == 0; k++)
		if (use[k])
			n = scan(r, grey, w, h, deg[k]);
	free(grey);
	return n > 1 && !r->multiple ? 1 : n;
}
