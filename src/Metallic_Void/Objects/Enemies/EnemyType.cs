/*
 * Lists the enemy kinds as enum constants, numbered from zero in declaration order, so Bat is 0
 * and SmallSpike is 7.
 */
using Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Metallic_Void.Objects.Enemies
{
    public enum EnemyType
    {
        Bat,
        Claw,
        Asteroid,
        Bug,
        Bot,
        Spike,
        BigGuns,
        SmallSpike
    }
}
