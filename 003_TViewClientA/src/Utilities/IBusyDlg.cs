/*
 * Timing data read to keep a busy dialog open for a minimum time.
 */
using System;

namespace TViewClient_A.Utilities
{
    public interface IBusyDlg
    {
        int MinDisplayMs { get; set; }

        DateTime StartTime { get; set; }
    }
}
