/*
 * Shows one customer through data binding and lets the logged-in agent email them: SendMessage
 * requires a subject and body, posts them as JSON with the agent and customer ids, and reports the
 * outcome in an alert. GoBack swaps the whole main page for a new tabbed menu.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Agent_SendInfoPage : ContentPage
    {
        /// <summary>
        /// Kept so SendMessage can read customer_id; the same object is the page's binding source.
        /// </summary>
        Response_ListaClienti cliente;
        public Agent_SendInfoPage (Response_ListaClienti cliente)
		{
			InitializeComponent ();
            this.cliente = cliente;
            this.BindingContext = cliente;
		}

        public void GoBack(object sender, EventArgs e)
        {
            Application.Current.MainPage = new TabbedPageMenu();
        }

        public async void SendMessage(object sender, EventArgs e)
        {
            string subject = oggetto.Text;
            string body = messaggio.Text;
            if ((!subject.Equals("")) && (!body.Equals("")))
            {
                var content = new StringContent(JsonConvert.SerializeObject(new Post_email { AgentId = GlobalVariables.userid, Subject = subject, Body = body, CustomerId = cliente.customer_id }), Encoding.UTF8, "application/json");
                var client = new HttpClient();
                var url_server = "https://www.agentvoice.example/mobappv2/mob_app_agent_sendmail.php";
                HttpResponseMessage response;
                try
                {
                    response = await client.PostAsync(url_server, content);
                    // Turns a non-success status into an exception, so the catch handles it like a
                    // network failure.
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Il messaggio NON è stato inviato", "OK");
                    return;
                }
                await DisplayAlert("", "Il messaggio è stato inviato", "OK");
                // Fields are cleared only after a successful send, so a failed message stays for
                // retry.
                messaggio.Text = "";
                oggetto.Text = "";
                
            }
            else
            {
                await DisplayAlert("Attenzione", "Inserire oggetto e messaggio per inviare", "OK");
            }
        }
    }
}
