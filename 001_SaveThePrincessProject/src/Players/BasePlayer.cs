namespace SaveThePrincessProject.Players
{
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Animation;
    using WaveEngine.Components.Graphics3D;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Materials;
    using SaveThePrincessProject.Commons;
    using SaveThePrincessProject.Towers.Boosts;

    /// <summary>
    /// A climber: its entity, named after the player, with the model and animation of its type in
    /// its colour, and the boost, coin and lock state that its behaviour and the scene share.
    /// </summary>
    public class BasePlayer : BaseDecorator
    {
        /// <summary>
        /// Launch speed of the jump curve h = V0*t - G*t^2.
        /// </summary>
        public const float V0 = 12f;

        /// <summary>
        /// Half the gravity of the jump curve, so G = 4.9 for a gravity of 9.8.
        /// </summary>
        public const float G = 4.9f;

        public enum PlayerType
        {
            SantaClaus,
            Grinch,
            Batman
        }

        public PlayerType type;
        public Color color;
        public Animation3D animation;

        /// <summary>
        /// A locked player does not steer; players start locked until the countdown ends.
        /// </summary>
        public bool locked;
        public bool isBoosting;
        public int coins;
        public double verticalSpeed;

        /// <summary>
        /// Raised whenever BoostType or BoostCount is set.
        /// </summary>
        public event BoostChanged boostChanged;

        private BoostType boostType;
        private int boostCount;

        public BasePlayer(string name, Color color, Vector3 position, PlayerType type)
        {
            this.type = type;
            this.color = color;
            this.locked = true;
            this.animation = new Animation3D(Directories.ModelsPath + "Players/" + type + "Animations.wpk");

            this.entity = new Entity(name)
                .AddComponent(new Transform3D { Position = position })
                .AddComponent(new MaterialsMap(new BasicMaterial(color, DefaultLayers.Opaque) { LightingEnabled = true }))
                .AddComponent(new Model(Directories.ModelsPath + "Players/" + type + ".wpk"))
                .AddComponent(this.animation)
                .AddComponent(new ModelRenderer());
        }

        /// <summary>
        /// Gets the position of the entity.
        /// </summary>
        public Vector3 Position
        {
            get { return this.entity.FindComponent<Transform3D>().Position; }
        }

        /// <summary>
        /// Gets or sets the type of the boost being collected or run.
        /// </summary>
        public BoostType BoostType
        {
            get
            {
                return this.boostType;
            }

            set
            {
                this.boostType = value;
                this.OnBoostChanged();
            }
        }

        /// <summary>
        /// Gets or sets how many boost pickups count toward the next boost.
        /// </summary>
        public int BoostCount
        {
            get
            {
                return this.boostCount;
            }

            set
            {
                this.boostCount = value;
                this.OnBoostChanged();
            }
        }

        /// <summary>
        /// Readies the player for a new run: no coins or boost, locked, and its behaviour back at
        /// the start.
        /// </summary>
        public void Reset()
        {
            this.coins = 0;
            this.locked = true;
            this.isBoosting = false;
            this.boostType = BoostType.NONE;
            this.BoostCount = 0;
            this.entity.FindComponentOfType<BasePlayerBehavior>().Reset();
        }

        private void OnBoostChanged()
        {
            if (this.boostChanged != null)
            {
                this.boostChanged(this, new BoostChangedEventArg(this.boostType, this.boostCount, this.isBoosting));
            }
        }
    }
}
