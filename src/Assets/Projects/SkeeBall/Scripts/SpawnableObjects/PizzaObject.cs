/*
 * A pickup collidable that turns its box collider on in Start and finds its PizzaGlow child,
 * hiding that glow when the static low-performance flag is set. Unlike the pooled base version,
 * DestroyCollidable turns off the collider, glow and renderer and then destroys the whole
 * GameObject. Start must have run before DestroyCollidable, because it fills the glow and renderer
 * fields.
 */
using UnityEngine;

public class PizzaObject : Collidable
{
    private tk2dSpriteAnimator spriteAnimator;
    private MeshRenderer meshRenderer;
    private GameObject pizzaGlow;

    /// <summary>
    /// Read only in Start, so changing it later affects only pizzas whose Start runs afterwards.
    /// </summary>
    public static bool lowPerformanceMode = false;

    // Use this for initialization
    public void Start()
    {
        GetComponent<BoxCollider>().enabled = true;
        pizzaGlow = this.transform.Find("PizzaGlow").gameObject;
        if (lowPerformanceMode)
            pizzaGlow.SetActive(false);
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public override void DestroyCollidable()
    {
        GetComponent<BoxCollider>().enabled = false;
        pizzaGlow.SetActive(false);
        meshRenderer.enabled = false;
        GameObject.Destroy(this.gameObject);
    }
}
