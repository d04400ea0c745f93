/*
 * Base for components that add behaviour to a player entity. On dependency resolution it finds the
 * entity's BasePlayerBehavior and exposes it as baseBehavior, throwing if the entity has none.
 */
using System;
using WaveEngine.Framework;

namespace SaveThePrincessProject.Players.Decorator
{
    public class PlayerDecorator : Behavior
    {
        public BasePlayerBehavior baseBehavior;

        protected override void Update(TimeSpan gameTime)
        {
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            this.baseBehavior = this.Owner.FindComponentOfType<BasePlayerBehavior>();

            if (this.baseBehavior == null)
            {
                throw new Exception("Could not find concrete component");
            }
        }
    }
}
