/*
 * A ToolStrip that, when its window is clicked while the form is inactive, answers the
 * mouse-activation query with MA_ACTIVATE, so one click both activates the window and reaches the
 * strip's items.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;

namespace System.Windows.Forms
{
    [DesignerSerializer("System.Windows.Forms.Design.ToolStripCodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), DefaultEvent("ItemClicked"), DefaultProperty("Items"), Designer("System.Windows.Forms.Design.ToolStripDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class ToolStripEx : ToolStrip
    {
        // methods
        public ToolStripEx()
        {
        }

        public ToolStripEx(params ToolStripItem[] items)
            : base(items)
        {
        }

        protected override void WndProc(ref Message m)
        {
            const Int32 WM_MOUSEACTIVATE = 0x21;
            const Int32 MA_ACTIVATE = 1;

            // The base handler still runs first. Only the answer it leaves in m.Result is
            // replaced, which forces "activate and keep the click" whatever the base chose. Every
            // other message passes through unchanged.
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                base.WndProc(ref m);
                m.Result = (IntPtr)MA_ACTIVATE;
                return;
            }

            base.WndProc(ref m);
        }
    }
}
