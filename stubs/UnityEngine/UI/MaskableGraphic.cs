// Stand-in for UnityEngine.UI (not Unity's code): MaskableGraphic, the Graphic base of Image and Text.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
