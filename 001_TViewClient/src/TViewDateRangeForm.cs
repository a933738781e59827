/*
 * Two date-time pickers, preset to one day ago and now. StartTime and EndTime return their values,
 * and OK closes the dialog with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace TViewClient
{
    /// <summary>Asks for the time range of the samples to show or export (the last day by default).</summary>
    public class TViewDateRangeForm : TViewDialog
    {
        private readonly DateTimePicker startPicker, endPicker;

        public DateTime StartTime { get { return startPicker.Value; } }
        public DateTime EndTime { get { return endPicker.Value; } }

        public TViewDateRangeForm() : base("Time range", 290, 110)
        {
            Add(new Label { Text = "From:" }, 15, 18, 60);
            Add(new Label { Text = "To:" }, 15, 48, 60);
            // The custom format shows only minutes, but the default Value keeps DateTime.Now's
            // seconds until the user edits the picker.
            startPicker = Add(new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Value = DateTime.Now.AddDays(-1) }, 80, 15, 190);
            endPicker = Add(new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Value = DateTime.Now }, 80, 45, 190);
            AddOkCancel(78).DialogResult = DialogResult.OK;
        }
    }
}
