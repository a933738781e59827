/*
 * Builds the chart-range dialog: a temperature unit group and a pressure unit group, each with two
 * radio buttons, then a minimum box and a maximum box for each of the three quantities. All of
 * these are public so the caller can preset them and read them back. The form itself neither
 * parses nor checks the boxes. OK closes it with DialogResult.OK.
 */
using System.Windows.Forms;

namespace TViewClient
{
    /// <summary>
    /// The units and the axis ranges of a readings chart; an empty box leaves its axis as it is.
    /// </summary>
    public class TViewChartRangeForm : TViewDialog
    {
        public RadioButton centigrade, fahrenheit, waterGauge, hectopascals;
        public TextBox tempMinBox, tempMaxBox, pressMinBox, pressMaxBox, humMinBox, humMaxBox;

        public TViewChartRangeForm() : base("Chart range", 330, 235)
        {
            GroupBox temperature = Add(new GroupBox { Text = "Temperature", Height = 45 }, 10, 5, 310);
            // Radio buttons that share a GroupBox exclude each other, so each group holds at most
            // one checked unit.
            centigrade = AddTo(temperature, new RadioButton { Text = "°C" }, 10);
            fahrenheit = AddTo(temperature, new RadioButton { Text = "°F" }, 110);
            GroupBox pressure = Add(new GroupBox { Text = "Pressure", Height = 45 }, 10, 55, 310);
            waterGauge = AddTo(pressure, new RadioButton { Text = "in. w.g." }, 10);
            hectopascals = AddTo(pressure, new RadioButton { Text = "hPa" }, 110);
            Add(new Label { Text = "Minimum" }, 120, 108, 90);
            Add(new Label { Text = "Maximum" }, 220, 108, 90);
            tempMinBox = AddRange("Temperature", 128, out tempMaxBox);
            pressMinBox = AddRange("Pressure", 153, out pressMaxBox);
            humMinBox = AddRange("Humidity", 178, out humMaxBox);
            // AddOkCancel leaves OK without a result. Setting OK here makes it close the dialog
            // with an answer the caller can test.
            AddOkCancel(205).DialogResult = DialogResult.OK;
        }

        private static RadioButton AddTo(GroupBox group, RadioButton button, int left)
        {
            button.SetBounds(left, 17, 90, 22);
            group.Controls.Add(button);
            return button;
        }

        private TextBox AddRange(string name, int top, out TextBox maxBox)
        {
            // The label sits 3 pixels lower than its boxes so its text lines up with theirs.
            Add(new Label { Text = name }, 10, top + 3, 100);
            // The maximum box goes back through out and the minimum box is returned, so one call
            // fills both fields. The minimum box sits at x 120 and the maximum at x 220, under
            // their column labels.
            maxBox = Add(new TextBox(), 220, top, 90);
            return Add(new TextBox(), 120, top, 90);
        }
    }
}
