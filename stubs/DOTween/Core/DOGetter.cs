// Stand-in for DOTween (not its code): DOGetter, reads the value a DOTween.To tween starts from.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
