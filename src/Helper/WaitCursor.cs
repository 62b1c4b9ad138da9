using System;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Shows the wait cursor on a form until disposed; appWide also sets it for the whole
    /// application.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Form _form;
        private readonly bool _appWide;

        public WaitCursor(Form form, bool appWide = true)
        {
            _form = form;
            _appWide = appWide;
            if (_form != null) _form.Cursor = Cursors.WaitCursor;
            if (_appWide) Application.UseWaitCursor = true;
        }

        public void Dispose()
        {
            if (_form != null && !_form.IsDisposed) _form.Cursor = Cursors.Default;
            if (_appWide) Application.UseWaitCursor = false;
        }
    }
}
