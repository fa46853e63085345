// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays named clips on the sprite of its object. The
// clip library is missing, so a clip asked for by name is a blank one-frame clip played once at
// 60 fps: it finishes on the next frame and then raises AnimationCompleted.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    private const float PlaceholderFps = 60.0f;
    // Lets a one-frame clip finish after exactly 1/fps seconds despite float rounding.
    private const float FrameTolerance = 0.001f;

    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
    private tk2dSpriteAnimationClip currentClip;
    private float clipTime;
    private bool playing;
    private tk2dBaseSprite sprite;

    public tk2dBaseSprite Sprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponent<tk2dBaseSprite>();
                if (sprite == null)
                {
                    sprite = gameObject.AddComponent<tk2dSprite>();
                }
            }
            return sprite;
        }
    }

    // The first clip of the library; an animator that has none gets a blank one named "default".
    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return clips.Count > 0 ? clips[0] : GetClipByName("default"); }
    }

    // The clip last played or set, else the default clip (the animator shows its first frame).
    public tk2dSpriteAnimationClip CurrentClip
    {
        get
        {
            if (currentClip == null)
            {
                currentClip = DefaultClip;
            }
            return currentClip;
        }
    }

    public bool Playing
    {
        get { return playing; }
    }

    public tk2dSpriteAnimationClip GetClipByName(string clipName)
    {
        var clip = clips.Find(c => c.name == clipName);
        if (clip == null)
        {
            clip = new tk2dSpriteAnimationClip
            {
                name = clipName,
                frames = new[] { new tk2dSpriteAnimationFrame() },
                fps = PlaceholderFps,
                wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
            };
            clips.Add(clip);
        }
        return clip;
    }

    public bool IsPlaying(string clipName)
    {
        return playing && currentClip != null && currentClip.name == clipName;
    }

    public void Play()
    {
        Play(CurrentClip);
    }

    public void Play(string clipName)
    {
        Play(GetClipByName(clipName));
    }

    // Playing the clip that is already playing carries on with it; anything else starts from frame 0.
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (playing && clip == currentClip)
        {
            return;
        }
        currentClip = clip;
        playing = true;
        ShowFrame(0);
    }

    public void Stop()
    {
        playing = false;
    }

    public void StopAndResetFrame()
    {
        Stop();
        ShowFrame(0);
    }

    public void SetFrame(int frame)
    {
        ShowFrame(frame);
    }

    public void SetSprite(tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        Sprite.SetSprite(spriteCollection, spriteId);
    }

    public virtual void LateUpdate()
    {
        UpdateAnimation(Time.deltaTime);
    }

    public void UpdateAnimation(float deltaTime)
    {
        if (!playing)
        {
            return;
        }
        var clip = CurrentClip;
        int count = clip.frames.Length;
        clipTime += deltaTime * clip.fps;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop && count > 0)
        {
            clipTime %= count;
            ShowFrame((int)clipTime, clipTime);
        }
        else if (clipTime + FrameTolerance >= count)
        {
            playing = false;
            ShowFrame(count - 1);
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, clip);
            }
        }
        else
        {
            ShowFrame((int)clipTime, clipTime);
        }
    }

    private void ShowFrame(int frame)
    {
        ShowFrame(frame, frame);
    }

    private void ShowFrame(int frame, float time)
    {
        var clip = CurrentClip;
        int index = Mathf.Clamp(frame, 0, Mathf.Max(0, clip.frames.Length - 1));
        clipTime = time;
        if (index < clip.frames.Length)
        {
            var shown = clip.frames[index];
            if (shown != null && shown.spriteCollection != null)
            {
                Sprite.SetSprite(shown.spriteCollection, shown.spriteId);
            }
        }
    }
}
