/*
 * Searches the agent's customers by company name through an HTTP service and shows the matches in
 * a list. Tapping an entry replaces the app's main page with a customer detail view. Check_DB
 * fills listView.ItemsSource, and OnItemClicked receives its items as taps.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using Xamarin.Forms;

namespace BelteNo
{
	public partial class Agent_CustomerSearchPage : ContentPage
	{
		public Agent_CustomerSearchPage()
		{
			InitializeComponent();
		}

		public async void Check_DB(object sender, EventArgs e)
		{
			// If the trimmed text is under three characters, the list is cleared and no request is
			// sent; for example, " ab " trims to 2.
			if (customer_search.Text.Trim().Length >= 3)
			{
			string companyname = customer_search.Text;
			var client = new HttpClient();
			// The company name is escaped for the query string, and the user id comes from the
			// shared GlobalVariables.
			var request = new HttpRequestMessage(HttpMethod.Get, "https://www.dealerapp.example/mobappv2/mob_app_agent_dealer_list.php?userid=" + GlobalVariables.userid + "&companyname=" + Uri.EscapeDataString(companyname));
			string json;
			try
			{
				var dealerlist = await client.SendAsync(request);
				json = await dealerlist.Content.ReadAsStringAsync();
			}
			catch (Exception)
			{
				await DisplayAlert("Errore", "Servizio non disponibile", "OK");
				return;
			}
			// A reply to a name that is no longer the search text is dropped.
			if (companyname != customer_search.Text)
			{
				return;
			}

			// A reply body of exactly null means no matches, so the list is emptied.
			if (!json.Equals("null"))
			{
				List<Response_ListaClienti> lista = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Response_ListaClienti>>(json);
				listView.ItemsSource = lista;
			}
			else { listView.ItemsSource = null; }

			}else { listView.ItemsSource = null; }
			}

		 public void OnItemClicked(object sender, ItemTappedEventArgs e)
		{
			Response_ListaClienti selectedItem = (Response_ListaClienti)e.Item;

			// This replaces the whole main page rather than pushing onto a navigation stack.
			Application.Current.MainPage = new TabbedPageMenu_InfoCliente(selectedItem);
		}

	}

		

}
