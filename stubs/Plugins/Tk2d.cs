// Stand-in for the 2D Toolkit (tk2d) plugin: sprites, text meshes and sprite animators that keep their state.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
}

public class tk2dSpriteAnimationClip
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public void Play()
    {
    }
}
