// Stand-in for the handheld's window manager, for an X server without one (Xvfb under xvfb-run).
// Mono's Windows Forms asks for a form to be made active (when it is shown, or when a dialog
// closes and its owner comes back) by sending the _NET_ACTIVE_WINDOW message to the root window,
// and raises Activated and Deactivate only when the root window's _NET_ACTIVE_WINDOW property
// changes. This program grants every such request by setting that property; nothing else.
// run.sh compiles it with mcs and starts it on the program's display.
using System;
using System.Runtime.InteropServices;

namespace WindowManagerStandIn
{
    class Program
    {
        private const int CLIENTMESSAGE = 33;
        private const int XA_WINDOW = 33;
        private const int PROPMODEREPLACE = 0;
        private static readonly IntPtr SUBSTRUCTURENOTIFYMASK = new IntPtr(1 << 19);
        // XEvent is a union of 24 longs; in an XClientMessageEvent the window is at 32, the
        // message type at 40 and the first data long at 56 (64-bit layout).
        private const int XEVENTSIZE = 24 * 8;
        private const int TYPEOFFSET = 0;
        private const int WINDOWOFFSET = 32;
        private const int MESSAGETYPEOFFSET = 40;

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")]
        private static extern int XSelectInput(IntPtr display, IntPtr window, IntPtr mask);
        [DllImport("libX11.so.6")]
        private static extern int XNextEvent(IntPtr display, IntPtr xevent);
        [DllImport("libX11.so.6")]
        private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type,
            int format, int mode, ref IntPtr data, int elements);
        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        static int Main(string[] args)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            if (display == IntPtr.Zero)
            {
                Console.Error.WriteLine("window manager stand-in: no display");
                return 1;
            }
            IntPtr root = XDefaultRootWindow(display);
            IntPtr activeWindow = XInternAtom(display, "_NET_ACTIVE_WINDOW", false);
            XSelectInput(display, root, SUBSTRUCTURENOTIFYMASK);
            XFlush(display);
            IntPtr xevent = Marshal.AllocHGlobal(XEVENTSIZE);
            while (true)
            {
                XNextEvent(display, xevent);
                if (Marshal.ReadInt32(xevent, TYPEOFFSET) != CLIENTMESSAGE
                    || Marshal.ReadIntPtr(xevent, MESSAGETYPEOFFSET) != activeWindow)
                {
                    continue;
                }
                IntPtr window = Marshal.ReadIntPtr(xevent, WINDOWOFFSET);
                XChangeProperty(display, root, activeWindow, new IntPtr(XA_WINDOW), 32, PROPMODEREPLACE, ref window, 1);
                XFlush(display);
            }
        }
    }
}
