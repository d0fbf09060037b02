/*
 * Draws a self-similar black-and-white fractal grown from a 4×4 boolean seed and animates a
 * repeating zoom into its top-left corner. The constructor sets the seed, expands it four times
 * with sedaiinc into a 1024×1024 map, paints that once into m_bitmap1024, and then shows the first
 * frame. The timer ticks all the time, but frames advance only while the button has switched
 * m_bPlay on. Each frame rescales the shared bitmap into a new 512×512 image for the picture box.
 */
using System;
using System.Drawing;

namespace WindowsFormsApplication1
{
    public class frac4x4zoom : System.Windows.Forms.Form
    {
        System.Random m_rand = new Random();

        /// <summary>
        /// Seed pattern stored row-major, so cell (x, y) is at x + y * 4; true cells keep their
        /// copy of the pattern and end up white.
        /// </summary>
        bool[] m_map4x4 = new bool[16];
        bool m_bPlay;
        System.Drawing.Bitmap m_bitmap1024;
        /// <summary>
        /// Frame counter; only its value modulo 120 affects the zoom, so the zoom repeats every 120
        /// frames.
        /// </summary>
        int m_animecnt;

        #region Windows Form Designer generated code

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Timer timer1;

        public frac4x4zoom()
        {
            //Required for Windows Form Designer support
            InitializeComponent();

            for (int i = 0; i < 16; i++)
            { m_map4x4[i] = true; }
            // Clears cells (3,1), (1,1) and (3,0), leaving the other 13 cells set.
            m_map4x4[3 + 1 * 4] = false;
            m_map4x4[1 + 1 * 4] = false;
            m_map4x4[3 + 0 * 4] = false;
            MakeBitmap1024();

            DrawFrame();
        }

        private void MakeBitmap1024()
        {
            m_bitmap1024 = new System.Drawing.Bitmap(1024, 1024);

            // Each pass multiplies the side by 4: 4 → 16 → 64 → 256 → 1024, so map3 has exactly
            // the 1024×1024 cells the bitmap needs.
            bool[] map0 = sedaiinc(m_map4x4, m_map4x4);
            bool[] map1 = sedaiinc(map0, m_map4x4);
            bool[] map2 = sedaiinc(map1, m_map4x4);
            bool[] map3 = sedaiinc(map2, m_map4x4);

            DrawMap(map3, m_bitmap1024);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            m_bPlay = !m_bPlay;
            if (m_bPlay)
            { button1.Text = "Stop"; }
            else
            { button1.Text = "Start"; }
        }

