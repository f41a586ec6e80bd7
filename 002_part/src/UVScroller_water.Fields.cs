public partial class UVScroller_water
{
    public float scrollSpeed;
}
