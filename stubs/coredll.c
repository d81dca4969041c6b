/* Stand-in for coredll, the Windows Mobile system library: the calls Lock and Volumex make, done
   through X11. A window handle is an X window id. */
#include <stdio.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

static Display *d;
static unsigned volume = 0xFFFFFFFF;

/* w's parent where up is set, else its first child or 0. */
static Window next(Window w, int up)
{
    Window root, parent, *kids;
    unsigned n;
    XQueryTree(d, w, &root, &parent, &kids, &n);
    root = up ? parent : n ? kids[0] : 0;
    XFree(kids);
    return root;
}

/* Under Mono a Form's Handle is the first child of the top-level window carrying its title. */
Window FindWindow(const char *className, const char *name)
{
    Window root, parent, *kids, found = 0;
    unsigned n, i;
    char *title;
    d = d ? d : XOpenDisplay(NULL);
    XQueryTree(d, DefaultRootWindow(d), &root, &parent, &kids, &n);
    for (i = 0; i < n && !found; i++)
        if (XFetchName(d, kids[i], &title))
        {
            if (!strcmp(title, name))
                found = next(kids[i], 0);
            XFree(title);
        }
    XFree(kids);
    return found;
}

int SetForegroundWindow(Window w)
{
    Window top = next(w, 1);
    XRaiseWindow(d, top);
    XSetInputFocus(d, top, RevertToParent, CurrentTime);
    XFlush(d);
    return 1;
}

/* WM_LBUTTONUP (0x202) alone: a button-1 release at x = low word, y = high word of lParam. */
long SendMessage(Window w, int msg, int wParam, int lParam)
{
    XButtonEvent e = { ButtonRelease, .window = w, .button = Button1, .x = lParam & 0xFFFF, .y = lParam >> 16 };
    if (msg == 0x202)
        XSendEvent(d, w, True, ButtonReleaseMask, (XEvent *)&e);
    XFlush(d);
    return 0;
}

/* VK_F1 (0x70) to VK_F24 (0x87) are F keys; KEYEVENTF_KEYUP (2) releases. */
void keybd_event(unsigned char vk, int scan, int flags, void *extra)
{
    d = d ? d : XOpenDisplay(NULL);
    XTestFakeKeyEvent(d, XKeysymToKeycode(d, vk >= 0x70 && vk <= 0x87 ? XK_F1 + vk - 0x70 : vk), !(flags & 2), 0);
    XFlush(d);
}

/* Left channel in the low word, right in the high word. */
int waveOutGetVolume(void *device, unsigned *level)
{
    *level = volume;
    return 0;
}

int waveOutSetVolume(void *device, unsigned level)
{
    fprintf(stderr, "volume %08X\n", volume = level);
    return 0;
}
