/*
 * Lets the user retry the connection: Aggiorna shows an alert while offline, otherwise closes the
 * topmost modal page.
 */
using System;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternetNonDisponibilePage : ContentPage
    {
        public InternetNonDisponibilePage()
        {
            InitializeComponent();
        }

        public async void Aggiorna(Object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected) 
            {
                await DisplayAlert("", "Nessuna connessione internet attiva", "OK");
            }
            else 
            {
                // Pops the main page's top modal page, which is this page only if it was pushed
                // modally there.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }
    }
}
