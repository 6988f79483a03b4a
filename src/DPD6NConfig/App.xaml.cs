using System.Windows;

namespace DPD6NConfig
{
    public partial class App : Application
    {   
    }
    
}
