using UnityEngine;

namespace VallaTra.Game
{
    /// <summary>
    /// Anything that can be hit: bots, the player, characters and destructible objects.
    /// </summary>
    public interface IDamagable
    {
        Transform Position { get; }
        bool IsDead { get; }
        void GetHit(IDamagable damager, float damage);
    }
}
