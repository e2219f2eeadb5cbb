/*
 * A Windows CE user control that plots a stream of readings against depth: each stored reading
 * takes one pixel row, with 100 rows per depth unit, and its value sets the horizontal position.
 * Callers run Init to create the off-screen bitmaps for the chart, the value axis and the depth
 * axis, then add readings with MemValChart and draw the newest segment with DrawValChart. The
 * depth scroll bar and the value spin box both repaint from the shared Data list and the scale
 * factor passoX, and scrolling also raises Refreshing. Complete shows or hides the depth axis and
 * shifts the other parts by its width.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Charts
{
	/// <summary>
	/// Descrizione di riepilogo per ChartCptu.
	/// </summary>
    public class ChartCptu : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label lbDUnit;
        private System.Windows.Forms.Label lbUnit;
        private System.Windows.Forms.NumericUpDown numXScale;
        private System.Windows.Forms.Label lbType;
        private System.Windows.Forms.VScrollBar vsbYScale;
        private System.Windows.Forms.PictureBox pbYScale;
        private System.Windows.Forms.PictureBox pbXScale;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.PictureBox pbChart;
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components;
        //parametri face
        private bool mComplete;
        private string mType;
        private string mUnit;
        /// <summary>
        /// Stored as 0 or 1 so it can multiply straight into the offset formulas; 1 reserves the
        /// left tenth of the width, left of zero, for negative values.
        /// </summary>
        private int mNegative;
        /// <summary>
        /// Number of pixel rows the first reading is pushed down; SetPrehole also uses it to pick
        /// the starting scroll position.
        /// </summary>
        private int mPreHole;
        private int mMaxScale;
        //bitmap
        private Bitmap bmpX;
        private Bitmap bmpY;
        private Bitmap bmpChart;
        //oggetti grafici
        private Graphics g;
        private Graphics gx;
        private Graphics gy;
        //memoria prima rilegge
        private double passoX;
        /// <summary>
        /// Count of entries in Data, which Init seeds with 0.0 and MemValChart grows in step, so
        /// Data[index - 1] is always the newest reading.
        /// </summary>
        private int index;
        private ArrayList Data;
        private Pen GridPen;
        private Pen ChartPen;
        private System.Drawing.Font font;
        private SolidBrush brush;
        /// <summary>
        /// Depth at the top of the view, copied from the scroll bar; the matching row offset is
        /// minDepth * 100.
        /// </summary>
        private int minDepth;
        //asse y
        private int stepY;
        private Color colore;
        //Event handler Refreshing
        public event EventHandler Refreshing;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The pens, font and brush are made in the constructor rather than held by
                // components, so they are released here.
                DisposeGraphics();
                GridPen.Dispose();
                ChartPen.Dispose();
                font.Dispose();
                brush.Dispose();
            }
            base.Dispose(disposing);
        }
        private void DisposeGraphics()
        {
            // Init makes the bitmaps and their Graphics anew, so each reset and the control's
            // disposal release the previous ones.
            if (g != null)
            {
                g.Dispose();
                gx.Dispose();
                gy.Dispose();
                bmpChart.Dispose();
                bmpX.Dispose();
                bmpY.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbDUnit = new System.Windows.Forms.Label();
            this.lbUnit = new System.Windows.Forms.Label();
            this.numXScale = new System.Windows.Forms.NumericUpDown();
            this.lbType = new System.Windows.Forms.Label();
            this.vsbYScale = new System.Windows.Forms.VScrollBar();
            this.pbYScale = new System.Windows.Forms.PictureBox();
            this.pbXScale = new System.Windows.Forms.PictureBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.pbChart = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbDUnit
            // 
            this.lbDUnit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbDUnit.Location = new System.Drawing.Point(3, 38);
            this.lbDUnit.Name = "lbDUnit";
            this.lbDUnit.Size = new System.Drawing.Size(50, 20);
            this.lbDUnit.Text = "[m]";
            // 
            // lbUnit
            // 
            this.lbUnit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbUnit.Location = new System.Drawing.Point(59, 20);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(60, 20);
            this.lbUnit.Text = "[Unit]";
            // 
            // numXScale
            // 
            this.numXScale.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
            this.numXScale.Location = new System.Drawing.Point(125, 3);
            this.numXScale.Maximum = new decimal(new int[] {
                                                               60,
                                                               0,
                                                               0,
                                                               0});
            this.numXScale.Minimum = new decimal(new int[] {
                                                               1,
                                                               0,
                                                               0,
                                                               0});
            this.numXScale.Name = "numXScale";
            this.numXScale.Size = new System.Drawing.Size(81, 33);
            this.numXScale.TabIndex = 60;
            this.numXScale.Value = new decimal(new int[] {
                                                             60,
                                                             0,
                                                             0,
                                                             0});
            this.numXScale.GotFocus += new System.EventHandler(this.EnableInputPanel);
            this.numXScale.LostFocus += new System.EventHandler(this.DisableInputPanel);
            // 
            // lbType
            // 
            this.lbType.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbType.Location = new System.Drawing.Point(59, 0);
            this.lbType.Name = "lbType";
            this.lbType.Size = new System.Drawing.Size(60, 20);
            this.lbType.Text = "Type";
            // 
            // vsbYScale
            // 
            this.vsbYScale.LargeChange = 4;
            this.vsbYScale.Location = new System.Drawing.Point(0, 0);
            this.vsbYScale.Maximum = 200;
            this.vsbYScale.Name = "vsbYScale";
            this.vsbYScale.Size = new System.Drawing.Size(50, 40);
            this.vsbYScale.TabIndex = 59;
            this.vsbYScale.ValueChanged += new System.EventHandler(this.vsbYScale_ValueChanged);
            // 
            // pbYScale
            // 
            this.pbYScale.Location = new System.Drawing.Point(0, 61);
            this.pbYScale.Name = "pbYScale";
            this.pbYScale.Size = new System.Drawing.Size(59, 422);
            // 
            // pbXScale
            // 
            this.pbXScale.Location = new System.Drawing.Point(59, 41);
            this.pbXScale.Name = "pbXScale";
            this.pbXScale.Size = new System.Drawing.Size(181, 20);
            // 
            // pbChart
            // 
            this.pbChart.Location = new System.Drawing.Point(59, 61);
            this.pbChart.Name = "pbChart";
            this.pbChart.Size = new System.Drawing.Size(181, 421);
            this.pbChart.Click += new System.EventHandler(this.pbChart_Click);
            // 
            // ChartCptu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbDUnit);
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.numXScale);
            this.Controls.Add(this.lbType);
            this.Controls.Add(this.vsbYScale);
            this.Controls.Add(this.pbYScale);
            this.Controls.Add(this.pbXScale);
            this.Controls.Add(this.pbChart);
            this.Name = "ChartCptu";
            this.Size = new System.Drawing.Size(238, 481);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Drawing objects and defaults are set before InitializeComponent; the bitmaps and their
        /// Graphics wait for Init, so no Draw method may run before it.
        /// </summary>
        public ChartCptu()
		{
			//
			// Necessario per il supporto della finestra di progettazione
			//
			mComplete=true;
            mType = "Type";
            mUnit = "[Unit]";
			mMaxScale=100;
            Data = new ArrayList(0);
            GridPen = new Pen(Color.Gray);
            ChartPen = new Pen(Color.Black, 2);
            font = new System.Drawing.Font("Verdana", 7, FontStyle.Regular);
            brush = new SolidBrush(Color.Red);
            stepY = 20;
            colore = Color.White;
			InitializeComponent();
		}
		/// <summary>
		/// Resets the series to a single 0.0 so the first DrawValChart has a previous point to
		/// join. It then rebuilds the bitmaps at the picture boxes' current sizes and draws the
		/// empty axes and grid. Example: width 181 and scale 60 give passoX of about 3.02; with
		/// Negative set, the range becomes 60 + 60/9 = 66.67 and passoX is about 2.71.
		/// </summary>
		public void Init()
		{
			index=1;
            Data.Clear();
            Data.Add(0.0);
            // The spin box repaints only once this is attached, since its handler draws into the
            // bitmaps made below.
            numXScale.ValueChanged+=new EventHandler(numXScale_ValueChanged);
            DisposeGraphics();
            bmpX = new Bitmap(pbXScale.Width,pbXScale.Height);
            bmpY = new Bitmap(pbYScale.Width,pbYScale.Height);
            bmpChart = new Bitmap(pbChart.Width, pbChart.Height);
            passoX = bmpChart.Width / (double)(numXScale.Value + (numXScale.Value / 9) * mNegative);
            g = Graphics.FromImage(bmpChart);
            gx = Graphics.FromImage(bmpX);
            gy = Graphics.FromImage(bmpY);
            pbChart.Image = bmpChart;
            pbXScale.Image = bmpX;
            pbYScale.Image = bmpY;
            DrawYScale();
            DrawGrid();
            DrawXScale();
		}
		/// <summary>
		/// Writes a value label near each division line, alternating between two rows so
		/// neighbouring labels don't overlap. Without Negative, division k reads k * scale / 10, so
		/// scale 60 gives 0, 6, 12 … 60. With Negative, each division is scale / 9 wide, zero sits
		/// on the first line and the left edge reads minus one division, so scale 60 gives -7, 0,
		/// 7, 13, 20 …
		/// </summary>
		public void DrawXScale()
		{
            int numVert = 10;
            double passoVert = (double)bmpX.Width / numVert;
			gx.Clear(colore);
            StringFormat drawFormat = new StringFormat();
            drawFormat.Alignment = StringAlignment.Center;
            gx.DrawLine(GridPen, 0, 0, 0, pbXScale.Height);
            gx.DrawLine(GridPen, 240, 0, 240, pbXScale.Height);
            gx.DrawLine(GridPen, 0, 0, 240, 0);
            for (int x = 1; x < numVert; x++)
            {
                gx.DrawLine(GridPen, (int)(passoVert * x), 30, (int)(passoVert * x), pbXScale.Height);
            }
            if (mNegative == 1)
            {
                gx.DrawString(Convert.ToString(Math.Round(0 - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 0) + 32, 1, drawFormat);
                gx.DrawString("0", font, brush, (int)(passoVert * 1) + 5,10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(2 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 2) + 15, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(3 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 3) + 15, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(4 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 4) + 15, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(5 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 5) + 15, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(6 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 6) + 15, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(7 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 7) + 15, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(8 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 8) + 15, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(9 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush,(int)(passoVert*9)+15,10,drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(10 * (numXScale.Value / 9) - (numXScale.Value / 9), 0)), font, brush, (int)(passoVert * 10) - 2, 1, drawFormat);
            }
            else
            {
                gx.DrawString("0", font, brush, (int)(passoVert * 0) + 10, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(1 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 1) + 10, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(2 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 2) + 10, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(3 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 3) + 10, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(4 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 4) + 10, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(5 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 5) + 10, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(6 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 6) + 10, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(7 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 7) + 10, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(8 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 8) + 10, 1, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(9 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 9) + 10, 10, drawFormat);
                gx.DrawString(Convert.ToString(Math.Round(10 * (numXScale.Value / numVert), 0)), font, brush, (int)(passoVert * 10) - 2, 1, drawFormat);
            }
            drawFormat.Dispose();
            pbXScale.Refresh();
		}
		/// <summary>
		/// Labels each gridline with its depth, row / 100 + minDepth, so with minDepth 3 the line
		/// at row 60 reads 3.6. Height 422 over stepY 20 gives 21 lines.
		/// </summary>
		public void DrawYScale()
		{
            gy.Clear(colore);
            gy.DrawLine(GridPen, 0, 0, pbYScale.Width, 0);
            gy.DrawLine(GridPen, 0, 0, 0, pbYScale.Height);
            gy.DrawLine(GridPen, 0, pbYScale.Height-1, pbYScale.Width, pbYScale.Height - 1);
            int stepVert = pbYScale.Height / stepY;
            for (int y = 0; y < stepVert; y++)
            {
                gy.DrawLine(GridPen, 30, y * stepY, pbYScale.Width, y * stepY);
                gy.DrawString(Convert.ToString((Convert.ToDouble(y * stepY) / 100) + minDepth), font, brush, 5, y * stepY);
            }
            pbYScale.Refresh();
		}
		/// <summary>
		/// Clears the chart bitmap, which erases any plotted data, then draws 11 vertical lines
		/// bounding ten equal divisions that match the value labels.
		/// </summary>
		public void DrawGrid()
		{
            int numVert = 10;
            double passoVert = (double)bmpChart.Width / numVert;
			g.Clear(colore);
			for(int x=0;x<=numVert;x++)
			{
                g.DrawLine(GridPen, (int)(passoVert * x), 0, (int)(passoVert * x), pbChart.Height);
			}
			// Horizontal grid lines every stepY pixels, level with the depth axis's labels.
			for(int y=0;y<302;y+=stepY)
			{
                g.DrawLine(GridPen, 0, y, pbChart.Width, y);
			}
		}
		/// <summary>
		/// The depth axis is repainted only when Complete, since ResChart hides it otherwise.
		/// DrawGrid clears the chart, so DrawChart must follow it.
		/// </summary>
		public void Redraw()
		{
			if(Complete)
			{
				DrawYScale();
			}
			DrawGrid();
			DrawChart();
		}
		/// <summary>
		/// Stores a reading without drawing it; call DrawValChart afterwards to plot the new
		/// segment.
		/// </summary>
		public void MemValChart(double Value)
		{
            Data.Add(Value);
			index++;
		}
		/// <summary>
		/// Joins the previous and newest readings with one segment at rows index - 2 and index - 1,
		/// plus mPreHole, less minDepth * 100. When the newest row passes the 300-row window, the
		/// scroll bar first moves down 3 units; its ValueChanged handler updates minDepth and
		/// redraws, so the segment lands at the new offset. Example: with scroll 0, no pre-hole and
		/// index 303, row 301 &gt; 300, so the scroll becomes 3 and the segment is drawn at rows 1
		/// to 2.
		/// </summary>
		public void DrawValChart()
		{
			if(index-2+mPreHole >(vsbYScale.Value+3)*100)
			{
				vsbYScale.Value=vsbYScale.Value+3;
			}
            // When Negative is set, adding one division's width, (scale / 9) * passoX, moves zero
            // onto the first inner vertical grid line.
            g.DrawLine(ChartPen, Convert.ToInt32((double)Data[index - 2] * passoX + mNegative * (double)(numXScale.Value / 9) * passoX), index - 2 + mPreHole - (minDepth * 100), Convert.ToInt32((double)Data[index - 1] * passoX + mNegative * (double)(numXScale.Value / 9) * passoX), index - 1 + mPreHole - (minDepth * 100));
            pbChart.Refresh();
		}
		/// <summary>
		/// Replots the readings visible from the current scroll position. Reading z sits on row
		/// yStart + z, so i is the reading on row 1, clamped to 1 because Data[z - 1] must exist. j
		/// stops after 299 segments or at index, which keeps Data[z] in range. Example: scroll 3
		/// and pre-hole 50 give yStart -250 and i 251, drawn on row 1.
		/// </summary>
		public void DrawChart()
		{
            // Recomputed because the spin box may have changed since Init.
            passoX = bmpChart.Width / (double)(numXScale.Value + (numXScale.Value / 9) * mNegative);
			double Negativo=(double)(numXScale.Value/9)*passoX*mNegative;
            int yStart = mPreHole  - (minDepth * 100);
            int yEnd = yStart - 1;
            int i = vsbYScale.Value * 100 + 1 - mPreHole;
            int j = i + 299;
			if(i<1)
			{
				i=1;
			}
			if(j>index)
			{
				j=index;
			}
			for(int z=i;z<j;z++)
			{
                g.DrawLine(ChartPen, Convert.ToInt32((double)Data[z - 1] * passoX + Negativo), yEnd + z, Convert.ToInt32((double)Data[z] * passoX + Negativo), yStart + z);
			}
            pbChart.Refresh();
		}
        /// <summary>
        /// Shows the soft input panel while the spin box has focus, so a value can be typed.
        /// </summary>
        private void EnableInputPanel(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = true;
        }
        private void DisableInputPanel(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = false;
        }
        /// <summary>
        /// Tapping the chart moves focus off the spin box and hides the input panel, which ends
        /// editing.
        /// </summary>
        private void pbChart_Click(object sender, System.EventArgs e)
        {
            pbChart.Focus();
            inputPanel.Enabled = false;
        }
        protected virtual void OnRefreshing(EventArgs e)
        {
            if (Refreshing != null)
            {
                Refreshing(this, e);
            }
        }
        /// <summary>
        /// Depth is unaffected, so only the value axis, grid and curve are redrawn.
        /// </summary>
        private void numXScale_ValueChanged(object sender, System.EventArgs e)
        {
            DrawXScale();
            DrawGrid();
            DrawChart();
        }
        /// <summary>
        /// Sets the top depth before redrawing, then notifies subscribers through Refreshing.
        /// </summary>
        private void vsbYScale_ValueChanged(object sender, System.EventArgs e)
        {
            minDepth = vsbYScale.Value;
            this.Redraw();
            this.OnRefreshing(new EventArgs());
        }
		//IMPOSTAZIONI
		public bool Complete
		{
			get
			{return mComplete;}
			set
			{
				// ResChart runs before mComplete is updated because it compares the old value with
				// the new one and only moves parts when they differ.
				ResChart(value);
				mComplete=value;
			}
		}
        public int VsbValue
        {
            get
            { return vsbYScale.Value; }
            // A changed value fires vsbYScale_ValueChanged, which redraws and raises Refreshing.
            set
            { vsbYScale.Value = value; }
        }
        public string Type
		{
			set
			{
				mType=value;
				lbType.Text=mType;
			}
		    get
		    {return mType;}
		}
		public string Unit
		{
			set
			{
				mUnit=value;
				lbUnit.Text=mUnit;
			}
		    get
		    {return mUnit;}
		}
        public bool Negative
        {
            get
            { return Convert.ToBoolean(mNegative); }
            // Setting this doesn't redraw; DrawChart reads it on its next run, and the value
            // labels change only when DrawXScale runs again.
            set
            { mNegative = Convert.ToInt32(value);}
        }
		public int MaxScale
		{
            get
            { return mMaxScale; }
			set
			{
				mMaxScale=value;
				// Also caps the spin box, which InitializeComponent limits to 60 until this is
				// set.
				numXScale.Maximum=value;
			}
		}
        public decimal ScaleX
        {
            get
            { return numXScale.Value;}
            set
            { numXScale.Value = value; }
        }
        /// <summary>
        /// Hides or shows the depth scroll bar, the depth axis and its label. It slides every other
        /// part by 59 pixels, the depth axis's width, and resizes the control to match. Nothing
        /// moves when Vis equals the current state, so repeated sets don't drift.
        /// </summary>
        private void ResChart(bool Vis)
        {
            int x = 59;
            if (!Vis)
                x = -59;
            if (mComplete != Vis)
            {
                vsbYScale.Visible = Vis;
                pbYScale.Visible = Vis;
                lbDUnit.Visible = Vis;
                pbChart.Location = new Point(pbChart.Location.X + x, pbChart.Location.Y);
                pbXScale.Location = new Point(pbXScale.Location.X + x, pbXScale.Location.Y);
                lbType.Location = new Point(lbType.Location.X + x, lbType.Location.Y);
                numXScale.Location = new Point(numXScale.Location.X + x, numXScale.Location.Y);
                lbUnit.Location = new Point(lbUnit.Location.X + x, lbUnit.Location.Y);
                this.Size = new Size(this.Size.Width + x, this.Size.Height);
            }
        }
        public void SetPrehole(int Value)
        {
            mPreHole = Value;
            // Scrolls to the depth where the first reading will appear; integer division drops the
            // remainder, so 250 rows opens the view at 2.
            vsbYScale.Value = mPreHole / 100;
        }
	}
}
