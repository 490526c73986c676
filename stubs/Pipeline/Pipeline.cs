// Stand-in for the Microsoft XNA Framework 3.1 content pipeline: the importer and writer base types
// and attributes that a pipeline plug-in derives from, with the members the plug-ins call.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    /// <summary>
    /// Only Windows here, whereas XNA 3.1 also lists Xbox360 and Zune.
    /// </summary>
    public enum TargetPlatform { Windows }

    /// <summary>
    /// Empty in this stub, unlike XNA, whose context gives the importer a Logger and AddDependency.
    /// </summary>
    public class ContentImporterContext { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ContentImporterAttribute : Attribute
    {
        string[] fileExtensions;

        public ContentImporterAttribute(params string[] fileExtensions) { this.fileExtensions = fileExtensions; }
        internal string[] FileExtensions { get { return fileExtensions; } }
        public string DisplayName { get; set; }
        public string DefaultProcessor { get; set; }
    }

    public abstract class ContentImporter<T>
    {
        public abstract T Import(string filename, ContentImporterContext context);
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentTypeWriterAttribute : Attribute { }

    public class ContentWriter : BinaryWriter
    {
        internal ContentWriter(Stream output) : base(output) { }
    }

    public abstract class ContentTypeWriter
    {
        internal abstract Type TargetType { get; }
        internal abstract void WriteObject(ContentWriter output, object value);
        public abstract string GetRuntimeReader(TargetPlatform targetPlatform);
        public virtual string GetRuntimeType(TargetPlatform targetPlatform) { return TargetType.AssemblyQualifiedName; }
    }

    public abstract class ContentTypeWriter<T> : ContentTypeWriter
    {
        protected abstract void Write(ContentWriter output, T value);
        internal override Type TargetType { get { return typeof(T); } }
        internal override void WriteObject(ContentWriter output, object value) { Write(output, (T)value); }
    }
}
