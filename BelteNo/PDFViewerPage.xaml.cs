/*
 * Defines a Xamarin.Forms content page with XAML compilation enabled and an empty parameterless
 * constructor.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PCLStorage;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFViewerPage : ContentPage
    {
        public PDFViewerPage()
        {
        }
    }
}
