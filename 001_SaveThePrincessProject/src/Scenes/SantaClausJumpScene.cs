/*
 * Builds one scene of a tower-climbing race between a hero and an AI villain, then runs it as a
 * three-state screen flow. CreateScene assembles the skybox, players, cameras, lights, terrain,
 * weather, tower and UI, and Start puts the scene into the menu state. UpdateState shows and hides
 * entities for MenuPlay, InGame and End. On InGame it runs a timed countdown that unlocks both
 * players, and on End it locks them, clears the ledges, and writes coins and height to GameModel
 * before saving. The hero field is created early and handed to many components, some by ref, so
 * the order of the Create calls matters.
 */
using SaveThePrincessProject.Scenes.Entities;
using System;
using System.Collections.Generic;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Scenes.UI;
using SaveThePrincessProject.Skybox;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Builders;
using SaveThePrincessProject.Towers.Halos;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Cameras;
using WaveEngine.Components.Gestures;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using SaveThePrincessProject.Cameras;
using SaveThePrincessProject.Towers.Ball;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Towers.Coins;
using SaveThePrincessProject.Lights;
using SaveThePrincessProject.Scenes.Behaviors;
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Players.Concrete;
using SaveThePrincessProject.Players.Decorator;

namespace SaveThePrincessProject.Scenes
{
    /// <summary>
    /// Scene that owns every gameplay, menu and UI entity of the race and switches between them
    /// through UpdateState.
    /// </summary>
    public class SantaClausJumpScene : BaseScene
    {
    #region FIELDS
        /// <summary>
        /// Coins taken from GameModel.Instance.TotalCoins for each purchase of the extra boost; the
        /// button hides once the remaining total is at or below this amount.
        /// </summary>
        public const float extraBoostPrice = 2500;

        public float currentHeight;
        public float currentCoins;

        public float highestHeight = 0;
        public float totalCoins = 0;

        public Tower tower;

        public Entity terrain;

        public BasePlayer hero;
        public BasePlayer villain;

        public GameDialog gameDialog;

        public SnowBall snowBall;

        private GrinchIntro grinchIntro;
        private SantaIntro santaIntro;

        private Entity welcomeLogo;
        private HelpPanel helpPhone;
        private Entity welcomeStart;
        private Entity countdown;
        private WaveEngine.Components.UI.Button restart;

        public BoostPanel extraBoostButton;
        private StorkBoostPanel boostPanel;
        public ScorePanel scorePanel;
        public HeightMark heightMark;

        private ComboText comboText;
        public CollectorCoins collectorCoins;

        /// <summary>
        /// A null value means "not created yet". CreateHalos and RemoveHalos use these fields as
        /// guards so the halos are built at most once per round.
        /// </summary>
        Halo haloHighscore = null;
        List<Halo> haloBuildings = null;

        public GameCamera2 gameCamera;
        #endregion

    #region INITIALIZE
        public SantaClausJumpScene()
        {
        }

        protected override void CreateScene()
        {
            // Background Color.
            this.RenderManager.BackgroundColor = new WaveEngine.Common.Graphics.Color(0.2627451f, 0.7294118f, 0.61960787f);
            // Adds the skybox layer ahead of the opaque layer, so the SkyboxMaterial built in
            // CreateSkybox is drawn before opaque geometry.
            this.RenderManager.RegisterLayerBefore(new SkyBoxLayer(this.RenderManager), DefaultLayers.Opaque);

            // GameModel is restored before players and UI are built, because later steps read its
            // values, such as TotalCoins and HighestHeight.
            GameModel.Instance.Restore();
            // Reading Instance here runs the SoundsManager singleton getter during scene creation
            // rather than at the first PlaySound.
            var dummy = SoundsManager.Instance;
            new ParticlesManager(this);

            this.CreateSkybox();
            // CreatePlayers has to come before the lights, terrain, weather, tower and UI steps.
            // They take this.hero (several by ref) or subscribe to its events, and CreatePlayers
            // also creates gameCamera, which CreateMeteoSystem needs.
            this.CreatePlayers();
            this.CreateLights();
            this.CreateTerrain();
            this.CreateMeteoSystem();

            this.CreateTower();

            this.CreateGameplayUI(); 

            this.CreateWelcomeUI();

            this.AddSceneBehavior(new SantaClausJumpSceneBehavior(), SceneBehavior.Order.PostUpdate);

            // The snowball is built after the players so its behavior can be bound to the already
            // created hero.
            this.snowBall = new SnowBall();
            this.snowBall.Entity.AddComponent(new ReinforcemenSnowballBehavior(this.snowBall, hero));

            this.EntityManager.Add(this.snowBall);
        }

