// Stand-in for NGUI's UISprite: a widget that shows a named sprite of an atlas; drawing does nothing.
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;

    private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(mSpriteName) : null;
    }
}
