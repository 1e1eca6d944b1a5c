/*
 * Opens a file in another app on the device. The code copies the file's bytes to a fixed name in
 * external storage, picks a MIME type from the extension, and sends a view intent for a file Uri
 * to that copy. On Android 7.0 and later it first relaxes the VM policy so the file Uri can be
 * handed out, and it wraps the intent in a chooser. When no app accepts the intent, a toast is
 * shown instead.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using Java.IO;

namespace BelteNo.Droid
{
    public class IPDFMngAndroid : IPDFMng
    {
        void IPDFMng.OpenFile(String filePath, String pdfname)
        {
            // The whole file is read into memory before it is written to the copy.
            Byte[] bytes = System.IO.File.ReadAllBytes(filePath);
            String path, file_type = "";

            switch (Path.GetExtension(filePath).ToLower())
            {
                case ".doc":
                case ".docx":
                    file_type = "application/msword";
                    break;
                case ".pdf":
                    file_type = "application/pdf";
                    break;
                case ".xls":
                case ".xlsx":
                    file_type = "application/vnd.ms-excel";
                    break;
                case ".jpg":
                case ".jpeg":
                    file_type = "image/jpeg";
                    break;
                case ".png":
                    file_type = "image/png";
                    break;
                default:
                    file_type = "*/*";
                    break;
            }

            // Always copies to "report" plus the original extension in external storage,
            // overwriting the previous copy with that extension.
            path = Android.OS.Environment.ExternalStorageDirectory.Path + "/report" + Path.GetExtension(filePath);

            System.IO.File.WriteAllBytes(path, bytes);

            Java.IO.File file = new Java.IO.File(path);

            // The copy is made readable because the viewer opens it from another app.
            file.SetReadable(true);

            Android.Net.Uri uri = Android.Net.Uri.FromFile(file);

            Intent intent = new Intent(Intent.ActionView);

            intent.SetDataAndType(uri, file_type);

            // NewTask is needed because the activity is started from the application context, not
            // from an activity.
            intent.SetFlags(ActivityFlags.NewDocument | ActivityFlags.NewTask);

            // Android 7.0+ nougat neccessary to open files
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                Android.OS.StrictMode.VmPolicy.Builder b = new Android.OS.StrictMode.VmPolicy.Builder();
                Android.OS.StrictMode.SetVmPolicy(b.Build());
            }

            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    Application.Context.StartActivity(Intent.CreateChooser(intent, "View PDF").SetFlags(ActivityFlags.NewTask));
                }
                else
                {
                    Application.Context.StartActivity(intent);
                }
            }
            catch (Exception)
            {
                // Reached when no installed app handles the intent; the user sees a short warning
                // instead of a crash.
                Toast.MakeText(Android.App.Application.Context, "Non c'è un reader di default per la gestione di questo file", ToastLength.Short).Show();
            }
        }
    }
}
