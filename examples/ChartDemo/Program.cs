using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Charts;

namespace ChartDemo
{
    /// <summary>
    /// Hosts one ChartCptu and plots the readings of the file named by the first argument.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form form = new Form();
            ChartCptu chart = new ChartCptu();
            form.ClientSize = chart.Size;
            form.Controls.Add(chart);
            chart.Type = "qc";
            chart.Unit = "[MPa]";
            chart.Init();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                chart.MemValChart(double.Parse(line, CultureInfo.InvariantCulture));
                chart.DrawValChart();
            }
            Application.Run(form);
        }
    }
}
