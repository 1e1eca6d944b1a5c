/*
 * Shows the outstanding documents of the customer passed to the constructor, who is also the
 * binding context. Each time the page appears it fetches a JSON list by the customer's id,
 * reorders each document date to day-month-year and binds the list to listView. Tapping an item
 * shows an alert with its details, and GoBack replaces the main page with the tabbed menu.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;

namespace BelteNo
{
	
	public partial class Agent_CustomerSospesiPage : ContentPage
	{
		Response_ListaClienti cliente;
		public Agent_CustomerSospesiPage (Response_ListaClienti cliente)
		{
			InitializeComponent ();
            // Kept so OnAppearing can read customer_id.
            this.cliente = cliente;
            BindingContext = cliente;
		}
        public void GoBack(Object sender, EventArgs e)
        {
            Application.Current.MainPage = new TabbedPageMenu();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            HttpClient httpClient = new HttpClient();
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, "https://www.dealerportal.example/mobappv2/mob_app_dealer_outstanding.php?customerid=" + cliente.customer_id);
            string content;
            try
            {
                var result = await httpClient.SendAsync(req);
                content = await result.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                // After a failed request the list keeps any items it already had.
                await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                return;
            }
            // A body of exactly "null" is taken as nothing outstanding and empties the list.
            if (!content.Equals("null"))
            {
                List<Response_Sospesi> lista = JsonConvert.DeserializeObject<List<Response_Sospesi>>(content);
                for(int i =0; i< lista.Count; i++)
                {
                    // Drops the time part, so "YYYY-MM-DD hh:mm:ss" becomes "DD-MM-YYYY".
                    string[] date = lista[i].docdate.Split(' ')[0].Split('-');
                    lista[i].docdate = date[2] + "-" + date[1] + "-" + date[0];
                }
                listView.ItemsSource = lista;
            }
            else
            {
                listView.ItemsSource = null;
            }
            
        }
        public async void ShowSospesoInfo(object sender, ItemTappedEventArgs e)
        {
            Response_Sospesi sospeso = (Response_Sospesi)e.Item;
            string segno = "";
            // A docmark of "0" shows as "no", and any other value shows as "si".
            if (sospeso.docmark.Equals("0"))
            {
                segno = "no";
            }
            else
            {
                segno = "si";
            }
            await DisplayAlert("", "N° Doc : "+sospeso.docnum+"\nContras : "+segno+"\nData Insoluto : "+sospeso.docexpirydate, "OK");
        }
	}
}
