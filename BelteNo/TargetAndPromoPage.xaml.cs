/*
 * Loads an agent's bonus progress and document list each time the page appears, then lets the user
 * open a listed document. When the device is offline it only pushes an InternetNonDisponibilePage
 * modal. Otherwise it asks for storage permission, then makes two sequential GET requests keyed by
 * GlobalVariables.userid. The first drives two star-sized grid columns that act as a progress bar
 * plus the amount, target and end-date labels. The second fills listView, whose tap handler opens
 * the document in the system browser on iOS or downloads it and passes it to IPDFMng on Android.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PCLStorage;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace BelteNo
{
    public partial class TargetAndPromoPage : ContentPage
    {
        public TargetAndPromoPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                // The modal is pushed only when the modal stack is empty, so repeated appearances
                // while offline do not stack duplicate pages.
                if (Application.Current.MainPage.Navigation.ModalStack.Count <= 0)
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new InternetNonDisponibilePage());
                }
            }
            else
            {
                // Any failure while checking or requesting permission is swallowed, and the page
                // keeps loading either way.
                try
                {
                    var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                    if (status != PermissionStatus.Granted)
                    {
                        await Utils.CheckPermissions(Permission.Storage);
                    }
                }
                catch (Exception) { }



                HttpClient httpClient = new HttpClient();

                var requestMessage = new HttpRequestMessage(HttpMethod.Get, "https://www.agentportal.example/mobappv2/mob_app_agent_bonus.php?userid=" + GlobalVariables.userid);

                HttpResponseMessage response;
                string json;
                // On a send or read failure an alert is shown and the method returns, so the
                // document request below is skipped too; finally disposes the client on every
                // path.
                try
                {
                    response = await httpClient.SendAsync(requestMessage);
                    json = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                    return;
                }
                finally
                {
                    httpClient.Dispose();
                }

                // A literal "null" body means no bonus data, and the labels and column widths keep
                // their current values.
                if (!json.Equals("null"))
                {
                    var busObj = JsonConvert.DeserializeObject<List<Response_Target>>(json);

                    // Only the first element is used, and each amount keeps its integer part, so
                    // "1500.75" becomes 1500.
                    string[] amount = busObj[0].curamount.Split('.');
                    string[] max_bonus = busObj[0].price_01.Split('.');
                    string[] max_bonus_02 = busObj[0].price_02.Split('.');
                    string[] max_bonus_03 = busObj[0].price_03.Split('.');
                    int curAm = Convert.ToInt32(amount[0]);
                    int maxBonus = Convert.ToInt32(max_bonus[0]);
                    string targetPrice = max_bonus[0];
                    int maxBonus_02 = Convert.ToInt32(max_bonus_02[0]);
                    int maxBonus_03 = Convert.ToInt32(max_bonus_03[0]);
                    // Integer division truncates: curAm 333 and maxBonus 1000 give 33300 / 1000 =
                    // 33, so perc_02 is 67.
                    int perc = (curAm * 100) / maxBonus;
                    int perc_02 = 100 - perc;
                    // Passing a threshold moves to the next one: curamount 1500 with thresholds
                    // 1000 and 2000 first gives perc 150 and perc_02 -50, then perc 75, perc_02 25
                    // and target "2000".
                    if (perc_02 < 0)
                    {
                        perc = (curAm * 100) / maxBonus_02;
                        perc_02 = 100 - perc;
                        targetPrice = max_bonus_02[0];
                    }
                    if (perc_02 < 0)
                    {
                        perc = (curAm * 100) / maxBonus_03;
                        perc_02 = 100 - perc;
                        targetPrice = max_bonus_03[0];
                    }


                    // Past the third threshold the remaining column is forced to width 1, so the
                    // filled column dominates.
                    if (perc_02 < 0)
                    {
                        perc_02 = 1;
                    }

                    // A zero share leaves that column's width unchanged.
                    if (perc != 0)
                    {
                        col1.Width = new GridLength(perc, GridUnitType.Star);
                    }
                    if (perc_02 != 0)
                    {
                        col2.Width = new GridLength(perc_02, GridUnitType.Star);
                    }

                    curamount.Text = (amount[0] + "€");
                    price_01.Text = (targetPrice + "€");
                    // The date is split on '-' and its parts are reversed, so year-month-day is
                    // shown as day-month-year.
                    string[] date = busObj[0].enddate.Split('-');
                    enddate.Text = date[2] + "-" + date[1] + "-" + date[0];
                    today_perc.Text = "(" + perc + "%)";

                }


                HttpClient httpClient_02 = new HttpClient();

                requestMessage = new HttpRequestMessage(HttpMethod.Get, "https://www.agentportal.example/mobappv2/mob_app_agent_docs.php?userid=" + GlobalVariables.userid);

                try
                {
                    response = await httpClient_02.SendAsync(requestMessage);
                    json = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Servizio non disponibile", "OK");
                    return;
                }
                finally
                {
                    httpClient_02.Dispose();
                }

                // A "null" body clears the list and shows the no_promo label instead.
                if (!json.Equals("null"))
                {
                    var promos = JsonConvert.DeserializeObject<List<Response_Promo>>(json);
                    listView.ItemsSource = promos;

                    no_promo.IsVisible = false;
                }
                else
                {
                    listView.ItemsSource = null;
                    no_promo.IsVisible = true;
                }
            }

        }

        /// <summary>
        /// Hides the list behind act_ind while the document is opened, and restores both at the
        /// end, since errors are caught inside.
        /// </summary>
        public async void OnItemClicked(object sender, ItemTappedEventArgs e)
        {
            act_ind.IsVisible = true;
            listView.IsVisible = false;

            var item = (Response_Promo)e.Item;
            var wlink = "https://www.agentportal.example/mobappv2/mob_app_download_doc.php?f=" + item.docfilename;
            // On platforms other than iOS and Android, nothing is opened and only the visibility
            // is toggled.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.OpenUri(new Uri(wlink));
            }
            else if (Device.RuntimePlatform == "Android")
            {

                try
                {
                    // The whole document is buffered in memory before anything is written to local
                    // storage.
                    MemoryStream stream = new MemoryStream();
                    using (HttpClient httpClient_03 = new HttpClient())
                    {
                        var resultStream = await httpClient_03.GetStreamAsync(new System.Uri(wlink));
                        if (resultStream != null)
                        {
                            await resultStream.CopyToAsync(stream);
                        }
                    }

                    // The fixed name "file1" keeps only the source extension, and ReplaceExisting
                    // makes each download overwrite the previous file with that extension.
                    var filename = "file1" + Path.GetExtension(item.docfilename);
                    var file = await FileSystem.Current.LocalStorage.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);


                    using (System.IO.Stream sC = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                    {
                        // WriteTo copies the entire buffer regardless of the stream's current
                        // position.
                        stream.WriteTo(sC);

                    }


                    string filepath = file.Path;
                    // The platform implementation gets the saved local path and the original file
                    // name.
                    DependencyService.Get<IPDFMng>().OpenFile(filepath, item.docfilename);
                }
                catch (Exception)
                {
                    await DisplayAlert("Errore", "Documento non disponibile", "OK");
                }
            }

            act_ind.IsVisible = false;
            listView.IsVisible = true;
            // Clears the selection highlight left on the tapped row.
            listView.SelectedItem = null;
        }
    }
}
