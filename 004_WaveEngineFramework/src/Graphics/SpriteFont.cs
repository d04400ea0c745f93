using System;
using System.Collections.Generic;
using System.Linq;
using WaveEngine.Common;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Graphics;
using System.IO;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Represents a bitmap font that uses textures to draw characters
    /// </summary>
    public sealed class SpriteFont : ILoadable<GraphicsDevice>
    {
        /// <summary>
        /// The texture containing the font characters.
        /// </summary>
        private Texture2D fontTexture;

        /// <summary>
        /// Position and size of each character in the texture.
        /// </summary>
        private Rectangle[] glyphs;

        /// <summary>
        /// Cropping for each character.
        /// </summary>
        private Rectangle[] cropping;

        /// <summary>
        /// Kerning information for each character.
        /// </summary>
        private Vector3[] kerning;

        /// <summary>
        /// Character to index mapping class.
        /// </summary>
        private char[] characterMap;

        /// <summary>
        /// Distance between two consecutive lines.
        /// </summary>
        private int lineSpacing;

        /// <summary>
        /// Spacing between two characters.
        /// </summary>
        private float spacing;

        /// <summary>
        /// Default character.
        /// </summary>
        private char? defaultCharacter;

        /// <summary>
        /// The cached index for measure string
        /// </summary>
        private Dictionary<char, int> cachedIndex;

        /// <summary>
        /// Gets or sets the asset path.
        /// </summary>
        /// <value>
        /// The asset path.
        /// </value>
        public string AssetPath
        {
            get;
            set;
        }

        /// <summary>
        /// Reader version number. Used by content loader to ensure that the correct
        /// ILoadable implementation will read the corresponding asset data.
        /// </summary>
        public Version ReaderVersion
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Gets texture containing the font characters.
        /// </summary>
        /// <value>
        /// Texture containing the font characters.
        /// </value>
        public Texture2D FontTexture
        {
            get
            {
                return this.fontTexture;
            }
        }

        /// <summary>
        /// Gets distance between two consecutive lines of text.
        /// </summary>
        /// <value>
        /// Distance between two consecutive lines of text.
        /// </value>
        public int LineSpacing
        {
            get
            {
                return this.lineSpacing;
            }
        }

        /// <summary>
        /// Gets spacing between two characters.
        /// </summary>
        /// <value>
        /// Spacing between two characters.
        /// </value>
        public float Spacing
        {
            get
            {
                return this.spacing;
            }
        }

        /// <summary>
        /// Gets position and size of each character in the texture.
        /// </summary>
        /// <value>
        /// Position and size of each character in the texture.
        /// </value>
        public Rectangle[] Glyphs
        {
            get
            {
                return this.glyphs;
            }
        }

        /// <summary>
        /// Gets cropping for each character.
        /// </summary>
        /// <value>
        /// Cropping for each character.
        /// </value>
        public Rectangle[] Cropping
        {
            get
            {
                return this.cropping;
            }
        }

        /// <summary>
        /// Gets kerning information for each character.
        /// </summary>
        /// <value>
        /// Kerning information for each character.
        /// </value>
        public Vector3[] Kerning
        {
            get
            {
                return this.kerning;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteFont"/> class.
        /// </summary>
        public SpriteFont()
        {
            // The texture object exists before Load, and Load fills in its dimensions, format and
            // single mip level.
            this.fontTexture = new Texture2D();
            this.cachedIndex = new Dictionary<char, int>();
        }

        /// <summary>
        /// Load the asset data
        /// </summary>
        /// <param name="graphicsDevice">The graphics device</param>
        /// <param name="stream">Stream for reading data from.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                this.fontTexture.Graphics = graphicsDevice;
                // The stream order is width, height, format, bitmap length and bytes, then glyphs,
                // cropping, character map, line spacing, spacing, kerning, and an optional default
                // character. Reordering any read breaks existing font files.
                this.fontTexture.Width = reader.ReadInt32();
                this.fontTexture.Height = reader.ReadInt32();
                this.fontTexture.Format = (PixelFormat)reader.ReadInt32();
                this.fontTexture.Levels = 1;
                int bitmapLength = reader.ReadInt32();
                this.fontTexture.Data = new byte[1][][];
                this.fontTexture.Data[0] = new byte[1][];
                this.fontTexture.Data[0][0] = reader.ReadBytes(bitmapLength);

                // The texture is uploaded before the glyph tables are read, so a stream that fails
                // after this point leaves an uploaded texture with incomplete tables.
                graphicsDevice.Textures.UploadTexture(this.fontTexture);
                int glyphCount = reader.ReadInt32();
                this.glyphs = new Rectangle[glyphCount];
                for (int i = 0; i < glyphCount; i++)
                {
                    this.glyphs[i] = reader.ReadRectangle();
                }

                int croppingCount = reader.ReadInt32();
                this.cropping = new Rectangle[croppingCount];
                for (int i = 0; i < croppingCount; i++)
                {
                    this.cropping[i] = reader.ReadRectangle();
                }

                int characterMapCount = reader.ReadInt32();
                this.characterMap = new char[characterMapCount];
                for (int i = 0; i < characterMapCount; i++)
                {
                    this.characterMap[i] = reader.ReadChar();
                }

                this.lineSpacing = reader.ReadInt32();
                this.spacing = reader.ReadSingle();
                int kerningCount = reader.ReadInt32();
                this.kerning = new Vector3[kerningCount];
                for (int i = 0; i < kerningCount; i++)
                {
                    this.kerning[i] = reader.ReadVector3();
                }

                bool hasDefaultCharacter = reader.ReadBoolean();
                if (hasDefaultCharacter)
                {
                    this.defaultCharacter = reader.ReadChar();
                }
            }
        }

        /// <summary>
        /// Unload the asset. This operation is metaphoric. When finish, data object may be null.
        /// </summary>
        public void Unload()
        {
            this.fontTexture.Unload();
            this.glyphs = null;
            this.cropping = null;
            this.kerning = null;
        }

        /// <summary>
        /// Gets index to character map for a given character.
        /// </summary>
        /// <param name="character">Character to obtain index.</param>
        /// <returns>Index.</returns>
        public int GetIndexForCharacter(char character)
        {
            // Only characters found in the map are cached. Misses repeat the linear search each
            // time.
            if (this.cachedIndex.ContainsKey(character))
            {
                return this.cachedIndex[character];
            }

            for (int i = 0; i < this.characterMap.Length; i++)
            {
                if (this.characterMap[i] == character)
                {
                    this.cachedIndex.Add(character, i);

                    return i;
                }
            }

            // An unmapped character falls back to the default character. The check against
            // fallbackCharacter stops this recursion when the default character itself is
            // unmapped.
            if (this.defaultCharacter != null)
            {
                char fallbackCharacter = this.defaultCharacter.Value;

                if (character != fallbackCharacter)
                {
                    return this.GetIndexForCharacter(fallbackCharacter);
                }
            }

            // The '*' glyph, or the first glyph of a font that has none.
            return Math.Max(Array.IndexOf(this.characterMap, '*'), 0);
        }

        /// <summary>
        /// Measures the size of a string.
        /// </summary>
        /// <param name="text">String to measure.</param>
        /// <returns>Size of the string.</returns>
        public Vector2 MeasureString(string text)
        {
            // Null or empty text measures as zero, even though a single blank line would have
            // height LineSpacing.
            if (string.IsNullOrEmpty(text))
            {
                return Vector2.Zero;
            }

            Vector2 size = Vector2.Zero;
            size.Y = this.lineSpacing;

            float width = 0.0f;

            int newLineCount = 0;

            float lastWidth = 0.0f;

            bool firstGlyphOfLine = true;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r')
                {
                    continue;
                }

                if (text[i] == '\n')
                {
                    // Take XbxAdvance from last char
                    size.X += Math.Max(lastWidth, 0);
                    lastWidth = 0.0f;

                    // Store width
                    width = Math.Max(size.X, width);
                    size = Vector2.Zero;
                    size.Y = this.lineSpacing;
                    firstGlyphOfLine = true;
                    newLineCount++;

                    continue;
                }

                Vector3 kerningValues = this.kerning[this.GetIndexForCharacter(text[i])];

                if (firstGlyphOfLine)
                {
                    kerningValues.X = Math.Max(kerningValues.X, 0);
                }
                else
                {
                    // Between glyphs the width gains the spacing plus the previous glyph's right
                    // bearing, which is delayed so the final bearing can be clamped separately.
                    size.X += this.spacing + lastWidth;
                }

                size.X += kerningValues.X + kerningValues.Y;

                lastWidth = kerningValues.Z;

                Rectangle crop = this.Cropping[this.GetIndexForCharacter(text[i])];
                // A line is at least LineSpacing tall, but a taller cropped glyph enlarges it.
                // Only the last line's height counts, plus one LineSpacing for each earlier line.
                size.Y = Math.Max(size.Y, crop.Height);
                firstGlyphOfLine = false;
            }

            // As at a line break, the last glyph adds its clamped right bearing and no spacing, so
            // the width of "A" is its left bearing plus its width plus the clamped right bearing.
            size.X += Math.Max(lastWidth, 0);

            size.Y += newLineCount * this.lineSpacing;

            size.X = Math.Max(size.X, width);
            return size;
        }
    }
}
