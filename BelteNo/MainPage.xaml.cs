/*
 * Runs a record, review and send cycle for a voice message, using the visibility of the XAML
 * buttons as its only state: idle shows just rec, recording shows just stop_rec, and a finished
 * recording shows play, delete and send. Recording, playback and deletion go to the platform's
 * IMicrophoneMng from DependencyService. Sending reads the platform-specific audio file and a
 * stored credential file, then posts both as multipart form data. Each handler relies on the
 * buttons to keep the order Start, then Stop, then Play, Delete or Send.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows;
using System.Resources;
using BelteNo;
using System.Net.Http;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Net.Http.Headers;

namespace BelteNo
{
    public partial class MainPage : ContentPage
    {

        /* Inizialzzazioni */
        public MainPage()
        {
            InitializeComponent();

            // Abilito pulsante registrazioe e Disabilito gli altri

            rec.IsVisible = true;
            // Idle state: only rec is visible, so the first possible action is StartRec. DeleteRec
            // and a successful send restore this same set.
            stop_rec.IsVisible = false;
            play_rec.IsVisible = false;
            delete_rec.IsVisible = false;
            send_rec.IsVisible = false;

        }

        /* Eventi e comandi */
       protected async override void OnAppearing()
        {

            base.OnAppearing();

            // Controllo se mi sono autorizzato in passqato
            try
            {
                // Checks before requesting, so the prompt appears only while the permission is not
                // granted. The empty catch means any exception here still lets the page appear.
                PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);

                if(status != PermissionStatus.Granted)
                {
                   await Utils.CheckPermissions(Permission.Microphone);

                }
                

            }
            catch(Exception)
            { }
           


        }
  
        private void StartRec(object sender, EventArgs e) {

            // DependencyService.Get returns a global instance by default, so StopRecording,
            // PlayRecordedAudio and DeleteRecordedAudio in the other handlers act on this same
            // recorder.
            DependencyService.Get<IMicrophoneMng>().StartRecording();

            // Abilito pulsante stop recording
            rec.IsVisible = false;
            stop_rec.IsVisible = true;

        }

        private void StopRec(object sender, EventArgs e)
        {
            DependencyService.Get<IMicrophoneMng>().StopRecording();

            // Abilito pulsante play
            stop_rec.IsVisible = false;
            // rec stays hidden, so a new recording can start only after the current one is deleted
            // or sent.
            play_rec.IsVisible = true;
            delete_rec.IsVisible = true;
            send_rec.IsVisible = true;
        }

        private void PlayRec(object sender, EventArgs e)
        {

            // Changes no buttons, so the recording can be replayed any number of times before
            // sending.
            DependencyService.Get<IMicrophoneMng>().PlayRecordedAudio();
           
        }

        private void DeleteRec(object sender, EventArgs e)
        {
            DependencyService.Get<IMicrophoneMng>().DeleteRecordedAudio();

            // Abilito pulsante registrazioe e Disabilito gli altri
            rec.IsVisible = true;
            stop_rec.IsVisible = false;
            play_rec.IsVisible = false;
            delete_rec.IsVisible = false;
            send_rec.IsVisible = false;
        }

        /* Chiamata http post per mandare l'audio */
        async void SendRecAsync(object sender, EventArgs e)
        {
            // Disabilito il pusltante invio e setto l'indicatore di attività a visible
            send_rec.IsEnabled = false;
            // Send is hidden and play and delete are disabled while the post is awaited, which
            // blocks a second send.
            send_rec.IsVisible = false;
            play_rec.IsEnabled = false;
            delete_rec.IsEnabled = false;
            act_ind.IsVisible  = true;

            /* Se siamo in ios --> Formato audio .m4a else .3gp..*/
            string file_path="";
            string rec_file_name = "";

            // On any other platform both strings stay empty. ReadAllBytes then throws inside the
            // try below, which leads to the error alert.
            if (Device.RuntimePlatform == "iOS")
                { 
                 rec_file_name = GlobalVariables.IOSAudioFile;
                 file_path = GlobalVariables.IOSAudioFilePath;
            } else if(Device.RuntimePlatform == "Android") {
                rec_file_name = GlobalVariables.AndroidAudioFile;
                file_path = GlobalVariables.AndroidAudioFilePath; 
            }

            // Carico le credenziai dal file 
            string cred_path=Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + GlobalVariables.CredentialFileName;
            // The credential file must hold the username on its first line and the password on its
            // second. ReadLine gives null for a missing line, which the ?? "" in the URL absorbs.
            string c_username="";

            string c_password = "";

            using (StreamReader sr = new StreamReader(cred_path))
            {
                c_username = sr.ReadLine();
                c_password = sr.ReadLine();
                sr.Close();
            }

            // Nuova chiamata aggiunta messaggio utente
            var url  = "https://www.messages.example/mobappv2/mob_app_add_msg.php?"
                 + "username=" + Uri.EscapeDataString(c_username ?? "") +
                 "&userpwd=" + Uri.EscapeDataString(c_password ?? "") +
                 "&msgfilename=" + Uri.EscapeDataString(rec_file_name ?? "");

             // The username, password and file name travel twice: escaped in the query string, and
             // again as form fields.
             try
             {

                 // Leggo l'audio e invio
                 byte[] audioByteData = System.IO.File.ReadAllBytes(file_path);

                 var client = new HttpClient();

                 MultipartFormDataContent dataContent = new MultipartFormDataContent();

              
                 ByteArrayContent baContent = new ByteArrayContent(audioByteData);
                 StringContent sContent = new StringContent(c_username);
                 StringContent pContent = new StringContent(c_password);

                
                 // The audio part is named "uploadedfile" and carries rec_file_name as its file
                 // name, next to the "user" and "pwd" text fields.
                 dataContent.Add(baContent, "uploadedfile", rec_file_name);
                 dataContent.Add(sContent, "user");
                 dataContent.Add(pContent, "pwd");

                 var response = await client.PostAsync(url, dataContent);
                 // Any status other than 2xx throws here, so the success alert and reset run only
                 // when the server accepted the post.
                 response.EnsureSuccessStatusCode();

                // Messaggio arrivato a destinazione
                await  DisplayAlert("Inviato", "Il messaggio è arrivato a destinazione", "OK");
                
                // Abilito pulsante registrazioe e Disabilito gli altri
                rec.IsVisible = true;
                stop_rec.IsVisible = false;
                play_rec.IsVisible = false;
                delete_rec.IsVisible = false;
                send_rec.IsVisible = false;

                // Riabilito il pulsante invio e riporto l'http call indicator a invisible
                send_rec.IsEnabled = true;
                play_rec.IsEnabled = true;
                delete_rec.IsEnabled = true;
                act_ind.IsVisible = false;

            } catch (Exception)
            {
                await DisplayAlert("Errore", "Il messaggio NON è arrivato a destinazione", "OK");
                
                // Riabilito il pulsante invio e riporto l'http call indicator a invisible
                act_ind.IsVisible = false;
                // After a failure the recording is kept and send is shown again, so the user can
                // retry, replay or delete it.
                send_rec.IsVisible = true;
                send_rec.IsEnabled = true;
                play_rec.IsEnabled = true;
                delete_rec.IsEnabled = true;

            }
           

        }
    }
}
