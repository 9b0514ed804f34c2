// Stand-in for the FFImageLoading library (FFImageLoading.*): image views keep the image path they are given; a load request puts its source into the target view at once (no download, no cache).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using FFImageLoading.Cache;
using FFImageLoading.Work;

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory = 0, Disk = 1, All = 2, None = 3 }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public bool FadeAnimationEnabled { get; set; } = true;
        public bool BitmapOptimizations { get; set; } = true;
        public TimeSpan DiskCacheDuration { get; set; } = TimeSpan.FromDays(30);
        public bool VerboseLogging { get; set; }
    }
}

namespace FFImageLoading.Work
{
    public enum ImageSource { Filepath = 0, Url = 1, ApplicationBundle = 2, CompiledResource = 3, Stream = 4, EmbeddedResource = 5 }
    public enum LoadingResult { MemoryCache = 0, DiskCache = 1, Internet = 2, ApplicationBundle = 3, CompiledResource = 4, Stream = 5, EmbeddedResource = 6, Failed = -1 }

    public class ImageInformation
    {
        public int CurrentWidth { get; set; }
        public int CurrentHeight { get; set; }
        public int OriginalWidth { get; set; }
        public int OriginalHeight { get; set; }
        public string Path { get; set; }
        public string Key { get; set; }
    }

    public class DataResolverResult
    {
        public DataResolverResult(Stream stream, LoadingResult loadingResult, ImageInformation imageInformation) { Stream = stream; LoadingResult = loadingResult; ImageInformation = imageInformation; }
        public Stream Stream { get; }
        public LoadingResult LoadingResult { get; }
        public ImageInformation ImageInformation { get; }
    }

    public interface IDataResolver
    {
        Task<DataResolverResult> Resolve(string identifier, TaskParameter parameters, CancellationToken token);
    }

    public interface ITransformation { string Key { get; } }

    public class ImageSourceBinding
    {
        public ImageSourceBinding(ImageSource imageSource, string path) { ImageSource = imageSource; Path = path; }
        public ImageSourceBinding(Func<CancellationToken, Task<Stream>> stream) { ImageSource = ImageSource.Stream; Stream = stream; Path = "Stream"; }
        public ImageSource ImageSource { get; }
        public string Path { get; }
        public Func<CancellationToken, Task<Stream>> Stream { get; }
    }

    // A load request: its source, and what to call when it is put into a view.
    public class TaskParameter
    {
        internal TaskParameter(ImageSource source, string path) { Source = source; Path = path; }
        public ImageSource Source { get; }
        public string Path { get; }
        public IDataResolver CustomDataResolver { get; private set; }
        public List<ITransformation> Transformations { get; } = new List<ITransformation>();
        internal Action<ImageInformation, LoadingResult> OnSuccess;
        internal Action<Exception> OnError;
        internal Action<IScheduledWork> OnFinish;
        public TaskParameter Success(Action<ImageInformation, LoadingResult> action) { OnSuccess = action; return this; }
        public TaskParameter Success(Action action) { OnSuccess = (i, r) => action(); return this; }
        public TaskParameter Error(Action<Exception> action) { OnError = action; return this; }
        public TaskParameter Finish(Action<IScheduledWork> action) { OnFinish = action; return this; }
        /// <summary>
        /// The resolver is stored but Into never asks it for data, unlike the library, which loads
        /// the image through a custom resolver when one is set.
        /// </summary>
        public TaskParameter WithCustomDataResolver(IDataResolver resolver = null) { CustomDataResolver = resolver; return this; }
        /// <summary>
        /// Transformations are only collected here and Into never applies them, while the library
        /// runs each one over the decoded bitmap.
        /// </summary>
        public TaskParameter Transform(ITransformation transformation) { Transformations.Add(transformation); return this; }
        public TaskParameter Transform(IEnumerable<ITransformation> transformations) { Transformations.AddRange(transformations); return this; }
        /// <summary>
        /// Width and height are ignored, so nothing is downsampled in this stub, unlike the
        /// library, which decodes the image at the requested size.
        /// </summary>
        public TaskParameter DownSample(int width = 0, int height = 0) => this;
        /// <summary>
        /// The cache type is ignored here, while the library records it to choose which caches the
        /// load reads and writes.
        /// </summary>
        public TaskParameter WithCache(CacheType cacheType) => this;
    }

