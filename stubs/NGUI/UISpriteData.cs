// Stand-in for NGUI's UISpriteData: a sprite's name and size within its atlas.
public class UISpriteData
{
    public string name;
    public int x;
    public int y;
    public int width;
    public int height;
}
