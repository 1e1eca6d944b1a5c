// Stand-in for the Android API (Mono.Android), headless: only the members that the app's Android
// head calls. There is no device here: the microphone writes silence, the player reads the file, and
// what would reach the screen or another app is written to the console.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// Throws InvalidOperationException in this stub, whereas Android 9 throws
        /// AndroidRuntimeException for such a start. When it succeeds, this stub only prints the
        /// intent.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            // As on Android 9: outside an activity, an activity starts only in a new task.
            if (!(this is App.Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new InvalidOperationException("startActivity outside an activity needs FLAG_ACTIVITY_NEW_TASK");
            Console.WriteLine($"[intent] {intent}");
        }
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, NewDocument = 0x80000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly string action;
        Net.Uri data;
        string type;
        string title;
        Intent target;

        public Intent(string action) => this.action = action;

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            this.data = data;
            this.type = type;
            return this;
        }

        internal ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent("android.intent.action.CHOOSER") { target = target, title = title };

        public override string ToString() =>
            target != null ? $"{action} \"{title}\": {target}" : $"{action} {data} {type}";
    }
}

namespace Android.App
{
    public partial class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
    }

    public static class Application
    {
        public static Content.Context Context { get; } = new Content.Context();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text) => this.text = text;

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.Path);

        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { N = 24, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Android 9 (API 28) in this stub, whereas Android reports the device's own
            /// API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class StrictMode
    {
        public class VmPolicy
        {
            public class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }

        /// <summary>
        /// Empty body in this stub, so the policy is dropped. Android's StrictMode.setVmPolicy
        /// installs it for the whole process.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }
    }

    public static class Environment
    {
        /// <summary> The shared storage, a folder beside the app's own. </summary>
        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "sdcard")).FullName);
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short }

    public class Toast
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine($"[toast] {text}");
    }
}

namespace Android.Media
{
    public enum AudioSource { Mic }

    public enum OutputFormat { Mpeg4 }

    public enum AudioEncoder { AmrNb }

    /// <summary> The microphone's stand-in: silence at AMR-NB's 12.2 kbit/s, from Start to Stop, once the user has granted it. </summary>
    public class MediaRecorder
    {
        string outputFile;
        FileStream output;
        DateTime started;

        public void Reset() => outputFile = null;

        public void SetAudioSource(AudioSource source)
        {
            if (CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone).Result != PermissionStatus.Granted)
                throw new InvalidOperationException("setAudioSource failed: RECORD_AUDIO not granted");
        }

        public void SetOutputFormat(OutputFormat format) { }
        public void SetAudioEncoder(AudioEncoder encoder) { }
        public void SetOutputFile(string path) => outputFile = path;

        public void Prepare()
        {
            if (outputFile == null)
                throw new InvalidOperationException("no output file");
        }

        public void Start()
        {
            output = File.Create(outputFile);
            started = DateTime.UtcNow;
        }

        public void Stop()
        {
            if (output == null)
                throw new InvalidOperationException("not recording");
            var seconds = Math.Max(1, (DateTime.UtcNow - started).TotalSeconds);
            output.Write(new byte[(int)(seconds * 1525)]);
            output.Dispose();
            output = null;
        }

        public void Release() => output?.Dispose();
    }

    public class MediaPlayer
    {
        Java.IO.FileDescriptor source;
        byte[] sound;

        public void Reset() => sound = null;

        public Task SetDataSourceAsync(Java.IO.FileDescriptor fd)
        {
            source = fd;
            return Task.CompletedTask;
        }

        public void Prepare()
        {
            var buffer = new MemoryStream();
            source.Stream.CopyTo(buffer);
            sound = buffer.ToArray();
        }

        public void Start() => Console.WriteLine($"[player] playing {sound.Length} bytes");
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) => Path = path;

        public string Path { get; }

        /// <summary>
        /// In this stub this only reports whether the file exists and changes no permission. Java's
        /// File.setReadable sets the owner's read permission and returns whether that succeeded.
        /// </summary>
        public bool SetReadable(bool readable) => System.IO.File.Exists(Path);
    }

    public class FileDescriptor
    {
        internal FileDescriptor(Stream stream) => Stream = stream;

        internal Stream Stream { get; }
    }

    public class FileInputStream
    {
        public FileInputStream(File file) => FD = new FileDescriptor(System.IO.File.OpenRead(file.Path));

        public FileDescriptor FD { get; }

        public void Close() => FD.Stream.Dispose();
    }
}
