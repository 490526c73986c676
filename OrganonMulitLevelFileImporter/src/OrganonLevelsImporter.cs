/*
 * Brings .orm level files into the XNA content pipeline. The importer builds a LevelManager from
 * the file, and the writer serializes that object into compiled content. The writer also names the
 * runtime type and reader that load it back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using LevelManagerAndORMReader;
using System.IO;

namespace OrganonMulitLevelFileImporter
{
    [ContentImporter(".orm", DisplayName = "Organon Levels Importer", DefaultProcessor = "")]
    class PSImporter : ContentImporter<LevelManager>
    {
        public override LevelManager Import(string filename, ContentImporterContext context)
        {
            LevelManager lvlManager = new LevelManager();
            // Loading reads straight from the path the pipeline passes in.
            lvlManager.LoadLevelFromMegaFileStream(filename);
            
            return lvlManager;
        }
    }

    [ContentTypeWriter]
    class PSWriter : ContentTypeWriter<LevelManager>
    {
        protected override void Write(ContentWriter output, LevelManager value)
        {
            // Serialization is left entirely to LevelManager, so its output must match what the
            // reader named below expects.
            value.SaveLevelToMegaFileContentWriter(output);
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
		{
			return typeof(LevelManager).AssemblyQualifiedName;
		}		

		public override string GetRuntimeReader(TargetPlatform targetPlatform)
		{
			// The reader is given by its assembly-qualified name as a string. Renaming that class
			// or its assembly means this string must change too.
			return "LevelManagerAndORMReader.PSReader, OrganonORMReaderPC, Version=1.0.0.0, Culture=neutral";
		}
    }
}
