// Stand-in for Plugin.Media (not served here): the camera takes its picture from the file that the
// setting CHATTOR_CAMERA names, saved as a new file under the options' Name; with no such file there
// is no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        static string Picture => Environment.GetEnvironmentVariable("CHATTOR_CAMERA");

        public bool IsCameraAvailable => File.Exists(Picture);
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!IsCameraAvailable)
                return Task.FromResult<MediaFile>(null);
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Chattor", "Pictures");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name);
            for (var i = 1; File.Exists(path); i++)
                path = Path.Combine(folder, $"{Path.GetFileNameWithoutExtension(options.Name)}_{i}{Path.GetExtension(options.Name)}");
            File.Copy(Picture, path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }
}