        void CreateMeteoSystem()
        {
            var meteoManager = new SaveThePrincessProject.Managers.MeteoSystemManager(Managers.MeteoSystemManager.Wheather.Snow, this.gameCamera);
            this.EntityManager.Add(meteoManager);
        }

        void CreateTerrain()
        {
            // The terrain carries a collider and an OcclusionHeightBehavior that holds a ref to
            // the hero field.
            this.terrain = new Entity("mount")
                .AddComponent(new Transform3D())
                .AddComponent(new BoxCollider())
                .AddComponent(new OcclusionHeightBehavior(ref this.hero, 0, 1))
                .AddComponent(new MaterialsMap(new BasicMaterial(Directories.TexturePath + "groundTexture_navidad.wpk")))
                .AddComponent(new Model(Directories.ModelsPath + "Terrain/mount_navidad.wpk"))
                .AddComponent(new ModelRenderer());
            
            this.EntityManager.Add(terrain);

            var buildings = new Entity("buildings")
                .AddComponent(new Transform3D())
                .AddComponent(new BoxCollider())
                .AddComponent(new OcclusionHeightBehavior(ref this.hero, 0, 2));

            // AddComponent returns the entity it was called on, so building and buildings are the
            // same entity, and it is added to the EntityManager once. LinearClamp clamps texture
            // coordinates instead of wrapping them.
            var building = buildings.AddComponent(new MaterialsMap(new BasicMaterial(Directories.TexturePath + "buildingsTexture.wpk") { SamplerMode = AddressMode.LinearClamp }))
                .AddComponent(new Model(Directories.ModelsPath + "Terrain/buildings.wpk"))
                .AddComponent(new ModelRenderer());

            this.EntityManager.Add(building);
        }

        /// <summary>
        /// Replaces any existing tower: the old one is disposed and its entity removed before a new
        /// one is built. With no XML name it uses ReinforcementTowerBuilder and wires both players
        /// to it. With a name it loads the level from LevelsPath, and no player behaviors or
        /// segment events are attached.
        /// </summary>
        void CreateTower(string fileXml = null)
        {
            if (this.tower != null)
            {
                this.tower.Dispose();
                this.EntityManager.Remove(this.tower.entity);
                this.tower = null;
            }

            if (fileXml == null)
            {
                ITowerBuilder builder = null;
                builder = new ReinforcementTowerBuilder(0);

                this.tower = new Tower(builder);
                this.tower.heroBehavior = hero.Entity.FindComponent<LocalPlayerBehavior>();
                this.tower.villainBehavior = villain.Entity.FindComponent<WinnerAIPlayerBehavior>();

                // Falls back to ChaserAIPlayerBehavior when the villain has no
                // WinnerAIPlayerBehavior. CreatePlayers looks up that chaser behavior on this
                // villain.
                if (this.tower.villainBehavior == null)
                    this.tower.villainBehavior = villain.Entity.FindComponent<ChaserAIPlayerBehavior>();

                // Each time either player changes segment, tower.UpdateTower runs.
                this.hero.Entity.FindComponentOfType<BasePlayerBehavior>().segmentChanged += this.tower.UpdateTower;
                this.villain.Entity.FindComponentOfType<BasePlayerBehavior>().segmentChanged += this.tower.UpdateTower;
            }
            else
            {
                this.tower = new Tower(Directories.LevelsPath + fileXml);
            }

            this.EntityManager.Add(this.tower.entity);
        }

