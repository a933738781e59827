/*
 * Fetches the registered TV2 names from the service when the form is built and lets the user pick
 * one. OK stays disabled until an item is selected, and double-clicking a selection acts as OK.
 */
using System;
using System.Windows.Forms;
using TViewService;

namespace TViewClient
{
    /// <summary>
    /// Lists the registered TV2s ("TV2-serial-location") and answers the pick in SelectedTV2.
    /// </summary>
    public class TViewTV2ListForm : TViewDialog
    {
        private readonly ListBox tv2List;

        /// <summary>
        /// This is null while nothing is selected.
        /// </summary>
        public string SelectedTV2 { get { return (string)tv2List.SelectedItem; } }

        public TViewTV2ListForm() : base("Select a TV2", 300, 230)
        {
            tv2List = Add(new ListBox { Height = 170 }, 10, 10, 280);
            Button ok = AddOkCancel(195);
            ok.DialogResult = DialogResult.OK;
            ok.Enabled = false;
            tv2List.SelectedIndexChanged += (sender, e) => ok.Enabled = tv2List.SelectedItem != null;
            // The double-click closes only when OK is enabled, that is when an item is selected.
            tv2List.DoubleClick += (sender, e) => { if (ok.Enabled) DialogResult = DialogResult.OK; };

            TViewRegisteredTV2s response = TViewServerCommHandler.Instance.SendRecieve(
                new TViewGetRegisteredTV2s { SessionId = TViewSessionParameters.Instance.SessionId }) as TViewRegisteredTV2s;
            if (response != null)
            {
                tv2List.Items.AddRange(response.TV2s.ToArray());
            }
            else
            {
                // The placeholder row cannot be picked in a disabled list, so OK stays disabled
                // and only Cancel works.
                tv2List.Items.Add("(the TView service did not answer)");
                tv2List.Enabled = false;
            }
        }
    }
}
