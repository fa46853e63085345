// Stand-in for 2D Toolkit's legacy tk2dAnimatedSprite: a sprite whose animation is run by the
// tk2dSpriteAnimator on the same object.
public class tk2dAnimatedSprite : tk2dSprite
{
    private tk2dSpriteAnimator animator;

    private tk2dSpriteAnimator Animator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponent<tk2dSpriteAnimator>();
                if (animator == null)
                {
                    animator = gameObject.AddComponent<tk2dSpriteAnimator>();
                }
            }
            return animator;
        }
    }

    public bool Playing
    {
        get { return Animator.Playing; }
    }

    public void Stop()
    {
        Animator.Stop();
    }
}
