// Stand-in for Microsoft XNA Framework 3.1: the graphics device, render states, effects, models,
// textures, vertex data and sprite drawing, with XNA 3.1's names and the members the game calls.
// There is no renderer: drawing calls are accepted and do nothing, except that the strings a frame
// draws with SpriteBatch.DrawString are kept, so that the console can print them (see Game.cs).
// Loaded art is a blank placeholder: textures are 64 x 64, a SpriteFont has fixed glyph metrics, an
// Effect answers any parameter and technique name and has one pass, a Model has one mesh and part.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add, ReverseSubtract }
    public enum BufferUsage { None, WriteOnly }
    public enum CompareFunction { Always, Greater }
    public enum CullMode { None, CullCounterClockwiseFace }
    public enum PrimitiveType { LineList, TriangleList }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteEffects { None, FlipHorizontally }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SurfaceFormat { Color, Alpha8, HalfVector2, NormalizedByte4, Rgba1010102 }
    public enum TextureAddressMode { Wrap, Clamp, Border }
    public enum TextureFilter { Linear }
    public enum TextureUsage { None, Linear }
    public enum VertexElementFormat { Vector2 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class Viewport
    {
        internal Viewport(int width, int height) { Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public SurfaceFormat BackBufferFormat { get { return SurfaceFormat.Color; } }
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public bool AlphaTestEnable { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public CullMode CullMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool PointSpriteEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
        public Blend SourceBlend { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
        public Color BorderColor { get; set; }
        public TextureFilter MagFilter { get; set; }
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MipFilter { get; set; }
        public int MaxMipLevel { get; set; }
        public float MipMapLevelOfDetailBias { get; set; }
    }

    // The device's collections and an effect's parameters and techniques keep nothing that is read
    // back, so each answers every index or name with one object.
    public class SamplerStateCollection
    {
        SamplerState state = new SamplerState();
        public SamplerState this[int index] { get { return state; } }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride) { }
    }

    public class VertexStreamCollection
    {
        VertexStream stream = new VertexStream();
        public VertexStream this[int index] { get { return stream; } }
    }

    public class GraphicsDevice
    {
        PresentationParameters presentation = new PresentationParameters();

        internal GraphicsDevice(int width, int height)
        {
            presentation.BackBufferWidth = width;
            presentation.BackBufferHeight = height;
            Viewport = new Viewport(width, height);
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Vertices = new VertexStreamCollection();
        }

        public Viewport Viewport { get; private set; }
        public PresentationParameters PresentationParameters { get { return presentation; } }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }

        public void Clear(Color color) { }
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) { }
        public void ResolveBackBuffer(ResolveTexture2D destination) { }
    }

    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D(int width, int height) { Width = width; Height = height; }
        /// <summary>
        /// The device, level count, usage and format are ignored, so any format is accepted and
        /// nothing is allocated; only the size is kept for Width and Height.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(width, height) { }
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Nothing is stored and the array's length is not checked; XNA copies the data into the
        /// texture and throws ArgumentException when the length does not fit it.
        /// </summary>
        public void SetData<T>(T[] data) { }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height) { }
    }

    public class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height) { }
    }

    public class Texture3D : Texture
    {
        internal Texture3D() { }
        public Texture3D(GraphicsDevice graphicsDevice, int width, int height, int depth, int numberLevels, TextureUsage usage, SurfaceFormat format) { }
        public void SetData<T>(T[] data) { }
    }

    public class VertexBuffer
    {
        internal VertexBuffer() { }
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) { }
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, BufferUsage usage) { }
        public void SetData<T>(T[] data) { }
    }

    public class IndexBuffer
    {
        internal IndexBuffer() { }
    }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;
        public VertexPositionColorTexture(Vector3 position, Color color, Vector2 textureCoordinate)
        {
            Position = position; Color = color; TextureCoordinate = textureCoordinate;
        }
        /// <summary>
        /// VertexElements is empty here, where XNA lists the position, color and texture-coordinate
        /// elements; SizeInBytes matches XNA's 12 + 4 + 8 bytes.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[0];
        public const int SizeInBytes = 24;
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate) { Position = position; TextureCoordinate = textureCoordinate; }
        /// <summary>
        /// As above, VertexElements is empty where XNA lists both elements; 20 is XNA's 12 + 8
        /// bytes.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[0];
        public const int SizeInBytes = 20;
    }

    public class EffectParameter
    {
        public void SetValue(bool value) { }
        public void SetValue(int value) { }
        public void SetValue(float value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Vector3 value) { }
        public void SetValue(Vector4 value) { }
        public void SetValue(Matrix value) { }
        public void SetValue(Texture value) { }
        public void SetValue(Vector2[] value) { }
        public void SetValue(Vector3[] value) { }
        public void SetValue(Vector4[] value) { }
    }

    public class EffectParameterCollection
    {
        EffectParameter parameter = new EffectParameter();
        /// <summary>
        /// A name the effect lacks still gives the shared parameter, where XNA gives null, so a
        /// null check made to detect a missing parameter never fires here.
        /// </summary>
        public EffectParameter this[string name] { get { return parameter; } }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectPassCollection
    {
        EffectPass pass = new EffectPass();
        public EffectPass this[int index] { get { if (index != 0) throw new ArgumentOutOfRangeException("index"); return pass; } }
    }

    public class EffectTechnique
    {
        internal EffectTechnique() { Passes = new EffectPassCollection(); }
        public EffectPassCollection Passes { get; private set; }
    }

    public class EffectTechniqueCollection
    {
        EffectTechnique technique = new EffectTechnique();
        /// <summary>
        /// Likewise any technique name answers, where XNA gives null for a name the effect does not
        /// have.
        /// </summary>
        public EffectTechnique this[string name] { get { return technique; } }
        public EffectTechnique this[int index] { get { return technique; } }
    }

    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
            CurrentTechnique = Techniques[0];
        }
        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }
        public void Begin() { }
        public void Begin(SaveStateMode saveStateMode) { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect() { }
        public Matrix World { get; set; }
    }

    public class ModelMeshPart
    {
        internal ModelMeshPart() { }
        public Effect Effect { get; set; }
        /// <summary>
        /// Every count and offset is zero and the declaration null, so a draw built from these
        /// values draws nothing; XNA gives the part's values from the loaded model.
        /// </summary>
        public int BaseVertex { get { return 0; } }
        public int NumVertices { get { return 0; } }
        public int PrimitiveCount { get { return 0; } }
        public int StartIndex { get { return 0; } }
        public int VertexStride { get { return 0; } }
        public VertexDeclaration VertexDeclaration { get { return null; } }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }

    public class ModelMesh
    {
        internal ModelMesh()
        {
            ModelMeshPart part = new ModelMeshPart();
            part.Effect = new BasicEffect();
            MeshParts = new ModelMeshPartCollection(new ModelMeshPart[] { part });
            Effects = new ModelEffectCollection(new Effect[] { part.Effect });
            IndexBuffer = new IndexBuffer();
            VertexBuffer = new VertexBuffer();
        }
        public ModelMeshPartCollection MeshParts { get; private set; }
        public ModelEffectCollection Effects { get; private set; }
        public IndexBuffer IndexBuffer { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public void Draw() { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public class Model
    {
        internal Model() { Meshes = new ModelMeshCollection(new ModelMesh[] { new ModelMesh() }); }
        public ModelMeshCollection Meshes { get; private set; }
    }

    public class SpriteFont
    {
        internal const int GlyphWidth = 16;
        internal SpriteFont() { }
        public int LineSpacing { get { return 32; } }
        public Vector2 MeasureString(string text) { return Measure(text); }
        public Vector2 MeasureString(StringBuilder text) { return Measure(text.ToString()); }
        /// <summary>
        /// Every character counts 16 wide, so the two lines "ab" and "cde" measure 3 x 16 = 48 by 2
        /// x 32 = 64; XNA uses each glyph's own width and throws for a character the font lacks
        /// unless a DefaultCharacter is set.
        /// </summary>
        Vector2 Measure(string text)
        {
            string[] lines = text.Split('\n');
            int widest = 0;
            foreach (string line in lines) widest = Math.Max(widest, line.TrimEnd('\r').Length);
            return new Vector2(widest * GlyphWidth, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        // The strings drawn in the frame being drawn, and in the last frame drawn.
        internal static List<string> DrawingFrame = new List<string>();
        internal static List<string> LastDrawnFrame = new List<string>();

        /// <summary>
        /// Called by Game.Tick after Draw; swapping in a fresh list keeps LastDrawnFrame whole
        /// until the next frame ends. XNA's SpriteBatch has no such member.
        /// </summary>
        internal static void EndFrame()
        {
            LastDrawnFrame = DrawingFrame;
            DrawingFrame = new List<string>();
        }

        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        /// <summary>
        /// Begin and End track nothing, so a second Begin, an End without Begin or a draw outside
        /// them is accepted; XNA throws InvalidOperationException for these.
        /// </summary>
        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { DrawingFrame.Add(text); }
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawingFrame.Add(text);
        }
        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawingFrame.Add(text.ToString());
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    // Packed texel formats: they only feed Texture2D.SetData, which draws nothing here; Rgba1010102's
    // packed value is read by the game, so it packs for real.
    public struct Alpha8
    {
        public Alpha8(float alpha) { }
    }

    public struct HalfVector2
    {
        public HalfVector2(float x, float y) { }
    }

    public struct NormalizedByte4
    {
        public NormalizedByte4(Vector4 vector) { }
    }

    public struct Short2
    {
        public Short2(Vector2 vector) { }
    }

    public struct Rgba1010102
    {
        uint packed;
        public Rgba1010102(float x, float y, float z, float w)
        {
            packed = Pack(x, 1023) | (Pack(y, 1023) << 10) | (Pack(z, 1023) << 20) | (Pack(w, 3) << 30);
        }
        static uint Pack(float value, float max) { return (uint)Math.Round(MathHelper.Clamp(value, 0, 1) * max); }
        public uint PackedValue { get { return packed; } }
    }
}
