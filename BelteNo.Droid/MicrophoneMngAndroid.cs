using System;
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using Java.IO;

namespace BelteNo.Droid
{

    /// <summary>
    /// Records the microphone to the single path in GlobalVariables.AndroidAudioFilePath; each new
    /// recording replaces the last one.
    /// </summary>
    public class MicrophoneMngAndroid : IMicrophoneMng
    {
        private string filePath = GlobalVariables.AndroidAudioFilePath;

        private Android.Media.MediaRecorder recorder;
        private MediaPlayer player;

        void IMicrophoneMng.StartRecording()
        {
            try
            {
                // If it alreadt exist, delete the file
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                // Create a new dedicate Media Recorder for each record, otherwise if you have many save files
                // you won't be able to open or save file if the old recordings are not disposed
                if (recorder == null)
                {
                    recorder = new Android.Media.MediaRecorder();
                }
                else
                {
                    // Reset puts a reused recorder back in its initial state so the source, format
                    // and encoder can be set again.
                    recorder.Reset();
                }

                // configure the recorder
                recorder.SetAudioSource(Android.Media.AudioSource.Mic);
                // WAVE format is not supported on Android
                recorder.SetOutputFormat(Android.Media.OutputFormat.Mpeg4);
                // Source, output format, encoder and output file must be set in this order, before
                // Prepare.
                recorder.SetAudioEncoder(Android.Media.AudioEncoder.AmrNb);
                recorder.SetOutputFile(filePath);

                // Start recording
                recorder.Prepare();
                recorder.Start();

            }
            catch (Exception ex)
            {
                // Any failure here is only logged, so callers get no sign that recording did not
                // start.
                System.Console.Out.WriteLine(ex.StackTrace);
            }
        }

        void IMicrophoneMng.StopRecording()
        {
            // Stop without a recording in progress, e.g. after StartRecording failed, throws; that
            // is only logged, and since recorder is nulled afterwards, a second call is a no-op.
            if (recorder != null)
            {
                try
                {
                    recorder.Stop();
                }
                catch (Exception ex)
                {
                    System.Console.Out.WriteLine(ex.StackTrace);
                }
                recorder.Release();
                // Released recorders cannot be reused, so the next StartRecording builds a new
                // one.
                recorder = null;
            }
        }

        async Task IMicrophoneMng.PlayRecordedAudio()
        {
            await StartPlayerAsync();
        }

        public async Task StartPlayerAsync()
        {
            try
            {
                if (player == null)
                {
                    player = new MediaPlayer();                    
                }
                else
                {
                    // Reset lets the same player take a new data source for every playback.
                    player.Reset();
                }

                Java.IO.File file = new Java.IO.File(filePath);
                // The player reads through this stream's file descriptor, so the stream must stay
                // open until Prepare has run.
                FileInputStream fis = new FileInputStream(file);
                await player.SetDataSourceAsync(fis.FD);
                player.Prepare();
                fis.Close();
                player.Start();
            }
            catch (Exception ex)
            {
                System.Console.Out.WriteLine(ex.StackTrace);
            }
        }

        void IMicrophoneMng.DeleteRecordedAudio()
        {
            try
            {
                // If it already exist, delete the file
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                System.Console.Out.WriteLine(ex.StackTrace);
            }
        }
    }
}
