// Stand-in for DOTween (not its code): Ease, the easing curves the game uses (OutQuad is DOTween's default).
namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutCubic }
}
