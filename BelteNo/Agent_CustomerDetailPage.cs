/*
 * Displays one customer record through data binding and leaves by replacing the app's main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Agent_CustomerDetailPage : ContentPage
    {

        Response_ListaClienti cliente;

        public Agent_CustomerDetailPage(Response_ListaClienti cliente)
        {
            InitializeComponent();
            this.cliente = cliente;
            BindingContext = cliente;

        }

        public void GoBack(object sender, EventArgs e)
        {

            // Replaces the root page rather than popping navigation, so a new menu instance is
            // built each time.
            Application.Current.MainPage = new TabbedPageMenu();

        }
    }
}