        void CreateSkybox()
        {
            // A scale of -1 mirrors the 100-unit cube, so its faces are seen from inside, where
            // the camera sits.
            Entity skybox = new Entity("Skybox")
               .AddComponent(new Transform3D() { Scale = new Vector3(-1.0f) })
               .AddComponent(new SkyBoxBehavior())
               .AddComponent(Model.CreateCube(100))
               .AddComponent(new MaterialsMap(new SkyboxMaterial(Directories.TexturePath + "skybox_navidad.wpk", typeof(SkyBoxLayer))))
               .AddComponent(new ModelRenderer());

            this.EntityManager.Add(skybox);
        }

        void CreateLights()
        {
            // The point light and the directional light each get a LightBehavior that holds a ref
            // to the hero field.
            PointLight point0 = new PointLight("Light0", new Vector3(-60, 126, 62))
            {
                Color = Color.White,
                Attenuation = 1000
            };

            point0.Entity.AddComponent(new LightBehavior(ref this.hero));
            this.EntityManager.Add(point0);

            DirectionalLight dir = new DirectionalLight("Light1", new Vector3(-60, 126, 62))
            {
                Color = Color.White,
                Direction = new Vector3(-60, 126, 62),

            };
            dir.Entity.AddComponent(new LightBehavior(ref this.hero));
            this.EntityManager.Add(dir);
        }

        void CreatePlayers()
        {
            this.hero = PlayerFactory.CreateHeroPlayer(BasePlayer.PlayerType.SantaClaus);
            this.EntityManager.Add(this.hero);

            this.villain = PlayerFactory.CreateAIPlayer(BasePlayer.PlayerType.Grinch);
            // The villain gets a player-mark decorator and a ChaserReinforcementBehavior. That
            // behavior wraps the villain's own chaser behavior and also receives the hero.
            this.villain.Entity.AddComponent(new PlayerMarkDecorator("GrinchIcon", PlayerFactory.heroName, this));
            ChaserAIPlayerBehavior behavior = villain.Entity.FindComponentOfType<ChaserAIPlayerBehavior>();
            this.villain.Entity.AddComponent(new ChaserReinforcementBehavior(behavior, this.hero));
            this.EntityManager.Add(this.villain);
            
            // Cameras are created here because GameCamera2 takes a ref to the hero field, which
            // has just been assigned.
            CreateCameras();
        }

        void CreateCameras()
        {
            this.gameCamera = new GameCamera2(ref this.hero);
            // The game camera drives both frustum culling and rendering. The free camera below is
            // added but not made active, and InGame makes the game camera active again.
            this.RenderManager.SetFrustumCullingCamera(gameCamera.Entity);
            this.RenderManager.SetActiveCamera(gameCamera.Entity);

            this.EntityManager.Add(gameCamera);

            var freeCamera = new FreeCamera("freeCamera", new Vector3(0, 10, 40), new Vector3(0, 10, 0))
                {
                    Speed = 120
                };

            this.EntityManager.Add(freeCamera);
        }

