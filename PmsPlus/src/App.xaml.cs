using System.Windows;

namespace PmsPlus
{
    public partial class App : Application
    {
    }
}
