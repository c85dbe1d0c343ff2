/* Stand-in for the user32.dll and gdi32.dll calls of MelvaTec.exe (splash screen, main form).
   Windows' window manager and GDI are not here: device contexts are counted handles, a layered window
   update is accepted, and bringing a window forward is left to the WinForms calls that follow it. */
#include <stdint.h>
#include <stdlib.h>

typedef struct { int32_t x, y; } POINT;
typedef struct { int32_t cx, cy; } SIZE;
typedef struct { uint8_t op, flags, alpha, format; } BLENDFUNCTION;

typedef struct { intptr_t selected; } DC;

/* user32 */
void *GetDC(void *hwnd) { return calloc(1, sizeof(DC)); }
int ReleaseDC(void *hwnd, void *hdc) { free(hdc); return 1; }
int UpdateLayeredWindow(void *hwnd, void *dst, POINT *pos, SIZE *size, void *src, POINT *srcPos, int key, BLENDFUNCTION *blend, int flags) {
	return hwnd != 0 && size != 0 && size->cx > 0 && size->cy > 0;
}
int SetForegroundWindow(void *hwnd) { return hwnd != 0; }

/* gdi32 */
void *CreateCompatibleDC(void *hdc) { return calloc(1, sizeof(DC)); }
int DeleteDC(void *hdc) { free(hdc); return 1; }
void *SelectObject(void *hdc, void *obj) {
	DC *dc = (DC *)hdc;
	intptr_t old;
	if (dc == 0) return 0;
	old = dc->selected;
	dc->selected = (intptr_t)obj;
	return (void *)old;
}
int DeleteObject(void *obj) { return obj != 0; }
