/*
 * Shows the promotions for one customer. The constructor stores the customer and makes it the
 * binding context. Each time the page appears, OnAppearing downloads that customer's promo list
 * over HTTP, reverses the order of the dash-separated parts of both dates on every entry, and
 * gives the list to the list view. Tapping an entry shows its two reformatted dates in an alert.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PCLStorage;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace BelteNo
{
    public partial class Agent_CustomerNettiPage : ContentPage
    {
        Response_ListaClienti cliente;

        public Agent_CustomerNettiPage(Response_ListaClienti cliente)
        {
            InitializeComponent();
            this.cliente = cliente;
            this.BindingContext = cliente;
        }
        public void GoBack(object sender, EventArgs e)
        {
            // Returns by replacing the whole main page with a fresh menu rather than popping
            // navigation.
            Application.Current.MainPage = new TabbedPageMenu();

        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            HttpClient httpClient = new HttpClient();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "https://www.promo-service.example/mobappv2/mob_app_dealer_promo_list.php?customerid=" + cliente.customer_id);
            string responseString;
            try
            {
                // If sending or reading fails, an alert is shown and the list view keeps whatever
                // it already held.
                responseString = await (await httpClient.SendAsync(request)).Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                return;
            }
            // The text "null", an empty body and "KO" all clear the list.
            if (!responseString.Equals("null") && !responseString.Equals("") && !responseString.Equals("KO") && responseString != null)
            {
                var data = JsonConvert.DeserializeObject<List<Response_Netti>>(responseString);
                for (int i = 0; i < data.Count; i++)
                {
                    // Each date needs at least three dash-separated parts, so "a-b-c" becomes
                    // "c-b-a".
                    string[] creationdate = data[i].promocreationdate.Split('-');
                    string[] outofdate = data[i].promoutofdate.Split('-');
                    data[i].promocreationdate = creationdate[2] + "-" + creationdate[1] + "-" + creationdate[0];
                    data[i].promoutofdate = outofdate[2] + "-" + outofdate[1] + "-" + outofdate[0];
                }
                listView.ItemsSource = data;
            }
            else
            {
                listView.ItemsSource = null;
            }

        }
        public async void ShowNettiInfo(object sender, ItemTappedEventArgs e)
        {
            Response_Netti selectedItem = (Response_Netti)e.Item;
            // The dates shown here are the ones already reversed in OnAppearing.
            await DisplayAlert("", "Data creazione promo : " + selectedItem.promocreationdate+ "\nData scadenza promo : " + selectedItem.promoutofdate, "OK");
        }
    }
}
