/*
 * Lists the products available to one customer, filtered by a keyword, and shows details for a
 * tapped product. The constructor stores the customer and binds the page to it. Check_DB sends the
 * customer id and the search text to a remote endpoint and fills the list from the JSON reply.
 * ShowProdInfo reads a tapped row and shows its barcode.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Agent_CustomerListinoDispPage : ContentPage
    {
        /// <summary>
        /// The customer id from this object goes into every search request.
        /// </summary>
        Response_ListaClienti cliente = null;
        public Agent_CustomerListinoDispPage(Response_ListaClienti cliente)
        {
            InitializeComponent();
            this.cliente = cliente;
            BindingContext = cliente;
        }
        public void GoBack(Object sender, EventArgs e)
        {
            // Replaces the whole main page, so this page is dropped rather than popped.
            Application.Current.MainPage = new TabbedPageMenu();
        }
        async public void Check_DB(Object sender, EventArgs e)
        {
            // Trimming applies only to the length check; the untrimmed text is sent. For example,
            // "  ab " trims to "ab", length 2, so the list is cleared and no request is made.
            if(customer_search.Text.Trim().Length >= 3)
            {
                string keyword = customer_search.Text;
                HttpClient client = new HttpClient();

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "https://www.dealer-portal.example/mobappv2/mob_app_dealer_product_list.php?customerid=" + cliente.customer_id + "&lng=1&keyword=" + Uri.EscapeDataString(keyword));

                string json;
                try
                {
                    HttpResponseMessage response = await client.SendAsync(request);
                    json = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                    // On a send or read failure the list keeps its previous items.
                    await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                    return;
                }
                // Several requests can be in flight at once: a reply to a keyword that is no
                // longer the search text is dropped.
                if (keyword != customer_search.Text)
                {
                    return;
                }

                // A body of exactly "null" means no matches and clears the list.
                if (json.Equals("null") == false)
                {
                    var lista = JsonConvert.DeserializeObject<List<Response_ListaProdotti>>(json);
                    listView.ItemsSource = lista;
                }
                else
                {
                    listView.ItemsSource = null;
                }
            }
            else
            {
                listView.ItemsSource = null;
            }
        }

        async public void ShowProdInfo(Object sender, ItemTappedEventArgs e)
        {
            var item = (Response_ListaProdotti)e.Item;
            // Only an exact "Green" status omits the arrival forecast line.
            if (item.availabilitystatus.Equals("Green"))
            {
                await DisplayAlert("", "Barcode : " + item.prodbarcode, "OK");
            }
            else
            {
                await DisplayAlert("", "Barcode : " + item.prodbarcode + "\nProssimo arrivo : " + item.prodarrivalforecasting, "OK");
            }
        }
    }
}
