/*
 * Sets the wait cursor on construction and restores the cursor that was current before on Dispose,
 * for use in a using block; when a form is given, its UseWaitCursor is also turned on and later
 * off.
 */
using System;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// Shows the wait cursor until disposed. The form may be null.
    /// </summary>
    class WaitCursor : IDisposable
    {
        private Form _form;
        private Cursor _previous;

        public WaitCursor(Form form)
        {
            _form = form;
            _previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (_form != null)
            {
                _form.UseWaitCursor = true;
            }
        }

        public void Dispose()
        {
            if (_form != null)
            {
                _form.UseWaitCursor = false;
            }
            Cursor.Current = _previous;
        }
    }
}