        private void NextFrame()
        {
            // The timer fires whether or not the animation is playing, so this flag is what pauses
            // it.
            if (m_bPlay)
            {
                DrawFrame();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            NextFrame();
        }

        private void DrawFrame()
        {
            System.Drawing.Bitmap Bitmap512 = new System.Drawing.Bitmap(512, 512);
            Graphics graphics = Graphics.FromImage(Bitmap512);
            // Nearest-neighbour keeps each map cell a sharp block when enlarged, instead of
            // blurring it.
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            int relcnt = m_animecnt % 120;
            // The scale grows geometrically from 0.5 at relcnt 0, where the 1024 image fits the
            // 512 box, to about 1.98 at relcnt 119 (4^(119/120) * 0.5), which is a factor of 4 per
            // cycle. Drawing from the origin keeps the top-left corner fixed.
            float f = (float)Math.Pow(4.0, relcnt / 120.0) * 0.5f;
            graphics.DrawImage(m_bitmap1024, 0, 0, m_bitmap1024.Width * f, m_bitmap1024.Height * f);
            graphics.Dispose();

            // The previous frame is disposed only after the picture box holds the new one, so the
            // box never shows a disposed image.
            System.Drawing.Image oldImage = pictureBox1.Image;
            pictureBox1.Image = Bitmap512;
            if (oldImage != null)
            { oldImage.Dispose(); }
            pictureBox1.Refresh();
            m_animecnt++;
        }

        private void DrawOne(bool[] map4x4)
        {
            System.Drawing.Bitmap Bitmap1024 = new System.Drawing.Bitmap(1024, 1024);

            // Same four-step expansion as MakeBitmap1024, but for any 4×4 seed; the result is
            // shown stretched to fit the box.
            bool[] map0 = sedaiinc(map4x4, map4x4);
            bool[] map1 = sedaiinc(map0, map4x4);
            bool[] map2 = sedaiinc(map1, map4x4);
            bool[] map3 = sedaiinc(map2, map4x4);

            DrawMap(map3, Bitmap1024);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox1.Image = Bitmap1024;
            pictureBox1.Refresh();
        }

        static private void DrawMap(bool[] map1024x1024, Bitmap bitmap)
        {
            // Row-major: i = x + y * 1024, so i = 2050 gives x = 2, y = 2. The map must hold at
            // most 1024×1024 cells to stay inside the bitmap.
            for (int i = 0; i < map1024x1024.Length; i++)
            {
                int x = i % 1024;
                int y = i / 1024;
                if (map1024x1024[i])
                { bitmap.SetPixel(x, y, Color.White); }
                else
                { bitmap.SetPixel(x, y, Color.Black); }
            }
        }

        private void DrawTest(System.Drawing.Bitmap bitmap)
        {
            System.Drawing.Graphics g = Graphics.FromImage(bitmap);

            // Each pair is two 40×40 squares offset by 20, filled blue and green, and their
            // combined region is then painted black. The four pairs show union, intersection,
            // exclusion and xor.
            System.Drawing.Rectangle r1 = new System.Drawing.Rectangle(0, 0, 40, 40);
            System.Drawing.Rectangle r2 = new System.Drawing.Rectangle(20, 20, 40, 40);
            System.Drawing.Region region;

            System.Drawing.Rectangle r512 = new System.Drawing.Rectangle(0, 0, 512, 512);

            g.FillRectangle(System.Drawing.Brushes.White, r512);

            g.FillRectangle(System.Drawing.Brushes.Blue, r1);
            g.FillRectangle(System.Drawing.Brushes.Green, r2);
            region = new Region(r1);
            region.Union(r2);
            g.FillRegion(System.Drawing.Brushes.Black, region);

            // Moves the next pair below the last one: the first pair ends at y = 60, so the next
            // r1 starts at 70 and r2 at 90.
            r1.Y = r2.Bottom + 10;
            r2.Y = r1.Y + 20;
            g.FillRectangle(System.Drawing.Brushes.Blue, r1);
            g.FillRectangle(System.Drawing.Brushes.Green, r2);
            region = new Region(r1);
            region.Intersect(r2);
            g.FillRegion(System.Drawing.Brushes.Black, region);

            r1.Y = r2.Bottom + 10;
            r2.Y = r1.Y + 20;
            g.FillRectangle(System.Drawing.Brushes.Blue, r1);
            g.FillRectangle(System.Drawing.Brushes.Green, r2);
            region = new Region(r1);
            region.Exclude(r2);
            g.FillRegion(System.Drawing.Brushes.Black, region);

            r1.Y = r2.Bottom + 10;
            r2.Y = r1.Y + 20;
            g.FillRectangle(System.Drawing.Brushes.Blue, r1);
            g.FillRectangle(System.Drawing.Brushes.Green, r2);
            region = new Region(r1);
            region.Xor(r2);
            g.FillRegion(System.Drawing.Brushes.Black, region);
            g.Dispose();
        }

        /// <summary>
        /// Builds a grid of wp×wp blocks, each w cells wide. Block (px, py) is a copy of old when
        /// ptn is true there, otherwise it is all false. Both lengths must be perfect squares.
        /// Example: 4×4 old and 4×4 ptn give a 16×16 grid, and cell (9, 5) falls in block (2, 1) at
        /// offset (1, 1).
        /// </summary>
        private bool[] sedaiinc(bool[] old, bool[] ptn)
        {
            int w = (int)Math.Sqrt(old.Length);
            int wp = (int)Math.Sqrt(ptn.Length);
            int wn = w * wp;
            bool[] nev = new bool[wn * wn];
            for (int i = 0; i < wn * wn; i++)
            {
                int x = i % wn;
                int y = i / wn;
                int px = x / w;
                int py = y / w;
                int ox = x % w;
                int oy = y % w;
                nev[x + y * wn] = ptn[px + py * wp] ? old[ox + oy * w] : false;
            }
            return nev;
        }

        //Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // components owns the timer, so disposing it also stops the animation ticks.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(3, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(512, 512);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(440, 525);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Start";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frac4x4zoom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 552);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "frac4x4zoom";
            this.Text = "frac4x4zoom";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
