/*
 * Code-behind adds no behaviour beyond loading the view's XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;
using ISFSUtilities.ViewModels;

namespace ISFSUtilities.Views
{
    /// <summary>
    /// Interaction logic for DsmEncryptionView.xaml
    /// </summary>
    public partial class DsmEncryptionView : UserControl
    {
        public DsmEncryptionView()
        {
            InitializeComponent();
        }
    }
}