    public interface IScheduledWork { bool IsCancelled { get; } void Cancel(); }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        Config.Configuration Config { get; }
        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);
        TaskParameter LoadFile(string filepath);
        TaskParameter LoadCompiledResource(string resourceName);
        TaskParameter LoadBase64String(string data);
        Task InvalidateCacheAsync(CacheType cacheType);
        Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();
        public Config.Configuration Config { get; } = new Config.Configuration();
        /// <summary>
        /// cacheDuration is ignored in this stub, unlike the library, which keeps it as the disk
        /// cache lifetime for that URL.
        /// </summary>
        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(ImageSource.Url, url);
        public TaskParameter LoadFile(string filepath) => new TaskParameter(ImageSource.Filepath, filepath);
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(ImageSource.CompiledResource, resourceName);
        public TaskParameter LoadBase64String(string data) => new TaskParameter(ImageSource.Stream, data);
        /// <summary>
        /// Nothing is cleared in this stub because it keeps no cache, while the library empties the
        /// memory or disk caches named by cacheType.
        /// </summary>
        public Task InvalidateCacheAsync(CacheType cacheType) => Task.CompletedTask;
        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false) => Task.CompletedTask;
    }

    public static class TaskParameterExtensions
    {
        // Puts the source into the view: a cached image view takes it as its ImagePath; a plain image view
        // shows the decoded bitmap (base64, file), the drawable of that name, or the URL. Then Success is called.
        public static IScheduledWork Into(this TaskParameter parameters, ImageView imageView)
        {
            var info = new ImageInformation { Path = parameters.Path, Key = parameters.Path };
            LoadingResult result;
            try
            {
                result = Put(parameters, imageView, info);
            }
            catch (Exception e)
            {
                parameters.OnError?.Invoke(e);
                var failed = new Work();
                parameters.OnFinish?.Invoke(failed);
                return failed;
            }
            // Success and Finish run before Into returns, whereas the library loads in the
            // background and calls them later.
            parameters.OnSuccess?.Invoke(info, result);
            var work = new Work();
            parameters.OnFinish?.Invoke(work);
            return work;
        }

        // Loads after the caller has gone on (on the host's main loop), as the library's loading does.
        public static async Task<IScheduledWork> IntoAsync(this TaskParameter parameters, ImageView imageView)
        {
            await Task.Yield();
            return Into(parameters, imageView);
        }

        static LoadingResult Put(TaskParameter p, ImageView view, ImageInformation info)
        {
            Bitmap bitmap = null;
            switch (p.Source)
            {
                case ImageSource.Stream:
                    var data = p.Path ?? "";
                    int comma = data.IndexOf(',');
                    var bytes = Convert.FromBase64String(comma >= 0 ? data.Substring(comma + 1) : data);
                    bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                    break;
                case ImageSource.Filepath:
                    bitmap = BitmapFactory.DecodeFile(p.Path);
                    break;
            }
            if (bitmap != null) { info.CurrentWidth = info.OriginalWidth = bitmap.Width; info.CurrentHeight = info.OriginalHeight = bitmap.Height; }
            if (view is Cross.MvxCachedImageView cached) cached.Loaded(p.Path, bitmap);
            else if (bitmap != null) view.SetImageBitmap(bitmap);
            else if (p.Source == ImageSource.CompiledResource)
            {
                var name = System.IO.Path.GetFileNameWithoutExtension(p.Path);
                var id = view.Resources.GetIdentifier(name, "drawable", null);
                if (id != 0) view.SetImageResource(id); else view.SetImageURI(Android.Net.Uri.Parse(p.Path));
            }
            else view.SetImageURI(Android.Net.Uri.Parse(p.Path));
            return p.Source switch { ImageSource.Url => LoadingResult.Internet, ImageSource.CompiledResource => LoadingResult.CompiledResource, ImageSource.Filepath => LoadingResult.DiskCache, _ => LoadingResult.Stream };
        }

        /// <summary>
        /// This work is never cancelled and Cancel does nothing, unlike the library's scheduled
        /// work, which stops a pending load.
        /// </summary>
        sealed class Work : IScheduledWork { public bool IsCancelled => false; public void Cancel() { } }
    }
}

namespace FFImageLoading.DataResolvers
{
    // Resolvers are only asked by the loading pipeline, which this stand-in does not run; asked directly,
    // they hand back what they can read locally (files and the app's raw/drawable folders), else nothing.
    public class UrlDataResolver : IDataResolver
    {
        public UrlDataResolver(Config.Configuration configuration) { Configuration = configuration; }
        protected Config.Configuration Configuration { get; }
        public virtual Task<DataResolverResult> Resolve(string identifier, TaskParameter parameters, CancellationToken token) =>
            Task.FromResult(new DataResolverResult(Stream.Null, LoadingResult.Internet, new ImageInformation { Path = identifier }));
    }

