// Stand-in for NGUI (global namespace): widgets, sprites, labels, panels, atlases and the sprite animation as state holders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    [field: SerializeField] public int depth { get; set; }

    [field: SerializeField] public int width { get; set; } = 100;

    [field: SerializeField] public int height { get; set; } = 100;

    public virtual void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;

    [SerializeField] float mFillAmount = 1f;

    [field: SerializeField] public string spriteName { get; set; }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Sizes the sprite to its atlas entry, padding included; without one the size stays.
    /// </summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sd != null)
        {
            width = sd.width + sd.paddingLeft + sd.paddingRight;
            height = sd.height + sd.paddingTop + sd.paddingBottom;
        }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

public class UIPanel : MonoBehaviour
{
    [field: SerializeField] public int depth { get; set; }

    [field: SerializeField] public int sortingOrder { get; set; }
}

public class UIFont : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
}

[Serializable]
public class UISpriteData
{
    public string name = "";
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>
    /// The entry with that name, or null: the atlas art is not part of this project, so an atlas
    /// holds only what was put into spriteList.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        return string.IsNullOrEmpty(name) ? null : spriteList.Find(sd => sd.name == name);
    }
}

/// <summary>
/// Flips the sprite through the atlas entries named namePrefix..., framesPerSecond a second; a
/// non-looping run stops on its last frame and raises onAnimationEnd.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    readonly List<string> mSpriteNames = new List<string>();
    UISprite mSprite;
    int mIndex;
    float mDelta;
    bool mActive = true;

    public event Action onAnimationEnd;

    public void RebuildSpriteList()
    {
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
        mSpriteNames.Clear();
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mSprite.atlas != null)
        {
            foreach (UISpriteData sd in mSprite.atlas.spriteList)
            {
                if (string.IsNullOrEmpty(namePrefix) || sd.name.StartsWith(namePrefix, StringComparison.Ordinal))
                {
                    mSpriteNames.Add(sd.name);
                }
            }
            mSpriteNames.Sort(StringComparer.Ordinal);
        }
    }

    public void Play()
    {
        mActive = true;
    }

    void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0)
        {
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 < mSpriteNames.Count)
            {
                mIndex++;
            }
            else if (loop)
            {
                mIndex = 0;
            }
            else
            {
                mActive = false;
                if (onAnimationEnd != null)
                {
                    onAnimationEnd();
                }
                return;
            }
            mSprite.spriteName = mSpriteNames[mIndex];
        }
    }
}
