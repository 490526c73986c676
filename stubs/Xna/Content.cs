// Stand-in for Microsoft XNA Framework 3.1: ContentManager, ContentReader, ContentTypeReader<T> and
// ContentLoadException. Load<T> reads RootDirectory/name.xnb beside the program, as the stand-in's
// content build (stubs/Pipeline) writes it: the runtime reader's assembly-qualified name, then the
// bytes the writer wrote. The reader named there is created and run over a ContentReader.
// Art is not in the repo: textures, fonts, effects and models load as blank placeholders (Graphics.cs).
// ResourceContentManager loads the assets that a resource class holds, as the same placeholders.
using System;
using System.IO;
using System.Resources;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception inner) : base(message, inner) { }
    }

    public class ContentReader : BinaryReader
    {
        internal ContentReader(Stream input) : base(input) { }
    }

    public abstract class ContentTypeReader
    {
        internal abstract object ReadObject(ContentReader input);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected abstract T Read(ContentReader input, T existingInstance);
        internal override object ReadObject(ContentReader input) { return Read(input, default(T)); }
    }

    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        internal static object Placeholder(Type type)
        {
            if (type == typeof(Texture2D)) return new Texture2D(64, 64);
            if (type == typeof(Texture3D)) return new Texture3D();
            if (type == typeof(SpriteFont)) return new SpriteFont();
            if (type == typeof(Effect)) return new Effect();
            if (type == typeof(Model)) return new Model();
            return null;
        }

        public virtual T Load<T>(string assetName)
        {
            object placeholder = Placeholder(typeof(T));
            if (placeholder != null) return (T)placeholder;
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar) + ".xnb");
            if (!File.Exists(path))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", null);
            using (ContentReader input = new ContentReader(File.OpenRead(path)))
            {
                Type readerType = Type.GetType(input.ReadString(), true);
                ContentTypeReader reader = (ContentTypeReader)Activator.CreateInstance(readerType);
                return (T)reader.ReadObject(input);
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ResourceContentManager : ContentManager
    {
        ResourceManager resource;

        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resource) : base(serviceProvider)
        {
            this.resource = resource;
        }

        public override T Load<T>(string assetName)
        {
            object placeholder = Placeholder(typeof(T));
            if (resource.GetObject(assetName) == null || placeholder == null)
                throw new ContentLoadException("Error loading \"" + assetName + "\". Not found in " + resource.BaseName + ".", null);
            return (T)placeholder;
        }
    }
}
