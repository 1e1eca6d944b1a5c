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

        public Agent_CustomerNettiPage(Response_ListaClienti a)
        {
            InitializeComponent();
            cliente = a;
            this.BindingContext = cliente;
        }
        public void GoBack(object sender, EventArgs e)
        {
            Application.Current.MainPage = new TabbedPageMenu();

        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            HttpClient httpClienti = new HttpClient();
            HttpRequestMessage httpbodyi = new HttpRequestMessage(HttpMethod.Get, "https://www.promo-service.example/mobappv2/mob_app_dealer_promo_list.php?customerid=" + cliente.customer_id);
            string responsestringi;
            try
            {
                responsestringi = await (await httpClienti.SendAsync(httpbodyi)).Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                return;
            }
            if (!responsestringi.Equals("null") && !responsestringi.Equals("") && !responsestringi.Equals("KO") && responsestringi != null)
            {
                var data = JsonConvert.DeserializeObject<List<Response_Netti>>(responsestringi);
                for (int i = 0; i < data.Count; i++)
                {
                    string[] sreationdate = data[i].promocreationdate.Split('-');
                    string[] sdeldate = data[i].promoutofdate.Split('-');
                    data[i].promocreationdate = sreationdate[2] + "-" + sreationdate[1] + "-" + sreationdate[0];
                    data[i].promoutofdate = sdeldate[2] + "-" + sdeldate[1] + "-" + sdeldate[0];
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
            await DisplayAlert("", "Data creazione promo : " + selectedItem.promocreationdate+ "\nData scadenza promo : " + selectedItem.promoutofdate, "OK");
        }
    }
}
