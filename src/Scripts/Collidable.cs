/*
 * Base component that flags how an object interacts with the skater: rideable top, crash on side
 * or front, pickup and coin type. By default, destroying one despawns it through PoolBoss;
 * subclasses can override that.
 */
using UnityEngine;
using Global;

public class Collidable : MonoBehaviour
{
    public enum Category
    {
        None,
        Track,
        Obstacle,
    }

    public bool CanSkateOnTop;
    public bool SideCollisionCausesCrash;
    public bool FrontCollisionCausesCrash;
    public bool IsPickup;

    public CoinType CustomCoinType;

    public Category ObjectCategory;

    /// <summary>
    /// -1 until a track assigns an owner id.
    /// </summary>
    public int TrackOwnerId = -1;

    public virtual void DestroyCollidable()
    {
        PoolBoss.Despawn(this.transform);
    }
}
