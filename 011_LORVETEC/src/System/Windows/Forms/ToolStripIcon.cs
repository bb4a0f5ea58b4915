/*
 * Shows a tool strip item that cycles through a list of frames, each with an image and a display
 * time. A Windows Forms timer drives the cycle: each tick advances CurrentFrameIndex, sets the
 * next interval, copies the frame's image into Image and repaints. Animation and Animate share the
 * frame list and the timer, so assign frames before turning Animate on. Size follows the current
 * frame's image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace System.Windows.Forms
{
    public class ToolStripIcon : ToolStripItem, IDisposable
    {
        [Serializable()]
        public class cAnimationFrame
        {
            private Image m_oImage = null;
            private int m_nFrameTime = 0;

            public cAnimationFrame() { }
            /// <summary>
            /// Frames built without a time get 100 ms; a FrameTime of 0 is also shown for 100 ms by
            /// the tick handler.
            /// </summary>
            public cAnimationFrame(Image oImage) : this(oImage, 100) { }
            public cAnimationFrame(Image oImage, int nFrameTime)
            {
                m_oImage = oImage; m_nFrameTime = nFrameTime;
            }
            public Image Image { get { return m_oImage; } set { m_oImage = value; } }
            public int FrameTime { get { return m_nFrameTime; } set { m_nFrameTime = value; } }
        }

        private Timer m_oAnimationTimer = null;
        private List<cAnimationFrame> m_lFrames = new List<cAnimationFrame>();
        private int m_nCurrentFrameIndex = 0;

        protected override void Dispose(bool disposing)
        {
            // Disposal stops the item through Enabled and stops and releases the animation timer.
            Enabled = false;
            if (disposing && m_oAnimationTimer != null)
            {
                // Kept in a local because setting Animate to false nulls the field before the
                // timer can be disposed.
                Timer oTimer = m_oAnimationTimer;
                Animate = false;
                oTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        public ToolStripIcon()
        {
            ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
        }

        public List<cAnimationFrame> Animation
        {
            get
            {
                return m_lFrames;
            }
            set
            {
                // The list is stored by reference, not copied. Reassigning CurrentFrameIndex to
                // itself clamps it to the new list. For example, index 5 with a new three-frame
                // list resets to 0.
                m_lFrames = value;
                if (m_lFrames != null && m_lFrames.Count > 0)
                {
                    CurrentFrameIndex = CurrentFrameIndex;
                    Image = m_lFrames[CurrentFrameIndex].Image;
                }
                else
                {
                    Animate = false;
                    Image = null;
                }
            }
        }

        public bool Animate
        {
            get
            {
                return (m_oAnimationTimer != null && m_oAnimationTimer.Enabled);
            }
            set
            {
                // A single frame needs no timer, so it stays static.
                if (value == true && m_lFrames.Count > 1)
                {
                    if (m_oAnimationTimer == null)
                    {
                        m_oAnimationTimer = new Timer();
                        m_oAnimationTimer.Tick += new EventHandler(m_oAnimationTimer_Tick);
                        // Runs one tick at once, so the display moves to the next frame and the
                        // first interval is set before the timer starts. From index 0 with three
                        // frames, frame 1 shows first.
                        m_oAnimationTimer_Tick(m_oAnimationTimer, null);
                    }
                    m_oAnimationTimer.Enabled = true;
                }
                else
                {
                    if (m_oAnimationTimer != null)
                    {
                        m_oAnimationTimer.Enabled = false;
                        // Unsubscribing and nulling the field means the next call that turns
                        // Animate on builds a fresh timer.
                        m_oAnimationTimer.Tick -= new EventHandler(m_oAnimationTimer_Tick);
                        m_oAnimationTimer = null;
                    }
                }
            }
        }

        public int CurrentFrameIndex
        {
            get
            {
                return m_nCurrentFrameIndex;
            }
            set
            {
                m_nCurrentFrameIndex = value;
                // Indexes at or past the end wrap to 0, which makes playback loop. With three
                // frames, incrementing past index 2 gives 3, which resets to 0.
                if (m_lFrames == null || m_nCurrentFrameIndex >= m_lFrames.Count)
                {
                    m_nCurrentFrameIndex = 0;
                }
            }
        }

        void m_oAnimationTimer_Tick(object sender, EventArgs e)
        {
            CurrentFrameIndex++;
            cAnimationFrame oFrame = m_lFrames[CurrentFrameIndex];
            int nFrameTime = oFrame.FrameTime;
            if (nFrameTime == 0) { nFrameTime = 100; }
            // Each frame's own time sets how long it stays on screen before the next tick.
            m_oAnimationTimer.Interval = nFrameTime;
            Image = oFrame.Image;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Image != null)
            {
                // The image is stretched to fill the clip rectangle.
                e.Graphics.DrawImage(Image, e.ClipRectangle);
            }
        }

        public override Size Size
        {
            get
            {
                // The current frame's image size overrides the stored size. Base.Size is used when
                // there are no frames or the frame has no image.
                if (m_lFrames != null && CurrentFrameIndex < m_lFrames.Count)
                {
                    if (m_lFrames[CurrentFrameIndex].Image != null)
                    {
                        return m_lFrames[CurrentFrameIndex].Image.Size;
                    }
                }
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }
    }
}
