/*
 * Sends the typed username and password to a remote authentication service. On an "OK" status, it
 * saves the credentials, user id and user type to a file and to GlobalVariables, then makes
 * TabbedPageMenu the main page. A "KO" status shows a wrong-credentials alert, and a failed
 * request shows a service-unavailable alert.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using System.Net.NetworkInformation;
using Xamarin.Forms.Xaml;
using System.IO;

namespace BelteNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
        }

        public async void CheckLogin(object sender, EventArgs e)
        {
            HttpClient httpClient = new HttpClient();
            // Null fields become empty strings, and both values are URL-escaped so characters such
            // as & or spaces cannot break the query.
            var uri = "https://www.voiceapp-service.example/mobappv2/mob_app_auth.php?username=" + Uri.EscapeDataString(username.Text ?? "") + "&userpwd=" + Uri.EscapeDataString(password.Text ?? "");
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            string result;
            try
            {
                HttpResponseMessage response = await httpClient.SendAsync(request);
                result = await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                return;
            }
            // A body of the literal text "null" is skipped silently, with no alert.
            if (!result.Equals("null"))
            {
                // Only the first element of the deserialized list is read below.
                List<Response_login> lrl = JsonConvert.DeserializeObject<List<Response_login>>(result);

                // OK if Authenticate  
                if (lrl[0].status.Equals("OK"))
                {
                    // salvo credenziali su file
                    using (StreamWriter outputFile = new StreamWriter(
                                System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + GlobalVariables.CredentialFileName
                                , true))
                    {
                        // The writer opens in append mode, so each successful login adds four
                        // lines: username, password, user id and user type.
                        outputFile.WriteLine(username.Text);
                        outputFile.WriteLine(password.Text);
                        outputFile.WriteLine(lrl[0].userid);
                        outputFile.WriteLine(lrl[0].usertype);
                        outputFile.Close();
                    }

                    GlobalVariables.username = username.Text;
                    GlobalVariables.pass = password.Text;
                    GlobalVariables.userid = lrl[0].userid;
                    GlobalVariables.usertype = lrl[0].usertype;
                    // The globals are set before MainPage is swapped, so they are in place when
                    // the tabbed menu is created.
                    App.Current.MainPage = new TabbedPageMenu();

                }
                // KO if user not authenticate 
                else if(lrl[0].status.Equals("KO"))
                {

                    // Any status other than OK or KO falls through with no message.
                    await DisplayAlert("Attenzione", "User e/o Password sbagliate", "OK");
                }


            }


        }

    }
}
