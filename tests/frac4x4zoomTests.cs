/*
 * Exercises the frac4x4zoom form by reaching its private controls and tick handler through
 * reflection, and by pumping the message loop so the form's timer can fire. One test checks the
 * first 512-pixel frame and the Start label, one checks that the button starts and stops frame
 * changes, and one drives ticks by hand to show the zoom returns to its first frame every 120
 * ticks.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApplication1
{
    public class frac4x4zoomTests
    {
        /// <summary>
        /// Reads a private instance field by name and casts it; a wrong name makes GetField return
        /// null, so the call fails with a NullReferenceException.
        /// </summary>
        static T Field<T>(frac4x4zoom form, string name)
        {
            return (T)typeof(frac4x4zoom).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Busy-waits while processing queued window messages, letting timer ticks and repaints run
        /// for about the given time.
        /// </summary>
        static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            { Application.DoEvents(); }
        }

        [Fact]
        public void StartShowsFirstFrameAndStartButton()
        {
            using (frac4x4zoom form = new frac4x4zoom())
            {
                Bitmap frame = (Bitmap)Field<PictureBox>(form, "pictureBox1").Image;
                Assert.Equal(new Size(512, 512), frame.Size);
                // Cell (0,0) of the pattern is set; cells (1,1) and (3,0) are cleared.
                Assert.Equal(Color.White.ToArgb(), frame.GetPixel(1, 1).ToArgb());
                // With four cells across 512 pixels each cell is 128 pixels wide, so (192,192)
                // falls in cell (1,1) and (448,64) in cell (3,0).
                Assert.Equal(Color.Black.ToArgb(), frame.GetPixel(192, 192).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), frame.GetPixel(448, 64).ToArgb());
                Assert.Equal("Start", Field<Button>(form, "button1").Text);
            }
        }

        [Fact]
        public void ButtonTogglesZoom()
        {
            using (frac4x4zoom form = new frac4x4zoom())
            {
                form.Show();
                PictureBox pictureBox1 = Field<PictureBox>(form, "pictureBox1");
                Button button1 = Field<Button>(form, "button1");
                Image frame = pictureBox1.Image;
                // Before the first click the timer must not replace the image.
                Pump(300);
                Assert.Same(frame, pictureBox1.Image);

                button1.PerformClick();
                Assert.Equal("Stop", button1.Text);
                Pump(300);
                Assert.NotSame(frame, pictureBox1.Image);
                // A replaced frame is released, so bitmaps don't pile up while playing.
                Assert.Throws<ArgumentException>(() => frame.Width);

                button1.PerformClick();
                Assert.Equal("Start", button1.Text);
                frame = pictureBox1.Image;
                Pump(300);
                Assert.Same(frame, pictureBox1.Image);
            }
        }

        [Fact]
        public void ZoomLoopsBackToFirstFrameEvery120Frames()
        {
            using (frac4x4zoom form = new frac4x4zoom())
            {
                form.Show();
                Application.DoEvents();
                PictureBox pictureBox1 = Field<PictureBox>(form, "pictureBox1");
                // A copy, since the shown frame is disposed once the next one replaces it.
                Bitmap first = new Bitmap(pictureBox1.Image);
                Field<Button>(form, "button1").PerformClick();
                // Ticks are called directly, without pumping messages, so the timer adds none.
                MethodInfo tick = typeof(frac4x4zoom).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                // Two full cycles of 120 ticks, so the match is checked after the first loop and
                // again after the second.
                for (int i = 1; i <= 240; i++)
                {
                    tick.Invoke(form, new object[] { form, EventArgs.Empty });
                    if (i % 120 == 0)
                    {
                        Bitmap frame = (Bitmap)pictureBox1.Image;
                        for (int y = 0; y < 512; y++)
                        {
                            for (int x = 0; x < 512; x++)
                            { Assert.Equal(first.GetPixel(x, y), frame.GetPixel(x, y)); }
                        }
                    }
                }
            }
        }
    }
}
