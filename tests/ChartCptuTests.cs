/*
 * Drives a ChartCptu hosted in a shown form and checks what it draws by reading pixels of its
 * PictureBox images, finding child controls by name. Helpers feed readings, test for black trace
 * pixels and compare label areas with text drawn alone. Each test calls Init before plotting or
 * scrolling, and sets Negative beforehand where that option is wanted. Scrolling, scale changes
 * and prehole depth are each checked against rows and columns worked out from 100 rows per depth
 * unit and 181 pixels across the scale.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Charts;
using Xunit;

namespace Charts.Tests
{
    public class ChartCptuTests
    {
        // Hosts the control in a shown form, as a field program does.
        private static ChartCptu Host()
        {
            // Showing the form creates the window handles, and Focus in the soft-keyboard test
            // only works on a visible control.
            ChartCptu chart = new ChartCptu();
            Form form = new Form();
            form.Controls.Add(chart);
            form.Show();
            return chart;
        }

        private static Bitmap Image(ChartCptu chart, string name)
        {
            // The child controls are looked up by their Name, so renaming one in the control
            // breaks these casts.
            return (Bitmap)((PictureBox)chart.Controls[name]).Image;
        }

        private static void Plot(ChartCptu chart, params double[] values)
        {
            foreach (double value in values)
            {
                // Each reading is stored, then drawn, as the demo program does; the scroll test
                // calls MemValChart alone to store readings without drawing them.
                chart.MemValChart(value);
                chart.DrawValChart();
            }
        }

        // The trace is drawn with a black pen, the grid in gray on white.
        private static bool IsTrace(Bitmap bmp, int x, int y)
        {
            // Colors are compared through ToArgb because GetPixel returns an unnamed Color, which
            // never equals the named Color.Black under ==.
            return bmp.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
        }

        // Compares the area with the text drawn alone, in the control's font and brush.
        private static void AssertLabel(Bitmap actual, string text, int x, int y, StringAlignment alignment, Rectangle area)
        {
            // The expected image uses the control's white background, Verdana 7 and red brush, so
            // the pixels match only when the position and alignment are the same too.
            Bitmap expected = new Bitmap(actual.Width, actual.Height);
            using (Graphics g = Graphics.FromImage(expected))
            using (Font font = new Font("Verdana", 7, FontStyle.Regular))
            {
                g.Clear(Color.White);
                StringFormat format = new StringFormat();
                format.Alignment = alignment;
                g.DrawString(text, font, Brushes.Red, x, y, format);
            }
            // The area is kept inside the label cell so that grid lines and borders nearby do not
            // take part in the comparison.
            for (int px = area.Left; px < area.Right; px++)
                for (int py = area.Top; py < area.Bottom; py++)
                    Assert.True(expected.GetPixel(px, py) == actual.GetPixel(px, py), "label " + text + " differs at " + px + "," + py);
        }

        private static bool InputPanelEnabled(ChartCptu chart)
        {
            // GetField returns null if the private field is renamed, and the next call then throws
            // a NullReferenceException.
            object panel = typeof(ChartCptu).GetField("inputPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
            return (bool)panel.GetType().GetProperty("Enabled").GetValue(panel);
        }

        [Fact]
        public void InitDrawsDepthAxisGridAndXScale()
        {
            ChartCptu chart = Host();
            chart.Init();
            Bitmap y = Image(chart, "pbYScale");
            // Labels step 0.2 every 20 rows, so depth 4 sits at row 400: 100 rows per depth unit.
            AssertLabel(y, "0", 5, 0, StringAlignment.Near, new Rectangle(1, 1, 29, 19));
            AssertLabel(y, "0.2", 5, 20, StringAlignment.Near, new Rectangle(1, 20, 29, 20));
            AssertLabel(y, "4", 5, 400, StringAlignment.Near, new Rectangle(1, 400, 29, 20));
            Bitmap grid = Image(chart, "pbChart");
            Assert.Equal(Color.Gray.ToArgb(), grid.GetPixel(18, 10).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), grid.GetPixel(5, 300).ToArgb());
            Assert.Equal(Color.White.ToArgb(), grid.GetPixel(5, 310).ToArgb());
            Assert.Equal(Color.White.ToArgb(), grid.GetPixel(5, 320).ToArgb());
            Bitmap x = Image(chart, "pbXScale");
            AssertLabel(x, "6", 28, 10, StringAlignment.Center, new Rectangle(20, 10, 16, 10));
            AssertLabel(x, "60", 179, 1, StringAlignment.Center, new Rectangle(165, 1, 16, 9));
        }

        /// <summary>
        /// A value v at scale s lands on column v * 181 / s, rounded: 20 of 60 gives 60.33, so
        /// column 60.
        /// </summary>
        [Fact]
        public void LivePlottingDrawsEachReadingOneRowLowerAndJumpsPastThreeHundredRows()
        {
            ChartCptu chart = Host();
            chart.Init();
            int refreshed = 0;
            chart.Refreshing += delegate { refreshed++; };
            Plot(chart, 20, 20, 20);
            Bitmap bmp = Image(chart, "pbChart");
            // 20 of 60 across 181 pixels: x = 60, readings on rows 1 to 3.
            Assert.True(IsTrace(bmp, 60, 2));
            Assert.False(IsTrace(bmp, 60, 5));
            // Readings 4 to 301 leave the view at depth 0; the 302nd pushes it down 3 units, or
            // 300 rows.
            for (int n = 3; n < 301; n++)
                Plot(chart, 20);
            Assert.Equal(0, chart.VsbValue);
            Plot(chart, 20);
            Assert.Equal(3, chart.VsbValue);
            // The jump raises Refreshing once, and the latest readings are redrawn near the top,
            // so row 10 stays blank.
            Assert.Equal(1, refreshed);
            Assert.True(IsTrace(bmp, 60, 1));
            Assert.False(IsTrace(bmp, 60, 10));
        }

        /// <summary>
        /// Depth 1 skips the first 100 readings, so reading 150 falls on row 50: the tens at column
        /// 30 (10 / 60 * 181) lie above it and the fifties at column 151 below it.
        /// </summary>
        [Fact]
        public void ScrollingRedrawsStoredReadingsFromTheNewDepthBeforeRefreshing()
        {
            ChartCptu chart = Host();
            chart.Init();
            for (int n = 0; n < 150; n++)
                chart.MemValChart(10);
            for (int n = 0; n < 100; n++)
                chart.MemValChart(50);
            Bitmap bmp = Image(chart, "pbChart");
            bool drawnWhenRaised = false;
            // The handler looks at row 100 when the event is raised, which shows the stored
            // fifties are already redrawn by then.
            chart.Refreshing += delegate { drawnWhenRaised = IsTrace(bmp, 151, 100); };
            chart.VsbValue = 1;
            Assert.True(drawnWhenRaised);
            // Reading 150 stands on row 50 below depth 1: tens above it, fifties below.
            Assert.True(IsTrace(bmp, 30, 20));
            Assert.False(IsTrace(bmp, 151, 20));
            AssertLabel(Image(chart, "pbYScale"), "1.2", 5, 20, StringAlignment.Near, new Rectangle(1, 20, 29, 20));
        }

        [Fact]
        public void ScaleXRedrawsAtTheNewScaleAndMaxScaleCapsIt()
        {
            ChartCptu chart = Host();
            chart.Init();
            Plot(chart, 10, 10, 10);
            Bitmap bmp = Image(chart, "pbChart");
            Assert.True(IsTrace(bmp, 30, 2));
            // At scale 30 the same 10 moves to column 60 (10 * 181 / 30 = 60.33); at 15 it moves
            // to 121 (120.67).
            chart.ScaleX = 30;
            Assert.True(IsTrace(bmp, 60, 2));
            Assert.False(IsTrace(bmp, 30, 2));
            AssertLabel(Image(chart, "pbXScale"), "3", 28, 10, StringAlignment.Center, new Rectangle(20, 10, 16, 10));
            // Lowering MaxScale below ScaleX pulls ScaleX down to it, and a later ScaleX above the
            // cap throws.
            chart.MaxScale = 15;
            Assert.Equal(15, chart.ScaleX);
            Assert.True(IsTrace(bmp, 121, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => chart.ScaleX = 16);
        }

        [Fact]
        public void NegativeSetBeforeInitMovesZeroOneColumnIn()
        {
            ChartCptu chart = Host();
            chart.Negative = true;
            chart.Init();
            Plot(chart, 0, 0, 0);
            Bitmap bmp = Image(chart, "pbChart");
            // Zero lies on column 18, where the Init test finds a gray grid line.
            Assert.True(IsTrace(bmp, 18, 2));
            AssertLabel(Image(chart, "pbXScale"), "-7", 32, 1, StringAlignment.Center, new Rectangle(25, 1, 20, 9));
            // The redraw keeps the zero line in place.
            chart.ScaleX = 30;
            Assert.True(IsTrace(bmp, 18, 2));
        }

        [Fact]
        public void CompactModeHidesTheDepthAxisAndShiftsOnlyOnChange()
        {
            ChartCptu chart = Host();
            chart.Init();
            // Setting false twice checks that the controls shift left only once: pbChart was at 59
            // and the width drops by 59, from 238 to 179.
            chart.Complete = false;
            chart.Complete = false;
            Assert.False(chart.Controls["vsbYScale"].Visible);
            Assert.False(chart.Controls["pbYScale"].Visible);
            Assert.False(chart.Controls["lbDUnit"].Visible);
            Assert.Equal(0, chart.Controls["pbChart"].Left);
            Assert.Equal(0, chart.Controls["pbXScale"].Left);
            Assert.Equal(0, chart.Controls["lbType"].Left);
            Assert.Equal(0, chart.Controls["lbUnit"].Left);
            Assert.Equal(66, chart.Controls["numXScale"].Left);
            Assert.Equal(179, chart.Width);
            chart.Complete = true;
            Assert.True(chart.Controls["pbYScale"].Visible);
            Assert.Equal(59, chart.Controls["pbChart"].Left);
            Assert.Equal(238, chart.Width);
        }

        [Fact]
        public void TypeAndUnitSetTheLabels()
        {
            ChartCptu chart = Host();
            chart.Type = "qc";
            chart.Unit = "[MPa]";
            Assert.Equal("qc", chart.Controls["lbType"].Text);
            Assert.Equal("[MPa]", chart.Controls["lbUnit"].Text);
        }

        [Fact]
        public void PreholeStartsTheTraceAtItsDepth()
        {
            ChartCptu chart = Host();
            chart.Init();
            // The view opens at depth 2, and with 100 rows per unit the readings start on row 50,
            // so rows 51 to 53 carry the trace and row 48 stays empty.
            chart.SetPrehole(250);
            Assert.Equal(2, chart.VsbValue);
            Plot(chart, 20, 20, 20);
            // Depth 2.5 is row 50 below depth 2.
            Bitmap bmp = Image(chart, "pbChart");
            Assert.True(IsTrace(bmp, 60, 52));
            Assert.False(IsTrace(bmp, 60, 48));
        }

        [Fact]
        public void FocusOnTheScaleShowsTheSoftKeyboardAndAClickOnTheChartHidesIt()
        {
            ChartCptu chart = Host();
            chart.Init();
            chart.Controls["numXScale"].Focus();
            Assert.True(InputPanelEnabled(chart));
            // OnClick is protected, so it is invoked through reflection to raise Click on pbChart
            // as a tap would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart.Controls["pbChart"], new object[] { EventArgs.Empty });
            Assert.False(InputPanelEnabled(chart));
        }
    }
}
