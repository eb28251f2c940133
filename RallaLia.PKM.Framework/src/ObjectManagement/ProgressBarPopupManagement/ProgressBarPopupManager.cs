/*
 * Paints a half-transparent caption box straight onto a parent control and cycles its text on a
 * timer. Start runs the timer, and each tick moves to the next caption in the list, wrapping to
 * the first, then draws it. Stop halts the timer and invalidates the box's area so the control
 * repaints over it. ChangeTextMessage swaps the captions, and Dispose releases the timer and drops
 * all references.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Timers;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ProgressBarPopupManagement {
    public class ProgressBarPopupManager {
        public ProgressBarPopupManager(Control parentControl) {
            Precondition.Check(parentControl != null, "Parent control cannot be null.");

            m_ParentControl = parentControl;
            m_WordsToShow.Add("Waiting");
            m_WordsToShow.Add("Waiting.");
            m_WordsToShow.Add("Waiting..");
            m_WordsToShow.Add("Waiting...");

            // A 500 ms tick with the four default captions gives one full dot cycle every two
            // seconds.
            m_AnimationTimer = new System.Timers.Timer(500);
            m_AnimationTimer.Elapsed += new ElapsedEventHandler(m_AnimationTimer_Elapsed);
        }

        public void ChangeTextMessage(ArrayList stringsToShow) {
            m_WordsToShow.Clear();

            // Copies each entry, so later edits to the caller's list have no effect. The list
            // needs at least one entry before a tick, because ticks read the entry at the wrapped
            // index.
            for (int wordsToShowIndex = 0; wordsToShowIndex < stringsToShow.Count; wordsToShowIndex++) {
                m_WordsToShow.Add(stringsToShow[wordsToShowIndex]);
            }
        }

        public void Start() {
            m_AnimationTimer.Start();
        }

        public void Stop() {
            m_AnimationTimer.Stop();
            // This is the same 175 by 75 box that DrawPopup fills, so invalidating it erases the
            // popup.
            m_ParentControl.Invalidate(new Rectangle(m_ParentControl.Width / 2, m_ParentControl.Height / 2, 175, 75));
        }

        public void Dispose() {
            if (m_WordsToShow != null) {
                m_WordsToShow.Clear();
                m_WordsToShow = null;
            }

            if (m_AnimationTimer != null) {
                m_AnimationTimer.Stop();
                m_AnimationTimer.Elapsed -= new ElapsedEventHandler(m_AnimationTimer_Elapsed);
                m_AnimationTimer.Dispose();
                m_AnimationTimer = null;
            }

            m_ParentControl = null;
        }

        private void m_AnimationTimer_Elapsed(object sender, ElapsedEventArgs e) {
            // The index moves before drawing, so the first tick shows entry 1, "Waiting.". After
            // entry 3 it wraps to 0.
            m_NumberOfWordsToShow++;
            if (m_NumberOfWordsToShow >= m_WordsToShow.Count) {
                m_NumberOfWordsToShow = 0;
            }

            DrawPopup(m_WordsToShow[m_NumberOfWordsToShow].ToString());
        }

        private void DrawPopup(string caption) {
            Graphics g = null;
            Font fnt = null;
            SolidBrush textBrush = null;
            SolidBrush backgroundBrush = null;

            try {
                g = m_ParentControl.CreateGraphics();
                fnt = new Font("Arial", 18, FontStyle.Bold);
                textBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
                backgroundBrush = new SolidBrush(Color.FromArgb(128, 128, 128, 128));

                g.CompositingMode = CompositingMode.SourceOver;
                g.CompositingQuality = CompositingQuality.HighSpeed;
                g.InterpolationMode = InterpolationMode.Low;
                g.SmoothingMode = SmoothingMode.HighSpeed;

                // The box's top-left corner sits at the control's centre. On an 800 by 600 control
                // it spans (400,300) to (575,375), with the text at (425,325).
                g.FillRectangle(backgroundBrush, m_ParentControl.Width / 2, m_ParentControl.Height / 2, 175, 75);
                g.DrawString(caption, fnt, textBrush, m_ParentControl.Width / 2 + 25, m_ParentControl.Height / 2 + 25);
            }
            finally {
                // The font, brushes and graphics are created on every tick, so each one is
                // released here.
                fnt.Dispose();
                textBrush.Dispose();
                backgroundBrush.Dispose();
                g.Dispose();
            }
        }

        private Control m_ParentControl;

        private ArrayList m_WordsToShow = new ArrayList();

        /// <summary>
        /// Holds the index of the caption drawn last.
        /// </summary>
        private int m_NumberOfWordsToShow;

        private System.Timers.Timer m_AnimationTimer;
    }
}
