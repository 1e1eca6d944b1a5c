/*
 * Page that greets the user by the shared username, shows a fixed version string chosen by runtime
 * platform, and on logout deletes the file at the shared path before making a new login page the
 * app's main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelteNo
{	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModificaCredenziali : ContentPage
	{
        public ModificaCredenziali ()
		{
            InitializeComponent();

          
            benvenuto.Text = "Benvenuto " + GlobalVariables.username + ",";
            versione.Text = "La versione della tua app è :";

            // On any platform other than iOS or Android, n_vers keeps whatever text
            // InitializeComponent gave it.
            if(Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                n_vers.Text = "2.4";
            }

            else if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                n_vers.Text = "6";

            }

		}

        public void Logout(object sender, EventArgs e)
        {
            
            System.IO.File.Delete(GlobalVariables.filePath);
            Application.Current.MainPage = new Login();
        }

       
	}
}
