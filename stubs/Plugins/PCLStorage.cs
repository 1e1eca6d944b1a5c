// Stand-in for PCLStorage (not served by any registry here): real files in the app's local folder,
// with only the members the app calls.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption { ReplaceExisting }

    public enum FileAccess { ReadAndWrite }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFolder
    {
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();

        /// <summary> The app's private files folder, as on a device. </summary>
        public IFolder LocalStorage { get; } = new Folder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

        class Folder : IFolder
        {
            readonly string path;

            public Folder(string path) => this.path = path;

            public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
            {
                var file = new File(System.IO.Path.Combine(path, desiredName));
                System.IO.File.WriteAllBytes(file.Path, new byte[0]);
                return Task.FromResult<IFile>(file);
            }
        }

        class File : IFile
        {
            public File(string path) => Path = path;

            public string Path { get; }

            public Task<Stream> OpenAsync(FileAccess fileAccess) =>
                Task.FromResult<Stream>(new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
        }
    }
}
