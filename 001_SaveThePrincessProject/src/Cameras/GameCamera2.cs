/*
 * A fixed camera that starts at (-34, 5, 97) looking at the origin. It carries a FollowingBehavior
 * that is active from construction, so it begins chasing the given player on the first update.
 * Activated simply forwards to that behavior.
 */
namespace SaveThePrincessProject.Cameras
{
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Cameras;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using SaveThePrincessProject.Players;

    public class GameCamera2 : FixedCamera
    {
        private FollowingBehavior followBehavior;

        public bool Activated
        {
            get => followBehavior.Activated;
            set => followBehavior.Activated = value;
        }

        public GameCamera2(ref BasePlayer player) : base("gameCamera", new Vector3(-34f, 5f, 97f), Vector3.Zero)
        {
            this.followBehavior = new FollowingBehavior(ref player)
            {
                Activated = true
            };

            // The far plane is set on the entity's Camera component before the follower is
            // attached.
            this.entity.FindComponent<Camera>().FarPlane = 1000f;
            this.entity.AddComponent(this.followBehavior);
        }
    }
}