        void CreateGameplayUI()
        {
            // End Screen
            this.gameDialog = new GameDialog(new EventHandler((object o, EventArgs s) =>
                {
                    this.UpdateState(Scenes.ScreenStates.InGame);
            }));
            this.EntityManager.Add(this.gameDialog);

            this.comboText = new ComboText();
            this.EntityManager.Add(this.comboText);

            this.boostPanel = new StorkBoostPanel();
            // The boost panel follows the hero's boostChanged event, and InGame also pushes the
            // current boost state into it directly.
            this.hero.boostChanged += this.boostPanel.BoostChanged;
            this.EntityManager.Add(this.boostPanel);

            this.scorePanel = new ScorePanel();
            this.EntityManager.Add(this.scorePanel);

            this.heightMark = new HeightMark();
            this.EntityManager.Add(this.heightMark);

            this.extraBoostButton = new BoostPanel();
            // A purchase only happens while the hero is not boosting. It deducts the price,
            // refreshes the score panel, gives three XLARGE boosts and starts one at once.
            // Example: with 6000 coins, one purchase leaves 3500 and the button stays; a second
            // leaves 1000, which is at most 2500, so the button hides. Starting from 5000, the
            // first purchase leaves exactly 2500 and also hides it.
            this.extraBoostButton.Clicked += (button) =>
                {
                    if (this.hero.isBoosting == false)
                    {
                        GameModel.Instance.TotalCoins -= extraBoostPrice;
                        this.scorePanel.ForceUpdateScore();
                        this.hero.BoostType = BoostType.XLARGE;
                        this.hero.BoostCount = 3;
                        this.hero.Entity.FindComponentOfType<BasePlayerBehavior>().DoBoost(BoostType.XLARGE);

                        if(GameModel.Instance.TotalCoins <= extraBoostPrice)
                            this.extraBoostButton.Hide();
                    }
                };

            this.EntityManager.Add(this.extraBoostButton);


            this.collectorCoins = new CollectorCoins();
            this.EntityManager.Add(this.collectorCoins);

            var localPlayerBehavior = this.hero.Entity.FindComponentOfType<BasePlayerBehavior>();
            // On each coin the collector animation plays. A combo label appears only when
            // comboIndex is above 0 and shows comboIndex + 1, so comboIndex 1 displays "Combo X2".
            localPlayerBehavior.coinCollected +=
                (s, o) =>
            {
                this.collectorCoins.Collect();
                if (o.comboIndex > 0)
                {
                    string text = string.Format("Combo X{0}", o.comboIndex + 1);
                    this.comboText.Show(text, Color.Yellow);
                }
            };
        }

        /// <summary>
        /// Builds the menu overlay: logo, countdown sprite, help panel, press-to-play prompt, a
        /// full-screen touch area and the two intros.
        /// </summary>
        public void CreateWelcomeUI()
        {
            var virtualWidth = WaveServices.ViewportManager.VirtualWidth;
            var virtualHeight = WaveServices.ViewportManager.VirtualHeight;

            this.welcomeLogo = new Entity()
                .AddComponent(new Transform2D()
                {
                    Origin = Vector2.One / 2,
                    X = virtualWidth / 2,
                    Y = 170
                })
                .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", "logo"))
                .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));

            this.EntityManager.Add(this.welcomeLogo);

