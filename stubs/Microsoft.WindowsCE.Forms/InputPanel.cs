// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of the Windows CE device
// the control was written for. No registry serves that assembly, and there is no keyboard to show
// here: this class only keeps the state that ChartCptu sets.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }
}
