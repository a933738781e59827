using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Threading;


namespace TViewClient_A
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