            this.countdown = new Entity()
                .AddComponent(new Transform2D()
                {
                    Origin = Vector2.One / 2,
                    X = virtualWidth / 2,
                    Y = virtualHeight / 2
                })
                .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", "Three"))
                .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));

            this.EntityManager.Add(countdown);

            this.helpPhone = new HelpPanel();
            this.EntityManager.Add(this.helpPhone);

            this.welcomeStart = new Entity()
                .AddComponent(new Transform2D()
                {
                    X = 60,
                    Y = WaveServices.ViewportManager.VirtualHeight - 80,
                })
                .AddComponent(new SpriteAtlas(Directories.UIPath + "OUYA.wpk", "PressToPlay"))
                .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));

            this.EntityManager.Add(this.welcomeStart);

            // A full-screen transparent entity with a collider and touch gestures catches the
            // first touch anywhere on the screen.
            Entity transparentButton = new Entity("TouchScreen")
                .AddComponent(new Transform2D()
                {
                    Rectangle = new WaveEngine.Common.Math.RectangleF(0, 0, WaveServices.ViewportManager.VirtualWidth, WaveServices.ViewportManager.VirtualHeight),
                    DrawOrder = 1
                })
                .AddComponent(new RectangleCollider())
                .AddComponent(new TouchGestures());

            TouchGestures touchComponent = transparentButton.FindComponent<TouchGestures>();

            // The touch area removes itself after starting the game, so it fires only once per
            // scene. Later rounds start from the end dialog.
            touchComponent.TouchPressed += (s, o) =>
                {
                    this.UpdateState(Scenes.ScreenStates.InGame);
                    this.EntityManager.Remove(transparentButton);
                };
            this.EntityManager.Add(transparentButton);

            this.santaIntro = new SantaIntro();
            this.EntityManager.Add(this.santaIntro);

            this.grinchIntro = new GrinchIntro();
            this.EntityManager.Add(this.grinchIntro);
        }

        public void CreateHalos()
        {
            float highscore = GameModel.Instance.HighestHeight;

            // The highscore halo appears only when the saved HighestHeight is above 50 and no such
            // halo exists yet. A highscore of 50 or less gives no halo.
            if (haloHighscore == null && highscore > 50)
            {
                this.haloHighscore = Halo.createHighscoreHalo();
                this.EntityManager.Add(this.haloHighscore);
            }

            // Builds one building halo per set, with indices 0 to NumberOfSets - 1, and keeps them
            // in a list so RemoveHalos can take them out again.
            if (haloBuildings == null)
            {
                this.haloBuildings = new List<Halo>();
                for (int i = 0; i < BuildingHaloBehavior.NumberOfSets; i++)
                {
                    Halo b = Halo.createBuildingHaloForSet(i);
                    this.haloBuildings.Add(b);
                    this.EntityManager.Add(b);
                }  
            }
        }

        /// <summary>
        /// Removes the highscore and building halos from the scene and resets both fields to null,
        /// so the next CreateHalos call builds them again.
        /// </summary>
        public void RemoveHalos()
        {
            if (this.haloHighscore != null)
            {
                this.EntityManager.Remove(this.haloHighscore);
                this.haloHighscore = null;
            }

            foreach (Halo b in this.haloBuildings)
            {
                this.EntityManager.Remove(b);
            }
            this.haloBuildings.Clear();
            this.haloBuildings = null;
        }
        #endregion

    #region EXECUTION
        /// <summary>
        /// The scene always opens in the menu state after the base start.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            this.UpdateState(ScreenStates.MenuPlay);
        }

        #endregion

    #region LOGIC
        public void Reset()
        {

        }

        /// <summary>
        /// Asking for the state the scene is already in returns at once, so no entity, sound or
        /// timer is touched twice. base.UpdateState runs after the switch.
        /// </summary>
        public override void UpdateState(Scenes.ScreenStates newState)
        {
            if (this.state == newState)
                return;

            switch (newState)
            {
                case Scenes.ScreenStates.MenuPlay:

                    // The menu shows only the logo and the start prompt. Both players stay hidden
                    // until the game starts.
                    this.welcomeLogo.IsVisible = true;
                    this.welcomeStart.IsVisible = true;

                    this.helpPhone.IsVisible = false;

                    this.countdown.IsVisible = false;
                    this.boostPanel.IsVisible = false;
                    this.extraBoostButton.IsVisible = false;

                    this.hero.IsVisible = false;
                    this.villain.IsVisible = false;

                    SoundsManager.Instance.PlaySound(SOUNDS.Blablabla);
                    SoundsManager.Instance.PlayMusic(MUSICS.MenuLoop);
                    break;
                case Scenes.ScreenStates.InGame:

                    // While the intro fields are set, entering InGame removes both intros and
                    // makes the players visible.
                    if (this.grinchIntro != null)
                    {
                        this.EntityManager.Remove(this.grinchIntro);
                        this.EntityManager.Remove(this.santaIntro);

                        this.hero.IsVisible = true;
                        this.villain.IsVisible = true;
                    }

                    this.welcomeLogo.IsVisible = false;
                    this.welcomeStart.IsVisible = false;

                    this.countdown.IsVisible = true;
                    // The countdown sprite is reset to "Three" on every entry, because the
                    // previous round left it at "Go".
                    this.countdown.FindComponent<SpriteAtlas>().TextureName = "Three";

                    SoundsManager.Instance.PlaySound(SOUNDS.Coin_2);
                    GameModel.Instance.CurrentHeight = 0;

                    this.scorePanel.Reset();
                    this.scorePanel.Show();

                    this.heightMark.Reset();
                    heightMark.Hide();

                    CreateHalos();

                    this.boostPanel.IsVisible = true;
                    // The boost panel is refreshed from the hero's current boost type and count,
                    // since no boostChanged event may have fired yet.
                    this.boostPanel.BoostChanged(this, new BoostChangedEventArg(this.hero.BoostType, this.hero.BoostCount, false));

                    // Players and tower are reset before the countdown, so the new round starts
                    // from a clean layout.
                    this.hero.Reset();
                    this.villain.Reset();
                    this.tower.Reset();

                    // Reactivates the game camera, which End deactivated, and makes it the active
                    // camera again.
                    this.gameCamera.Activated = true;
                    this.RenderManager.SetActiveCamera(this.gameCamera.Entity);

                    // Countdown timers fire at fixed offsets 0.4 s apart: "Two" at 0.4 s, "One" at
                    // 0.8 s, "Go" at 1.2 s, and cleanup at 1.6 s.
                    WaveServices.TimerFactory.CreateTimer("ready", TimeSpan.FromSeconds(0.4), () =>
                    {
                        this.countdown.FindComponent<SpriteAtlas>().TextureName = "Two";
                        SoundsManager.Instance.PlaySound(SOUNDS.Coin_3);
                    }, false);

                    WaveServices.TimerFactory.CreateTimer("steady", TimeSpan.FromSeconds(0.8), () =>
                    {
                        this.countdown.FindComponent<SpriteAtlas>().TextureName = "One";
                        SoundsManager.Instance.PlaySound(SOUNDS.Coin_4);
                    }, false);

                    WaveServices.TimerFactory.CreateTimer("go", TimeSpan.FromSeconds(1.2), () =>
                    {
                        this.countdown.FindComponent<SpriteAtlas>().TextureName = "Go";
                        SoundsManager.Instance.PlaySound(SOUNDS.Coin_5);
                        // The players can move only from "Go" onward; End locks them again.
                        this.hero.locked = false;
                        this.villain.locked = false;
                    }, false);

                    WaveServices.TimerFactory.CreateTimer("go2", TimeSpan.FromSeconds(1.6), () =>
                    {
                        this.countdown.IsVisible = false;
                        this.extraBoostButton.IsVisible = true;

                        // The help panel appears only when NumberOfMatchPlayed equals 1.
                        if (GameModel.Instance.NumberOfMatchPlayed == 1)
                        {
                            this.helpPhone.IsVisible = true;
                            this.helpPhone.Show();
                        }
                    }, false);

                    SoundsManager.Instance.PlayMusic(MUSICS.MainLoop);
                    // NumberOfTries goes up on each entry into InGame, including restarts from the
                    // end dialog.
                    GameModel.Instance.NumberOfTries++;

                    break;
                // End freezes the round, hides the gameplay UI, stores the results and shows the
                // end dialog.
                case Scenes.ScreenStates.End:
                    this.scorePanel.Hide();
                    this.heightMark.Hide();

                    this.extraBoostButton.IsVisible = false;

                    RemoveHalos();

                    this.villain.locked = true;
                    this.hero.locked = true;
                    // Ledges are cleared after the players are locked, so no player acts on a
                    // ledge as it is removed.
                    this.tower.ClearAllLedges();

                    this.gameCamera.Activated = false;

                    // The round's coins and the hero's cameraHeight are written into GameModel
                    // before Save, so the saved data includes this round.
                    GameModel.Instance.TotalCoins += hero.coins;
                    GameModel.Instance.CurrentHeight = hero.Entity.FindComponentOfType<BasePlayerBehavior>().cameraHeight;
                    GameModel.Instance.Save();

                    SoundsManager.Instance.PlayMusic(MUSICS.MenuLoop);

                    // The dialog's callback, set in CreateGameplayUI, takes the scene back to
                    // InGame.
                    this.gameDialog.Show();
                    break;
            }
            // The base state update runs only after the scene-specific work for the new state is
            // done.
            base.UpdateState(newState);
        }
        #endregion
    }
}
