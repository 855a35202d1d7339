/*
 * A window that shows a processed scratch image above the raw scratch region and draws a vertical
 * cursor line on both that follows the mouse and a linked data viewer. Mouse movement turns the
 * cursor's pixel position into millimetres, subtracts ScratchStartOffset, and sends the result to
 * SDV. SetLinePosition does the reverse when the data viewer moves the cursor. The Assist menu
 * arms a single click that records where analysis of targetScratch should start and draws a violet
 * marker at that point. displayScratch is needed by the mouse handlers once SDV is set, and
 * targetScratch is needed by the Assist actions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VSA
{
    public class ScratchImageViewer : System.Windows.Forms.Form
    {
        public ScratchDataViewer.ScratchDataViewer SDV;
        public Scratch displayScratch;

        /// <summary>
        /// Its colour shows whether the start-point click is armed: white normally, HotPink while
        /// armed.
        /// </summary>
        private Pen cursorPen;
        private Pen markerPen;
        /// <summary>
        /// Cursor x in picture-box pixels, shared by all three paint handlers.
        /// </summary>
        private int lineposition;

        /// <summary>
        /// Pixel x of the chosen analysis start; it is drawn only while displayMarker is true.
        /// </summary>
        public int marker;
        public bool displayMarker;

        public Scratch targetScratch;

        /// <summary>
        /// Offset in millimetres between image position and data-viewer position, subtracted when
        /// sending a position to SDV and added when receiving one.
        /// </summary>
        public float ScratchStartOffset;

        private IContainer components = null;
        public Panel ImagePanel;
        public PictureBox ScratchImage;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem saveToolStripMenuItem;
        public PictureBox ScratchRawImage;
        private ToolStripMenuItem saveProcessedToolStripMenuItem;
        private ToolStripMenuItem saveScratchRegionToolStripMenuItem;
        private ToolStripMenuItem assistToolStripMenuItem;
        private ToolStripMenuItem startAnalysisFromToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;

        /// <summary>
        /// The pens are created before InitializeComponent, and the handlers are attached after it,
        /// because the controls exist only once it returns. Both pictures share one MouseMove
        /// handler, so the cursor follows the mouse over either picture.
        /// </summary>
        public ScratchImageViewer()
        {
            cursorPen = new Pen(Color.White); cursorPen.Width = 1;
            markerPen = new Pen(Color.Violet); markerPen.Width = 1;

            displayMarker = false;
            marker = 0;

            InitializeComponent();

            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ScratchImageViewer_KeyPress);
            ScratchImage.Paint += new System.Windows.Forms.PaintEventHandler(ScratchImage_Paint);
            ScratchImage.MouseMove += new System.Windows.Forms.MouseEventHandler(ScratchImage_MouseMove);
            ScratchRawImage.Paint += new System.Windows.Forms.PaintEventHandler(ScratchRawImage_Paint);
            ScratchRawImage.MouseMove += new MouseEventHandler(ScratchImage_MouseMove);
            ScratchImage.MouseClick += new System.Windows.Forms.MouseEventHandler(ScratchImage_MouseClick);
            ImagePanel.Paint += new System.Windows.Forms.PaintEventHandler(ImagePanel_Paint);
        }

        /// <summary>
        /// Acts only while armed and disarms after one click. For example, a click at x=250 with an
        /// offset that converts to 50 pixels gives StartAnalysisAt 200.
        /// </summary>
        private void ScratchImage_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (startAnalysisFromToolStripMenuItem.Checked)
            {
                startAnalysisFromToolStripMenuItem.Checked = false;
                cursorPen.Color = Color.White;
                marker = e.X;
                displayMarker = true;
                targetScratch.StartAnalysisAt = e.X - displayScratch.ConvertMMtoPixels(ScratchStartOffset);
                targetScratch.Version = Scratch.CurrentVersion;
            }
        }

        private void ScratchImageViewer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape; KeyPreview lets the form see it even when a child control
            // has focus.
            if (e.KeyChar == 27)
            {
                Close();
                if (SDV != null)
                {
                    SDV.Close();
                }
            }

        }

        /// <summary>
        /// The Refresh repaints ScratchImage, and that paint handler in turn refreshes the raw
        /// picture, so both cursors move together.
        /// </summary>
        private void ScratchImage_MouseMove(object sender, MouseEventArgs e)
        {
            lineposition = e.X;
            ScratchImage.Refresh();
            if (SDV != null)
            {
                double x = displayScratch.ConvertPixelstoMM(lineposition);
                x -= ScratchStartOffset;
                SDV.SetLineElement(x);
            }
        }

        private void ImagePanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The +3 matches the pictures' x location of 3 inside the panel, so this line sits
            // under the pictures' cursor lines.
            g.DrawLine(cursorPen, new Point(lineposition + 3, 0), new Point(lineposition + 3, ScratchImage.Height + 104));
            if (displayMarker)
            {
                g.DrawLine(markerPen, new Point(marker + 3, 0), new Point(marker + 3, ScratchImage.Height + 104));
            }
        }
        private void ScratchImage_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.DrawLine(cursorPen, new Point(lineposition, 0), new Point(lineposition, ScratchImage.Height));
            if (displayMarker)
            {
                g.DrawLine(markerPen, new Point(marker, 0), new Point(marker, ScratchImage.Height));
            }
            // Painting ScratchImage triggers a repaint of the raw picture, so its cursor is
            // redrawn at the new position.
            if (sender == ScratchImage)
            {
                ScratchRawImage.Refresh();
            }
        }

        /// <summary>
        /// Draws only the cursor; the marker line appears on the processed image alone.
        /// </summary>
        private void ScratchRawImage_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.DrawLine(cursorPen, new Point(lineposition, 0), new Point(lineposition, ScratchImage.Height));
            if (sender == ScratchImage)
            {
                ScratchImage.Refresh();
            }
        }

        /// <summary>
        /// Positions that map to pixel 0 or less, or to the picture width or more, leave the cursor
        /// where it was but still repaint. Nothing happens while displayScratch is null.
        /// </summary>
        public void SetLinePosition(double XPosition)
        {
            if (displayScratch != null)
            {
                Console.WriteLine("SIV SSO: " + ScratchStartOffset.ToString() + " XPosition: " + XPosition.ToString());
                int i = displayScratch.ConvertMMtoPixels(ScratchStartOffset + XPosition);
                if (i > 0 && i < ScratchImage.Width)
                {
                    lineposition = i;
                }
                ScratchImage.Refresh();
            }
        }

        /// <summary>
        /// Writes displayScratch.processedImage as PNG; cancelling the dialog saves nothing.
        /// </summary>
        private void saveProcessedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Title = "Save Scratch Image As ...";
            sf.Filter = "Processed Scratch Image (*.png)|*.png";
            sf.FilterIndex = 1;
            sf.RestoreDirectory = true;
            if (sf.ShowDialog() == DialogResult.OK)
            {
                displayScratch.processedImage.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Writes whatever image the raw picture box currently shows.
        /// </summary>
        private void saveScratchRegionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Title = "Save Scratch Image As ...";
            sf.Filter = "Processed Scratch Image (*.png)|*.png";
            sf.FilterIndex = 1;
            sf.RestoreDirectory = true;
            if (sf.ShowDialog() == DialogResult.OK)
            {
                ScratchRawImage.Image.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private void startAnalysisFromToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startAnalysisFromToolStripMenuItem.Checked = true;
            cursorPen.Color = Color.HotPink;
        }

        /// <summary>
        /// Hides the marker and resets the start to 0, but does not disarm a pending start-point
        /// click.
        /// </summary>
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            displayMarker = false;
            targetScratch.StartAnalysisAt = 0;
        }

        /// <summary>
        /// The pens belong to this form and are released only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                cursorPen.Dispose();
                markerPen.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two pictures have the same 1200x159 size and are stacked, with the raw image placed
        /// at y=176.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScratchImageViewer));
            this.ImagePanel = new Panel();
            this.ScratchRawImage = new PictureBox();
            this.ScratchImage = new PictureBox();
            this.menuStrip1 = new MenuStrip();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveProcessedToolStripMenuItem = new ToolStripMenuItem();
            this.saveScratchRegionToolStripMenuItem = new ToolStripMenuItem();
            this.assistToolStripMenuItem = new ToolStripMenuItem();
            this.startAnalysisFromToolStripMenuItem = new ToolStripMenuItem();
            this.clearToolStripMenuItem = new ToolStripMenuItem();
            this.ImagePanel.SuspendLayout();
            ((ISupportInitialize)(this.ScratchRawImage)).BeginInit();
            ((ISupportInitialize)(this.ScratchImage)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImagePanel
            // 
            this.ImagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ImagePanel.AutoScroll = true;
            this.ImagePanel.AutoScrollMinSize = new Size(20, 20);
            this.ImagePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ImagePanel.Controls.Add(this.ScratchRawImage);
            this.ImagePanel.Controls.Add(this.ScratchImage);
            this.ImagePanel.Location = new Point(13, 54);
            this.ImagePanel.Name = "ImagePanel";
            this.ImagePanel.Size = new Size(1213, 338);
            this.ImagePanel.TabIndex = 0;
            // 
            // ScratchRawImage
            // 
            this.ScratchRawImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ScratchRawImage.Location = new Point(3, 176);
            this.ScratchRawImage.Name = "ScratchRawImage";
            this.ScratchRawImage.Size = new Size(1200, 159);
            this.ScratchRawImage.TabIndex = 1;
            this.ScratchRawImage.TabStop = false;
            // 
            // ScratchImage
            // 
            this.ScratchImage.Location = new Point(3, 3);
            this.ScratchImage.Name = "ScratchImage";
            this.ScratchImage.Size = new Size(1200, 159);
            this.ScratchImage.TabIndex = 0;
            this.ScratchImage.TabStop = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.saveToolStripMenuItem,
                this.assistToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1238, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.saveProcessedToolStripMenuItem,
                this.saveScratchRegionToolStripMenuItem});
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new Size(43, 20);
            this.saveToolStripMenuItem.Text = "Save";
            // 
            // saveProcessedToolStripMenuItem
            // 
            this.saveProcessedToolStripMenuItem.Name = "saveProcessedToolStripMenuItem";
            this.saveProcessedToolStripMenuItem.Size = new Size(180, 22);
            this.saveProcessedToolStripMenuItem.Text = "Save Processed";
            this.saveProcessedToolStripMenuItem.Click += new EventHandler(this.saveProcessedToolStripMenuItem_Click);
            // 
            // saveScratchRegionToolStripMenuItem
            // 
            this.saveScratchRegionToolStripMenuItem.Name = "saveScratchRegionToolStripMenuItem";
            this.saveScratchRegionToolStripMenuItem.Size = new Size(180, 22);
            this.saveScratchRegionToolStripMenuItem.Text = "Save Scratch Region";
            this.saveScratchRegionToolStripMenuItem.Click += new EventHandler(this.saveScratchRegionToolStripMenuItem_Click);
            // 
            // assistToolStripMenuItem
            // 
            this.assistToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.startAnalysisFromToolStripMenuItem,
                this.clearToolStripMenuItem});
            this.assistToolStripMenuItem.Name = "assistToolStripMenuItem";
            this.assistToolStripMenuItem.Size = new Size(49, 20);
            this.assistToolStripMenuItem.Text = "Assist";
            // 
            // startAnalysisFromToolStripMenuItem
            // 
            this.startAnalysisFromToolStripMenuItem.Name = "startAnalysisFromToolStripMenuItem";
            this.startAnalysisFromToolStripMenuItem.Size = new Size(187, 22);
            this.startAnalysisFromToolStripMenuItem.Text = "Start Analysis From ...";
            this.startAnalysisFromToolStripMenuItem.Click += new EventHandler(this.startAnalysisFromToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new Size(187, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // ScratchImageViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1238, 404);
            this.Controls.Add(this.ImagePanel);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ScratchImageViewer";
            this.Text = "Scratch Image Viewer";
            this.ImagePanel.ResumeLayout(false);
            ((ISupportInitialize)(this.ScratchRawImage)).EndInit();
            ((ISupportInitialize)(this.ScratchImage)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
