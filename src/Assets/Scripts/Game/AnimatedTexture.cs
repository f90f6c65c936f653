/*
 * Plays a flipbook animation on this object's mesh renderer. Start orders the inspector textures
 * by a number parsed from each name. StartAnimation then steps through them on a self-restarting
 * coroutine, and at the end it hides the mesh and sets AnimationComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedTexture : MonoBehaviour
{
    private MeshRenderer m_meshRenderer;
    public List<Texture> m_animationSequence;

    public SortedList sortedTextures;
    private int m_currentFrame = 0;

    public bool AnimationComplete = false;

    public AnimatedTexture()
    {

    }
    
    void Start()
    {
        m_meshRenderer = GetComponent<MeshRenderer>();

        this.sortedTextures = new SortedList();
        foreach (Texture t in this.m_animationSequence)
        {
            // Drops the first 24 characters of the texture name and parses the rest as the frame
            // number. A shorter name or a non-numeric remainder throws, and a repeated number
            // makes Add throw.
            int sortvalue = int.Parse(t.name.Remove(0, 24));

            this.sortedTextures.Add(sortvalue, t);
        }

        this.m_animationSequence = new List<Texture>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartAnimation()
    {
        StartCoroutine(PlayNextFrame());
    }

    IEnumerator PlayNextFrame()
    {
        yield return new WaitForSeconds(0.01f);

        if (m_currentFrame < this.sortedTextures.Count - 1)
        {
            if (m_currentFrame == 12)
            {
                yield return new WaitForSeconds(1.0f);
            }

            m_currentFrame++;
            //Play next frame in animation
            m_meshRenderer.material.mainTexture = (Texture)this.sortedTextures[m_currentFrame];

            StartCoroutine(PlayNextFrame());
        }
        else
        {
            //Finished last frame, kill it
            m_meshRenderer.enabled = false;
            AnimationComplete = true;
        }
    }
}
