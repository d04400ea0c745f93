using System;
using System.Linq;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A helper class to allow drawing sprites using textures. 
    /// </summary>
    public sealed class SpriteBatch : IDisposable
    {
        /// <summary>
        /// The graphicsDevice.
        /// </summary>
        private GraphicsDevice graphicsDevice;

        /// <summary>
        /// The viewport manager
        /// </summary>
        private ViewportManager viewportManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteBatch"/> class.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            // The viewport manager is captured once here. However, the position-and-scale DrawVM
            // overload reads WaveServices.ViewportManager again on every call.
            this.viewportManager = WaveServices.ViewportManager;
        }      

        /// <summary>
        /// Prepares the graphics device for drawing sprites.
        /// </summary>
        /// <param name="blend">Blend state to use.</param>
        /// <param name="depth">Depth state to use.</param>
        public void Begin(BlendMode blend, DepthMode depth)
        {
            this.graphicsDevice.Begin(blend, depth);
        }

        /// <summary>
        /// Prepares the graphics device for drawing sprites.
        /// </summary>
        /// <param name="blend">Blend state to use.</param>
        public void Begin(BlendMode blend)
        {
            this.graphicsDevice.Begin(blend);
        }

        /// <summary>
        /// Prepares the graphics device for drawing sprites.
        /// </summary>
        public void Begin()
        {
            this.graphicsDevice.Begin();
        }

        /// <summary>
        /// Submit a sprite in order to be drawn. Uses default draw properties.
        /// </summary>
        /// <param name="texture">Sprite texture.</param>
        /// <param name="position">Sprite position.</param>
        /// <param name="color">Sprite color.</param>
        public void DrawVM(Texture texture, Vector2 position, Color color)
        {
            // The "VM" overloads map virtual-screen coordinates through the viewport manager when
            // it is activated. The plain overloads pass coordinates straight to the device.
            this.DrawVM(texture, position, null, color, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Submit a sprite in order to be drawn. Uses default draw properties.
        /// </summary>
        /// <param name="texture">Sprite texture.</param>
        /// <param name="position">Sprite position.</param>
        /// <param name="color">Sprite color.</param>
        public void Draw(Texture texture, Vector2 position, Color color)
        {
            this.Draw(texture, position, null, color, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Submit a sprite in order to be drawn.
        /// </summary>
        /// <param name="texture">Sprite texture.</param>
        /// <param name="destinationRectangle">Sprite position and size.</param>
        /// <param name="sourceRectangle">Subset of the texture to draw.</param>
        /// <param name="color">Sprite color.</param>
        /// <param name="rotation">Sprite rotation angle in radians.</param>
        /// <param name="origin">Sprite origin (0, 0 default).</param>
        /// <param name="effects">Provides options for flipping the sprite.</param>
        /// <param name="layerDepth">Depth for sorting.</param>
        public void DrawVM(Texture texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            if (this.viewportManager.IsActivated)
            {
                // The destination rectangle is converted to screen space before being packed into
                // X, Y, Width and Height.
                this.viewportManager.Translate(ref destinationRectangle);
            }

            Vector4 destination = new Vector4
            {
                X = destinationRectangle.X,
                Y = destinationRectangle.Y,
                Z = destinationRectangle.Width,
                W = destinationRectangle.Height,
            };

            this.graphicsDevice.Draw(texture, ref destination, ref sourceRectangle, ref color, rotation, ref origin, effects, layerDepth);
        }

        /// <summary>
        /// Draws the specified texture.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="destinationRectangle">The destination rectangle.</param>
        /// <param name="sourceRectangle">The source rectangle.</param>
        /// <param name="color">The color.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="origin">The origin.</param>
        /// <param name="effects">The effects.</param>
        /// <param name="layerDepth">The layer depth.</param>
        public void Draw(Texture texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Vector4 destination = new Vector4
            {
                X = destinationRectangle.X,
                Y = destinationRectangle.Y,
                Z = destinationRectangle.Width,
                W = destinationRectangle.Height,
            };

            this.graphicsDevice.Draw(texture, ref destination, ref sourceRectangle, ref color, rotation, ref origin, effects, layerDepth);
        }

        /// <summary>
        /// Submit a sprite in order to be drawn.
        /// </summary>
        /// <param name="texture">Sprite texture.</param>
        /// <param name="position">Sprite position.</param>
        /// <param name="sourceRectangle">Subset of the texture to draw.</param>
        /// <param name="color">Sprite color.</param>
        /// <param name="rotation">Sprite rotation angle in radians.</param>
        /// <param name="origin">Sprite origin (0, 0 default).</param>
        /// <param name="scale">Sprite scale (1, 1 default).</param>
        /// <param name="effects">Provides options for flipping the sprite.</param>
        /// <param name="layerDepth">Depth for sorting.</param>
        public void DrawVM(Texture texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (WaveServices.ViewportManager.IsActivated)
            {
                WaveServices.ViewportManager.Translate(ref position, ref scale);
            }

            this.graphicsDevice.Draw(texture, ref position, ref sourceRectangle, ref color, rotation, ref origin, ref scale, effects, layerDepth);
        }

        /// <summary>
        /// Draws the specified texture.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="position">The position.</param>
        /// <param name="sourceRectangle">The source rectangle.</param>
        /// <param name="color">The color.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="origin">The origin.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="effects">The effects.</param>
        /// <param name="layerDepth">The layer depth.</param>
        public void Draw(Texture texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            this.graphicsDevice.Draw(texture, ref position, ref sourceRectangle, ref color, rotation, ref origin, ref scale, effects, layerDepth);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn. Uses default draw parameters.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawStringVM(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            if (this.viewportManager.IsActivated)
            {
                // Only the position is translated here, and the scale stays at one. The full
                // overloads below also translate the scale.
                this.viewportManager.TranslatePosition(ref position);
            }

            Vector2 scale = Vector2.One;
            this.InternalDrawString(text, spriteFont, position, color, 0.0f, Vector2.Zero, ref scale, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn. Uses default draw parameters.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            Vector2 scale = Vector2.One;
            this.InternalDrawString(text, spriteFont, position, color, 0.0f, Vector2.Zero, ref scale, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <param name="rotation">Rotation angle in radians.</param>
        /// <param name="origin">The string origin (0, 0 - default).</param>
        /// <param name="scale">Text scale (1, 1 - default).</param>
        /// <param name="effects">Font style modifiers.</param>
        /// <param name="layerDepth">Layer depth for sorting.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawStringVM(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.Translate(ref position, ref scale);
            }

            this.InternalDrawString(text, spriteFont, position, color, rotation, origin, ref scale, effects, layerDepth);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <param name="rotation">Rotation angle in radians.</param>
        /// <param name="origin">The string origin (0, 0 - default).</param>
        /// <param name="scale">Text scale (1, 1 - default).</param>
        /// <param name="effects">Font style modifiers.</param>
        /// <param name="layerDepth">Layer depth for sorting.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            this.InternalDrawString(text, spriteFont, position, color, rotation, origin, ref scale, effects, layerDepth);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <param name="rotation">Rotation angle in radians.</param>
        /// <param name="origin">The string origin (0, 0 - default).</param>
        /// <param name="scale">String scale (1 default).</param>
        /// <param name="effects">Font style modifiers.</param>
        /// <param name="layerDepth">Layer depth for sorting.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawStringVM(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // A uniform float scale is expanded to the same X and Y factor so that both axes are
            // translated and drawn alike.
            Vector2 scaleVector = new Vector2();
            scaleVector.X = scale;
            scaleVector.Y = scale;

            if (this.viewportManager.IsActivated)
            {
                this.viewportManager.Translate(ref position, ref scaleVector);
            }

            this.InternalDrawString(text, spriteFont, position, color, rotation, origin, ref scaleVector, effects, layerDepth);
        }

        /// <summary>
        /// Submit a string of text in order to be drawn.
        /// </summary>
        /// <param name="spriteFont">SpriteFont instance used to draw the string.</param>
        /// <param name="text">String to draw.</param>
        /// <param name="position">Text position.</param>
        /// <param name="color">Text color.</param>
        /// <param name="rotation">Rotation angle in radians.</param>
        /// <param name="origin">The string origin (0, 0 - default).</param>
        /// <param name="scale">String scale (1 default).</param>
        /// <param name="effects">Font style modifiers.</param>
        /// <param name="layerDepth">Layer depth for sorting.</param>
        /// <exception cref="System.ArgumentNullException">spriteFont or text is null.</exception>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            Vector2 scaleVector = new Vector2();
            scaleVector.X = scale;
            scaleVector.Y = scale;

            this.InternalDrawString(text, spriteFont, position, color, rotation, origin, ref scaleVector, effects, layerDepth);
        }

        /// <summary>
        /// Flushes all batched text and sprites to the screen.
        /// </summary>
        public void End()
        {
            // Sampler mode is reset to LinearClamp before every flush, so any wrap mode set for
            // sprites lasts only until End.
            this.graphicsDevice.RenderState.SamplerMode = AddressMode.LinearClamp;
            this.graphicsDevice.End();
        }

        /// <summary>
        /// Performs clean-up of its managed and native resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs custom clean-up of its managed and native resources.
        /// </summary>
        /// <param name="disposing">Indicates if the object is being disposed or if it is being finalized</param>
        public void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Internal draw string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="spriteFont">The sprite font.</param>
        /// <param name="textblockPosition">The textblock position.</param>
        /// <param name="color">The color.</param>
        /// <param name="rotation">The rotation.</param>
        /// <param name="origin">The origin.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="spriteEffects">The sprite effects.</param>
        /// <param name="depth">The depth.</param>
        private void InternalDrawString(string text, SpriteFont spriteFont, Vector2 textblockPosition, Color color, float rotation, Vector2 origin, ref Vector2 scale, SpriteEffects spriteEffects, float depth)
        {
            Matrix translation;
            Matrix transformation;
            // The glyph offset is first shifted by the scaled origin and then rotated. For
            // example, origin (10,0) at scale 2 moves every glyph 20 units left before rotation.
            Matrix.CreateRotationZ(rotation, out transformation);
            Matrix.CreateTranslation(-origin.X * scale.X, -origin.Y * scale.Y, 0, out translation);
            Matrix.Multiply(ref translation, ref transformation, out transformation);

            int charDirection = 1;
            float firstCharOffset = 0f;
            Vector2 position = new Vector2();

            bool firstGlyphOfLine = true;

            // When flipped horizontally, drawing starts at the scaled string width and moves right
            // to left.
            if ((spriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
            {
                firstCharOffset = spriteFont.MeasureString(text).X * scale.X;
                charDirection = -1;
            }

            if ((spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
            {
                // When flipped vertically, the first line is placed at the bottom and later lines
                // move upward.
                position.Y += (spriteFont.MeasureString(text).Y - spriteFont.LineSpacing) * scale.Y;
            }
            else
            {
                position.Y = 0;
            }

            position.X = firstCharOffset;

            // Each glyph is drawn at the pen position plus its cropping offset, then transformed
            // and moved to textblockPosition.
            for (int j = 0; j < text.Length; ++j)
            {
                char c = text[j];

                switch (c)
                {
                    // Carriage returns are skipped, so "\r\n" acts as a single line break.
                    case '\r':
                        // Ignore carriage return (Windows)
                        continue;

                    case '\n':
                        // Unix carriage return
                        firstGlyphOfLine = true;
                        position.X = firstCharOffset;
                        if ((spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
                        {
                            position.Y -= spriteFont.LineSpacing * scale.Y;
                        }
                        else
                        {
                            position.Y += spriteFont.LineSpacing * scale.Y;
                        }

                        continue;
                }

                int currentIndex = spriteFont.GetIndexForCharacter(c);

                Vector3 kerning = spriteFont.Kerning[currentIndex];

                // At the start of a line, a negative left bearing is clamped to zero so the first
                // glyph does not start left of the origin. Font spacing is added only between
                // glyphs on the same line.
                if (firstGlyphOfLine)
                {
                    kerning.X = Math.Max(kerning.X, 0);
                }
                else
                {
                    position.X += spriteFont.Spacing * scale.X * charDirection;
                }

                position.X += kerning.X * scale.X * charDirection;

                Rectangle bound = spriteFont.Glyphs[currentIndex];
                Rectangle cropping = spriteFont.Cropping[currentIndex];
                if ((spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
                {
                    // Under a vertical flip the vertical crop is mirrored within the line height.
                    // For example, LineSpacing 20, glyph height 12 and crop Y 3 gives 5.
                    cropping.Y = spriteFont.LineSpacing - bound.Height - cropping.Y;
                }

                if ((spriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
                {
                    cropping.X = cropping.X - cropping.Width;
                }

                Vector2 posOffset = position;
                posOffset.X = posOffset.X + (cropping.X * scale.X);
                posOffset.Y = posOffset.Y + (cropping.Y * scale.Y);

                Vector2.Transform(ref posOffset, ref transformation, out posOffset);

                posOffset += textblockPosition;

                // Construct draw vectors
                this.Draw(spriteFont.FontTexture, posOffset, bound, color, rotation, Vector2.Zero, scale, spriteEffects | SpriteEffects.DontCalculateRotation, depth);

                firstGlyphOfLine = false;

                // The advance after a glyph is its width (Y) plus its right bearing (Z).
                position.X += (kerning.Y + kerning.Z) * scale.X * charDirection;
            }
        }
    }
}
