/*
 * Stands in for Windows' user32.dll, which is not on these machines. Built into libuser32.so
 * beside the add-in, where Mono finds it for [DllImport("user32.dll")].
 *
 * GetForegroundWindow answers with the window in front: the top-most viewable top-level window
 * on the X display, as Mono knows it (a Mono form's handle is the first child of its top-level X
 * window), or 0 when there is none.
 */
#include <X11/Xlib.h>

int GetForegroundWindow(void)
{
    Display *display = XOpenDisplay(NULL);
    Window root, parent, *children = NULL, *inner = NULL;
    unsigned int count, innerCount;
    Window foreground = 0;
    int i;

    if (display == NULL)
        return 0;
    /* XQueryTree lists the children of the root from the bottom of the stack to the top. */
    if (XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
    {
        for (i = (int)count - 1; i >= 0 && foreground == 0; i--)
        {
            XWindowAttributes attributes;
            if (!XGetWindowAttributes(display, children[i], &attributes) || attributes.map_state != IsViewable)
                continue;
            foreground = children[i];
            if (XQueryTree(display, children[i], &root, &parent, &inner, &innerCount) && innerCount > 0)
                foreground = inner[0];
            if (inner != NULL)
                XFree(inner);
            inner = NULL;
        }
        if (children != NULL)
            XFree(children);
    }
    XCloseDisplay(display);
    return (int)foreground;
}
