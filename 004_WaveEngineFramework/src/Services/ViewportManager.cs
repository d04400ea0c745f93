#region Using Statements
using System;
using WaveEngine.Common.Math;
#endregion

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Viewport manager class.
    /// </summary>
    public class ViewportManager : Service
    {
        /// <summary>
        /// Viewport width.
        /// </summary>
        private float viewportWidth;

        /// <summary>
        /// Viewport height.
        /// </summary>
        private float viewportHeight;

        /// <summary>
        /// Screen width.
        /// </summary>
        private float screenWidth;

        /// <summary>
        /// Screen height.
        /// </summary>
        private float screenHeight;

        /// <summary>
        /// "x" component to translate points (position).
        /// </summary>
        private float x;

        /// <summary>
        /// "y" component to translate points (position).
        /// </summary>
        private float y;

        /// <summary>
        /// Ratio of width: un unit in virtual coordinates are 'ratioX' in screen coordinates.
        /// </summary>
        private float ratioX;

        /// <summary>
        /// Ratio of height: un unit in virtual coordinates are 'ratioY' in screen coordinates.
        /// </summary>
        private float ratioY;

        /// <summary>
        /// Stretch mode to use.
        /// </summary>
        private StretchMode stretch;

        /// <summary>
        /// The viewport manager activation state.
        /// </summary>
        private bool activated;

        /// <summary>
        /// Gets the ratio X
        /// </summary>
        public float RatioX
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.ratioX;
            }
        }

        /// <summary>
        /// Gets the ratio Y
        /// </summary>
        public float RatioY
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.ratioY;
            }
        }

        /// <summary>
        /// Gets the real screen width.
        /// </summary>
        public float ScreenWidth
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.screenWidth;
            }
        }

        /// <summary>
        /// Gets the real screen height.
        /// </summary>
        public float ScreenHeight
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.screenHeight;
            }
        }

        /// <summary>
        /// Gets the virtual width.
        /// </summary>
        public float VirtualWidth
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.viewportWidth;
            }
        }

        /// <summary>
        /// Gets the virtual height.
        /// </summary>
        public float VirtualHeight
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.viewportHeight;
            }
        }

        /// <summary>
        /// Gets the stretch mode currently user.
        /// </summary>
        public StretchMode Stretch
        {
            get
            {
                if (!this.activated)
                {
                    throw new InvalidOperationException("the ViewportManager isn't activated");
                }

                return this.stretch;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the viewport manager is activated
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return this.activated;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewportManager"/> class.
        /// </summary>
        public ViewportManager()
        {
            this.viewportWidth = 480;
            this.viewportHeight = 800;
            this.stretch = StretchMode.Uniform;
            // Until Activate is called every getter below throws, so these 480x800 Uniform
            // defaults only matter if Initialize runs while the manager is still inactive.
            this.activated = false;
        }

        /// <summary>
        /// Initializes the viewport manager service.
        /// </summary>
        protected override void Initialize()
        {
            // The screen size is read once here. If Activate ran before Initialize, its ratios
            // were built from zero screen sizes, and the recompute below replaces them.
            this.screenWidth = WaveServices.Platform.ScreenWidth;
            this.screenHeight = WaveServices.Platform.ScreenHeight;

            if (this.activated)
            {
                this.UpdateProperties();
            }
        }

        /// <summary>
        /// Activates the viewport manager.
        /// </summary>
        /// <param name="width">The virtual viewport width.</param>
        /// <param name="height">The virtual viewport height.</param>
        /// <param name="stretch">A StrecthMode value.</param>
        public void Activate(float width, float height, StretchMode stretch)
        {
            this.viewportWidth = width;
            this.viewportHeight = height;
            this.stretch = stretch;
            this.activated = true;

            this.UpdateProperties();
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        private void UpdateProperties()
        {
            // Sets the offset (x, y) and the ratios that map virtual units to screen pixels.
            // Translate multiplies by the ratio and then adds the offset, and Recover undoes those
            // two steps in reverse.
            switch (this.stretch)
            {
                case StretchMode.Fill:
                    this.x = 0;
                    this.y = 0;
                    // Fill stretches each axis on its own and distorts the picture. A 480x800
                    // virtual screen on a 1920x1080 display gives ratioX 4 and ratioY 1.35.
                    this.ratioX = this.screenWidth / this.viewportWidth;
                    this.ratioY = this.screenHeight / this.viewportHeight;
                    break;

                case StretchMode.Uniform:
                    // Uniform uses one ratio for both axes and fits the whole virtual area on
                    // screen, so bars appear on one axis. A landscape or square virtual area tries
                    // to fit its height first.
                    if (this.viewportWidth >= this.viewportHeight)
                    {
                        this.ratioY = this.screenHeight / this.viewportHeight;
                        float width = this.viewportWidth * this.ratioY;
                        if (this.screenWidth < width)
                        {
                            // The virtual area is too wide at the height ratio, so it is fitted to
                            // the width instead and centred vertically.
                            this.ratioX = this.screenWidth / this.viewportWidth;
                            this.ratioY = this.ratioX;
                            this.x = 0;
                            this.y = (this.screenHeight - (this.viewportHeight * this.ratioY)) / 2.0f;
                        }
                        else
                        {
                            // For an 800x480 virtual screen on 1920x1080, ratioY is 2.25 and the
                            // width becomes 1800, which fits. x is (1920 - 1800) / 2 = 60.
                            this.ratioX = this.ratioY;
                            this.x = (this.screenWidth - (this.viewportWidth * this.ratioX)) / 2.0f;
                            this.y = 0;
                        }
                    }
                    else
                    {
                        // A portrait virtual area tries to fit its width first. For 480x800 on
                        // 1920x1080, ratioX is 4 and the height becomes 3200.
                        this.ratioX = this.screenWidth / this.viewportWidth;
                        float height = this.viewportHeight * this.ratioX;
                        if (this.screenHeight < height)
                        {
                            // 3200 does not fit 1080, so the height ratio of 1.35 is used. x is
                            // (1920 - 648) / 2 = 636.
                            this.ratioY = this.screenHeight / this.viewportHeight;
                            this.ratioX = this.ratioY;
                            this.x = (this.screenWidth - (this.viewportWidth * this.ratioX)) / 2.0f;
                            this.y = 0;
                        }
                        else
                        {
                            this.ratioY = this.ratioX;
                            this.x = 0;
                            this.y = (this.screenHeight - (this.viewportHeight * this.ratioY)) / 2.0f;
                        }
                    }

                    break;

                // UniformToFill uses one ratio and covers the whole screen. The overflowing axis
                // gets a negative offset, so its edges fall off screen.
                case StretchMode.UniformToFill:
                    if (this.viewportWidth >= this.viewportHeight)
                    {
                        this.ratioX = this.screenWidth / this.viewportWidth;
                        float height = this.viewportHeight * this.ratioX;
                        // For 800x480 on 1920x1080, ratioX is 2.4 and the height becomes 1152,
                        // which is not below 1080, so the else branch runs. y is (1080 - 1152) / 2
                        // = -36.
                        if (this.screenHeight > height)
                        {
                            this.ratioY = this.screenHeight / this.viewportHeight;
                            this.ratioX = this.ratioY;
                            this.x = (this.screenWidth - (this.viewportWidth * this.ratioX)) / 2.0f;
                            this.y = 0;
                        }
                        else
                        {
                            this.ratioY = this.ratioX;
                            this.x = 0;
                            this.y = (this.screenHeight - (this.viewportHeight * this.ratioY)) / 2.0f;
                        }
                    }
                    else
                    {
                        this.ratioY = this.screenHeight / this.viewportHeight;
                        float width = this.viewportWidth * this.ratioY;
                        // If the height ratio leaves the width short of the screen, the width
                        // ratio is used instead and the height overflows.
                        if (this.screenWidth > width)
                        {
                            this.ratioX = this.screenWidth / this.viewportWidth;
                            this.ratioY = this.ratioX;
                            this.x = 0;
                            this.y = (this.screenHeight - (this.viewportHeight * this.ratioY)) / 2.0f;
                        }
                        else
                        {
                            this.ratioX = this.ratioY;
                            this.x = (this.screenWidth - (this.viewportWidth * this.ratioX)) / 2.0f;
                            this.y = 0;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Translates the specified position and scale.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="scale">The scale.</param>
        public void Translate(ref Vector2 position, ref Vector2 scale)
        {
            // Virtual to screen: the value is scaled first, then offset. In the Uniform 800x480
            // example, virtual x 0 maps to screen x 60.
            position.X = (position.X * this.ratioX) + this.x;
            position.Y = (position.Y * this.ratioY) + this.y;

            // Scale only takes the ratio. An offset applies to positions, not to sizes.
            scale.X = scale.X * this.ratioX;
            scale.Y = scale.Y * this.ratioY;
        }

        /// <summary>
        /// Translates the specified rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public void Translate(ref RectangleF rectangle)
        {
            rectangle.X = (rectangle.X * this.ratioX) + this.x;
            rectangle.Y = (rectangle.Y * this.ratioY) + this.y;
            rectangle.Width = rectangle.Width * this.ratioX;
            rectangle.Height = rectangle.Height * this.ratioY;
        }

        /// <summary>
        /// Translates the specified rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public void Translate(ref Rectangle rectangle)
        {
            // Each result is cast to int, which truncates toward zero, so a Rectangle can lose up
            // to one pixel per field.
            rectangle.X = (int)((rectangle.X * this.ratioX) + this.x);
            rectangle.Y = (int)((rectangle.Y * this.ratioY) + this.y);
            rectangle.Width = (int)(rectangle.Width * this.ratioX);
            rectangle.Height = (int)(rectangle.Height * this.ratioY);
        }

        /// <summary>
        /// Translates the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void TranslatePosition(ref Vector2 position)
        {
            position.X = (position.X * this.ratioX) + this.x;
            position.Y = (position.Y * this.ratioY) + this.y;
        }

        /// <summary>
        /// Translates the specified scale.
        /// </summary>
        /// <param name="scale">The scale.</param>
        public void TranslateScale(ref Vector2 scale)
        {
            scale.X = scale.X * this.ratioX;
            scale.Y = scale.Y * this.ratioY;
        }

        /// <summary>
        /// Translates the specified x value
        /// </summary>
        /// <param name="x">the x value to translate.</param>
        /// <returns>The x real value.</returns>
        public float TranslateX(float x)
        {
            return (x * this.ratioX) + this.x;
        }

        /// <summary>
        /// Translates the specified y value
        /// </summary>
        /// <param name="y">the y value to translate.</param>
        /// <returns>The y real value.</returns>
        public float TranslateY(float y)
        {
            return (y * this.ratioY) + this.y;
        }

        /// <summary>
        /// Recover the virtual rectangle from a real rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public void Recover(ref Rectangle rectangle)
        {
            // This is the inverse of Translate, but the int truncation means a Translate followed
            // by a Recover need not return the same rectangle.
            rectangle.X = (int)((rectangle.X - this.x) / this.ratioX);
            rectangle.Y = (int)((rectangle.Y - this.y) / this.ratioY);
            rectangle.Width = (int)(rectangle.Width / this.ratioX);
            rectangle.Height = (int)(rectangle.Height / this.ratioY);
        }

        /// <summary>
        /// Recover the virtual Position from a real position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void RecoverPosition(ref Vector2 position)
        {
            // This reverses TranslatePosition: subtract the offset, then divide. With ratios of
            // zero, from a screen size read before Initialize, the division yields infinities.
            position.X = (position.X - this.x) / this.ratioX;
            position.Y = (position.Y - this.y) / this.ratioY;
        }

        /// <summary>
        /// Recover the virtual Scale from a real scale.
        /// </summary>
        /// <param name="scale">The scale.</param>
        public void RecoverScale(ref Vector2 scale)
        {
            scale.X = scale.X / this.ratioX;
            scale.Y = scale.Y / this.ratioY;
        }

        /// <summary>
        /// Stretch mode.
        /// </summary>
        public enum StretchMode
        {
            /// <summary>
            /// Fill mode.
            /// </summary>
            Fill,

            /// <summary>
            /// Uniform mode.
            /// </summary>
            Uniform,

            /// <summary>
            /// Uniform to fill mode.
            /// </summary>
            UniformToFill,
        }
    }
}
