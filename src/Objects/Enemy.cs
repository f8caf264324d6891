/*
 * Enemy is the base for hostile objects. Its constructor loads the alien explosion sound and maps
 * seven state names to virtual handlers that do nothing until a subclass overrides them.
 * OnExplosionComplete is the default end of an explosion: it marks the enemy inactive and dead,
 * counts the kill and destroys it.
 */
namespace Objects
{
    public class Enemy : MetallicVoidObject
    {
        protected uint CurrentWave;
        protected int MaxSpeed;
        protected double FireDelay;
        protected double FireTimer;
        protected Engine.Animations Explosion;
        protected bool CanFire;
        protected EnemyHealth HealthBar;
        protected Engine.Audio.DESoundEffect ExplosionSound;

        public Enemy()
        {
            // The file name is appended to MetallicVoid.SoundEffectDirectory, which must end with
            // a separator for the path to join correctly.
            ExplosionSound = new Engine.Audio.DESoundEffect(string.Format("{0}AlienExplode.wav", Metallic_Void.MetallicVoid.SoundEffectDirectory));
            // Add states
            AddState(INTRO, new Engine.State(Intro));
            AddState(SEARCHING, new Engine.State(Searching));
            AddState(ACTIVE, new Engine.State(Active));
            AddState(EXPLODING, new Engine.State(Exploding));
            AddState(DEAD, new Engine.State(Dead));
            AddState(IMMUNE, new Engine.State(Immune));
            AddState(PLAYERDIED, new Engine.State(PlayerDied));
        }

        public virtual void Intro(float deltaTime) { }
        public virtual void Searching(float deltaTime) { }
        public virtual void Active(float deltaTime) { }
        public virtual void Exploding(float deltaTime) { }
        public virtual void Dead(float deltaTime) { }
        public virtual void Immune(float deltaTime) { }
        public virtual void PlayerDied(float deltaTime) { }

        /// <summary>
        /// The state moves to DEAD and the kill is counted before Destroy runs, so the count
        /// includes this enemy by the time it is removed.
        /// </summary>
        protected virtual void OnExplosionComplete()
        {
            IsActive = false;
            GoToState(DEAD);
            MvUtils.GameStats.EnemiesKilled++;
            Destroy();
        }
    }
}
