/*
 * Android launch activity. After Xamarin.Forms is initialised, it registers the Android microphone
 * and PDF services with DependencyService and then loads the shared App, so both registrations
 * exist before App is constructed.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms;

namespace BelteNo.Droid
{
    [Activity(MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DependencyService.Register<IMicrophoneMng, MicrophoneMngAndroid>();
            DependencyService.Register<IPDFMng, IPDFMngAndroid>();
            LoadApplication(new App());
        }
    }
}
