/*
 * Code-behind adds no behaviour beyond loading the view's XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;
using ISFSUtilities.ViewModels;

namespace ISFSUtilities.Views
{
    /// <summary>
    /// Interaction logic for MiraCalEncryptionView.xaml
    /// </summary>
    public partial class MiraCalEncryptionView : UserControl
    {
        public MiraCalEncryptionView()
        {
            InitializeComponent();
        }
    }
}
