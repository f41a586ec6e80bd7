// Stand-in for DOTween (not its code): TweenCallback, the callback type of OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
