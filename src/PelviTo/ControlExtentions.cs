using System;
using System.Windows.Forms;

namespace PelviTo
{
    public static class ControlExtentions
    {
        public static void InvokeIfNeeded(this Control control, Action doit)
        {
            // InvokeRequired is true when the caller is on a thread other than the one that
            // created the control's handle; Invoke then blocks until the action has run there.
            // Both are asked of the control's window, since a control still hidden has no handle.
            Control window = control.TopLevelControl ?? control;
            if (window.InvokeRequired)
            {
                window.Invoke(doit);
            }
            else
            {
                doit();
            }
        }

        public static void InvokeIfNeeded<T>(this Control control, Action<T> doit, T arg)
        {
            if (control.InvokeRequired)
            {
                // The argument travels in an object array and is matched to T when the delegate
                // runs on the control's thread.
                control.Invoke(doit, new object[] { arg });
            }
            else
            {
                doit(arg);
            }
        }
    }
}