    public class ResourceDataResolver : IDataResolver
    {
        public virtual Task<DataResolverResult> Resolve(string identifier, TaskParameter parameters, CancellationToken token)
        {
            var res = Android.Content.Res.Resources.Shared;
            var path = res.FindFile("drawable", System.IO.Path.GetFileNameWithoutExtension(identifier));
            Stream s = path == null ? Stream.Null : File.OpenRead(path);
            return Task.FromResult(new DataResolverResult(s, LoadingResult.CompiledResource, new ImageInformation { Path = identifier }));
        }
    }
}

namespace FFImageLoading.Svg.Platform
{
    public class SvgDataResolver : DataResolvers.ResourceDataResolver
    {
        public SvgDataResolver(int width = 0, int height = 0, bool useDipUnits = true) { VectorWidth = width; VectorHeight = height; }
        public int VectorWidth { get; }
        public int VectorHeight { get; }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}

namespace FFImageLoading.Views { internal static class NamespaceMarker { } }

namespace FFImageLoading.Cross
{
    // Keeps ImagePath; setting it asks the subclass hooks for a source binding and the load set-up, as the library does.
    public class MvxCachedImageView : ImageView
    {
        string imagePath;
        public MvxCachedImageView(Context context) : base(context) { }
        public MvxCachedImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MvxCachedImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string ImagePath
        {
            get => imagePath;
            set
            {
                if (imagePath == value) return;
                imagePath = value;
                if (string.IsNullOrEmpty(value)) { SetImageBitmap(null); return; }
                var binding = GetImageSourceBinding(value, null);
                if (binding == null) return;
                var loader = new TaskParameter(binding.ImageSource, binding.Path);
                SetupOnBeforeImageLoading(loader);
                // URL sources are bound but never loaded here, so the view keeps its previous
                // image, unlike the library, which downloads and shows them.
                if (binding.ImageSource != ImageSource.Url) loader.Into(this);
            }
        }
        // The path last put into it and the bitmap it decoded to (null for a URL or a resource).
        public string LoadedPath { get; private set; }
        public Bitmap LoadedBitmap { get; private set; }
        internal void Loaded(string path, Bitmap bitmap) { LoadedPath = path; LoadedBitmap = bitmap; if (imagePath != path) imagePath = path; }

        public CacheType CacheType { get; set; }
        public TimeSpan? CacheDuration { get; set; }
        public bool FadeAnimationEnabled { get; set; }
        public bool TransformPlaceholders { get; set; }
        public bool? BitmapOptimizations { get; set; }
        public double DownsampleWidth { get; set; }
        public double DownsampleHeight { get; set; }
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
        public IDataResolver CustomDataResolver { get; set; }
        public string LoadingPlaceholderImagePath { get; set; }
        public string ErrorPlaceholderImagePath { get; set; }

        protected virtual ImageSourceBinding GetImageSourceBinding(string imagePath, Func<CancellationToken, Task<Stream>> imageStream)
        {
            if (imageStream != null) return new ImageSourceBinding(imageStream);
            if (string.IsNullOrWhiteSpace(imagePath)) return null;
            if (imagePath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || imagePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return new ImageSourceBinding(ImageSource.Url, imagePath);
            if (imagePath.StartsWith("data:", StringComparison.OrdinalIgnoreCase)) return new ImageSourceBinding(ImageSource.Stream, imagePath);
            if (imagePath.StartsWith("/") || imagePath.StartsWith("file://")) return new ImageSourceBinding(ImageSource.Filepath, imagePath.Replace("file://", ""));
            return new ImageSourceBinding(ImageSource.CompiledResource, imagePath);
        }

        protected virtual void SetupOnBeforeImageLoading(TaskParameter imageLoader)
        {
            if (CustomDataResolver != null) imageLoader.WithCustomDataResolver(CustomDataResolver);
            if (Transformations != null) imageLoader.Transform(Transformations);
        }
    }

    public class MvxSvgCachedImageView : MvxCachedImageView
    {
        public MvxSvgCachedImageView(Context context) : base(context) { }
        public MvxSvgCachedImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MvxSvgCachedImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
