// Stand-in for the Microsoft XNA Framework 3.1 content build: the host step that loads an importer
// plug-in assembly, finds the importer for a source file's extension and the writer for the imported
// type by their attributes, and writes the .xnb that the stand-in's ContentManager reads: the name
// that the writer's GetRuntimeReader gives, then what its Write wrote.
// Usage: dotnet Microsoft.Xna.Framework.Content.Pipeline.dll <plug-in.dll> <source> <output.xnb>
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    public static class ContentBuild
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: <plug-in.dll> <source> <output.xnb>");
                return 2;
            }
            Build(args[0], args[1], args[2]);
            return 0;
        }

        public static void Build(string plugInPath, string sourcePath, string outputPath)
        {
            Assembly plugIn = Assembly.LoadFrom(Path.GetFullPath(plugInPath));
            string extension = Path.GetExtension(sourcePath);
            object imported = null;
            foreach (Type type in plugIn.GetTypes())
            {
                ContentImporterAttribute attribute = (ContentImporterAttribute)Attribute.GetCustomAttribute(type, typeof(ContentImporterAttribute));
                if (attribute == null || !Array.Exists(attribute.FileExtensions,
                        e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
                    continue;
                object importer = Activator.CreateInstance(type, true);
                imported = type.GetMethod("Import").Invoke(importer, new object[] { sourcePath, new ContentImporterContext() });
                break;
            }
            if (imported == null)
                throw new InvalidOperationException("No importer for " + extension + " files in " + plugInPath);
            foreach (Type type in plugIn.GetTypes())
            {
                if (!Attribute.IsDefined(type, typeof(ContentTypeWriterAttribute))) continue;
                ContentTypeWriter writer = (ContentTypeWriter)Activator.CreateInstance(type, true);
                if (!writer.TargetType.IsInstanceOfType(imported)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outputPath)));
                using (ContentWriter output = new ContentWriter(File.Create(outputPath)))
                {
                    output.Write(writer.GetRuntimeReader(TargetPlatform.Windows));
                    writer.WriteObject(output, imported);
                }
                return;
            }
            throw new InvalidOperationException("No writer for " + imported.GetType() + " in " + plugInPath);
        }
    }
}
