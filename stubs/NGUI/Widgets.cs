// Stand-in for NGUI (the Unity UI kit): plain widget data holders (color, size, depth, text) so the game's UI scripts run without a renderer.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mDepth, mWidth = 100, mHeight = 100;

    /// <summary>
    /// These setters only store the value; NGUI's widget also marks itself changed so it gets
    /// redrawn.
    /// </summary>
    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set => mColor.a = value; }
    public int depth { get => mDepth; set => mDepth = value; }
    public int width { get => mWidth; set => mWidth = value; }
    public int height { get => mHeight; set => mHeight = value; }
    public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] Flip mFlip = Flip.Nothing;
    [SerializeField] float mFillAmount = 1f;

    public Flip flip { get => mFlip; set => mFlip = value; }
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite { }

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    public Texture mainTexture { get => mTexture; set => mTexture = value; }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Color mEffectColor = Color.black, mGradientBottom = new(0.7f, 0.7f, 0.7f);

    public string text { get => mText; set => mText = value; }
    public int fontSize { get => mFontSize; set => mFontSize = value; }
    public Color effectColor { get => mEffectColor; set => mEffectColor = value; }
    public Color gradientBottom { get => mGradientBottom; set => mGradientBottom = value; }
}
