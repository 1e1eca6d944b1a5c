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
			if (customer_search.Text.Trim().Length >= 3)
			{
			var client = new HttpClient();
			var request = new HttpRequestMessage(HttpMethod.Get, "http://www.dealerapp.example/mobappv2/mob_app_agent_dealer_list.php?userid=" + GlobalVariables.userid + "&companyname=" + Uri.EscapeDataString(customer_search.Text));
			var dealerlist = await client.SendAsync(request);
			var json = await dealerlist.Content.ReadAsStringAsync();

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

			Application.Current.MainPage = new TabbedPageMenu_InfoCliente(selectedItem);
		}

	}

		

}
