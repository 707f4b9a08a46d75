using System.Windows;

namespace _3dVectorDrawer
{
	public partial class App : Application
	{
	}
}
