/*
 * A borderless, topmost splash window centered on screen, whose background image comes from a file
 * beside the running executable with the same base name, or else from an embedded "Welcome.jpg"
 * resource. The constructor keeps the form hidden, applies the window layout, then picks the image
 * and decides visibility last. A HideSplashForm command-line argument hides the splash, but only
 * when the caller asks for that check.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using global::LORVETEC.Data;

namespace LORVETEC.Controls.Editor
{
    internal class cSplashForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <param name="bCheckCommandLineArgsVisibility"></param>
        public cSplashForm(bool bCheckCommandLineArgsVisibility)
        {
            // Stays hidden until InitializeBitmap sets the final visibility as its last step.
            this.Visible = false;

            InitializeComponent();
            InitializeBitmap(bCheckCommandLineArgsVisibility);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(421, 208);
            this.ControlBox = false;
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "cSplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;

        }

        /// <param name="bCheckCommandLineArgsVisibility"></param>
        private void InitializeBitmap(bool bCheckCommandLineArgsVisibility)
        {
            // Must be set up before the resource fallback below can call GetBitmap.
            ResourceHelper.InitResourceHelper("LORVETEC.Controls.Editor");

            #region bitmap
            //
            // Try to use bitmap for splash dialog first - as replacement for standard Image of bitmap
            //
            string sBitmapFile = Path.ChangeExtension(Process.GetCurrentProcess().MainModule.FileName, ".bmp");
            // Extensions are tried in order (.bmp, .jpg, .jpeg, .gif, .png, .tga), each replacing
            // the last, so editor.exe probes editor.bmp, then editor.jpg, and so on.
            if (File.Exists(sBitmapFile) == false)
            {
                sBitmapFile = Path.ChangeExtension(sBitmapFile, ".jpg");
                if (File.Exists(sBitmapFile) == false)
                {
                    sBitmapFile = Path.ChangeExtension(sBitmapFile, ".jpeg");
                    if (File.Exists(sBitmapFile) == false)
                    {
                        sBitmapFile = Path.ChangeExtension(sBitmapFile, ".gif");
                        if (File.Exists(sBitmapFile) == false)
                        {
                            sBitmapFile = Path.ChangeExtension(sBitmapFile, ".png");
                            if (File.Exists(sBitmapFile) == false)
                            {
                                sBitmapFile = Path.ChangeExtension(sBitmapFile, ".tga");
                                File.Exists(sBitmapFile);
                            }
                        }
                    }
                }
            }


            // If loading or the Bitmap cast throws, the exception is swallowed and the form has no
            // background image; the resource fallback is not tried in that case.
            try
            {
                //
                // Does bitmap file really exist?
                //
                Bitmap bitmap = File.Exists(sBitmapFile) ? (Bitmap)Image.FromFile(sBitmapFile) : ResourceHelper.GetBitmap("Welcome.jpg");
                //
                // Now it's sure that we got a bitmap in any case
                //
                this.BackgroundImage = bitmap;
            }
            catch
            {
            }

            this.Validate();
            #endregion
            // True means shown. For example, with the check requested and HideSplashForm present
            // the form stays hidden; without the check it is always shown.
            this.Visible = (bCheckCommandLineArgsVisibility == false ||
                            ApplicationHelper.GetCommandLineArgument(Environment.GetCommandLineArgs(), "HideSplashForm") == false);            
        }
    }
}
