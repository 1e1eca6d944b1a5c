/*
 * Restores saved credentials from a text file in the documents folder into static fields, picks
 * the start page and polls connectivity every eight seconds to show an offline page. The
 * constructor fills GlobalVariables and sets the tabbed menu first, then OnStart switches to Login
 * when the file is missing or empty, creating an empty file if it is missing. Post_email only
 * holds an email's agent, customer, subject and body.
 */
using System;
using System.IO;
using BelteNo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
namespace BelteNo
{
    public class Post_email
    {
        public string AgentId { get; set; }

        public string CustomerId { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }
    
    public partial class App : Application
    {
        public App()
        {
            if (File.Exists(GlobalVariables.filePath))
            {
                using (StreamReader sr = new StreamReader(GlobalVariables.filePath))
                {
                    string Content = sr.ReadToEnd();
                    if(Content != "")
                    {
                        // The lines are assigned in order to username, pass, userid and usertype,
                        // so the file needs at least four lines, or indexing past the array end
                        // throws.
                        string[] Credenciais = Content.Split(Environment.NewLine.ToCharArray());
                        GlobalVariables.username = Credenciais[0];
                        GlobalVariables.pass = Credenciais[1];
                        GlobalVariables.userid = Credenciais[2];
                        GlobalVariables.usertype = Credenciais[3];
                    }
                    sr.Close();
                }
            }
            InitializeComponent();

            MainPage = new TabbedPageMenu();
            // Returning true keeps the timer repeating, so the check runs every eight seconds for
            // the app's lifetime.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(8), () => {
                CheckConnection();

                return true;
            }
            );
        }
        public async void CheckConnection()
        {
            
                // Requiring an empty modal stack stops a second offline page being pushed on each
                // tick while one is already shown.
                if (!CrossConnectivity.Current.IsConnected && MainPage.Navigation.ModalStack.Count <= 0)
                {
                    await MainPage.Navigation.PushModalAsync(new InternetNonDisponibilePage());
                }
        }

        protected override void OnStart()
        {
            if (File.Exists(GlobalVariables.filePath))
            {
                using (StreamReader sr = new StreamReader(GlobalVariables.filePath))
                {
                    string Content = sr.ReadToEnd();
                    
                    // A file that exists but is empty means no one is signed in, so Login replaces
                    // the menu set in the constructor.
                    if(Content == "")
                    {
                        MainPage = new Login();
                        
                        
                    }
                    sr.Close();
                }
            }
            else
            {
                // The file does not exist here, so this creates it empty, and the next launch
                // takes the empty-content branch above.
                using (StreamWriter sw = new StreamWriter(GlobalVariables.filePath, true))
                {
                    
                        sw.Write("");
                        
                    
                    sw.Close();
                }
                MainPage = new Login();
            }
            
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
    public static class GlobalVariables
    {
        public static string username = "";
        public static string pass = "";
        public static string userid = "";
        public static string usertype = "";
        
        public static string CredentialFileName = "/CredentialsKarma.txt";
        public static string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        
        /// <summary>
        /// CredentialFileName starts with a slash, so plain concatenation yields a valid path under
        /// the documents folder.
        /// </summary>
        public static string filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + CredentialFileName;

        public static string AndroidAudioFile = "AudioFile.mp4";
        public static string IOSAudioFile = "AudioFile.wav";
        public static string AndroidAudioFilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + AndroidAudioFile;
        public static string IOSAudioFilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + IOSAudioFile;
    }
  }
