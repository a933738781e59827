/*
 * Runs an action synchronously on the UI thread through the dispatcher, or inline when no
 * Application exists.
 */
using System;
using System.Windows;

namespace TViewClient_A.Utilities
{
    public static class Dispatch
    {
        public static void ToUi(Action fn)
        {
            if (Application.Current == null)
                fn();
            else
                Application.Current.Dispatcher.Invoke(fn);
        }
    }
}
